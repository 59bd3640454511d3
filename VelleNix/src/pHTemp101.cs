/*
 * Describes a two-channel device that reads an RTD temperature and an electrode potential, and
 * sizes its reading and calibration buffers from those channels. DefineChannels must fill
 * MeasurementChannels before DefineCalibration runs, because calibration blocks are laid out per
 * channel in that order.
 */
using VelleNix.Channels;

namespace VelleNix
{
    internal class pHTemp101 : Device_Standard64
    {
        internal pHTemp101(ModelInformation modelInformation)
            : base(modelInformation)
        {
        }

        protected override void InitializeName()
        {
            Name = StringTable.Get(-1943394535);
            Description = StringTable.Get(-1943389751);
            DefaultID = StringTable.Get(-1943339502);
        }

        protected override void InitializeIcon()
        {
            Icon = VelleNix.Properties.Resources.pHTemp101;
        }

        protected override void DefineChannels()
        {
            CalCalc calculation = new CalCalcTwoPoint();

            Channel channel = new Type1RTDChannel(StringTable.Get(-1943381312));
            channel.SetSensorRange(0d, 500d);
            channel.FCalculation = true;
            // Plain assignment resets the length for this first channel, so later channels add to
            // it with +=.
            ReadingByteLength = channel.Length;
            MeasurementChannels.Add(channel);

            channel = new PotentialChannel(Endianness.LittleEndian, calculation);
            channel.SetSensorRange(-1000d, 1000d);
            ReadingByteLength += channel.Length;
            MeasurementChannels.Add(channel);
        }

        protected override void DefineCalibration(int offset)
        {
            Endianness endianness = Endianness.BigEndian;
            CalibrationByteLength = 0;
            foreach (Channel channel in MeasurementChannels)
            {
                channel.Calibration = new CalibrationInfo(offset, ConfigParameters);
                // Each channel's block holds the gain at its start and the offset two bytes later,
                // both big-endian, unlike the little-endian potential readings.
                channel.Calibration.AddParameter(new OffsetTypeC(offset + 2, endianness));
                channel.Calibration.AddParameter(new GainTypeC(offset, endianness));
                CalibrationByteLength += channel.Calibration.ByteLength;
                // Advancing offset places the next channel's block directly after this one.
                offset += channel.Calibration.ByteLength;
            }
        }
    }
}
