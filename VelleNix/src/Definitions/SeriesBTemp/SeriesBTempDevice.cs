/*
 * Holds what every BTemp variant shares: the configuration block layout as a table of config
 * parameters, alarm and trigger settings bound to the last measurement channel, a retrying command
 * that blocks the buttons, and the reading decoder. Decoding pulls burst and error flags from the
 * top two bits of the first channel's last byte and clears them. It then lets the base class
 * convert the bytes and stamps one annotation onto every channel value.
 */
using VelleNix.Channels;
using VelleNix.Configuration;
using VelleNix.Properties;
using MTCommon;
using MTCommon.Extensions;
using System;
using System.Linq;

namespace VelleNix.Definitions.SeriesBTemp
{
    abstract class SeriesBTempDevice : Device_BoardR
    {
        internal SeriesBTempDevice(ModelInformation modelInformation)
            : base(modelInformation, new ModelInformation.SupportedRevisions(1, 0, 0), false, true)
        {
        }

        protected override bool HasTriggerSettings => true;

        internal override BootloaderBase Bootloader => new BootloaderBTemp(Stream);

        /// <summary>
        /// Returns without sending anything when the flag already equals the requested value.
        /// </summary>
        internal void ToggleButtonsBlocked(bool blocked)
        {
            if(StatusFlags.BTempButtonsBlocked == blocked)
                return;

            // Makes up to three attempts. Each attempt, while connected, sends the command, calls
            // UpdateConfiguration and stops as soon as the flag matches. If COMConnected stays
            // false, the loop does nothing and the TimeoutException below is thrown.
            for(int i = 0; i < 3; ++i)
            {
                if(COMConnected)
                {
                    Stream?.SendCommandCollectResponse(CommandSet.CommandNoResponse(COMCommand.BTEMP_BLOCK_BUTTONS));

                    UpdateConfiguration();

                    if(StatusFlags.BTempButtonsBlocked == blocked)
                        return;
                }
            }

            throw new TimeoutException(String.Format(ExceptionsRes.UnableToWriteParameterFormat, "BTemp Buttons Blocked"));
        }

        protected override void InitializeIcon()
        {
            Icon = Resources.BTemp;
        }

        protected override void TranslateStatusFlags()
        {
            base.TranslateStatusFlags();

            // Only the first four configuration bytes are inspected, and Array.Copy throws if
            // Configuration holds fewer than four. Bit 13 of these bytes reports whether the
            // buttons are blocked.
            byte[] configuration = new byte[4];

            Array.Copy(Configuration, 0, configuration, 0, 4);

            StatusFlags.BTempButtonsBlocked = configuration.BitTest(13);
        }

        #region Load Properties

        /// <summary>
        /// Maps each ConfigTypes key to a parameter at a fixed position in the configuration block.
        /// Where a size is given, the next field begins where the previous one ends. For example,
        /// Address at 9 with 4 bytes reaches Wrap at 13, and Clock at 19 with 8 bytes reaches
        /// AwakeTime at 27.
        /// </summary>
        protected override void LoadConfigParameters()
        {
            // Device Status Parameter
            ConfigParameters[ConfigTypes.PowerStatus] = new BTempPowerStatusConfigParameter(4);

            ConfigParameters[ConfigTypes.ChannelEnable] = new ChannelEnableConfigParameter(8, 1);

            ConfigParameters[ConfigTypes.Address] = new AddressConfigParameter(9, 4, Endianness.LittleEndian);

            ConfigParameters[ConfigTypes.Wrap] = new WrapConfigParameter(13, 4, Endianness.LittleEndian);

            ConfigParameters[ConfigTypes.LaunchDateTimeZone] = new LaunchDateTimeZoneConfigParameter(17, 2, Endianness.LittleEndian, Features.HasInternalClock);

            // Features.TicksPerDay / 86400 turns the per-day tick count into ticks per second. The
            // same scale is handed to the start and stop date parameters.
            ConfigParameters[ConfigTypes.Clock] = new SystemTimeConfigParameter("Clock", 19, 8, Features.TicksPerDay / 86400);

            ConfigParameters[ConfigTypes.AwakeTime] = new AwakeTimeConfigParameter(27);

            ConfigParameters[ConfigTypes.UpTime] = new UpTimeConfigParameter(30);

            ConfigParameters[ConfigTypes.BootCounts] = new BootCountConfigParameter(34);

            ConfigParameters[ConfigTypes.LifeTimeReadings] = new TotalMeasurementsConfigParameter(36);

            ConfigParameters[ConfigTypes.StartDate] = new StartDateConfigParameter(40, 8, Features.TicksPerDay / 86400);

            ConfigParameters[ConfigTypes.StopDate] = new StopDateConfigParameter(48, 8, Features.TicksPerDay / 86400);

            ConfigParameters[ConfigTypes.StopAddress] = new StopAddressConfigParameter(56, Endianness.LittleEndian);

            ConfigParameters[ConfigTypes.ReadingRate] = new ExtendedReadingRateConfigParameter(60);

            ConfigParameters[ConfigTypes.SerialNumber] = new SerialNumberConfigParameter(64, 4, Endianness.LittleEndian);

            ConfigParameters[ConfigTypes.DeviceID] = new DeviceIDConfigParameter(68, 12);

            ConfigParameters[ConfigTypes.Password] = new PasswordConfigParameter(80, Endianness.BigEndian);

            // Channel setup runs before the trigger, engineering-unit and alarm steps below, all
            // of which read MeasurementChannels. The calibration fields end at 147 (143 + 2, then
            // 145 + 2), which is the value passed here.
            InitializeChannels(147);

            // TriggerCount spans 84 + 4 bytes, and the trigger settings made in
            // SetTriggerConfigParameter start at 89.
            ConfigParameters[ConfigTypes.TriggerCount] = new TriggerCountConfigParameter(84, 4, Endianness.LittleEndian);

            if(Features.TriggerFeatures.HasTrigger)
                SetTriggerConfigParameter();

            // Thermocouple and engineering-unit devices both use position 111. The else-if
            // registers only one of them, and the thermocouple type takes precedence when both
            // apply.
            if(Features.DeviceType == SpecialDeviceType.Thermocouple)
            {
                ConfigParameters[ConfigTypes.SpecialDeviceType] = new ThermocoupleTypeConfigParameter(111, false);
            }
            else if(Features.HasEngineeringUnits)
            {
                ConfigParameters[ConfigTypes.EngineeringUnitsStatus] = new Rev2EngineeringUnitStatusConfigParameter(111);
                // Only the first channel reporting engineering units gets the unit parameter. If
                // none does, only the status parameter is added.
                Channel tc = MeasurementChannels.Where(x => x.HasEngineeringUnits).FirstOrDefault();
                if(tc != null)
                    tc.EngineeringUnitConfigParameter = new Rev2EngineeringUnitParameter(111, ConfigParameters, tc.DisplayUnit);
            }

            if(Features.RequiresCalibration)
            {
                ConfigParameters[ConfigTypes.CalibrationID] = new CalibrationIDConfigParameter(143, 2, Endianness.LittleEndian);

                ConfigParameters[ConfigTypes.CalibrationDate] = new CalibrationDateConfigParameter(145, 2, Features.HasInternalClock);
            }

            ConfigParameters[ConfigTypes.EnhancedErrorCode] = new VelleNix.Configuration.PowerStatus.EnhancedErrorCodeConfigParameter(267);
            ConfigParameters[ConfigTypes.HardwareRevision] = new HardwareRevisionConfigParameter(271);

            if(Features.AlarmFeatures.HasAlarm)
                SetAlarmConfigParameter();

            // Diagnostic fields
            ConfigParameters[ConfigTypes.RealTimeClockErrorCount] = new UInt16ConfigParameter("Real Time Clock Error Count", 273);
            // The diagnostic counters sit two positions apart from 273 to 281, matching their
            // 16-bit width, and the 32-bit build revision follows at 283.
            ConfigParameters[ConfigTypes.AdcErrorCount] = new UInt16ConfigParameter("ADC Error Count", 275);
            ConfigParameters[ConfigTypes.FlashErrorCount] = new UInt16ConfigParameter("Flash Error Count", 277);
            ConfigParameters[ConfigTypes.EepromErrorCount] = new UInt16ConfigParameter("EEPROM Error Count", 279);
            ConfigParameters[ConfigTypes.GenericErrorCount] = new UInt16ConfigParameter("Generic Error Count", 281);
            ConfigParameters[ConfigTypes.BuildRevision] = new UInt32ConfigParameter("Firmware Build Revision", 283);
        }

        /// <summary>
        /// Binds one alarm settings parameter at 215 to the last measurement channel only. It
        /// stores the parameter on that channel and in ConfigParameters, so both paths reach the
        /// same object. MeasurementChannels.Last() throws if no channel exists.
        /// </summary>
        protected override void SetAlarmConfigParameter()
        {
            Channel lastChannel = MeasurementChannels.Last();

            // The size is 1, plus twice the channel's length, plus 4 when alarm delay is
            // supported. For a 2-byte channel that is 1 + 4 + 4 = 9 with delay, or 5 without.
            RawAlarmSettingsParameter alarmSettings = new RawAlarmSettingsParameter(215,
                                                                                        1 + (lastChannel.Length * 2) + (Features.AlarmFeatures.HasAlarmDelay == true ? 4 : 0),
                                                                                        Endianness.LittleEndian,
                                                                                        Features.TicksPerDay,
                                                                                        Features.AlarmFeatures.HasAlarmDelay,
                                                                                        Features.AlarmFeatures.HasCumulativeAlarmDelay,
                                                                                        lastChannel);

            lastChannel.AlarmSettingsConfigParameter = alarmSettings;
            ConfigParameters[ConfigTypes.AlarmSettings] = alarmSettings;
        }

        /// <summary>
        /// Creates trigger settings at 89 for the last channel and flags that channel as having a
        /// trigger. Like the alarm setup, it throws on an empty channel list.
        /// </summary>
        protected override void SetTriggerConfigParameter()
        {
            Channel lastChannel = MeasurementChannels.Last();

            ConfigParameters[ConfigTypes.TriggerSettings] = new PR1000TriggerSettingsConfigParameter(89, lastChannel);

            lastChannel.HasTrigger = true;
        }

        /// <summary>
        /// The requested status is ignored; on this family the device is only woken.
        /// </summary>
        protected override void ToggleConfiguration(bool status)
        {
            Wake();
        }

        /// <summary>
        /// The status flags sit in the top two bits of the first channel's last byte, after any
        /// timestamp bytes. They must be read and cleared before the base class turns the bytes
        /// into values.
        /// </summary>
        protected override void TranslateReadingFromBytes(ReadingValue reading, byte[] readingBytes, bool useGlobalIndex)
        {
            string annotation = string.Empty;
            int offset = 0;

            if(NeedsTimeStamps)
                offset += Features.TimestampByteLength;

            // With a 4-byte timestamp and a 2-byte first channel, the status byte is at 2 - 1 + 4
            // = 5. Without timestamps it would be at 1.
            int readingByteIndex = MeasurementChannels[0].Length - 1 + offset;
            byte statusByte = readingBytes[readingByteIndex];

            bool isBurstValue = statusByte.BitTest(7);
            bool isErrorValue = statusByte.BitTest(6);

            // Set bits to 0 that we just read. These aren't part of the reading.
            statusByte &= 0b00111111;
            // Writing the masked byte back changes the caller's array, which
            // base.TranslateReadingFromBytes then reads.
            readingBytes[readingByteIndex] = statusByte;

            // A burst reading with no existing Data is annotated with its local timestamp in
            // day/month/year, 12-hour form.
            if((reading.Data == null || reading.Data.Length == 0) && isBurstValue)
            {
                annotation = reading.TimeStamp.ToLocalTime().ToString(@"dd/MM/yyyy hh:mm:ss tt");
            }

            // An error appends the localized error text, on a new line when a timestamp annotation
            // is already present.
            if(isErrorValue)
            {
                if(!string.IsNullOrWhiteSpace(annotation))
                    annotation += Environment.NewLine;

                annotation += Resources.ReadingError;
            }

            base.TranslateReadingFromBytes(reading, readingBytes, useGlobalIndex);

            // Every channel value gets the same annotation, replacing whatever the base conversion
            // set. With neither flag set, this is the empty string.
            foreach(ReadingData channelValue in reading.ChannelValues)
            {
                channelValue.Annotation = annotation;
            }
        }

        /// <summary>
        /// Always reports OK, because the per-reading flags are handled in
        /// TranslateReadingFromBytes instead.
        /// </summary>
        protected override ReadingStatus DecodeStatusBytes(byte[] statusBytes, int offset, int length)
        {
            return ReadingStatus.OK;
        }

        /// <summary>
        /// Each key equals the value passed to its ReadingRateInfo. The list is fixed, not
        /// computed, and runs from 1 to 43200.
        /// </summary>
        protected override void IntializeSupportedReadingRates()
        {
            SupportedReadingRatesDefinitions.Add(1, new ReadingRateInfo(1));
            SupportedReadingRatesDefinitions.Add(2, new ReadingRateInfo(2));
            SupportedReadingRatesDefinitions.Add(3, new ReadingRateInfo(3));
            SupportedReadingRatesDefinitions.Add(4, new ReadingRateInfo(4));
            SupportedReadingRatesDefinitions.Add(5, new ReadingRateInfo(5));
            SupportedReadingRatesDefinitions.Add(6, new ReadingRateInfo(6));
            SupportedReadingRatesDefinitions.Add(7, new ReadingRateInfo(7));
            SupportedReadingRatesDefinitions.Add(8, new ReadingRateInfo(8));
            SupportedReadingRatesDefinitions.Add(9, new ReadingRateInfo(9));
            SupportedReadingRatesDefinitions.Add(10, new ReadingRateInfo(10));
            SupportedReadingRatesDefinitions.Add(15, new ReadingRateInfo(15));
            SupportedReadingRatesDefinitions.Add(30, new ReadingRateInfo(30));
            SupportedReadingRatesDefinitions.Add(60, new ReadingRateInfo(60));
            SupportedReadingRatesDefinitions.Add(120, new ReadingRateInfo(120));
            SupportedReadingRatesDefinitions.Add(180, new ReadingRateInfo(180));
            SupportedReadingRatesDefinitions.Add(240, new ReadingRateInfo(240));
            SupportedReadingRatesDefinitions.Add(300, new ReadingRateInfo(300));
            SupportedReadingRatesDefinitions.Add(360, new ReadingRateInfo(360));
            SupportedReadingRatesDefinitions.Add(420, new ReadingRateInfo(420));
            SupportedReadingRatesDefinitions.Add(480, new ReadingRateInfo(480));
            SupportedReadingRatesDefinitions.Add(540, new ReadingRateInfo(540));
            SupportedReadingRatesDefinitions.Add(600, new ReadingRateInfo(600));
            SupportedReadingRatesDefinitions.Add(900, new ReadingRateInfo(900));
            SupportedReadingRatesDefinitions.Add(1800, new ReadingRateInfo(1800));
            SupportedReadingRatesDefinitions.Add(3600, new ReadingRateInfo(3600));
            SupportedReadingRatesDefinitions.Add(7200, new ReadingRateInfo(7200));
            SupportedReadingRatesDefinitions.Add(10800, new ReadingRateInfo(10800));
            SupportedReadingRatesDefinitions.Add(14400, new ReadingRateInfo(14400));
            SupportedReadingRatesDefinitions.Add(18000, new ReadingRateInfo(18000));
            SupportedReadingRatesDefinitions.Add(21600, new ReadingRateInfo(21600));
            SupportedReadingRatesDefinitions.Add(28800, new ReadingRateInfo(28800));
            SupportedReadingRatesDefinitions.Add(43200, new ReadingRateInfo(43200));
        }

        #endregion
    }
}
