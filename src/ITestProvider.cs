/*
 * Supplies a sequence of TestItem values, each with its own storage type and comparer.
 */
using System.Collections.Generic;

public interface ITestProvider
{
    IEnumerable<TestItem> GetValues();
}
