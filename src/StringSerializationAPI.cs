/*
 * Converts any object to compact JSON text and back using one shared FullSerializer instance; both
 * directions throw through AssertSuccessWithoutWarnings when the conversion fails or raises
 * warnings, instead of returning a partial result.
 */
using FullSerializer;

public static class StringSerializationAPI
{
    public static string Serialize(System.Type type, object value)
    {
        // serialize the data
        fsData data;
        _serializer.TrySerialize(type, value, out data).AssertSuccessWithoutWarnings();
        return fsJsonPrinter.CompressedJson(data);
    }

    public static object Deserialize(System.Type type, string serializedState)
    {
        // step 1: parse the JSON data
        fsData data = fsJsonParser.Parse(serializedState);

        // step 2: deserialize the data
        object deserialized = null;
        _serializer.TryDeserialize(data, type, ref deserialized).AssertSuccessWithoutWarnings();

        return deserialized;
    }

    private static readonly fsSerializer _serializer = new fsSerializer();
}
