/*
 * Describes a four-input voltage device without a display. It builds big-endian voltage channels
 * from the low nibble of the model subtype and totals their byte lengths. The full name takes the
 * first channel's range and shows it in millivolts or volts.
 */
using VelleNix.Channels;

namespace VelleNix
{
    internal class QuadVolt : NoDisplay2000SeriesDevice
    {
        protected override void InitializeName()
        {
            Name = Constant.Device.MHR_MADL_VOLT;
            Description = Constant.Device.MHR_MADL_VOLT_DES;
            TotalChannels = 4;
            DefaultID = "MADLVT_4P";
        }

        protected override string GenerateFullName()
        {
            double max = MeasurementChannels[0].SensorRange.Maximum;
            // Ranges below one volt switch to millivolts. A maximum of 0.5 shows "0 - 500" mV, and
            // 10 shows "0 - 10" V.
            if(max < 1)
            {
                return string.Format("{0} (0 - {1} {2})", Name, max * 1000, Units.Millivolts.Instance.Label);
            }
            else
            {
                return string.Format("{0} (0 - {1} {2})", Name, max, Units.Volts.Instance.Label);
            }
        }

        protected override void DefineChannels()
        {
            ReadingByteLength = 0;

            // Only the low four bits of the subtype are used, so 0x23 gives 3.
            int subtype = ((byte)(ModelInformation.Subtype) & 0x0F);

            Channel temp;
            for (int i = 0; i < TotalChannels; i++)
            {
                temp = new StandardVoltageChannel(subtype, Endianness.BigEndian, new CalCalcTwoPoint(), "Voltage");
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
