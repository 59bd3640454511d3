/*
 * Abstract base for the R2 1000-series loggers that maps each configuration setting to a fixed
 * byte offset in the device's configuration block and supplies the firmware bootloader.
 * LoadConfigParameters fills the ConfigParameters table in one pass. Subclasses call it first and
 * then replace or add entries, since a later assignment to the same key wins. The trigger block
 * indexes MeasurementChannels, so channels must already be defined when it is set.
 */
using System;
using System.IO;
using VelleNix.Channels;
using VelleNix.Configuration;
using VelleNix.Configuration.PowerStatus;

namespace VelleNix.Definitions.Series1000
{
    internal abstract class Device1000SeriesR2 : Device_1000R_HT
    {
        internal Device1000SeriesR2(ModelInformation modelInformation)
            : base(modelInformation)
        {
        }

        internal Device1000SeriesR2(ModelInformation modelInformation, ModelInformation.SupportedRevisions supportedRevisions)
            : base(modelInformation, supportedRevisions)
        {
        }

        #region Properties
        /// <summary>
        /// Trigger settings exist only from minor revision 1 upward; an x.0 revision reports none.
        /// </summary>
        protected override bool HasTriggerSettings => ModelInformation.Revision.Minor > 0;

        internal override BootloaderBase Bootloader
        {
            get
            {
                // Without the bootloader feature, reading this property throws
                // NotSupportedException instead of returning a value.
                if (Features.HasBootloader)
                    return new BootloaderPR1000(Stream);

                throw new NotSupportedException(Properties.ExceptionsRes.FirmwareUpdatingNotSupported);
            }
        }
        #endregion Properties

        #region Method Overrides
        protected override void LoadConfigParameters()
        {
            SetPowerStatusParameter();

            // The settings sit back to back: address 22–25, wrap 26–29, up time 30, lifetime
            // readings 34, time zone 38–39, clock 40–47 and start date 48–55.
            ConfigParameters[ConfigTypes.Address] = new AddressConfigParameter(22, 4, Endianness.LittleEndian);
            ConfigParameters[ConfigTypes.Wrap] = new WrapConfigParameter(26, 4, Endianness.LittleEndian);
            ConfigParameters[ConfigTypes.UpTime] = new UpTimeConfigParameter(30);
            ConfigParameters[ConfigTypes.LifeTimeReadings] = new TotalMeasurementsConfigParameter(34);
            ConfigParameters[ConfigTypes.LaunchDateTimeZone] = new LaunchDateTimeZoneConfigParameter(38, 2, Endianness.LittleEndian, Features.HasInternalClock);
            // Dividing ticks per day by 86400, the number of seconds in a day, gives ticks per
            // second for the 8-byte clock and the start and stop dates.
            ConfigParameters[ConfigTypes.Clock] = new SystemTimeConfigParameter("CurrentDateTime" , 40, 8, Features.TicksPerDay / 86400);
            ConfigParameters[ConfigTypes.StartDate] = new StartDateConfigParameter(48, 8, Features.TicksPerDay / 86400);
            ConfigParameters[ConfigTypes.BootCounts] = new BootCountConfigParameter(56);
            ConfigParameters[ConfigTypes.AwakeTime] = new AwakeTimeConfigParameter(58);
            // The stop date takes 61–68, which leaves the stop address at 69, reading rate at 73,
            // serial number at 77–80 and the 12-byte device ID at 81–92.
            ConfigParameters[ConfigTypes.StopDate] = new StopDateConfigParameter(61, 8, Features.TicksPerDay / 86400);
            ConfigParameters[ConfigTypes.StopAddress] = new StopAddressConfigParameter(69, Endianness.LittleEndian);
            ConfigParameters[ConfigTypes.ReadingRate] = new ExtendedReadingRateConfigParameter(73);
            ConfigParameters[ConfigTypes.SerialNumber] = new SerialNumberConfigParameter(77, 4, Endianness.LittleEndian);
            ConfigParameters[ConfigTypes.DeviceID] = new DeviceIDConfigParameter(81, 12);
            ConfigParameters[ConfigTypes.Password] = new PasswordConfigParameter(93, Endianness.BigEndian);
            // 141 is the byte just past the calibration date at 139–140, which follows the
            // calibration ID at 137–138.
            InitializeChannels(141);
            ConfigParameters[ConfigTypes.CalibrationID] = new CalibrationIDConfigParameter(137, 2, Endianness.LittleEndian);
            ConfigParameters[ConfigTypes.CalibrationDate] = new CalibrationDateConfigParameter(139, 2, Features.HasInternalClock);
            
            // Trigger settings at 201–218 and the 4-byte trigger count at 219–222 are registered
            // only for devices with a trigger.
            if (Features.TriggerFeatures.HasTrigger)
            {
                SetTriggerConfigParameter();
                ConfigParameters[ConfigTypes.TriggerCount] = new TriggerCountConfigParameter(219, 4, Endianness.LittleEndian);
            }

            ConfigParameters[ConfigTypes.EnhancedErrorCode] = new EnhancedErrorCodeConfigParameter(234);
            ConfigParameters[ConfigTypes.HardwareRevision] = new HardwareRevisionConfigParameter(254);
            // The diagnostic counters are 2-byte values placed every two bytes from 256 to 268,
            // followed by a 4-byte build number at 270.
            ConfigParameters[ConfigTypes.RealTimeClockErrorCount] = new UInt16ConfigParameter("ReadTimeClockErrorCount" ,256);
            ConfigParameters[ConfigTypes.AdcErrorCount] = new UInt16ConfigParameter("AdcErrorCount", 258);
            ConfigParameters[ConfigTypes.FlashErrorCount] = new UInt16ConfigParameter("FlashErrorCount", 260);
            ConfigParameters[ConfigTypes.PressureErrorCount] = new UInt16ConfigParameter("PressureErrorCount", 262);
            ConfigParameters[ConfigTypes.EepromErrorCount] = new UInt16ConfigParameter("EepromErrorCount", 264);
            ConfigParameters[ConfigTypes.GenericErrorCount] = new UInt16ConfigParameter("GenericErrorCount", 266);
            ConfigParameters[ConfigTypes.TemperatureHumidityErrorCount] = new UInt16ConfigParameter("TemperatureHumidityErrorCount", 268);
            ConfigParameters[ConfigTypes.BuildRevision] = new UInt32ConfigParameter("BuildNumber", 270);
        }

        protected override void SetTriggerConfigParameter()
        {
            // The 18-byte trigger block at 201 watches only the first channel, which is flagged as
            // having a trigger. Subclasses that trigger on another channel override this.
            ConfigParameters[ConfigTypes.TriggerSettings] = new CalShiftBoardRTriggerSettingsConfigParameter(201, 18, new Channel[] { MeasurementChannels[0], });
            MeasurementChannels[0].HasTrigger = true;
        }
        #endregion
    }
}
