/// <summary>
/// The type of Wrapper's container field.
/// </summary>
public interface IListType
{
}
