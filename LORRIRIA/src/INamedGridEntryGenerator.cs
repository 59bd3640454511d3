/*
 * Builds a named printing GridListEntry from a name and two typed values.
 */
using System.Xml.Serialization;

internal interface INamedGridEntryGenerator<TFirst, TSecond>
{
    LORRIRIA.Printing.GridListEntry GenerateEntry(string name, TFirst first, TSecond second);
}
