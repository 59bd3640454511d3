/*
 * Measures a channel's encode/decode round-trip error. It steps a value from the bottom to the top
 * of AbsoluteRange in Resolution steps, writes each value into a Length-sized buffer with
 * TranslateReadingToBytes and reads it back with TranslateBytesToReading. It returns the largest
 * and the mean absolute difference, and writes a CSV named after the channel's type into the
 * working directory.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;

namespace VelleNix.Channels
{
    internal static class ChannelTester
    {
        public static ChannelTestResults FullTest(Channel ch)
        {
            return FullTest(ch, false);
        }
        public static ChannelTestResults FullTest(Channel ch, bool writeOutput)
        {
            byte[] data = new byte[ch.Length];
            StringBuilder str = new StringBuilder();
            double result, maxError = 0, totalError = 0;
            int i = 0;
            // For example, a 1-byte Dallas channel (-40 to 80 in 0.5 steps) gives 241 samples, and
            // i counts them to form the mean.
            for (double val = ch.AbsoluteRange.Minimum; val <= ch.AbsoluteRange.Maximum; val += ch.Resolution)
            {
                ch.TranslateReadingToBytes(data, val, 0);
                result = ch.TranslateBytesToReading(data, 0);
                maxError = Math.Max(maxError, Math.Abs(result - val));
                totalError += Math.Abs(result - val);
                if (writeOutput)
                {
                    str.AppendFormat("{0}, {1}, {2}\r\n",
                        val,
                        result,
                        val - result);
                }
                i++;
            }
            // The file is written whether or not writeOutput is set, and with it false the file is
            // empty.
            File.WriteAllText(ch.GetType().Name + ".csv", str.ToString());
            return new ChannelTestResults(ch.GetType().Name, maxError, totalError / i, ch.Resolution);
        }
        public class ChannelTestResults
        {
            public ChannelTestResults(string name, double max, double avg, double res)
            {
                Name = name;
                MaxError = max;
                AvgError = avg;
                Resolution = res;
            }
            public string Name { get; private set; }
            public double MaxError { get; private set; }
            public double AvgError { get; private set; }
            public double Resolution { get; private set; }
        }
    }
}
