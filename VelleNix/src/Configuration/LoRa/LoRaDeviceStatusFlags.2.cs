/*
 * Maps five device status flags onto single bits of the inherited _bits array. The declaration
 * order differs from the bit order: the clock flag is bit 0.
 */
namespace VelleNix.Configuration.LoRa
{
	internal class LoRaDeviceStatusFlags : BitFlagSettings
	{
		internal bool IsRunning { get => _bits[1]; set => _bits[1] = value; }
		internal bool IsArmed { get => _bits[2]; set => _bits[2] = value; }
		internal bool IsClockEnabled { get => _bits[0]; set => _bits[0] = value; }
		internal bool IsRtccEnabled { get => _bits[3]; set => _bits[3] = value; }
		internal bool CanEditIntervals { get => _bits[4]; set => _bits[4] = value; }
	}
}
