/*
 * Supplies shared setup for second-revision 1000-series devices: when trigger settings exist,
 * which bootloader serves firmware updates, and the full table of configuration parameters at
 * fixed positions. LoadConfigParameters fills ConfigParameters in a set order, calls
 * InitializeChannels partway through, and adds trigger entries only when the trigger feature is
 * on, leaving the trigger parameter itself to the virtual SetTriggerConfigParameter so a subclass
 * can bind it to another channel. Subclasses shown here that extend the table call the base method
 * first and then add or replace entries.
 */
using System;
using System.IO;

using VelleNix.Configuration;
using VelleNix.Configuration.PowerStatus;
using VelleNix.Channels;
using VelleNix.Calibration;
using VelleNix.Properties;

namespace VelleNix.Definitions.Series1000
{
    /// <summary>
    /// Base class for the 2nd revision of similar devices
    /// </summary>
    internal abstract class Device1000SeriesR2 : Device_1000R_HT
    {
        #region Properties

        /// <summary>
        /// Minor revision 0 gives false and 1 or higher gives true; several subclasses override
        /// this with a constant.
        /// </summary>
        protected override bool HasTriggerSettings => ModelInformation.Revision.Minor > 0;

        /// <summary>
        /// Gets the bootloader used for cart-based loggers
        /// </summary>
        internal override Bootloader Bootloader
        {
            get
            {
                // Throws NotSupportedException instead of returning null when the device has no
                // bootloader; each successful read builds a new BootloaderPR1000 on the current
                // Stream.
                if (!Features.HasBootloader)
                    throw new NotSupportedException(ExceptionsRes.FirmwareUpdatingNotSupported);

                return new BootloaderPR1000(Stream);
            }
        }

        #endregion
        #region Initializations

        protected override void LoadConfigParameters()
        {
            SetPowerStatusParameter();
            // The number pairs chain: each start plus its length gives the next start (22+4=26,
            // 26+4=30, 40+8=48, 81+12=93), so changing one shifts what the entries after it must
            // use.
            ConfigParameters[ConfigTypes.Address] = new AddressConfigParameter(22, 4, Endianness.LittleEndian);
            ConfigParameters[ConfigTypes.Wrap] = new WrapConfigParameter(26, 4, Endianness.LittleEndian);
            ConfigParameters[ConfigTypes.UpTime] = new UpTimeConfigParameter(30);
            ConfigParameters[ConfigTypes.LifeTimeReadings] = new TotalMeasurementsConfigParameter(34);
            ConfigParameters[ConfigTypes.LaunchDateTimeZone] = new LaunchDateTimeZoneConfigParameter(38, 2,
                Endianness.LittleEndian, Features.HasInternalClock);
            // Dividing TicksPerDay by the 86400 seconds in a day gives ticks per second; a
            // TicksPerDay of 864000 gives 10.
            ConfigParameters[ConfigTypes.Clock] = new SystemTimeConfigParameter("Last Seen SystemTime", 40, 8,
                Features.TicksPerDay / 86400);
            ConfigParameters[ConfigTypes.StartDate] = new StartDateConfigParameter(48, 8,
                Features.TicksPerDay / 86400);
            ConfigParameters[ConfigTypes.BootCounts] = new BootCountConfigParameter(56);
            ConfigParameters[ConfigTypes.AwakeTime] = new AwakeTimeConfigParameter(58);
            ConfigParameters[ConfigTypes.StopDate] = new StopDateConfigParameter(61, 8,
                Features.TicksPerDay / 86400);
            ConfigParameters[ConfigTypes.StopAddress] = new StopAddressConfigParameter(69, Endianness.LittleEndian);
            ConfigParameters[ConfigTypes.ReadingRate] = new ExtendedReadingRateConfigParameter(73);
            ConfigParameters[ConfigTypes.SerialNumber] = new SerialNumberConfigParameter(77, 4, Endianness.LittleEndian);
            ConfigParameters[ConfigTypes.DeviceID] = new DeviceIDConfigParameter(81, 12);
            ConfigParameters[ConfigTypes.Password] = new PasswordConfigParameter(93, Endianness.BigEndian);
            // Runs after the password entry and before the calibration and trigger entries.
            InitializeChannels(141);

            ConfigParameters[ConfigTypes.CalibrationID] = new CalibrationIDConfigParameter(137, 2, Endianness.LittleEndian);
            ConfigParameters[ConfigTypes.CalibrationDate] =
                new CalibrationDateConfigParameter(139, 2, Features.HasInternalClock);

            // Trigger entries exist only when the trigger feature is on, and the trigger count is
            // added together with the settings.
            if (Features.TriggerFeatures.HasTrigger)
            {
                SetTriggerConfigParameter();
                ConfigParameters[ConfigTypes.TriggerCount] = new TriggerCountConfigParameter(219, 4, Endianness.LittleEndian);
            }

            // Added for every device of this family, with the error counters placed two apart from
            // 256 to 268 and the build revision at 270.
            ConfigParameters[ConfigTypes.EnhancedErrorCode] = new EnhancedErrorCodeConfigParameter(234);
            ConfigParameters[ConfigTypes.HardwareRevision] = new HardwareRevisionConfigParameter(254);
            ConfigParameters[ConfigTypes.RealTimeClockErrorCount] = new UInt16ConfigParameter("RTC Error Count", 256);
            ConfigParameters[ConfigTypes.AdcErrorCount] = new UInt16ConfigParameter("ADC Error Count", 258);
            ConfigParameters[ConfigTypes.FlashErrorCount] = new UInt16ConfigParameter("Flash Error Count", 260);
            ConfigParameters[ConfigTypes.PressureErrorCount] = new UInt16ConfigParameter("Pressure Error Count", 262);
            ConfigParameters[ConfigTypes.EepromErrorCount] = new UInt16ConfigParameter("EEPROM Error Count", 264);
            ConfigParameters[ConfigTypes.GenericErrorCount] = new UInt16ConfigParameter("Generic Error Count", 266);
            ConfigParameters[ConfigTypes.TemperatureHumidityErrorCount] = new UInt16ConfigParameter("Temp Humid Error Count", 268);
            ConfigParameters[ConfigTypes.BuildRevision] = new UInt32ConfigParameter("Build Revision", 270);
        }

        /// <summary>
        /// Binds the trigger to MeasurementChannels[0], so at least one channel must be defined
        /// before LoadConfigParameters reaches this; that channel's HasTrigger is set to match.
        /// </summary>
        protected override void SetTriggerConfigParameter()
        {
            ConfigParameters[ConfigTypes.TriggerSettings] = new CalShiftBoardRTriggerSettingsConfigParameter(201, 18, MeasurementChannels[0]);
            MeasurementChannels[0].HasTrigger = true;
        }

        #endregion
    }
}
