/*
 * Supplies sample integer stacks for a serialization round-trip check and decides whether a stack
 * read back matches the one written.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class StackProvider : TestProvider<Stack<int>>
{
    public override bool Compare(Stack<int> before, Stack<int> after)
    {
        
        // Equality is set-based. Except drops order and duplicates, so stacks holding the same
        // distinct values match whatever their push order or repeat counts.
        return before.Except(after).Count() == 0 && after.Except(before).Count() == 0;
    }

    public override IEnumerable<Stack<int>> GetValues()
    {

        yield return new Stack<int>();


        var myStack1 = new Stack<int>();
        myStack1.Push(1);
        yield return myStack1;

        var myStack2 = new Stack<int>();
        myStack2.Push(1);
        myStack2.Push(5);
        myStack2.Push(3);
        yield return myStack2;


        yield break;
    }
}
