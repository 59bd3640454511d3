/*
 * Carries one row of the cooling-flag summary: the flag reached, the reading number and time, the
 * temperature, and the time and rate since the previous reading, all set once in the constructor.
 */
using System;

namespace LORRIRIA.Reports
{
    public sealed class CoolingFlagSummary
    {
        public CoolingFlagSummary(String flagName, int reading, DateTime time, Double temp, TimeSpan timeSinceLast, Double degRate)
        {
            name = flagName;
            // The summary display passes the zero-based reading index plus one here.
            readingNumber = reading;
            timestamp = time;
            temperature = temp;
            elapsed = timeSinceLast;
            // The summary display computes this as degrees dropped per minute since the previous
            // reading, and passes zero for a row on the first flag.
            rate = degRate;
        }

        #region Private Fields

        private String name;
        private int readingNumber;
        private DateTime timestamp;
        private Double temperature;
        private TimeSpan elapsed;
        private Double rate;

        #endregion Private Fields

        #region Public Properties

        public TimeSpan Elapsed
        {
            get { return elapsed; }
        }

        public String Name
        {
            get { return name; }
        }

        public Double Rate
        {
            get { return rate; }
        }

        public int ReadingNumber
        {
            get { return readingNumber; }
        }

        public Double Temperature
        {
            get { return temperature; }
        }

        public DateTime Timestamp
        {
            get { return timestamp; }
        }

        #endregion Public Properties
    }
}
