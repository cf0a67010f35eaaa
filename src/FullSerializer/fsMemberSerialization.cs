/*
 * Three values: OptIn, OptOut and Default.
 */
namespace FullSerializer
{
    public enum fsMemberSerialization
    {
        OptIn,
        OptOut,
        Default
    }
}
