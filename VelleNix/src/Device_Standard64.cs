/*
 * Declares, for an abstract device family, where each configuration parameter sits in the
 * configuration bytes. The constructor fixes calibration size and operating range.
 * LoadConfigParameters fills the ConfigParameters map at fixed numeric positions, mostly
 * big-endian. Optional entries are added only when the matching Features flag or type is set.
 * Reading rates load through LoadReadingRates with a factor of 1.0.
 */
using VelleNix.Channels;
using VelleNix.Configuration;
using VelleNix.Properties;
using System.Linq;

namespace VelleNix
{
  internal abstract class Device_Standard64 : Device
  {
    /// <summary>
    /// The base constructor runs first, so these values then apply to every derived model.
    /// </summary>
    internal Device_Standard64(ModelInformation lModelInformation) : base(lModelInformation) 
    {
      CalibrationByteLength = 8;
      Features.OperatingRange = new Range(-40, 80);
    }
    /// <summary>
    /// The fixed fields follow one another without gaps. Serial number 4+3 ends at 7, launch date
    /// 7+5 at 12, reading rate takes 12, start delay 13+3 ends at 16, device ID 16+6 at 22,
    /// calibration date 22+2 at 24, where channels begin.
    /// </summary>
    protected override void LoadConfigParameters()
    {
      Channel Ch;
      ConfigParameters[ConfigTypes.Address] = new AddressConfigParameter(
        2, AddressByteLength, Endianness.BigEndian);
      ConfigParameters[ConfigTypes.SerialNumber] = new SerialNumberConfigParameter(
        4, 3, Endianness.BigEndian);
      ConfigParameters[ConfigTypes.LaunchDateTimeZone] = new LaunchDateTimeZoneConfigParameter(
        7, 5, Endianness.BigEndian, Features.HasInternalClock);
      ConfigParameters[ConfigTypes.ReadingRate] = new StandardReadingRateConfigParameter(
        12, typeof(enumReadingRatesStandard));
      ConfigParameters[ConfigTypes.StartDelay] = new StartDelayConfigParameter(
        13, 3, Endianness.BigEndian, Features.StartDelayTicks, Features.TicksPerDay);
      ConfigParameters[ConfigTypes.DeviceID] = new DeviceIDConfigParameter(
        16, 6);
      if (Features.RequiresCalibration)
        ConfigParameters[ConfigTypes.CalibrationDate] = new CalibrationDateConfigParameter(
          22, 2, Features.HasInternalClock);
      // Must run before the engineering-unit and RTD steps below, because both filter
      // MeasurementChannels.
      InitializeChannels(24);
      if (Features.HasEngineeringUnits)
      {
        ConfigParameters[ConfigTypes.EngineeringUnitsStatus] = new EngineeringUnitStatusConfigParameter(
          40);
        // Each qualifying channel gets its own parameter built from the shared status position 40
        // and the ConfigParameters map.
        foreach (Channel ChannelItem in MeasurementChannels.Where(o => o.HasEngineeringUnits))
        {
          Ch = ChannelItem;
          Ch.EngineeringUnitConfigParameter = new EngineeringUnitParameter(40,
            17, ConfigParameters, Ch.DisplayUnit);
        }
      }
      // At most one special-type parameter is stored at 57, and other device types leave that key
      // unset.
      if (Features.DeviceType == SpecialDeviceType.Thermocouple)
      {
        ConfigParameters[ConfigTypes.SpecialDeviceType] =
        new ThermocoupleTypeConfigParameter(57, Features.UsesTCLowMVCal);
      }
      else if (Features.DeviceType == SpecialDeviceType.RTD)
      {
        ConfigParameters[ConfigTypes.SpecialDeviceType] = new RTDTypeConfigParameter(57,
          1, MeasurementChannels.Where(o => o.HasRTD).ToArray());
      }
      else if (Features.DeviceType == SpecialDeviceType.PulseLockout)
      {
        ConfigParameters[ConfigTypes.SpecialDeviceType] =
        new PulseLockoutConfigParameter(57, 1, 0.005);
      }
      if (Features.HasWraparound)
        ConfigParameters[ConfigTypes.Wrap] = new WrapConfigParameter(58,
          WrapByteLength, Endianness.BigEndian);
      if (Features.RealTimeClockType != RealTimeClockType.None)
      {
        ConfigParameters[ConfigTypes.Clock] = new ClockConfigParameter(Resources.Clock, 60,
          4, Endianness.BigEndian, Features.HasInternalClock, Features.RealTimeClockType);
      }
      // Uses the same tick settings as the start delay parameter.
      if (Features.PushbuttonType == DevicePushbuttonType.StartStopTimed)
      {
        ConfigParameters[ConfigTypes.StartTimer] = new StartTimerConfigParameter(
          61, 3, Endianness.BigEndian, Features.StartDelayTicks,
          Features.TicksPerDay);
      }
    }
    protected override void IntializeSupportedReadingRates()
    {
      LoadReadingRates(1.0);
    }
  }
}
