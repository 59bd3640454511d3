/// <summary>
/// Turns one item into a printing GridListEntry, one entry per call.
/// </summary>
internal interface IGridEntryGenerator<TItem>
{
    LORRIRIA.Printing.GridListEntry GenerateEntry(TItem item);
}
