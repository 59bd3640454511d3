/// <summary>
/// Builds a named printing GridListEntry from a name and one typed value.
/// </summary>
internal interface INamedGridEntryGenerator<TFirst>
{
    LORRIRIA.Printing.GridListEntry GenerateEntry(string name, TFirst first);
}
