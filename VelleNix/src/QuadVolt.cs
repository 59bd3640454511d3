/*
 * Describes a four-channel voltage device whose channels all share one range, chosen by the low
 * nibble of the model subtype. InitializeName fixes the channel count and default ID.
 * DefineChannels builds four numbered big-endian voltage channels, each with two-point
 * calibration, and sums their byte lengths into ReadingByteLength. GenerateFullName reads channel
 * 0's range, so the channels must be defined before the full name is made.
 */
using VelleNix.Channels;
using VelleNix.Properties;
using VelleNix.Units;
using System;

namespace VelleNix
{
    internal class QuadVolt : NoDisplay2000SeriesDevice
    {
        internal QuadVolt(ModelInformation modelInformation)
            : base(modelInformation)
        {
        }

        #region Protected Methods

        protected override void InitializeName()
        {
            this.Name = "Quad Volt 0-1V";
            this.Description = "Quad voltage channels";
            this.TotalChannels = 4;
            this.DefaultID = "280";
        }

        protected override string GenerateFullName()
        {
            double max = this.MeasurementChannels[0].SensorRange.Maximum;
            // Ranges under 1 V are shown in millivolts, e.g. a maximum of 0.5 prints 500 with the
            // millivolt label.
            if (max < 1)
            {
                return String.Format("{0} {1}{2}", this.Name, (max * 1000), Millivolts.Instance.Label);
            }
            // Maxima of 1 or more are printed as they are with the volt label, e.g. a maximum of 1
            // prints 1.
            return String.Format("{0} {1}{2}", this.Name, max, Volts.Instance.Label);
        }

        protected override void DefineChannels()
        {
            // Reset so that defining the channels again sums only these four lengths.
            this.ReadingByteLength = 0;

            // Low four bits of the subtype, shared by all four channels.
            int subTypeValue = (int)(this.ModelInformation.Subtype & 0x0F);

            for (int i = 0; i < this.TotalChannels; i++)
            {
                StandardVoltageChannel channel = new StandardVoltageChannel(subTypeValue, Endianness.BigEndian, new CalCalcTwoPoint(), "V");
                channel.IsNumbered = true;
                channel.Number = i + 1;
                channel.HasEngineeringUnits = true;
                this.ReadingByteLength += channel.Length;
                this.MeasurementChannels.Add(channel);
            }
        }

        protected override void IntializeSupportedReadingRates()
        {
            this.LoadReadingRates(0.0);
        }

        #endregion // Protected Methods
    }
}
