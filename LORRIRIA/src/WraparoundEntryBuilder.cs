/*
 * Builds the grid list entry for a device's wraparound setting: the name is the localized
 * wraparound label, and the value is the localized "On" followed by the wrap count in parentheses
 * from WrapCountConverter, or the localized "Off" when wrapping is disabled.
 */
using System;
using LORRIRIA.Printing;
using LORRIRIA.Properties;

internal sealed class WraparoundEntryBuilder : IGridEntryBuilder<VelleNix.Device>
{
    public GridListEntry GenerateEntry(VelleNix.Device value)
    {
        var entry = new GridListEntry
        {
            Name = LORRIRIA.Properties.Resources.WraparoundColon,
        };
        if (value.IsWrapEnabled)
        {
            entry.Value = string.Format
            (
                "{0} ({1})",
                LORRIRIA.Properties.Resources.On,
                (string)Converters.WrapCountConverter.Instance.Convert(value.Wraps, typeof(string),
                    null, System.Globalization.CultureInfo.CurrentCulture)
            );
        }
        else
        {
            entry.Value = LORRIRIA.Properties.Resources.Off;
        }
        return entry;
    }
}
