/*
 * Creates a printable grid row whose value is the number followed by its unit label in
 * parentheses; the Unit overload forwards that unit's Label.
 */
using System.Windows;
using System.Windows.Controls;
using LORRIRIA.Printing;

sealed class UnitEntryGenerator : IGridListEntryFactory2<double, VelleNix.Units.Unit>
{
    public GridListEntry GenerateEntry(string entryName, double entryValue, VelleNix.Units.Unit Unit) => GenerateEntry(entryName, entryValue, Unit.Label);

    public GridListEntry GenerateEntry(string entryName, double entryValue, string unitLabel)
    {
        GridListEntry entry = new GridListEntry();
        entry.Name = entryName;
        // For 21.5 and "°C" this gives "21.5 (°C)", with the number formatted in the current
        // culture.
        entry.Value = string.Format("{0} ({1})", entryValue, unitLabel);
        return entry;
    }
}
