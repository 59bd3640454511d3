/*
 * Defines the MicroTemp logger on Device1000SeriesR2, where the parity of the major revision picks
 * the variant: odd majors get a 100 maximum and the PLUS name, even majors get 80. The
 * constructors fix the operating range, 8-byte timestamps and no pushbutton. DefineChannels adds
 * one temperature channel, and LoadConfigParameters attaches a MicroTempR4AlarmSettings to it.
 * That alarm parameter stores its delay as a 2-byte tick count and converts it to and from seconds
 * using TicksPerDay.
 */
using VelleNix.Channels;
using VelleNix.Configuration;
using VelleNix.Definitions.Series1000;
using VelleNix.Properties;
using MTCommon.Extensions;
using System;
using System.Linq;

namespace VelleNix
{
    internal class MicroTempR4 : Device1000SeriesR2
    {
        #region Constructors

        // Odd and even majors are both made (the range and name follow Major % 2), so the
        // logger's own revision is the one supported.
        internal MicroTempR4(ModelInformation modelInformation)
            : this(modelInformation, new ModelInformation.SupportedRevisions(modelInformation.Revision.Major, modelInformation.Revision.Minor, modelInformation.Revision.Minor))
        {
        }

        internal MicroTempR4(ModelInformation modelInformation, ModelInformation.SupportedRevisions supportedRevisions) : base(modelInformation, supportedRevisions)
        {
            // For example, major 3 gives 100 and major 4 gives 80.
            double maxSensorRange = ModelInformation.Revision.Major % 2 != 0? 100 : 80;
            Features.OperatingRange = new Range(-40, maxSensorRange);
            Features.HasWraparound = true;
            Features.TimestampByteLength = 8;
            Features.PushbuttonType = DevicePushbuttonType.None;
            Features.HasPushbuttonTimeStampedReadings = false;
        }

        #endregion Constructors

        #region Internal Properties

        internal override BootloaderBase Bootloader => new BootloaderPR1000(Stream);

        #endregion Internal Properties

        #region Protected Methods

        protected override void InitializeName()
        {
            Name = "MicroTemp";
            if (ModelInformation.Revision.Major % 2 != 0)
            {
                Name += "PLUS";
            }
            Description = "Micro T-";
            DefaultID = "MicroTemp-";
        }

        protected override void InitializeIcon()
        {
            Icon = Resources.MicroTemp;
        }

        protected override void InitializeAlarmFeatures(bool hasMultipleChannels)
        {
            // hasMultipleChannels is not consulted: alarm and alarm delay are switched on in every
            // case.
            Features.AlarmFeatures.HasAlarm = true;
            Features.AlarmFeatures.HasAlarmDelay = true;
        }

        protected override void DefineChannels()
        {
            Channel newChannel = new MicroTempR4TemperatureChannel();
            double maxSensorRange = ModelInformation.Revision.Major % 2 != 0 ? 100 : 80;
            newChannel.SetSensorRange(-40, maxSensorRange);
            ReadingByteLength += newChannel.Length;
            MeasurementChannels.Add(newChannel);
        }

        protected override void LoadConfigParameters()
        {
            base.LoadConfigParameters();
            // Shared by the channel and the configuration table as in MicroTemp, but this uses the
            // little-endian subclass below.
            var alarmSettings = new MicroTempR4AlarmSettings(97, 9, Features.TicksPerDay, MeasurementChannels[0]);
            MeasurementChannels[0].AlarmSettingsConfigParameter = alarmSettings;
            ConfigParameters[ConfigTypes.AlarmSettings] = alarmSettings;
        }

        protected override void ToggleConfiguration(bool toggleOn)
        {
            // Either value of toggleOn leads to the same Wake call.
            Wake();
        }

        #endregion Protected Methods

        #region Protected Methods

        protected override ReadingStatus DecodeStatusBytes(byte[] statusBytes, int readingIndex, int memorySize)
        {
            // Every reading is reported OK whatever its status bytes hold.
            return ReadingStatus.OK;
        }

        #endregion Protected Methods

        #region Public Methods

        public override bool IsCompatibleWithDevice(Device device)
        {
            // Odd majors match odd ones and even majors match even ones, so major 3 pairs with 5
            // but not with 4.
            return (CompatibleModels.Contains(device.ModelInformation.Model) && (ModelInformation.Revision.Major % 2) == (device.ModelInformation.Revision.Major % 2));
        }

        #endregion Public Methods
    }

    internal partial class MicroTempR4AlarmSettings : CalShiftAlarmSettingsParameter
    {
        /// <summary>
        /// Little-endian, as the rest of the revision-2 memory map; an alarm delay but no warning
        /// or cumulative delay (MicroTemp's alarm features), and no calibration shift.
        /// </summary>
        internal MicroTempR4AlarmSettings(int location, int length, int ticksPerDay, Channel referenceChannel)
            : base(location, length, Endianness.LittleEndian, false, true, false, ticksPerDay, 0, referenceChannel)
        {
        }

        protected override double TranslateDelayToParameter(int destinationIndex, byte[] newConfig)
        {
            int len = 2;
            byte[] temp = new byte[len];
            Array.Copy(newConfig, destinationIndex, temp, 0, len);
            // Converts ticks to seconds, with each tick worth 86400 / TicksPerDay seconds, so at
            // 43200 ticks per day a stored 30 becomes 60 seconds. BitConverter reads the two bytes
            // in the host's byte order.
            return BitConverter.ToUInt16(temp, 0) * (86400d / TicksPerDay);
        }

        protected override void TranslateDelayToBytes(int destinationIndex, double value)
        {
            int len = 2;
            byte[] delay_data = new byte[len];
            // Seconds become ticks before clamping, so the 0–43200 limit applies to the tick
            // count, which fits the 2-byte field.
            value *= (TicksPerDay / 86400d);
            const double max = 43200;
            if (value < 0)
            {
                value = 0;
            }
            else if (value > max)
            {
                value = max;
            }
            // Math.Round rounds halves to the nearest even number, so 2.5 ticks are stored as 2.
            // At 86400 ticks per day, 50000 seconds gives 50000 ticks, which is stored as 43200.
            delay_data = ((int)Math.Round(value)).ToByteArray(len);
            CopyToConfig(delay_data, destinationIndex, len);
        }

        internal override ConfigurationParameter Clone()
        {
            MicroTempR4AlarmSettings p = new MicroTempR4AlarmSettings(Location, Length, TicksPerDay, ReferenceChannel);
            // The copy has the same location, length, tick rate and reference channel, and then
            // takes the configuration returned by GetConfigClone.
            p.Update(GetConfigClone());
            return p;
        }
    }
}
