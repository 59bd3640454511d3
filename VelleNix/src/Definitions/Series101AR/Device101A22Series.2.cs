/*
 * Abstract base for one device series. It picks the firmware-update object from the model
 * revision, then registers each configuration parameter at a fixed byte offset in the device's
 * configuration block. Subclasses add the measurement channels in DefineChannels, and some replace
 * the alarm or trigger parameter types. Alarm and trigger settings are attached to the last
 * measurement channel, so channels must already exist when those steps run: Enumerable.Last throws
 * on an empty sequence.
 */
using VelleNix.Channels;
using VelleNix.Configuration;
using VelleNix.Definitions.FrequencyAR;
using VelleNix.Properties;
using MTCommon;
using MTCommon.Extensions;
using System;
using System.Linq;
using static VelleNix.Device;

namespace VelleNix.Definitions.Series101AR
{
    /// <summary>
    /// Definition for the 101A22 series.
    /// </summary>
    internal abstract class Device101A22Series : Device_BoardR
    {
        
        /// <summary> Gets the object used to communicate with and update the device's firmware. </summary>
        internal override Bootloader Bootloader
        {
            get
            {
                // The feature check comes first, so a device without a bootloader throws before
                // its revision is read.
                if (!Features.HasBootloader)
                {
                    throw new NotSupportedException(ExceptionsRes.FirmwareUpdatingNotSupported);
                }

                // Revisions below 6 use the base bootloader. From 6 up, the parity of the major
                // number picks the variant: 6 and 8 give the 256 variant, 7 and 9 the 512 variant.
                if (ModelInformation.Revision.Major < 6) 
                {
                    return new BootloaderPR1000(Stream);
                }
                else
                {
                    if(ModelInformation.Revision.Major % 2 == 0)
                    {
                        return new Length256BootloaderPR1000(Stream); // even
                    }
                    return new Length512BootloaderPR1000(Stream); // odd
                }
            }
        }

        /// <summary>
        /// Loads all configuration parameters for this device.
        /// </summary>
        protected override void LoadConfigParameters()
        {
            // Offsets chain end to end. Address starts at 22 and takes 4 bytes, ending at 26,
            // where Wrap begins. Wrap ends at 30, where UpTime starts.
            ConfigParameters[ConfigTypes.PowerStatus] = new BoardRPowerStatusConfigParameter(8);

            ConfigParameters[ConfigTypes.Address] = new AddressConfigParameter(22, 4, Endianness.LittleEndian);

            ConfigParameters[ConfigTypes.Wrap] = new WrapConfigParameter(26, 4, Endianness.LittleEndian);

            ConfigParameters[ConfigTypes.UpTime] = new UpTimeConfigParameter(30);

            ConfigParameters[ConfigTypes.LifeTimeReadings] = new TotalMeasurementsConfigParameter(34);

            ConfigParameters[ConfigTypes.LaunchDateTimeZone] = new LaunchDateTimeZoneConfigParameter(38, 2, Endianness.LittleEndian, Features.HasInternalClock);

            // TicksPerDay divided by the 86400 seconds in a day gives device ticks per second. The
            // Clock, StartDate and StopDate time fields share this scale.
            ConfigParameters[ConfigTypes.Clock] = new SystemTimeConfigParameter(h.A(379488552), 40, 8, Features.TicksPerDay / 86400);

            // The Clock field spans offsets 40 to 47, so StartDate starts at 48.
            ConfigParameters[ConfigTypes.StartDate] = new StartDateConfigParameter(48, 8, Features.TicksPerDay / 86400);

            ConfigParameters[ConfigTypes.BootCounts] = new BootCountConfigParameter(56);

            ConfigParameters[ConfigTypes.AwakeTime] = new AwakeTimeConfigParameter(58);

            // StopDate spans offsets 61 to 68, so StopAddress starts at 69.
            ConfigParameters[ConfigTypes.StopDate] = new StopDateConfigParameter(61, 8, Features.TicksPerDay / 86400);

            ConfigParameters[ConfigTypes.StopAddress] = new StopAddressConfigParameter(69, Endianness.LittleEndian);

            ConfigParameters[ConfigTypes.ReadingRate] = new ExtendedReadingRateConfigParameter(73);

            ConfigParameters[ConfigTypes.SerialNumber] = new SerialNumberConfigParameter(77, 4, Endianness.LittleEndian);

            ConfigParameters[ConfigTypes.DeviceID] = new DeviceIDConfigParameter(81, 12);

            ConfigParameters[ConfigTypes.Password] = new PasswordConfigParameter(93, Endianness.BigEndian);

            // The argument 141 is where CalibrationDate ends: it starts at 139 and takes 2 bytes.
            InitializeChannels(141);

            ConfigParameters[ConfigTypes.CalibrationID] = new CalibrationIDConfigParameter(137, 2, Endianness.LittleEndian);

            ConfigParameters[ConfigTypes.CalibrationDate] = new CalibrationDateConfigParameter(139, 2, Features.HasInternalClock);

            // Offset 110 is used for the thermocouple type only on thermocouple devices.
            if(Features.DeviceType == SpecialDeviceType.Thermocouple)
            {
                ConfigParameters[ConfigTypes.SpecialDeviceType] = new ThermocoupleTypeConfigParameter(110, Features.UsesTCLowMVCal);
            }

            if(Features.HasEngineeringUnits)
            {
                // The status parameter and the channel's unit parameter both start at offset 111.
                // The unit parameter takes 17 bytes, up to 128.
                ConfigParameters[ConfigTypes.EngineeringUnitsStatus] = new EngineeringUnitStatusConfigParameter(111);

                // Only the first channel with engineering units gets the unit parameter. If no
                // channel has them, the status is still registered but no channel parameter is
                // built.
                var currentChannel = MeasurementChannels.Where(b => b.HasEngineeringUnits).FirstOrDefault();
                if(currentChannel != null)
                {
                    currentChannel.EngineeringUnitConfigParameter = new EngineeringUnitParameter(111, 17, ConfigParameters, currentChannel.DisplayUnit);
                }
            }

            if(Features.AlarmFeatures.HasAlarm)
            {
                SetAlarmConfigParameter();
            }

            if(Features.TriggerFeatures.HasTrigger)
            {
                SetTriggerConfigParameter();

                // The trigger settings take 18 bytes from offset 209 and end at 227, where this
                // 4-byte count starts.
                ConfigParameters[ConfigTypes.TriggerCount] = new TriggerCountConfigParameter(227, 4, Endianness.LittleEndian);
            }

            ConfigParameters[ConfigTypes.EnhancedErrorCode] = new PowerStatus.EnhancedErrorCodeConfigParameter(234);

            ConfigParameters[ConfigTypes.HardwareRevision] = new HardwareRevisionConfigParameter(254);

            // These error counters are 16-bit values at consecutive two-byte offsets from 256 to
            // 268. The 32-bit build revision follows at 270.
            ConfigParameters[ConfigTypes.RealTimeClockErrorCount] = new UInt16ConfigParameter(h.A(379502401), 256);

            ConfigParameters[ConfigTypes.AdcErrorCount] = new UInt16ConfigParameter(h.A(379502463), 258);

            ConfigParameters[ConfigTypes.FlashErrorCount] = new UInt16ConfigParameter(h.A(379500681), 260);

            ConfigParameters[ConfigTypes.PressureErrorCount] = new UInt16ConfigParameter(h.A(379500689), 262);

            ConfigParameters[ConfigTypes.EepromErrorCount] = new UInt16ConfigParameter(h.A(379500724), 264);

            ConfigParameters[ConfigTypes.GenericErrorCount] = new UInt16ConfigParameter(h.A(379500765), 266);

            ConfigParameters[ConfigTypes.TemperatureHumidityErrorCount] = new UInt16ConfigParameter(h.A(379500771), 268);

            ConfigParameters[ConfigTypes.BuildRevision] = new UInt32ConfigParameter(h.A(379500549), 270);
        }

        /// <summary>
        /// Sets the alarm configuration parameter.
        /// </summary>
        protected override void SetAlarmConfigParameter()
        {
            AlarmSettingsParameter alarmSettingsConfig;

            Channels.Channel lastChannel = MeasurementChannels.Last();
            // The same object is stored in the parameter table and on the last channel. Its length
            // is 1 byte, plus twice the channel's reading length, plus 4 when alarm delay is
            // supported. For example, a 2-byte channel with delay gives 1 + 4 + 4 = 9 bytes from
            // offset 97.
            ConfigParameters[ConfigTypes.AlarmSettings] = alarmSettingsConfig = lastChannel.AlarmSettingsConfigParameter = new CalShiftAlarmSettingsParameter(97, 1 + lastChannel.Length * 2  + (Features.AlarmFeatures.HasAlarmDelay ? 4 : 0), Endianness.LittleEndian, Features.AlarmFeatures.HasAlarmWarning, Features.AlarmFeatures.HasAlarmDelay, Features.AlarmFeatures.HasCumulativeAlarmDelay, Features.TicksPerDay, 0, lastChannel);
        }

        /// <summary>
        /// Sets the trigger configuration parameter.
        /// </summary>
        protected override void SetTriggerConfigParameter()
        {
            Channels.Channel lastChannel = MeasurementChannels.Last();
            ConfigParameters[ConfigTypes.TriggerSettings] = new CalShiftBoardRTriggerSettingsConfigParameter(209, 18, lastChannel);

            // The trigger flag is set on the same last channel the settings were built from.
            lastChannel.HasTrigger = true;
        }

        /// <summary>
        /// Decodes the error status.
        /// </summary>
        /// <param name="data">The data.</param>
        /// <param name="index">The index.</param>
        /// <param name="count">The count.</param>
        /// <returns></returns>
        protected override ReadingStatus DecodeStatusBytes(byte[] data, int index, int count)
        {
            // The data, index and count arguments are not read, so every reading's status decodes
            // as OK.
            ReadingStatus result = ReadingStatus.OK;

            return result;
        }
    }
}
