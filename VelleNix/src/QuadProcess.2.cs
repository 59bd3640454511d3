/*
 * Describes a four-input current device without a display. InitializeName sets the channel count,
 * and DefineChannels then builds that many big-endian current channels and totals their byte
 * lengths. GenerateFullName reads the first channel's range, so channels must exist before it
 * runs.
 */
using VelleNix.Channels;

namespace VelleNix
{
    internal class QuadProcess : NoDisplay2000SeriesDevice
    {
        private int _totalChannels;
        protected int TotalChannels { get => _totalChannels; set => _totalChannels = value; }

        protected override void InitializeName()
        {
            Name = Constant.Device.MHR_MADL_PROC;
            Description = Constant.Device.MHR_MADL_PROC_DES;
            _totalChannels = 4;
            DefaultID = "MADL_4P";
        }

        protected override string GenerateFullName()
        {
            // With a first-channel maximum of 20 this yields "Name (0 - 20 <milliampere label>)".
            return string.Format("{0} (0 - {1} {2})", Name, MeasurementChannels[0].SensorRange.Maximum, Units.Milliamperes.Instance.Label);
        }

        protected override void DefineChannels()
        {
            // Reset first so that repeated definition does not add to an old total.
            ReadingByteLength = 0;

            // Only the low four bits of the subtype reach the channels, so 0x23 gives 3.
            int subtype = ((byte)(ModelInformation.Subtype) & 0x0F);

            Channel temp;
            for (int i = 0; i < TotalChannels; i++)
            {
                temp = new CurrentChannel(subtype, Endianness.BigEndian, new CalCalcTwoPoint(), "Current");
                temp.IsNumbered = true;
                temp.Number = i + 1;
                temp.HasEngineeringUnits = true;
                ReadingByteLength += temp.Length;
                MeasurementChannels.Add(temp);
            }
        }

        protected override void IntializeSupportedReadingRates()
        {
            LoadReadingRates(0);
        }
    }
}
