/*
 * Holds one round trip: the original, its serialized text, the deserialized result, and the type
 * and comparer used to check it.
 */
using System;

public struct TestObject
{
    public Func<object, object, bool> EqualityComparer;
    public Type StorageType;

    public object Original;

    public string Serialized;
    public object Deserialized;
}
