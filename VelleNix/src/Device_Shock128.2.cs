/*
 * Turns the reduced 128 device into an abstract shock logger. The constructor sets a shock ID
 * prefix, scales the tick rate, raises the minimum packet size and enables password and
 * distributed-sample features. The reading-rate table is rebuilt from sixteen fixed rates, from
 * 1/64 s to 300 s, starting at a given index.
 */
namespace VelleNix
{
    internal abstract class Device_Shock128 : Device_Standard128Reduced
    {
        #region Constructors

        internal Device_Shock128(ModelInformation info)
            : base(info)
        {
            // general
            this.DefaultID = ShockDeviceIDPrefix;
            // Scales whatever TicksPerDay value the base constructor left. For example, a base
            // value of 86400 becomes 5529600.
            this.Features.TicksPerDay *= 64;
            // Device_Standard128Reduced.LoadPacketParameters raises the packet data length to at
            // least this value.
            this.MinPacketSize = 1024;
            this.Features.DistributedSample = true;
            this.Features.HasPassword = true;
            this.Features.RequiresStopOnDownload = true;
        }

        #endregion Constructors

        #region Methods

        protected override void IntializeSupportedReadingRates()
        {
            // An index of 0 loads all sixteen rates.
            this.LoadReadingRates(0);
        }

        /// <summary>
        /// Each rate has a fixed index from 0 to 15 and is added only when its index is at least
        /// defaultReading. For example, 6 loads the ten rates from 1 s up to 300 s, and a
        /// fractional 5.5 also starts at index 6.
        /// </summary>
        protected override void LoadReadingRates(double defaultReading)
        {
            // Sample rate names and values are in seconds
            this.SupportedReadingRatesDefinitions.Clear(); // just for safety

            if (0 >= defaultReading)
            {
                // The key and the second argument are the rate in seconds, and the first argument
                // is the rate's index. For example, 0.015625 s is 1/64 s.
                this.SupportedReadingRatesDefinitions.Add(0.015625, new Device.ReadingRateInfo(0, 0.015625));
            }

            if (1 >= defaultReading)
            {
                this.SupportedReadingRatesDefinitions.Add(0.03125, new Device.ReadingRateInfo(1, 0.03125));
            }

            if (2 >= defaultReading)
            {
                this.SupportedReadingRatesDefinitions.Add(0.0625, new Device.ReadingRateInfo(2, 0.0625));
            }

            if (3 >= defaultReading)
            {
                this.SupportedReadingRatesDefinitions.Add(0.125, new Device.ReadingRateInfo(3, 0.125));
            }

            if (4 >= defaultReading)
            {
                this.SupportedReadingRatesDefinitions.Add(0.25, new Device.ReadingRateInfo(4, 0.25));
            }

            if (5 >= defaultReading)
            {
                this.SupportedReadingRatesDefinitions.Add(0.5, new Device.ReadingRateInfo(5, 0.5));
            }

            if (6 >= defaultReading)
            {
                this.SupportedReadingRatesDefinitions.Add(1, new Device.ReadingRateInfo(6, 1));
            }

            if (7 >= defaultReading)
            {
                this.SupportedReadingRatesDefinitions.Add(2, new Device.ReadingRateInfo(7, 2));
            }

            if (8 >= defaultReading)
            {
                this.SupportedReadingRatesDefinitions.Add(3, new Device.ReadingRateInfo(8, 3));
            }

            if (9 >= defaultReading)
            {
                this.SupportedReadingRatesDefinitions.Add(4, new Device.ReadingRateInfo(9, 4));
            }

            if (10 >= defaultReading)
            {
                this.SupportedReadingRatesDefinitions.Add(5, new Device.ReadingRateInfo(10, 5));
            }

            if (11 >= defaultReading)
            {
                this.SupportedReadingRatesDefinitions.Add(10, new Device.ReadingRateInfo(11, 10));
            }

            if (12 >= defaultReading)
            {
                this.SupportedReadingRatesDefinitions.Add(15, new Device.ReadingRateInfo(12, 15));
            }

            if (13 >= defaultReading)
            {
                this.SupportedReadingRatesDefinitions.Add(30, new Device.ReadingRateInfo(13, 30));
            }

            if (14 >= defaultReading)
            {
                this.SupportedReadingRatesDefinitions.Add(60, new Device.ReadingRateInfo(14, 60));
            }

            if (15 >= defaultReading)
            {
                this.SupportedReadingRatesDefinitions.Add(300, new Device.ReadingRateInfo(15, 300));
            }
        }
        #endregion Methods
    }
}
