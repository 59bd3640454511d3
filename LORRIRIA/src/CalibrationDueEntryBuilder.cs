/*
 * Builds a printable grid row labelled with the localized next-calibration-due caption, whose text
 * comes from passing the device through the calibration-due converter under the current culture.
 */
using System;
using VelleNix;
using LORRIRIA.Printing;
using LORRIRIA.Properties;

sealed class CalibrationDueEntryBuilder : IGridEntryBuilder<VelleNix.Device>
{
    public GridListEntry GenerateEntry(VelleNix.Device device)
    {
        GridListEntry entry = new GridListEntry() { Name = Resources.NextCalibrationDueColon };
        entry.Value = (string)Converters.CalibrationDueConverter.Instance.Convert(device, typeof(string), null, System.Globalization.CultureInfo.CurrentCulture);
        return entry;
    }
}
