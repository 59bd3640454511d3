using VelleNix.Units;
using MTCommon.Extensions;
using System;
using System.Linq;
using MTCommon;

namespace VelleNix.Channels
{
    /// <summary>
    /// Represents a non-thermocouple <see cref="VelleNix.Channel"/> in a VelleNix logger.
    /// </summary>
    /// <remarks>
    /// Inherits from <see cref="VelleNix.PotentialChannel"/>.
    /// </remarks>
    internal class EnhancedVoltageChannel : PotentialChannel
    {
        internal EnhancedVoltageChannel(int subtype)
            : this(subtype, false, "Voltage")
        {
        }


        private bool ignoreDivider;

        protected EnhancedVoltageChannel(int subtype, bool ignoreDivider, string name)
            : base(Endianness.LittleEndian, new CalCalcTwoPoint(), subtype, name)
        {
            // Must be assigned before InitializeProperties, which reads IgnoreDivider.
            this.ignoreDivider = ignoreDivider;
            InitializeProperties();
        }
        protected bool IgnoreDivider
        {
            get { return ignoreDivider; }
        }
        /// <summary>
        /// Subtype fields: bit 1 picks 2 or 3 bytes, byte 1 plus the low 5 bits of byte 2 form the
        /// offset, the top 3 bits of byte 2 pick the gain, and bit 0 of byte 3 marks an external
        /// divider.
        /// </summary>
        protected override void InitializeProperties()
        {
            // set length from Subtype
            Length = ((byte)Subtype).BitTest(1) ? 3 : 2;

            double gainLow, workOff;
            // calculate some values
            int adcRange = Length << 3;
            // Half the signed ADC span, e.g. 32768 for 2 bytes.
            var analogRange = Math.Pow(2.0, adcRange - 1);
            var gainSel = ((Subtype >> 16) & 0xFF) >> 5 & 0x07; // gain selection
            workOff = ((Subtype >> 8) & 0xFF) + ((Subtype >> 16) & 0x1F) * 256.0; // work off value
            var externalDivide = ((byte)(Subtype >> 24)).BitTest(0) && !IgnoreDivider;

            switch (gainSel)
            {
                case 0x1:
                    gainLow = 100;
                    break;
                case 0x2:
                    gainLow = 50;
                    break;
                case 0x3:
                    gainLow = 20;
                    break;
                case 0x4:
                    gainLow = 10;
                    break;
                case 0x5:
                    gainLow = 5;
                    break;
                case 0x6:
                    gainLow = 2;
                    break;
                case 0x7:
                    gainLow = 1;
                    break;
                default:
                    gainLow = 1;
                    break;
            }

            // Scales gain to the sample width: x1 for 2 bytes, x256 for 3 bytes.
            gainLow = gainLow * (1 << (adcRange - 16));

            if (externalDivide)
            {
                // using external divider so cancel out mult by 10
                workOff = workOff * 10;
            }
            else if (gainSel == 7)
            {
                // there is no gain 0.1.  But if measuring to the round -1.25 then 1 = 1250mV
                gainLow = analogRange / 1250.0;
            }
            else
            {
                gainLow = gainLow * 10;
            }

            // Example: 2 bytes, gain selection 1, no divider gives gainLow 1000, so ReferenceRange
            // is 32.768 mV and Resolution 0.001 mV.
            ReferenceRange = analogRange / gainLow;
            var refVal = -workOff;
            Resolution = 1 / gainLow;

            Unit displayUnit;
            if (externalDivide)
            {
                // if using voltage (like external divider) things will be in V. Does not change
                // anything in resolution calc because resolution uses gainLow which is in V.
                // gainLow will is mult by 1000, so gainLow will be right for mV.
                SensorUnit = DisplayUnit = Volts.Instance;
                displayUnit = Volts.Instance;

                // Divider readings are in V, so every mV quantity is converted here.
                ReferenceRange = ReferenceRange / 1000;
                refVal = refVal / 1000;
                Resolution = Resolution / 1000;
                gainLow = gainLow * 1000;
                workOff = workOff / 1000;
            }
            else
            {
                SensorUnit = DisplayUnit = Millivolts.Instance;
                displayUnit = Millivolts.Instance;
            }

            // Rounds Resolution at one decimal place past its leading digit's order, e.g. 0.000305
            // becomes 0.0003 and 0.001 stays 0.001.
            var resExp = -(int)Math.Ceiling(Math.Log10(Resolution)) + 1;
            Resolution = Math.Round(Resolution, resExp);

            // Step that range limits are truncated to: 1 for Resolution 0.001 at 2 bytes, and 100
            // times that at 3 bytes.
            var range = Math.Pow(10.0, Math.Ceiling(Math.Log10(Resolution))) * 1000;
            range = range * Math.Pow(10, ((Length - 2) * 2));

            var calcVal = (((analogRange - 1) / gainLow) - workOff);
            double minVal = -calcVal;

            if ((externalDivide) && (minVal < -8))
                minVal = -8;
            else
                minVal = -(int)(-minVal / range) * range;

            var maxVal = ((analogRange - 1) / gainLow) + workOff;

            if (!externalDivide)
            {
                // Without a divider the range is held within plus or minus 1200 mV.
                maxVal = Math.Min(maxVal, 1200.0);
                minVal = Math.Max(minVal, -1200.0);
            }

            maxVal = (int)(maxVal / range) * range;

            AbsoluteRange = new Range(minVal, maxVal);
            SensorRange = new Range(minVal, maxVal);
            ReferenceValue = refVal;
        }
    }
}
