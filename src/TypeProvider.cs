/*
 * Supplies sample Type values for a serialization check, matching a result by reference equality
 * of Type objects.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TypeProvider : TestProvider<Type>
{
    public override bool Compare(Type before, Type after)
    {
        return before == after;
    }

    public override IEnumerable<Type> GetValues()
    {
        yield return typeof(int);
        // An open generic definition and then a closed constructed type. The two are distinct Type
        // objects, so both must survive separately.
        yield return typeof(TestProvider<>);
        yield return typeof(TestProvider<int>);

        yield break;
    }
}
