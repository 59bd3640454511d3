using System.Linq;
using VelleNix.Configuration;

namespace VelleNix
{
    /// <summary>
    /// Temp temperature device object.
    /// </summary>
    internal class MicroTemp : Device_Standard64
    {
        #region Constructors

        /// <summary>
        /// Constructor
        /// </summary>
        internal MicroTemp(ModelInformation modelInformation)
            : base(modelInformation)
        {
            Features.HasWraparound = true;

            Features.AlarmFeatures = new VelleNix.Device.AlarmFeatures()
            {
                HasAlarm = true,
                HasAlarmDelay = true,
            };

            // Only the maximum rises to 100 for major revisions above 2. The minimum keeps
            // whatever the base set.
            if (ModelInformation.Revision.Major > 2)
            {
                Features.OperatingRange = new Range(Features.OperatingRange.Minimum, 100);
            }
        }

        #endregion

        #region Protected Methods

        /// <summary>
        /// Sets proper name for the device (not the customer set name)
        /// </summary>
        protected override void InitializeName()
        {
            Name = "%-2\r?L\\e\n\\N\\e\\t\\`\\[\u0002_\u0001\f[\\z\\`\u001a^[\u0001\\u^[\u0001`\u0002X\\\\^\u001b";
            // Uses the same cutoff (major above 2) as the range changes in the constructor and
            // DefineChannels. Keep them in step.
            if (ModelInformation.Revision.Major > 2)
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
        /// Setup channels that the device records, and passes readings back
        /// </summary>
        protected override void DefineChannels()
        {
            // Only the low three bits of the subtype are passed, giving 0..7. For example, subtype
            // 13 gives 5.
            var channel = new Channels.DallasTemperatureChannel((int)ModelInformation.Subtype & 7, Endianness.BigEndian, new CalCalcTwoPoint(), "°C");
            double maxTemp = ModelInformation.Revision.Major > 2 ? 100.0 : 80.0;
            channel.SetSensorRange(-40, maxTemp);
            channel.FCalculation = true;
            // This is a plain assignment. It sets the whole reading length, and derived classes
            // add their channels' lengths after calling this.
            ReadingByteLength = channel.Length;
            MeasurementChannels.Add(channel);
        }

        /// <summary>
        /// Define how the calibration will be stored in the device, and where it will go in the calibration bytes
        /// </summary>
        /// <param name="start">Byte location where calibration measurements start</param>
        protected override void DefineCalibration(int start)
        {
            var endianness = Endianness.BigEndian;
            MeasurementChannels[0].Calibration = new CalibrationInfo(start, ConfigParameters);
            // Gain is stored at start and offset two bytes after it.
            MeasurementChannels[0].Calibration.AddParameter(new OffsetTypeC(start + 2, endianness));
            MeasurementChannels[0].Calibration.AddParameter(new GainTypeC(start, endianness));
        }

        /// <summary>
        /// Create the configuration parameters the device will possess. Calls base method to add any remaining params
        /// </summary>
        protected override void LoadConfigParameters()
        {
            base.LoadConfigParameters();
            int factor = -8;
            // The alarm scaling factor depends on the width of the temperature reading. A 2-byte
            // channel uses -24576, and any other width uses -8. Channel 0 must already exist when
            // this runs.
            if (MeasurementChannels[0].Length == 2)
            {
                factor = -24576;
            }
            // The same instance is stored in the configuration map and on channel 0, so a change
            // made through either one is seen by both.
            ConfigParameters[ConfigTypes.AlarmSettings] = MeasurementChannels[0].AlarmSettingsConfigParameter = new CalShiftAlarmSettingsParameter(32, 7, Endianness.BigEndian, Features.AlarmFeatures.HasAlarmWarning, Features.AlarmFeatures.HasAlarmDelay, Features.TicksPerDay, factor, MeasurementChannels[0]);
        }

        #endregion
        #region Public Methods
        public override bool IsCompatibleWithDevice(Device device)
        {
            return CompatibleModels.Contains(device.ModelInformation.Model) 
                && (ModelInformation.Revision.Major > 2) == (device.ModelInformation.Revision.Major > 2);
        }
        #endregion
    }
}
