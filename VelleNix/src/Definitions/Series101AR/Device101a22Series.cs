/*
 * Lays out the configuration memory shared by this logger family. LoadConfigParameters registers
 * each setting under its ConfigTypes key at a fixed byte offset and lets InitializeChannels place
 * channel settings at 141. It then adds thermocouple, engineering-unit, alarm and trigger
 * parameters only when Features enable them. The alarm and trigger setup, which subclasses may
 * override, binds to the last measurement channel. Bootloader picks a firmware-update helper by
 * revision major, and DecodeStatusBytes reports every reading as OK.
 */
using System;
using System.Linq;
using MTCommon;
using MTCommon.Extensions;
using VelleNix.Configuration;
using VelleNix.Configuration.PowerStatus;
using VelleNix.Channels;
using VelleNix.Properties;
using VelleNix.Definitions.SeriesBTemp;

namespace VelleNix.Definitions.Series101AR
{
    internal abstract class Device101A22Series : Device_BoardR
    {
        /// <summary>
        /// Seconds in a day; TicksPerDay / SECONDS_DAY gives the device ticks per second.
        /// </summary>
        private const int SECONDS_DAY = 86400;

        // The factory picks an A22 class by the logger's revision (a TC101A above major 3 and so
        // on), so the revision it hands on is the one supported.
        internal Device101A22Series(ModelInformation modelInformation)
            : base(modelInformation, new ModelInformation.SupportedRevisions(modelInformation.Revision.Major, modelInformation.Revision.Minor, modelInformation.Revision.Minor), false, true)
        {
        }

        /// <summary>
        /// Passes the device Stream to the chosen helper; a device whose Features lack a bootloader
        /// gets NotSupportedException instead.
        /// </summary>
        internal override BootloaderBase Bootloader
        {
            get
            {
                if (Features.HasBootloader)
                {
                    // Majors below 6 and major 9 use BootloaderPR1000; other majors go by parity,
                    // so 6 or 8 give Length256BootloaderPR1000 and 7 gives
                    // Length512BootloaderPR1000. The cast gives both inner branches the
                    // BootloaderBase type.
                    return this.ModelInformation.Revision.Major < 6 || this.ModelInformation.Revision.Major == 9 ? new BootloaderPR1000(Stream) :
                        this.ModelInformation.Revision.Major % 2 == 0 ? (BootloaderBase)new Length256BootloaderPR1000(Stream) : new Length512BootloaderPR1000(Stream);
                }
                else
                {
                    throw new NotSupportedException(ExceptionsRes.FirmwareUpdatingNotSupported);
                }
            }
        }

        /// <summary>
        /// Many fields sit back to back, e.g. Address 22–25 then Wrap 26–29, and Clock 40–47 then
        /// StartDate 48–55.
        /// </summary>
        protected override void LoadConfigParameters()
        {
            ConfigParameters[ConfigTypes.PowerStatus] = new BoardRPowerStatusConfigParameter(8);

            ConfigParameters[ConfigTypes.Address] = new AddressConfigParameter(22, 4, Endianness.LittleEndian);
            ConfigParameters[ConfigTypes.Wrap] = new WrapConfigParameter(26, 4, Endianness.LittleEndian);
            ConfigParameters[ConfigTypes.UpTime] = new UpTimeConfigParameter(30);
            ConfigParameters[ConfigTypes.LifeTimeReadings] = new TotalMeasurementsConfigParameter(34);

            ConfigParameters[ConfigTypes.LaunchDateTimeZone] = new LaunchDateTimeZoneConfigParameter(38, 2, Endianness.LittleEndian, Features.HasInternalClock);
            // TicksPerDay / SECONDS_DAY is integer division, so a fractional tick rate is
            // truncated; 8,640,000 ticks per day would give 100.
            ConfigParameters[ConfigTypes.Clock] = new SystemTimeConfigParameter(Resources.SystemTime, 40, 8, Features.TicksPerDay / SECONDS_DAY);
            ConfigParameters[ConfigTypes.StartDate] = new StartDateConfigParameter(48, 8, Features.TicksPerDay / SECONDS_DAY);
            ConfigParameters[ConfigTypes.BootCounts] = new BootCountConfigParameter(56);
            ConfigParameters[ConfigTypes.AwakeTime] = new AwakeTimeConfigParameter(58);
            ConfigParameters[ConfigTypes.StopDate] = new StopDateConfigParameter(61, 8, Features.TicksPerDay / SECONDS_DAY);
            ConfigParameters[ConfigTypes.StopAddress] = new StopAddressConfigParameter(69, Endianness.LittleEndian);
            ConfigParameters[ConfigTypes.ReadingRate] = new ExtendedReadingRateConfigParameter(73);

            ConfigParameters[ConfigTypes.SerialNumber] = new SerialNumberConfigParameter(77, 4, Endianness.LittleEndian);
            ConfigParameters[ConfigTypes.DeviceID] = new DeviceIDConfigParameter(81, 12);
            ConfigParameters[ConfigTypes.Password] = new PasswordConfigParameter(93, Endianness.BigEndian);

            //Initialize the device's channels and set the configuration offset relative
            InitializeChannels(141);

            // CalibrationID 137–138 and CalibrationDate 139–140 end just before 141, where the
            // channel configuration starts.
            ConfigParameters[ConfigTypes.CalibrationID] = new CalibrationIDConfigParameter(137, 2, Endianness.LittleEndian);
            ConfigParameters[ConfigTypes.CalibrationDate] = new CalibrationDateConfigParameter(139, 2, Features.HasInternalClock);

            //Specific Configurations dependent on subtype            
            if (Features.DeviceType == Device.SpecialDeviceType.Thermocouple)
                ConfigParameters[ConfigTypes.SpecialDeviceType] = new ThermocoupleTypeConfigParameter(110, Features.UsesTCLowMVCal);

            if (Features.HasEngineeringUnits)
            {
                ConfigParameters[ConfigTypes.EngineeringUnitsStatus] = new EngineeringUnitStatusConfigParameter(111);

                // Only the first channel reporting HasEngineeringUnits gets the 17-byte parameter,
                // which starts at 111 like the status parameter; with no such channel only the
                // status is registered.
                if (MeasurementChannels.Where((b) => b.HasEngineeringUnits).FirstOrDefault() is Channel c)
                    c.EngineeringUnitConfigParameter = new EngineeringUnitParameter(111, 17, ConfigParameters, c.DisplayUnit);
            }

            // Alarm and trigger setup call MeasurementChannels.Last(), which throws if no channel
            // was defined.
            if (Features.AlarmFeatures.HasAlarm)
                SetAlarmConfigParameter();

            if (Features.TriggerFeatures.HasTrigger)
            {
                SetTriggerConfigParameter();
                // TriggerCount starts at 227, right after the 18 trigger bytes at 209–226.
                ConfigParameters[ConfigTypes.TriggerCount] = new TriggerCountConfigParameter(227, 4, Endianness.LittleEndian);
            }

            ConfigParameters[ConfigTypes.EnhancedErrorCode] = new EnhancedErrorCodeConfigParameter(234);
            ConfigParameters[ConfigTypes.HardwareRevision] = new HardwareRevisionConfigParameter(254);
            // Each counter is two bytes, so they fill 256–269 in order and BuildRevision follows
            // at 270.
            ConfigParameters[ConfigTypes.RealTimeClockErrorCount] = new UInt16ConfigParameter("RealTimeClockErrorCount", 256);
            ConfigParameters[ConfigTypes.AdcErrorCount] = new UInt16ConfigParameter("AdcErrorCount", 258);
            ConfigParameters[ConfigTypes.FlashErrorCount] = new UInt16ConfigParameter("FlashErrorCount", 260);
            ConfigParameters[ConfigTypes.PressureErrorCount] = new UInt16ConfigParameter("PressureErrorCount", 262);
            ConfigParameters[ConfigTypes.EepromErrorCount] = new UInt16ConfigParameter("EepromErrorCount", 264);
            ConfigParameters[ConfigTypes.GenericErrorCount] = new UInt16ConfigParameter("GenericErrorCount", 266);
            ConfigParameters[ConfigTypes.TemperatureHumidityErrorCount] = new UInt16ConfigParameter("TemperatureHumidityErrorCount", 268);
            ConfigParameters[ConfigTypes.BuildRevision] = new UInt32ConfigParameter("BuildRevision", 270);
        }

        /// <summary>
        /// The alarm block starts at 97 and is one byte plus twice the last channel's length, plus
        /// four with alarm delay: a 2-byte channel gives 5 bytes, or 9 with delay. The same object
        /// is stored on the channel and in ConfigParameters.
        /// </summary>
        protected override void SetAlarmConfigParameter()
        {
            var channel = MeasurementChannels.Last();
            ConfigParameters[ConfigTypes.AlarmSettings] = channel.AlarmSettingsConfigParameter = new CalShiftAlarmSettingsParameter(97, (1 + channel.Length * 2) + (Features.AlarmFeatures.HasAlarmDelay ? 4 : 0), Endianness.LittleEndian,
                Features.AlarmFeatures.HasAlarmWarning, Features.AlarmFeatures.HasAlarmDelay, Features.AlarmFeatures.HasCumulativeAlarmDelay, Features.TicksPerDay, 0, channel);
        }

        protected override void SetTriggerConfigParameter()
        {
            var lastChannel = MeasurementChannels.Last();
            // Trigger settings cover only the last channel, which is then flagged HasTrigger.
            ConfigParameters[ConfigTypes.TriggerSettings] = new CalShiftBoardRTriggerSettingsConfigParameter(209, 18, new Channel[] { lastChannel });
            lastChannel.HasTrigger = true;
        }

        /// <summary>
        /// The bytes and indexes are ignored.
        /// </summary>
        protected override Device.ReadingStatus DecodeStatusBytes(byte[] b, int c, int d)
        {
            return Device.ReadingStatus.OK;
        }
    }
}
