/*
 * Seven value kinds, keeping Double and Int64 apart so integers stay separate from floating-point
 * numbers.
 */
namespace FullSerializer
{
    public enum fsDataType
    {
        Array,
        Object,
        Double,
        Int64,
        Boolean,
        String,
        Null
    }
}
