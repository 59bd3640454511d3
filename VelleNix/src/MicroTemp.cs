/*
 * Defines the MicroTemp logger on Device_Standard64 with a single Dallas temperature channel,
 * wraparound and alarm-with-delay support. The major revision decides the variant: above 2 the
 * name gains the PRO suffix, the operating range maximum becomes 100 and the sensor range reaches
 * 100 instead of 80. LoadConfigParameters builds the alarm parameter from channel 0, so channels
 * must exist before it runs. That one parameter object is shared by the channel and the
 * configuration table.
 */
using VelleNix.Channels;
using VelleNix.Configuration;
using VelleNix.Properties;
using MTCommon;
using MTCommon.Extensions;
using System;

namespace VelleNix
{
    internal class MicroTemp : Device_Standard64
    {
        #region Constructors

        internal MicroTemp(ModelInformation modelInformation) : base(modelInformation)
        {
            Features.HasWraparound = true;

            Features.AlarmFeatures = new AlarmFeatures
            {
                HasAlarm = true,
                HasAlarmDelay = true
            };

            if (ModelInformation.Revision.Major > 2)
            {
                var range = Features.OperatingRange;
                // Keeps the inherited minimum and only raises the maximum to 100.
                Features.OperatingRange = new Range(range.Minimum, 100);
            }
        }

        #endregion Constructors

        #region Protected Methods

        protected override void InitializeName()
        {
            Name = "MicroTemp";
            if (ModelInformation.Revision.Major > 2)
            {
                Name += ID.PRO.ToDisplayString();
            }
            Description = "Micro T-";
            DefaultID = "MicroTemp-";
        }

        protected override void InitializeIcon()
        {
            Icon = Resources.MicroTemp;
        }

        protected override void DefineChannels()
        {
            // Subtype & 7 keeps its low three bits, so the channel receives a value from 0 to 7.
            Channel newChannel = new DallasTemperatureChannel((int)ModelInformation.Subtype & 7, Endianness.BigEndian, new CalCalcTwoPoint(), END_CAL_TEMP);
            double maxSensorRange = 100;
            if (ModelInformation.Revision.Major <= 2)
            {
                maxSensorRange = 80;
            }
            newChannel.SetSensorRange(-40, maxSensorRange);
            newChannel.FCalculation = true;
            // Plain assignment rather than +=, so this channel sets the reading length that
            // subclasses such as MicroRHTemp later add to.
            ReadingByteLength = newChannel.Length;
            MeasurementChannels.Add(newChannel);
        }

        protected override void DefineCalibration(int locCalConstants)
        {
            Endianness calEndianness = Endianness.BigEndian;

            MeasurementChannels[0].Calibration = new CalibrationInfo(locCalConstants, ConfigParameters);
            // The offset sits two bytes after the gain at locCalConstants, and both are read
            // big-endian.
            MeasurementChannels[0].Calibration.AddParameter(new OffsetTypeC(locCalConstants + 2, calEndianness));
            MeasurementChannels[0].Calibration.AddParameter(new GainTypeC(locCalConstants, calEndianness));
        }

        protected override void LoadConfigParameters()
        {
            base.LoadConfigParameters();

            int startAlarm = -8;
            // A 2-byte channel starts the alarm at -24576, and any other length at -8.
            if (MeasurementChannels[0].Length == 2)
            {
                startAlarm = -24576;
            }

            var alarmSettings = new CalShiftAlarmSettingsParameter(32, 7, Endianness.BigEndian, Features.AlarmFeatures.HasAlarmWarning, Features.AlarmFeatures.HasAlarmDelay, Features.TicksPerDay, startAlarm, MeasurementChannels[0]);
            // The same instance goes to the channel and to ConfigParameters, so a change made
            // through either is seen by the other.
            MeasurementChannels[0].AlarmSettingsConfigParameter = alarmSettings;
            ConfigParameters[ConfigTypes.AlarmSettings] = alarmSettings;
        }

        #endregion Protected Methods

        #region Public Methods

        public override bool IsCompatibleWithDevice(Device device)
        {
            // Needs the same model and both major revisions on the same side of revision 2. For
            // example, revision 3 matches 4 or 5 but not 1 or 2.
            return (CompatibleModels.Contains(device.ModelInformation.Model) && (ModelInformation.Revision.Major > 2) == (device.ModelInformation.Revision.Major > 2));
        }

        #endregion Public Methods
    }
}
