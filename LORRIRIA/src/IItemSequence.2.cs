/// <summary>
/// Typed sequence whose GetEnumerator hands out a typed, releasable cursor.
/// </summary>
internal interface IItemSequence<TItem> : IItemSequence
{
    IItemCursor<TItem> GetEnumerator();
}
