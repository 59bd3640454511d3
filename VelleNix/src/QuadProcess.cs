/*
 * Describes a display-less current-input device with four numbered 0-20 mA channels. Setup depends
 * on call order. InitializeName sets TotalChannels, and DefineChannels then builds one big-endian
 * current channel per input while summing ReadingByteLength. GenerateFullName reads the first
 * channel's range, so it needs at least one channel to be defined already.
 */
using MTCommon;
using VelleNix.Channels;
using VelleNix.Properties;
using VelleNix.Units;
using System;

namespace VelleNix
{
    internal class QuadProcess : NoDisplay2000SeriesDevice
    {
        internal QuadProcess(ModelInformation modelInformation)
            : base(modelInformation)
        {
        }

        #region Properties

        /// <summary>
        /// Set only in InitializeName. Until then it is 0, and DefineChannels would build no
        /// channels.
        /// </summary>
        protected int TotalChannels { get; set; }

        #endregion // Properties

        #region Protected Methods

        protected override void InitializeName()
        {
            this.Name = "Quad Process 0-20mA";
            this.Description = "Quad current channels";
            this.TotalChannels = 4;
            this.DefaultID = "281";
        }

        protected override string GenerateFullName()
        {
            Range range = this.MeasurementChannels[0].SensorRange;
            return String.Format("{0} {1}{2}", this.Name, (range.Maximum), Milliamperes.Instance.Label);
        }

        protected override void DefineChannels()
        {
            this.ReadingByteLength = 0;

            // Every channel gets only the low four bits of the subtype; for example, subtype 0x23
            // gives 3.
            int subTypeValue = (int)(this.ModelInformation.Subtype & 0x0F);

            for (int i = 0; i < this.TotalChannels; i++)
            {
                CurrentChannel channel = new CurrentChannel(subTypeValue, Endianness.BigEndian, new CalCalcTwoPoint(), "mA");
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
