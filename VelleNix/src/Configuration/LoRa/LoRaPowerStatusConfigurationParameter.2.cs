/*
 * Decodes a power status block that has flag bits in byte 0 and a raw voltage reading in bytes
 * 2–3, and it always reports a single power source.
 */
using System;
using MTCommon.Extensions;

namespace VelleNix.Configuration.LoRa
{
  internal class LoRaPowerStatusConfigurationParameter : BoardRPowerStatusConfigParameter
  {
    private bool _isBatteryPresent;
    private bool _batteryLow;
    protected override bool DualPowerSource => false;

    public bool IsBatteryPresent
    {
      get => _isBatteryPresent;
      private set
      {
        // Raises change notification only when the value actually changes.
        if (_isBatteryPresent == value)
          return;

        _isBatteryPresent = value;
        OnPropertyChanged(nameof(IsBatteryPresent));
      }
    }

    public override bool BatteryLow => _batteryLow;

    protected override void TranslateToParameter(byte[] erg)
    {
      var convertedValue = erg[0];
      IsBatteryPresent = convertedValue.BitTest(0);
      _batteryLow = convertedValue.BitTest(1);
      ResetWhileStopped = convertedValue.BitTest(2);
      ResetWhileDelayStart = convertedValue.BitTest(3);
      ResetWhileLogging = convertedValue.BitTest(4);
      // Multiplies the 16-bit reading by 0.001221 and divides by 0.3125, e.g. 1000 counts give
      // 1.221 / 0.3125 = 3.9072.
      BatteryVoltage = BitConverter.ToUInt16(erg, 2) * 0.001221 / 0.3125;
    }
  }
}
