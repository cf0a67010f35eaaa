/*
 * Pairs a test value with the type to store it as and an equality check that takes two values.
 */
using System;

public struct TestItem
{
    public object Item;
    public Type ItemStorageType;
    public Func<object, object, bool> Comparer;
}
