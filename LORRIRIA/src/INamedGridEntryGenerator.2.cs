/*
 * Builds a named printing GridListEntry from a name and three typed values.
 */
using System.Xml.Serialization;

internal interface INamedGridEntryGenerator<TFirst, TSecond, TThird>
{
    LORRIRIA.Printing.GridListEntry GenerateEntry(string name, TFirst first, TSecond second, TThird third);
}
