/*
 * Extends MicroTemp into a temperature and humidity logger. The base temperature channel stays at
 * index 0 with a narrower range, a Sensirion humidity channel is appended after it, and
 * calibration is laid out per channel in consecutive blocks. Compatibility checks only the model,
 * without MicroTemp's revision-side test.
 */
using System.Linq;
using VelleNix.Channels;
using VelleNix.Properties;

namespace VelleNix
{
    internal partial class MicroRHTemp : MicroTemp
    {
        internal MicroRHTemp(ModelInformation modelInformation)
            : base(modelInformation)
        {
        }

        #region Protected Methods

        protected override void InitializeName()
        {
            Name = "MicroRHTemp";
            Description = "Micro RH-/T-";
            DefaultID = "MicroRHTemp-";
        }

        protected override void InitializeIcon()
        {
            Icon = Resources.MicroRHTemp;
        }

        protected override void DefineChannels()
        {
            base.DefineChannels();

            // Index 0 is the temperature channel made by base.DefineChannels, narrowed here from
            // its base range to 0–60.
            MeasurementChannels[0].SetSensorRange(0, 60);

            Channel newChannel = new SensirionHumidityChannel();
            newChannel.SetSensorRange(0, 95);
            // Adds to the base reading length, so each reading holds the bytes of both channels.
            ReadingByteLength += newChannel.Length;
            MeasurementChannels.Add(newChannel);
        }

        protected override void DefineCalibration(int locCalConstants)
        {
            Endianness calEndianness = Endianness.BigEndian;

            CalibrationByteLength = 0;
            // Blocks follow one another: if each block were 4 bytes and locCalConstants began at
            // 100, temperature would use gain 100 and offset 102, humidity gain 104 and offset
            // 106, and CalibrationByteLength would end at 8.
            foreach (var channel in MeasurementChannels)
            {
                channel.Calibration = new CalibrationInfo(locCalConstants, ConfigParameters);
                channel.Calibration.AddParameter(new OffsetTypeCxFF(locCalConstants + 2, calEndianness));
                channel.Calibration.AddParameter(new GainTypeCxFF(locCalConstants, calEndianness));
                CalibrationByteLength += channel.Calibration.ByteLength;
                locCalConstants += channel.Calibration.ByteLength;
            }
        }

        #endregion Protected Methods

        #region Public Methods

        public override bool IsCompatibleWithDevice(Device device)
        {
            return CompatibleModels.Contains(device.ModelInformation.Model);
        }

        #endregion Public Methods
    }
}
