using System;
using System.Linq;
using System.Text;

namespace VelleNix.Channels
{
    /// <summary>
    /// Stand alone tester class that is complaint with the standard built and used in scheduled tests.
    /// </summary>
    static class ChannelTester
    {
        /// <summary>
        /// Encapsulates static data about precision and resolution for a given <see cref="Channel" /> in a comparison-friendly form.
        /// </summary>
        public class ChannelTestResults
        {
            #region Constructors
            public ChannelTestResults(string name, double maxError, double avgError, double resolution)
            {
                Name = name;
                MaxError = maxError;
                AvgError = avgError;
                Resolution = resolution;
            }
            #endregion Constructors

            #region Properties
            public string Name { get; private set; }

            public double MaxError { get; private set; }

            public double AvgError { get; private set; }

            public double Resolution { get; private set; }
            #endregion
        }

        #region Public Methods
        /// <summary>
        /// Runs the inputted <see cref="Channel" /> over its entire theoretical range in <see cref="Channel.Resolution" /> increments, then
        /// calculates the difference-based error for that instance and returns a boiled-down data set for comparison across instances.
        /// </summary>
        /// <param name="channel">A given <see cref="Channel" /> instance to test as though used in a <see cref="Scheduler" /> or live <see cref="VelleNix.VelleNixDevice" />.</param>
        /// <returns>Abstracted information regarding the calculated error and axiomatic resolution of the <see cref="Channel" /> instance.</returns>
        public static ChannelTestResults FullTest(Channel channel) => FullTest(channel, false);

        /// <summary>
        /// Runs the inputted <see cref="Channel" /> over its entire theoretical range in <see cref="Channel.Resolution" /> increments, then
        /// calculates the difference-based error for that instance and returns a boiled-down data set for comparison across instances.
        /// </summary>
        /// <param name="channel">A given <see cref="Channel" /> instance to test as though used in a <see cref="Scheduler" /> or live <see cref="VelleNix.VelleNixDevice" />.</param>
        /// <param name="log">Determines whether to log the calculated errors in increments, and why.</param>
        /// <returns>Abstracted information regarding the calculated error and axiomatic resolution of the <see cref="Channel" /> instance.</returns>
        public static ChannelTestResults FullTest(Channel channel, bool log)
        {
            // One buffer sized to the channel's Length is reused for every step, always at offset
            // 0.
            byte[] bytes = new byte[channel.Length];
            StringBuilder str = new StringBuilder();
            double currentReading;
            double maxError = 0;
            double totalError = 0;
            int readingCount = 0;
            
            // Steps from Minimum to Maximum inclusive in Resolution increments, encoding each
            // value to bytes and decoding it back; the difference is the round-trip error.
            for (double d = channel.AbsoluteRange.Minimum; d <= channel.AbsoluteRange.Maximum; d += channel.Resolution)
            {
                channel.TranslateReadingToBytes(bytes, d, 0);
                currentReading = channel.TranslateBytesToReading(bytes, 0);
                // maxError starts at 0 and only takes absolute differences, so it is never
                // negative.
                maxError = Math.Max(maxError, Math.Abs(currentReading - d));
                totalError += Math.Abs(currentReading - d);
                if (log)
                {
                    // The logged Err is signed (d - currentReading), unlike the absolute values
                    // used for the totals.
                    str.AppendFormat("ActualReading: {0}, TranslatedReading: {1}, Err: {2}\n", d, currentReading, d - currentReading);
                }
                readingCount++;
            }
            // The file is written whether or not log is set, empty when log is false, named after
            // the channel type and placed in the current working directory.
            System.IO.File.WriteAllText(channel.GetType().Name + ".csv", str.ToString());

            // If the range admits no step, readingCount is 0 and the average is 0.0 / 0, which is
            // NaN.
            return new ChannelTestResults(channel.GetType().Name, maxError, totalError / readingCount, channel.Resolution);
        }
        #endregion Public Methods
    }
}
