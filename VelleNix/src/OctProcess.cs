/*
 * Turns QuadProcess into an eight-channel voltage process by overriding its name, icon and
 * calibration hooks. Calibration gives each measurement channel its own block, placed back to back
 * from the given offset.
 */
using VelleNix.Channels;

namespace VelleNix
{
    internal class OctProcess : QuadProcess
    {
        internal OctProcess(ModelInformation modelInformation)
            : base(modelInformation)
        {
        }

        /// <summary>
        /// Name Initialization
        /// </summary>
        protected override void InitializeName()
        {
            Name = "OCT-Process";
            Description = "Eight Channel Voltage";
            TotalChannels = 8;
            DefaultID = "OCT-Process";
        }

        /// <summary>
        /// Icon Initialization
        /// </summary>
        protected override void InitializeIcon()
        {
            Icon = Properties.Resources.OctProcess;
        }

        /// <summary>
        /// Define Calibration Info
        /// </summary>
        /// <param name="offset">Calibration offset</param>
        protected override void DefineCalibration(int offset)
        {
            Endianness end = Endianness.BigEndian;
            int byteLength = 0;

            foreach (Channel channel in MeasurementChannels)
            {
                channel.Calibration = new CalibrationInfo(offset, ConfigParameters);
                // The offset parameter starts one position after the gain parameter's start, and
                // both are read big-endian.
                channel.Calibration.AddParameter(new OffsetTypeE(offset + 1, end));
                channel.Calibration.AddParameter(new GainTypeE(offset, end));

                // Advancing by the block's own ByteLength keeps channel blocks from overlapping;
                // for example, a 4-byte block at 10 puts the next channel at 14.
                offset += channel.Calibration.ByteLength;
                byteLength += channel.Calibration.ByteLength;
            }

            // Sum over all channels; stays 0 when MeasurementChannels is empty.
            CalibrationByteLength = byteLength;
        }
    }
}
