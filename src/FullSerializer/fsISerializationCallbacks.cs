/*
 * Hooks around serialization and deserialization; the after-serialize and before-deserialize hooks
 * take fsData by ref, so they can replace it.
 */
using System;

namespace FullSerializer
{
    public interface fsISerializationCallbacks
    {
        void OnBeforeSerialize(Type storageType);

        void OnAfterSerialize(Type storageType, ref fsData data);

        void OnBeforeDeserialize(Type storageType, ref fsData data);

        void OnAfterDeserialize(Type storageType);
    }
}
