/// <summary>
/// Typed cursor that must also be releasable; its Current hides the untyped one.
/// </summary>
internal interface IItemCursor<TItem> : IItemCursor, IReleasable
{
    new TItem Current { get; }
}
