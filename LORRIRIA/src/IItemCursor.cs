/// <summary>
/// Untyped cursor over items, shaped like IEnumerator with MoveNext, Current and Reset.
/// </summary>
internal interface IItemCursor
{
    bool MoveNext();

    object Current { get; }

    void Reset();
}
