/// <summary>
/// Untyped sequence of items that hands out an IItemCursor through GetCursor.
/// </summary>
internal interface IItemSequence
{
    IItemCursor GetCursor();
}
