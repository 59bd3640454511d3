/*
 * Configures a 128-series shock logger on the reduced base class. The constructor scales ticks per
 * day by 64, sets a 1024-byte minimum packet, and turns on distributed sampling, password and
 * stop-on-download. LoadReadingRates rebuilds the reading-rate table, and
 * IntializeSupportedReadingRates calls it with 0 so that every rate is offered.
 */
using VelleNix.Channels;
using VelleNix.Configuration;
using VelleNix.Properties;

namespace VelleNix
{
    internal abstract class Device_Shock128 : Device_Standard128Reduced
    {
        internal Device_Shock128(ModelInformation modelInformation) : base(modelInformation)
        {
            DefaultID = "${ml-device:Name}";
            Features.TicksPerDay *= 64;
            // MinPacketSize is read by Device_Standard128Reduced.LoadPacketParameters, which
            // raises the packet data length to at least 1024 bytes before its 256 to 16384 clamp.
            MinPacketSize = 1024;
            Features.DistributedSample = true;
            Features.HasPassword = true;
            Features.RequiresStopOnDownload = true;
        }

        /// <summary>
        /// Passing 0 admits every entry, because an entry is kept whenever its rate code is at
        /// least the argument.
        /// </summary>
        protected override void IntializeSupportedReadingRates()
        {
            LoadReadingRates(0);
        }

        /// <summary>
        /// minIntervalRate is compared with the rate code (0 to 15), not with the interval itself;
        /// entries whose code is at or above it are added, keyed by interval. Example: 6 keeps
        /// codes 6 to 15, which are intervals 1 through 300, while 0 keeps all sixteen from
        /// 0.015625 up. Clearing first means a repeated call starts from an empty table.
        /// </summary>
        protected override void LoadReadingRates(double minIntervalRate)
        {
            SupportedReadingRatesDefinitions.Clear();

            // 1/64 = 0.015625
            if (minIntervalRate <= 0)
            {
                // A fractional argument falls between codes: 0.5 fails this test and keeps codes 1
                // and up.
                SupportedReadingRatesDefinitions.Add(0.015625, new ReadingRateInfo(0, 0.015625));
            }

            // 1/32 = 0.03125
            if (minIntervalRate <= 1)
            {
                SupportedReadingRatesDefinitions.Add(0.03125, new ReadingRateInfo(1, 0.03125));
            }

            // 1/16 = 0.0625
            if (minIntervalRate <= 2)
            {
                SupportedReadingRatesDefinitions.Add(0.0625, new ReadingRateInfo(2, 0.0625));
            }

            // 1/8 = 0.125
            if (minIntervalRate <= 3)
            {
                SupportedReadingRatesDefinitions.Add(0.125, new ReadingRateInfo(3, 0.125));
            }

            // 1/4 = 0.25
            if (minIntervalRate <= 4)
            {
                SupportedReadingRatesDefinitions.Add(0.25, new ReadingRateInfo(4, 0.25));
            }

            // 1/2 = 0.5
            if (minIntervalRate <= 5)
            {
                SupportedReadingRatesDefinitions.Add(0.5, new ReadingRateInfo(5, 0.5));
            }

            // 1
            if (minIntervalRate <= 6)
            {
                SupportedReadingRatesDefinitions.Add(1, new ReadingRateInfo(6, 1));
            }

            // 2
            if (minIntervalRate <= 7)
            {
                SupportedReadingRatesDefinitions.Add(2, new ReadingRateInfo(7, 2));
            }

            // 3
            if (minIntervalRate <= 8)
            {
                SupportedReadingRatesDefinitions.Add(3, new ReadingRateInfo(8, 3));
            }

            // 4
            if (minIntervalRate <= 9)
            {
                SupportedReadingRatesDefinitions.Add(4, new ReadingRateInfo(9, 4));
            }

            // 5
            if (minIntervalRate <= 10)
            {
                SupportedReadingRatesDefinitions.Add(5, new ReadingRateInfo(10, 5));
            }

            // 10
            if (minIntervalRate <= 11)
            {
                SupportedReadingRatesDefinitions.Add(10, new ReadingRateInfo(11, 10));
            }

            // 15
            if (minIntervalRate <= 12)
            {
                SupportedReadingRatesDefinitions.Add(15, new ReadingRateInfo(12, 15));
            }

            // 30
            if (minIntervalRate <= 13)
            {
                SupportedReadingRatesDefinitions.Add(30, new ReadingRateInfo(13, 30));
            }

            // 60
            if (minIntervalRate <= 14)
            {
                SupportedReadingRatesDefinitions.Add(60, new ReadingRateInfo(14, 60));
            }

            // 300
            if (minIntervalRate <= 15)
            {
                SupportedReadingRatesDefinitions.Add(300, new ReadingRateInfo(15, 300));
            }
        }
    }
}
