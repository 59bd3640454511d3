/*
 * Models a shock device with three unsigned shock channels that share one two-point calibration
 * calculator, are read big-endian and each have a trigger. The channels and their calibration both
 * use a page number taken from the low three bits of the model subtype. DefineCalibration indexes
 * MeasurementChannels[0] to [2], so it only works after DefineChannels has added all three.
 */
namespace VelleNix
{
    /// <summary>
    /// Class to represent 101 Shock device
    /// </summary>
    internal class Shock101 : Device_Shock128
    {
        internal Shock101(ModelInformation modelInformation)
            : base(modelInformation)
        {
        }

        /// <summary>
        /// Initializes device name and description
        /// </summary>
        protected override void InitializeName()
        {
            Name = f.A(-1943353738);
            Description = f.A(-1943389682);
        }

        /// <summary>
        /// Initialize the full name
        /// </summary>
        /// <returns></returns>
        protected override string GenerateFullName()
        {
            // Builds the full name from the device name plus the first channel's sensor range
            // maximum and unit label, so the channels must already be defined.
            return string.Format(f.A(-1943381391), Name, MeasurementChannels[0].SensorRange.Maximum, MeasurementChannels[0].SensorUnit.Label);
        }

        /// <summary>
        /// Initiaze the device icon
        /// </summary>
        protected override void InitializeIcon()
        {
            Icon = VelleNix.Properties.Resources.Shock;
        }

        /// <summary>
        /// Defines measurement channels
        /// </summary>
        protected override void DefineChannels()
        {
            int i;

            CalCalc cal = new CalCalcTwoPoint();
            Endianness endian = Endianness.BigEndian;
            
            string[] channelUnits = new string[3] { f.A(-1943390095), f.A(-1943390080), f.A(-1943390061) };

            // Keeps only the subtype's low three bits and adds 4, giving pages 4 to 11. For
            // example, a subtype ending in binary 011 gives page 7.
            int pageNumber = ((int)ModelInformation.Subtype & 7) + 4;

            // Reset before summing so the reading length is exactly the three channels' combined
            // lengths.
            ReadingByteLength = 0;

            //Populate the channel
            for (i = 0; i < 3; i++)
            {
                var channel = new Channels.UnsignedShockChannel(pageNumber, endian, cal, channelUnits[i]);
                channel.HasTrigger = true;
                ReadingByteLength += channel.Length;
                MeasurementChannels.Add(channel);
            }
        }

        /// <summary>
        /// Defines calibration values
        /// </summary>
        /// <param name="calibrationBlockStart">
        /// Offset position at which the calibration info begins
        /// </param>
        protected override void DefineCalibration(int calibrationBlockStart)
        {
            Endianness endian = Endianness.BigEndian;
            int calibrationByteLength = 0;

            int pageNumber = ((int)ModelInformation.Subtype & 7) + 4;

            for (int i = 0; i < 3; i++)
            {
                MeasurementChannels[i].Calibration = new CalibrationInfo(calibrationBlockStart, ConfigParameters);
                // Gain is read at the block start and the offset two bytes after it. The offset
                // also uses this channel's reference value.
                MeasurementChannels[i].Calibration.AddParameter(new OffsetADXLShock(calibrationBlockStart + 2, endian, pageNumber /*of the upper page*/, MeasurementChannels[i].ReferenceValue));
                MeasurementChannels[i].Calibration.AddParameter(new GainTypeA(calibrationBlockStart, endian));
                // Each channel's block starts where the previous one ended, and the running total
                // becomes CalibrationByteLength.
                calibrationBlockStart += MeasurementChannels[i].Calibration.ByteLength;
                calibrationByteLength += MeasurementChannels[i].Calibration.ByteLength;
            }

            CalibrationByteLength = calibrationByteLength;
        }
    }
}
