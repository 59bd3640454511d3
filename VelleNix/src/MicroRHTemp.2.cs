/*
 * Adds a humidity channel to the single-temperature device it derives from. DefineChannels keeps
 * the inherited temperature channel at index 0 with a narrower range and appends the humidity
 * channel after it, so each reading holds both values. DefineCalibration then walks the channels
 * in that order and places each channel's calibration block directly after the previous one.
 * Compatibility depends on the model alone.
 */
using System.Linq;

namespace VelleNix
{
    /// <summary>
    /// Humidity and temperature device object
    /// </summary>
    internal partial class MicroRHTemp : MicroTemp
    {
        protected override void InitializeName()
        {
            Name = "%-2\r?L\\e\n\\N\\e\\t\\`\\[\u0002_\u0001\f[\\z\\`\u001a^[\u0001\\u^[\u0001`\u0002X\\\\^\u001b\u0017KZZ[^[\\";
            Description = "%-2\r?L\\e\n\\N\\e\\t\\`\\\u001a^[\u0001]\\[\u0002_\u0001\f[\\z\\`\u001a^[\u0001\\u^[\u0001`\u0002X\\\\^\u001b Y[XZZ[^[\\";
            DefaultID = "%\\0\f\u0016_]]Y\\]]U[X[]U\u000b+ V0*";
        }

        protected override void InitializeIcon()
        {
            Icon = Properties.Resources.MicroRHTemp;
        }

        protected override void DefineChannels()
        {
            base.DefineChannels();
            // Index 0 is the temperature channel that the base DefineChannels created with a range
            // of -40 up to 80 or 100; here it is narrowed to 0..60.
            MeasurementChannels[0].SetSensorRange(0, 60);
            //humidity
            var humidityChannel = new Channels.SensirionHumidityChannel();
            humidityChannel.SetSensorRange(0, 95);
            // The base set ReadingByteLength to the temperature channel's length, so adding this
            // channel's length makes one reading span both channels.
            ReadingByteLength += humidityChannel.Length;
            MeasurementChannels.Add(humidityChannel);
        }
        protected override void DefineCalibration(int start)
        {
            var endianness = Endianness.BigEndian;
            // Resets the total so that it counts only the blocks laid out by the loop below.
            CalibrationByteLength = 0;
            // Within each block, gain sits at start and offset at start + 2. start then moves on
            // by the block's ByteLength, so the humidity block follows the temperature block with
            // no gap.
            foreach (Channels.Channel channel in MeasurementChannels)
            {
                channel.Calibration = new CalibrationInfo(start, ConfigParameters);
                channel.Calibration.AddParameter(new OffsetTypeCxFF(start + 2, endianness));
                channel.Calibration.AddParameter(new GainTypeCxFF(start, endianness));
                CalibrationByteLength += channel.Calibration.ByteLength;
                start += channel.Calibration.ByteLength;
            }
        }
        public override bool IsCompatibleWithDevice(Device device)
        {
            // Unlike the base class, this skips the revision check, so any listed model matches
            // whatever its major revision.
            return CompatibleModels.Contains(device.ModelInformation.Model);
        }
    }
}
