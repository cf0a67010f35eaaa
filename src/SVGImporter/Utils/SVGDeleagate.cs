/*
 * Reports whether a given handler is already among the subscribers of a delegate, so a caller can
 * avoid adding the same handler twice. Each overload takes the event's delegate and a handler of
 * one Action shape, splits the delegate into its individual subscribers and compares each one with
 * the handler. All overloads follow the same steps and differ only in how many parameters the
 * handler takes.
 */
using UnityEngine;
using System;

namespace SVGImporter.Utils
{
    public static class SVGDeleagate
    {
        /// <summary>
        /// A null source means nothing is subscribed, so the answer is false, and a null handler
        /// can never match. Delegate equality holds only when the delegate type, target object and
        /// method all match, so a lambda written again elsewhere counts as a different handler and
        /// returns false.
        /// </summary>
        public static bool IsRegistered(Delegate source, Action compare)
        {
            if (source == null || compare == null) return false;

            //Get curent registered members in delegate
            Delegate[] lst = source.GetInvocationList();

            //If no members found
            if (lst == null || lst.Length == 0) return false;

            //Find if same compare method exist - WE STOP HERE
            for (int i = 0; i < lst.Length; i++)
            {
                // Each list entry is a single subscriber, so if the handler passed in itself
                // combines several methods, no single entry equals it and the result is false.
                if (lst[i].Equals(compare)) return true;
            }
            return false;
        }

        /// <summary>
        /// Same steps as the parameterless overload, for handlers taking one argument; T must match
        /// the event's parameter type exactly for equality to succeed.
        /// </summary>
        public static bool IsRegistered<T>(Delegate source, Action<T> compare)
        {
            if (source == null || compare == null) return false;

            //Get curent registered members in delegate
            Delegate[] lst = source.GetInvocationList();

            //If no members found
            if (lst == null || lst.Length == 0) return false;

            //Find if same compare method exist - WE STOP HERE
            for (int i = 0; i < lst.Length; i++)
            {
                if (lst[i].Equals(compare)) return true;
            }
            return false;
        }


        public static bool IsRegistered<T1, T2>(Delegate source, Action<T1, T2> compare)
        {
            if (source == null || compare == null) return false;

            //Get curent registered members in delegate
            Delegate[] lst = source.GetInvocationList();

            //If no members found
            if (lst == null || lst.Length == 0) return false;

            //Find if same compare method exist - WE STOP HERE
            for (int i = 0; i < lst.Length; i++)
            {
                if (lst[i].Equals(compare)) return true;
            }
            return false;
        }

        public static bool IsRegistered<T1, T2, T3>(Delegate source, Action<T1, T2, T3> compare)
        {
            if (source == null || compare == null) return false;

            //Get curent registered members in delegate
            Delegate[] lst = source.GetInvocationList();

            //If no members found
            if (lst == null || lst.Length == 0) return false;

            //Find if same compare method exist - WE STOP HERE
            for (int i = 0; i < lst.Length; i++)
            {
                if (lst[i].Equals(compare)) return true;
            }
            return false;
        }

        public static bool IsRegistered<T1, T2, T3, T4>(Delegate source, Action<T1, T2, T3, T4> compare)
        {
            if (source == null || compare == null) return false;

            //Get curent registered members in delegate
            Delegate[] lst = source.GetInvocationList();

            //If no members found
            if (lst == null || lst.Length == 0) return false;

            //Find if same compare method exist - WE STOP HERE
            for (int i = 0; i < lst.Length; i++)
            {
                if (lst[i].Equals(compare)) return true;
            }
            return false;
        }



    }
}
