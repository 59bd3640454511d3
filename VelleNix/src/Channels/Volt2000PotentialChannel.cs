/*
 * Sets up a voltage-measuring potential channel whose fixed properties depend entirely on the
 * subtype code given at construction. The constructor hands the base class little-endian byte
 * order, a two-point calibration calculator, the subtype and the label "Voltage", then fills in
 * the remaining properties. A switch on the subtype sets a reference range, an absolute range, a
 * sensor range and a resolution. All supported subtypes use volts for display and sensor units and
 * a reference value of zero. Any other subtype throws, so an unsupported code can never produce a
 * half-configured channel.
 */
using System;

using MTCommon;

using VelleNix.Units;

namespace VelleNix.Channels
{
    /// <summary>
    /// Only an internal constructor exists, so instances come from code inside this assembly with a
    /// subtype already chosen.
    /// </summary>
    class Volt2000PotentialChannel : PotentialChannel
    {
        /// <summary>
        /// Construction fails with NotSupportedException when the subtype is not one of the listed
        /// codes, because InitializeProperties throws from its default case.
        /// </summary>
        internal Volt2000PotentialChannel(int subtype)
            : base(Endianness.LittleEndian, new CalCalcTwoPoint(), subtype, "Voltage")
        {
            // This runs after the base constructor has received the subtype, because the switch
            // below dispatches on Subtype.
            InitializeProperties();
        }

        /// <summary>
        /// Assigns every range property in each case, so no value from an earlier configuration
        /// survives into the chosen subtype.
        /// </summary>
        protected override void InitializeProperties()
        {
            Units.Unit unit = Volts.Instance;

            // Length, units and reference value are assigned before the switch, so every subtype
            // shares them and no case repeats them.
            Length = 2;
            DisplayUnit = Volts.Instance;
            SensorUnit = unit;
            ReferenceValue = 0;
            // Each case sets the same four properties, ReferenceRange, AbsoluteRange, SensorRange
            // and Resolution, and a new subtype needs all four.
            switch (Subtype)
            {
                // Unipolar cases give AbsoluteRange a margin on both sides of SensorRange. Here
                // the 0 to 15 sensor range sits inside -1 to 16, one volt beyond each end.
                case ChannelSubTypes.V2K_PG15_16BITV:
                    {
                        ReferenceRange = 15;
                        AbsoluteRange = new Range(-1, 16);
                        SensorRange = new Range(0, 15);
                        Resolution = .0005;
                        break;
                    }

                case ChannelSubTypes.V2K_PG30_16BITV:
                    {
                        ReferenceRange = 30;
                        AbsoluteRange = new Range(-2, 32);
                        SensorRange = new Range(0, 30);
                        Resolution = .001;
                        break;
                    }

                case ChannelSubTypes.V2K_PG5_16BITV:
                    {
                        ReferenceRange = 5;
                        AbsoluteRange = new Range(-.5, 5.5);
                        SensorRange = new Range(0, 5);
                        Resolution = .0002;
                        break;
                    }

                case ChannelSubTypes.V2K_PG2P5_16BITV:
                    {
                        ReferenceRange = 2.5;
                        AbsoluteRange = new Range(-.25, 2.75);
                        SensorRange = new Range(0, 2.5);
                        Resolution = .0001;
                        break;
                    }

                case ChannelSubTypes.V2K_PG1P25_16BITV:
                    {
                        ReferenceRange = 1.25;
                        AbsoluteRange = new Range(-.125, 1.375);
                        SensorRange = new Range(0, 1.25);
                        Resolution = .00005;
                        break;
                    }

                case ChannelSubTypes.V2K_PG10_16BITV:
                    {
                        ReferenceRange = 10;
                        AbsoluteRange = new Range(-1, 11);
                        SensorRange = new Range(0, 10);
                        Resolution = .0005;
                        break;
                    }

                // In these four bipolar cases the absolute limits are smaller than ReferenceRange.
                // Here ReferenceRange is .078125, while readings stay within ±.075 and the sensor
                // range is ±.05.
                case ChannelSubTypes.V2K_PG78_16BITV:
                    {
                        ReferenceRange = .078125;
                        AbsoluteRange = new Range(-.075, .075);
                        SensorRange = new Range(-.05, .05);
                        Resolution = .000002;
                        break;
                    }

                case ChannelSubTypes.V2K_PG156_16BITV:
                    {
                        ReferenceRange = .15625;
                        AbsoluteRange = new Range(-.15, .15);
                        SensorRange = new Range(-.1, .1);
                        Resolution = .000005;
                        break;
                    }

                case ChannelSubTypes.V2K_PG313_16BITV:
                    {
                        ReferenceRange = .3125;
                        AbsoluteRange = new Range(-.3, .3);
                        SensorRange = new Range(-.25, .25);
                        Resolution = .00001;
                        break;
                    }

                case ChannelSubTypes.V2K_PG625_16BITV:
                    {
                        ReferenceRange = .625;
                        AbsoluteRange = new Range(-.6, .6);
                        SensorRange = new Range(-.5, .5);
                        Resolution = .00002;
                        break;
                    }

                // In the four LOW_16BITV cases AbsoluteRange equals plus or minus ReferenceRange,
                // and SensorRange is narrower. Here the sensor range is ±1 inside ±1.25.
                case ChannelSubTypes.V2K_PG1P25_LOW_16BITV:
                    {
                        ReferenceRange = 1.25;
                        AbsoluteRange = new Range(-1.25, 1.25);
                        SensorRange = new Range(-1, 1);
                        Resolution = .00005;
                        break;
                    }

                case ChannelSubTypes.V2K_PG2P5_LOW_16BITV:
                    {
                        ReferenceRange = 2.5;
                        AbsoluteRange = new Range(-2.5, 2.5);
                        SensorRange = new Range(-2, 2);
                        Resolution = .0001;
                        break;
                    }

                case ChannelSubTypes.V2K_PG7P5_LOW_16BITV:
                    {
                        ReferenceRange = 7.5;
                        AbsoluteRange = new Range(-7.5, 7.5);
                        SensorRange = new Range(-5, 5);
                        Resolution = .00025;
                        break;
                    }

                case ChannelSubTypes.V2K_PG12P5_LOW_16BITV:
                    {
                        ReferenceRange = 12.5;
                        AbsoluteRange = new Range(-12.5, 12.5);
                        SensorRange = new Range(-10, 10);
                        Resolution = .0005;
                        break;
                    }

                // In this case and the three below, the chained assignment gives SensorRange and
                // AbsoluteRange the same bounds, so there is no margin beyond the sensor range.
                case ChannelSubTypes.V2K_PG2P5:
                    {
                        ReferenceRange = 2.5;
                        SensorRange = AbsoluteRange = new Range(0, 2.5);
                        // 10E-3 is 0.01, so the 0 to 2.5 range spans 250 steps of resolution.
                        Resolution = 10E-3;
                        break;
                    }

                case ChannelSubTypes.V2K_PG5:
                    {
                        ReferenceRange = 5;
                        SensorRange = AbsoluteRange = new Range(0, 5);
                        Resolution = 20E-3;
                        break;
                    }

                // This case has the same ranges as V2K_PG2P5 and differs only in resolution, 1E-3
                // instead of 10E-3.
                case ChannelSubTypes.V2K_PG2P5_LOW:
                    {
                        ReferenceRange = 2.5;
                        SensorRange = AbsoluteRange = new Range(0, 2.5);
                        Resolution = 1E-3;
                        break;
                    }

                case ChannelSubTypes.V2K_PG5_LOW:
                    {
                        ReferenceRange = 5;
                        SensorRange = AbsoluteRange = new Range(0, 5);
                        Resolution = 2E-3;
                        break;
                    }

                default:
                    {
                        // Unknown subtypes end here, so the exception leaves the object through
                        // the constructor and no channel with unset ranges is produced.
                        throw new NotSupportedException(Properties.ExceptionsRes.RangeNotSupported);
                    }
            }
        }
    }
}
