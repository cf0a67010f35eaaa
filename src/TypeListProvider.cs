/*
 * Supplies a list of Type values for a serialization check and compares the result by set
 * difference in both directions.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class TypeListProvider : TestProvider<List<Type>>
{
    public override bool Compare(List<Type> before, List<Type> after)
    {
        // Except treats each list as a set. The sample's three int entries collapse to one, so
        // repeat counts and order are not compared.
        return before.Except(after).Count() == 0 && after.Except(before).Count() == 0;
    }

    public override IEnumerable<List<Type>> GetValues()
    {
        var storageTypeList = new List<Type>();

        storageTypeList.Add(typeof(int));
        storageTypeList.Add(typeof(int));
        storageTypeList.Add(typeof(float));
        storageTypeList.Add(typeof(int));

        yield return storageTypeList;
    }
}
