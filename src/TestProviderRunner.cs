/*
 * At Start, puts every value of every ITestProvider in the game's assembly through
 * StringSerializationAPI and back, logs each round trip whose comparer fails, then a summary.
 */
using System;
using UnityEngine;

public class TestProviderRunner : MonoBehaviour
{
    private void Start()
    {
        int count = 0;
        int failed = 0;
        foreach (Type type in typeof(ITestProvider).Assembly.GetTypes())
        {
            // Only concrete implementations are created; Activator.CreateInstance needs a public
            // parameterless constructor on each one, and if it throws, Start ends there with no
            // summary.
            if (!typeof(ITestProvider).IsAssignableFrom(type) || type.IsAbstract)
            {
                continue;
            }
            foreach (TestItem item in ((ITestProvider)Activator.CreateInstance(type)).GetValues())
            {
                TestObject test = new TestObject();
                test.EqualityComparer = item.Comparer;
                test.StorageType = item.ItemStorageType;
                test.Original = item.Item;
                // Both directions take the provider's T as the storage type, not the runtime type
                // of the value.
                test.Serialized = StringSerializationAPI.Serialize(test.StorageType, test.Original);
                test.Deserialized = StringSerializationAPI.Deserialize(test.StorageType, test.Serialized);
                count++;
                if (!test.EqualityComparer(test.Original, test.Deserialized))
                {
                    failed++;
                    Debug.LogError(type.Name + ": " + test.Original + " came back from " + test.Serialized + " as " + test.Deserialized);
                }
            }
        }
        // For example, 12 round trips with 2 failures log "10 of 12 passed"; with no providers the
        // line reads "0 of 0 passed".
        Debug.Log("Serialization round trips: " + (count - failed) + " of " + count + " passed");
    }
}
