/*
 * Treats two devices as equal only when Device.Equals holds and their start dates, per-channel
 * enabled states, selected range ids and calibration requirements all match. When calibration is
 * required, the enabled channels' calibration data must also match in order.
 */
using System.Collections.Generic;
using System.Linq;

using VelleNix;

internal sealed class DeviceEqualityComparer : IEqualityComparer<VelleNix.Device>
{
    public bool Equals(VelleNix.Device x, VelleNix.Device y)
    {
        // Range ids use null-conditional access, so two devices that are both not
        // IRangeSelectDevice compare null with null and pass this test.
        return (x.Equals(y) && x.StartDate == y.StartDate) && x.Channels.Select(e => e.Enabled).SequenceEqual(y.Channels.Select(e => e.Enabled)) && (x as IRangeSelectDevice)?.SelectedRange.Id == (y as IRangeSelectDevice)?.SelectedRange.Id && x.Features.RequiresCalibration == y.Features.RequiresCalibration && (!x.Features.RequiresCalibration || x.Channels.Where(e => e.Enabled).SelectMany(ex => ex.Calibration).SequenceEqual(y.Channels.Where(e => e.Enabled).SelectMany(ex => ex.Calibration)));
    }

    public int GetHashCode(VelleNix.Device obj)
    {
        // Hashes by the serial number, which devices equal here share (Device.Equals compares it).
        return obj.SerialNumber.GetHashCode();
    }
}
