/*
 * Models a temperature logger in which the parity of the major revision selects the variant. An
 * odd major revision gives a top temperature of 100, an even one gives 80, and the odd case also
 * gets a suffix on its name. Devices count as compatible only when the model is listed and the
 * parity matches. The alarm settings parameter is shared by the configuration table and channel 0.
 * Its delay is stored as a 2-byte tick count, which is converted to seconds and back through
 * TicksPerDay.
 */
using System.Linq;
using VelleNix.Configuration;
using VelleNix.Configuration.DataLogger;
using VelleNix.Definitions.Series1000;
using MTCommon;
using MTCommon.Extensions;

namespace VelleNix
{
    /// <summary>
    /// Temp temperature device object.
    /// </summary>
    internal class MicroTempR4 : Device1000SeriesR2
    {
        #region Constructors

        /// <summary>
        /// Constructor
        /// </summary>
        internal MicroTempR4(ModelInformation modelInformation, ModelInformation.SupportedRevisions compatibleRevisions)
            : base(modelInformation, compatibleRevisions)
        {
            // Here major 3 gives 100 and major 4 gives 80; DefineChannels applies the same test to
            // the sensor range.
            double maxTemp = ModelInformation.Revision.Major % 2 != 0 ? 100.0 : 80.0;
            Features.OperatingRange = new Range(-40, maxTemp);
            Features.HasWraparound = true;


            // Readings carry an 8-byte timestamp, and no pushbutton readings are time-stamped.
            Features.TimestampByteLength = 8;
            Features.PushbuttonType = Device.DevicePushbuttonType.None;
            Features.HasPushbuttonTimeStampedReadings = false;
        }
        internal override Bootloader Bootloader
        {
            get { return new BootloaderPR1000(Stream); }
        }
        #endregion

        #region Protected Methods

        /// <summary>
        /// Sets proper name for the device (not the customer set name)
        /// </summary>
        protected override void InitializeName()
        {
            Name = "%-2\r?L\\e\n\\N\\e\\t\\`\\[\u0002_\u0001\f[\\z\\`\u001a^[\u0001\\u^[\u0001`\u0002X\\\\^\u001b";
            // Uses the same odd-revision test as the constructor, so the name suffix goes with the
            // 100-degree variant.
            if (ModelInformation.Revision.Major % 2 != 0)
            {
                Name += "!\\";
            }
            Description = "%-2\r?L\\e\n\\N\\e\\t\\`\\\u001a^[\u0001]\\[\u0002_\u0001\f[\\z\\`\u001a^[\u0001\\u^[\u0001`\u0002X\\\\^\u001b \u001b";
            DefaultID = "%\\0\f\u0016_]]Y\\]]U[X[]U\u000b+ V0*";
        }

        protected override void InitializeIcon()
        {
            Icon = Properties.Resources.MicroTemp;
        }

        /// <summary>
        /// Set the device's alarm features
        /// </summary>
        /// <param name="tempNdx">temperature flag index</param>
        protected override void InitializeAlarmFeatures(bool tempNdx)
        {
            Features.AlarmFeatures.HasAlarm = true;
            Features.AlarmFeatures.HasAlarmDelay = true;
        }

        /// <summary>
        /// Setup channels that the device records, and passes readings back
        /// </summary>
        protected override void DefineChannels()
        {
            var channel = new Channels.MicroTempR4TemperatureChannel();
            double maxTemp = ModelInformation.Revision.Major % 2 != 0 ? 100.0 : 80.0;
            channel.SetSensorRange(-40, maxTemp);
            // This is added to any length already counted rather than assigned to it.
            ReadingByteLength += channel.Length;
            MeasurementChannels.Add(channel);
        }

        /// <summary>
        /// Create the configuration parameters the device will possess. Calls base method to add any remaining params
        /// </summary>
        protected override void LoadConfigParameters()
        {
            base.LoadConfigParameters();
            AlarmSettingsParameter alarmSettingsParameter;
            // The single instance is stored both in ConfigParameters and on channel 0, so a change
            // made through either one is seen by the other.
            ConfigParameters[ConfigTypes.AlarmSettings] = MeasurementChannels[0].AlarmSettingsConfigParameter = alarmSettingsParameter = new MicroTempR4AlarmSettings(97, 9, Features.TicksPerDay, MeasurementChannels[0]);
        }

        /// <summary>
        /// Device specific additional logic when setting and disabling device alarm configuration.
        /// </summary>
        /// <param name="set">True if setting, false if disabling</param>
        protected override void ToggleConfiguration(bool set)
        {
            // Setting or disabling alarm configuration does nothing here beyond waking the device.
            Wake();
        }
        protected override Device.ReadingStatus DecodeStatusBytes(byte[] statusBytes, int index, int count)
        {
            // Status bytes are ignored, and every reading is reported as OK.
            return Device.ReadingStatus.OK;
        }
        #endregion
        #region Public Methods
        public override bool IsCompatibleWithDevice(Device device)
        {
            // Here majors 3 and 5 match, but 3 and 4 do not.
            return CompatibleModels.Contains(device.ModelInformation.Model) 
                && ModelInformation.Revision.Major % 2 == device.ModelInformation.Revision.Major % 2;
        }
        #endregion
    }
    internal partial class MicroTempR4AlarmSettings : CalShiftAlarmSettingsParameter
    {
        /// <summary>
        /// Reads 2 bytes at index as an unsigned tick count, using the platform byte order of
        /// BitConverter. It then converts ticks to seconds through 86400 / TicksPerDay; for
        /// example, with 43200 ticks per day a stored 10 gives 20 seconds.
        /// </summary>
        protected override double TranslateDelayToParameter(int index, byte[] config)
        {
            int valueLength = 2;
            var valueBytes = new byte[valueLength];
            System.Array.Copy(config, index, valueBytes, 0, valueLength);
            return System.BitConverter.ToUInt16(valueBytes, 0) * (86400.0 / TicksPerDay);
        } /* TranslateDelayToParameter */

        protected override void TranslateDelayToBytes(int index, double delay)
        {
            int valueLength = 2;
            var valueBytes = new byte[valueLength];
            // Converts seconds to ticks, the inverse of TranslateDelayToParameter. The tick count
            // is then clamped to 0..43200, which fits in the 2 bytes written below.
            delay *= TicksPerDay / 86400.0;
            const double maxDelay = 43200.0;
            if (delay < 0)
                delay = 0;
            else if (delay > maxDelay)
                delay = maxDelay;
            // Rounds to the nearest whole tick before it is packed into 2 bytes.
            valueBytes = ((int)System.Math.Round(delay)).ToByteArray(valueLength);
            CopyToConfig(valueBytes, index, valueLength);
        } /* TranslateDelayToBytes */
        /// <summary>
        /// Creates a copy of this instance of <see cref="ConfigurationParameter"/>
        /// </summary>
        internal override ConfigurationParameter Clone()
        {
            // Rebuilds the instance with the same location, length, tick rate and reference
            // channel, then loads this instance's configuration bytes into the copy.
            var returnValue = new MicroTempR4AlarmSettings(Location, Length, TicksPerDay, ReferenceChannel);
            returnValue.Update(GetConfigClone());
            return returnValue;
        }
    }

}
