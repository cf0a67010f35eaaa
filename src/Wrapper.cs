/// <summary>
/// Struct that holds a single IListType field named container.
/// </summary>
public struct Wrapper
{
    public IListType container;
}
