/// <summary>
/// Five plain values, A to E, numbered zero to four.
/// </summary>
public enum SimpleEnum
{
    A,
    B,
    C,
    D,
    E
}
