using VelleNix;
using LORRIRIA.Properties;

namespace LORRIRIA.Printing.DeviceProperties
{
    /// <summary>
    /// The device's last calibration date, as the calibration date converter shows it.
    /// </summary>
    internal sealed class CalibrationDateDeviceEntryGenerator : IGridEntryBuilder<Device>
    {
        public GridListEntry GenerateEntry(Device device)
        {
            GridListEntry entry = new GridListEntry() { Name = Resources.LastCalibration };
            entry.Value = (string)Converters.CalibrationDateConverter.Instance.Convert(device, typeof(string), null, System.Globalization.CultureInfo.CurrentCulture);
            return entry;
        }
    }
}
