/*
 * Sets up a channel that reports current in milliamperes on top of the voltage channel's reading
 * logic. The base constructor runs first with the same arguments, and the settings here are
 * applied after it. The range code picks one fixed set of reference range, absolute range, sensor
 * range and resolution. Codes 0, 1, 8, 9, 10 and 11 are accepted, and any other code throws
 * NotSupportedException.
 */
using System;
using VelleNix.Units;
using MTCommon;

namespace VelleNix.Channels
{
    /// <summary>
    /// This class holds information for the current channel.
    /// </summary>
    /// <seealso cref="VelleNix.Channels.VoltageChannel" />
    internal class CurrentChannel : VoltageChannel
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="CurrentChannel" /> class.
        /// </summary>
        /// <param name="range">The range.</param>
        /// <param name="calcType">Type of the calc.</param>
        /// <param name="endianness">The endianness.</param>
        /// <param name="name">The name.</param>
        /// <exception cref="System.NotSupportedException">Range not supported.</exception>
        internal CurrentChannel(int range, Endianness endianness, CalCalc calcType, string name = "Current") : base(range, endianness, calcType, name)
        {
            // Each sample takes two bytes of the record.
            Length = 2;
            DisplayUnit = Milliamperes.Instance;
            SensorUnit = Milliamperes.Instance;
            ReferenceValue = 0;
            
            // In every case the sensor range lies inside the absolute range; for example, code 1
            // uses a sensor range of -2 to 24 inside an absolute range of -2.5 to 27.5.
            switch (range)
            {
                // Large range
                case 0:
                    ReferenceRange = 250;
                    AbsoluteRange = new Range(-25, 125);
                    SensorRange = new Range(-20, 100);
                    Resolution = .01;
                    break;
                // 20mA
                case 1:
                    ReferenceRange = 25;
                    AbsoluteRange = new Range(-2.5, 27.5);
                    SensorRange = new Range(-2, 24);
                    Resolution = .001;
                    break;
                // 2mA
                case 8:
                    // For codes 8 to 11 the reference range is 1.25 times the value in the case's
                    // own comment, e.g. 1.25 × 1.25 = 1.5625 here and 1250 × 1.25 = 1562.5 for
                    // code 11.
                    ReferenceRange = 1.5625;
                    AbsoluteRange = new Range(-1.5, 1.5);
                    SensorRange = new Range(-1, 1);
                    Resolution = .00005;
                    break;
                // 25mA
                case 9:
                    ReferenceRange = 31.25;
                    AbsoluteRange = new Range(-30, 30);
                    SensorRange = new Range(-25, 25);
                    Resolution = .001;
                    break;
                // 125mA
                case 10:
                    ReferenceRange = 156.25;
                    AbsoluteRange = new Range(-120, 120);
                    SensorRange = new Range(-100, 100);
                    Resolution = .005;
                    break;
                // 1250mA
                case 11:
                    ReferenceRange = 1562.5;
                    AbsoluteRange = new Range(-1200, 1200);
                    SensorRange = new Range(-1000, 1000);
                    Resolution = .05;
                    break;
                // Throwing here stops construction, so no channel object exists for an unlisted
                // range.
                default:
                    throw new NotSupportedException(Properties.ExceptionsRes.RangeNotSupported);
            }
        }

        #endregion
    }
}
