/// <summary>
/// Null is first, so default(TestEnum) is Null, value 0.
/// </summary>
public enum TestEnum
{
    Null,
    Value1,
    Value2,
    Value3,
}
