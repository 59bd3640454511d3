/*
 * Abstract factory that turns a boolean into a grid list entry, with the header as its name and
 * one of two texts given at construction as its value.
 */
using System;

using LORRIRIA.Printing;

internal abstract class GridEntryFactory : IGridListEntryFactory<bool>
{
    private readonly String trueText;
    private readonly String falseText;

    public GridEntryFactory(String trueText, String falseText)
    {
        this.trueText = trueText;
        this.falseText = falseText;
    }

    public GridListEntry GenerateEntry(String header, Boolean value)
    {
        return new GridListEntry { Name = header, Value = (value ? this.trueText : this.falseText) };
    }
}
