/*
 * Registers the configuration parameters for one shared device layout, each at a fixed byte offset
 * and length, keyed by ConfigTypes in ConfigParameters. Optional entries are added only when the
 * model's Features call for them. Most multi-byte fields use big-endian order. Subclasses pass the
 * model details to the base Device constructor.
 */
using VelleNix.Channels;
using VelleNix.Configuration;
using VelleNix.Properties;
using System.Linq;

namespace VelleNix
{
    internal abstract class Device_Standard128 : Device
    {
        internal Device_Standard128(ModelInformation modelInformation) : base(modelInformation)
        {
        }

        protected override void LoadConfigParameters()
        {
            // The wrap field is placed so it ends at byte 16, so its start moves back as its
            // length grows; a 2-byte field starts at 14.
            if (Features.HasWraparound)
                ConfigParameters[ConfigTypes.Wrap] = new WrapConfigParameter(16 - WrapByteLength, WrapByteLength, Endianness.BigEndian);

            // The address likewise ends at byte 20; with 3 bytes it starts at 17.
            ConfigParameters[ConfigTypes.Address] = new AddressConfigParameter(20 - AddressByteLength, AddressByteLength, Endianness.BigEndian);

            if (Features.RealTimeClockType != RealTimeClockType.None)
                ConfigParameters[ConfigTypes.Clock] = new ClockConfigParameter(Resources.Clock, 20, 4, Endianness.BigEndian, Features.HasInternalClock, Features.RealTimeClockType);

            if (Features.PushbuttonType == DevicePushbuttonType.StartStopTimed)
                ConfigParameters[ConfigTypes.StartTimer] = new StartTimerConfigParameter(21, 3, Endianness.BigEndian, Features.StartDelayTicks, Features.TicksPerDay);

            ConfigParameters[ConfigTypes.LaunchDateTimeZone] = new LaunchDateTimeZoneConfigParameter(24, 5, Endianness.BigEndian, Features.HasInternalClock);
            ConfigParameters[ConfigTypes.StartDelay] = new StartDelayConfigParameter(35, 3, Endianness.BigEndian, Features.StartDelayTicks, Features.TicksPerDay);
            ConfigParameters[ConfigTypes.ReadingRate] = new StandardReadingRateConfigParameter(38, typeof(enumReadingRatesStandard));

            ConfigParameters[ConfigTypes.SerialNumber] = new SerialNumberConfigParameter(41, 3, Endianness.BigEndian);
            ConfigParameters[ConfigTypes.DeviceID] = new DeviceIDConfigParameter(44, 6);

            if (Features.HasPassword)
                ConfigParameters[ConfigTypes.Password] = new PasswordConfigParameter(50, Endianness.BigEndian);

            // Channels must exist before the RTD branch below, which builds its parameter only
            // from measurement channels that have an RTD.
            InitializeChannels(60);

            // Thermocouple and RTD devices share byte 54 for their type; other device types add no
            // entry.
            if (Features.DeviceType == SpecialDeviceType.Thermocouple)
                ConfigParameters[ConfigTypes.SpecialDeviceType] = new ThermocoupleTypeConfigParameter(54, Features.UsesTCLowMVCal);
            else if (Features.DeviceType == SpecialDeviceType.RTD)
                ConfigParameters[ConfigTypes.SpecialDeviceType] = new RTDTypeConfigParameter(54, 1, MeasurementChannels.Where(b => b.HasRTD).ToArray());

            ConfigParameters[ConfigTypes.CalibrationDate] = new CalibrationDateConfigParameter(58, 2, Features.HasInternalClock);
        }
    }
}
