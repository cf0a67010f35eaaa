/*
 * Base of the providers of sample values for the serialization round-trip check: each value is
 * handed out as a TestItem stored as T and checked with the provider's Compare.
 */
using System.Collections.Generic;

public abstract class TestProvider<T> : ITestProvider
{
    public abstract bool Compare(T before, T after);

    public abstract IEnumerable<T> GetValues();

    IEnumerable<TestItem> ITestProvider.GetValues()
    {
        foreach (T value in GetValues())
        {
            yield return new TestItem
            {
                Item = value,
                ItemStorageType = typeof(T),
                Comparer = (before, after) => Compare((T)before, (T)after)
            };
        }
    }
}
