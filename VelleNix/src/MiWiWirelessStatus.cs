using System;
using System.Drawing;
using VelleNix.Properties;
using VelleNix.Configuration;

namespace VelleNix
{
    /// <summary>
    /// This structure contains MiWi wireless configuration information.
    /// </summary>
    internal class MiWiWirelessStatus : ConfigurationParameter
    {
        #region Fields

        ushort _SlowUpdateInterval;
        byte _RSSI;
        byte _LQI;
        int _SignalStrengthCat;
        bool _ReportEnabled;

        #endregion

        #region Properties

        /// <summary>
        /// Gets the slow update interval.
        /// </summary>
        /// <value>
        /// The slow update interval.
        /// </value>
        public ushort SlowUpdateInterval
        {
            get { return _SlowUpdateInterval; }
            internal set
            {
                // Assigning an unchanged value skips both the change notification and the byte
                // rebuild.
                if (value == _SlowUpdateInterval) return;
                _SlowUpdateInterval = value;
                OnPropertyChanged("SlowUpdateInterval");
                TranslateToBytes();
            }
        }

        /// <summary>
        /// Gets the RSSI.
        /// </summary>
        /// <value>
        /// The RSSI.
        /// </value>
        public byte RSSI
        {
            get { return _RSSI; }
            private set
            {
                if (value == _RSSI) return;
                _RSSI = value;
                OnPropertyChanged("RSSI");
                // Maps RSSI to a category from 3 to 0, where smaller raw values give higher
                // categories: below 5 is 3, below 100 is 2, below 150 is 1, and anything else is
                // 0.
                if (RSSI < 5)
                {
                    SignalStrengthCat = 3;
                }
                else if (RSSI < 100)
                {
                    SignalStrengthCat = 2;
                }
                else if (RSSI < 150)
                {
                    SignalStrengthCat = 1;
                }
                else
                {
                    SignalStrengthCat = 0;
                }
            }
        }

        /// <summary>
        /// Gets the LQI.
        /// </summary>
        /// <value>
        /// The LQI.
        /// </value>
        public byte LQI
        {
            get { return _LQI; }
            private set
            {
                if (value == _LQI) return;
                _LQI = value;
                OnPropertyChanged("LQI");
            }
        }

        /// <summary>
        /// Gets the signal strength cat.
        /// </summary>
        /// <value>
        /// The signal strength cat.
        /// </value>
        public int SignalStrengthCat
        {
            get { return _SignalStrengthCat; }
            private set
            {
                if (value == _SignalStrengthCat) return;
                _SignalStrengthCat = value;
                // SignalStrength is computed from the category, so its change is raised here as
                // well.
                OnPropertyChanged("SignalStrengthCat");
                OnPropertyChanged("SignalStrength");
            }
        }

        /// <summary>
        /// Gets the bitmap of SignalStrength.
        /// </summary>
        public Bitmap SignalStrength
        {
            get
            {
                // Category 3 shows the Signal_4 image and category 0 or any other value shows
                // Signal_1.
                switch (SignalStrengthCat)
                {
                    case 3: return Properties.Resources.Signal_4;
                    case 2: return Properties.Resources.Signal_3;
                    case 1: return Properties.Resources.Signal_2;
                    default: return Properties.Resources.Signal_1;
                } 
            }
        }

        /// <summary>
        /// Gets a value indicating whether [report enabled].
        /// </summary>
        /// <value>
        /// <c>true</c> if [report enabled]; otherwise, <c>false</c>.
        /// </value>
        public bool ReportEnabled
        {
            get { return _ReportEnabled; }
            internal set
            {
                if (value == _ReportEnabled) return;
                _ReportEnabled = value;
                OnPropertyChanged("ReportEnabled");
                TranslateToBytes();
            }
        }

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="MiWiWirelessStatus" /> class.
        /// </summary>
        public MiWiWirelessStatus(int Location, byte[] abytConfigParameterBytes)
            : base("Wireless Status", Location, 6, abytConfigParameterBytes)
        {
            AssociatedCommand = COMCommand.WriteWirelessStatus;

        }
        #endregion

        #region Methods

        /// <summary>
        /// Translates to bytes.
        /// </summary>
        protected override void TranslateToBytes()
        {
            // The byte array is rebuilt from scratch, so RSSI and LQI in bytes 2 and 3 are written
            // as zero; they are values read from the device only.
            byte[] bytes = new byte[Length];
            // The interval is stored as two bytes, low byte first, matching the ToUInt16 read.
            bytes[0] = (byte)SlowUpdateInterval;
            bytes[1] = (byte)(SlowUpdateInterval >> 8);
            bytes[4] = bytes[4].BitSet(0, ReportEnabled);
            bytes[5] = 0;
            ConfigBytes = bytes;
        }

        /// <summary>
        /// Translates to parameter.
        /// </summary>
        protected override void TranslateToParameter()
        {
            byte[] bytes = ConfigBytes;
            SlowUpdateInterval = BitConverter.ToUInt16(bytes, 0);
            RSSI = bytes[2];
            LQI = bytes[3];
            ReportEnabled = bytes[4].BitTest(0);

            // A zero interval read from the device is replaced with 2. Because the setter calls
            // TranslateToBytes, this also rewrites ConfigBytes.
            if (SlowUpdateInterval == 0) //Application pieces depend on this being non-zero
                SlowUpdateInterval = 2; //Emulating the old behavior
        }

        /// <summary>
        /// Returns a <see cref="string" /> that represents this instance.
        /// </summary>
        /// <returns>
        /// A <see cref="string" /> that represents this instance.
        /// </returns>
        public override string ToString()
        {
            string str = "Report Enabled: " + ReportEnabled.ToString() + "\r\n";
            str += "RSSI: " + RSSI + "\r\n";
            str += "LQI: " + LQI + "\r\n";
            str += "Slow Update Interval: " + SlowUpdateInterval + "\r\n";
            return Description + "\r\n" + str;
        }

        #endregion
    }
}
