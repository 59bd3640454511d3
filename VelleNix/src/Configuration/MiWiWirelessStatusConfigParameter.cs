using System;
using System.Diagnostics.CodeAnalysis;
using MTCommon.Extensions;

namespace VelleNix.Configuration
{
    /// <summary>
    /// This class abstracts the MiWiWirelessStatus Configuration Parameter Functionality for HT302 Firmware verions less than 5.
    /// </summary>
    [ExcludeFromCodeCoverage]
    public class MiWiWirelessStatusConfigParameter : ConfigurationParameter
    {
        private UInt16 _slowUpdateInterval;
        private Byte _rssi, _lqi;
        private int _signalStrengthCat = 3;
        private Boolean _reportEnabled;

        /// <summary>
        /// Default constructor
        /// </summary>        
        /// <param name="Location">firmware location in memory</param>
        public MiWiWirelessStatusConfigParameter(Int32 Location)
            : base("MiWi Wireless Status", Location, 6)
        {
            // The parameter is 6 bytes: 0-1 slow update interval, 2 RSSI, 3 LQI, 4 flags with bit
            // 0 for report enabled, and 5 reserved.
            AssociatedCommand = COMCommand.WriteWirelessStatus;
            _UpdateOn = UpdateOn.Configuration;
        }        

        /// <summary>
        /// Interval at which munite hub will get data from board
        /// </summary>
        public UInt16 SlowUpdateInterval
        {
            get { return _slowUpdateInterval; }
            internal set
            {
                if (value == _slowUpdateInterval)
                    return;

                _slowUpdateInterval = value;

                OnPropertyChanged("SlowUpdateInterval");
                TranslateToBytes();
            }
        }

        /// <summary>
        /// Signal strength between munite hub and logger
        /// </summary>
        public Byte RSSI
        {
            get { return _rssi; }
            private set
            {
                if (value == _rssi)
                    return;

                _rssi = value;
                OnPropertyChanged("RSSI");

                // A higher RSSI gives a lower category: 4 gives 3, 99 gives 2, 149 gives 1, and
                // 150 or more gives 0.
                if (RSSI < 5)
                    SignalStrengthCat = 3;
                else if (RSSI < 100)
                    SignalStrengthCat = 2;
                else if (RSSI < 150)
                    SignalStrengthCat = 1;
                else
                    SignalStrengthCat = 0;
            }
        }

        /// <summary>
        /// Quality of the link signal between munite hub and logger
        /// </summary>
        public byte LQI
        {
            get { return _lqi; }
            private set
            {
                if (value == _lqi)
                    return;

                _lqi = value;
                OnPropertyChanged("LQI");
            }
        }

        /// <summary>
        /// Indicates the signal strength of the board
        /// </summary>
        public int SignalStrengthCat
        {
            get { return _signalStrengthCat; }
            private set
            {
                if (value == _signalStrengthCat)
                    return;

                _signalStrengthCat = value;
                OnPropertyChanged("SignalStrengthCat");
                OnPropertyChanged("Description");
            }
        }

        /// <summary>
        /// Indicates if radio is enabled
        /// </summary>
        public Boolean ReportEnabled
        {
            get { return _reportEnabled; }
            internal set
            {
                if (value == _reportEnabled)
                    return;

                _reportEnabled = value;
                OnPropertyChanged("ReportEnabled");
                TranslateToBytes();
            }
        }

        /// <summary>
        /// This function translates from specific parameter properties to the raw byte array parameter bytes  
        /// </summary>
        protected override void TranslateToBytes()
        {
            var newBytes = ConfigBytes;

            // The interval is written low byte first to match BitConverter.ToUInt16 on the read
            // side. For example, 300 gives 0x2C then 0x01.
            newBytes[0] = (Byte)(SlowUpdateInterval);
            newBytes[1] = (Byte)(SlowUpdateInterval >> 8);

            // Bytes 2 and 3 are not written here. RSSI and LQI have private setters and are only
            // set from the device bytes.
            newBytes[4] = newBytes[4].BitSet(0, ReportEnabled);

            newBytes[5] = 0; // Reserved

            ConfigBytes = newBytes;
        }

        /// <summary>
        /// This function translates from the specific parameter's bytes 
        /// to parameter properties
        /// </summary>
        protected override void TranslateToParameter(Byte[] abytParameters)
        {
            // This is read before SlowUpdateInterval is overwritten, so the incoming value can be
            // compared with the current one.
            UInt16 lastSlowUpdateInterval = BitConverter.ToUInt16(abytParameters, 0);

            if (lastSlowUpdateInterval != SlowUpdateInterval)
                DebugOut.WriteLine("Signal", "SlowUpdateInterval was changed from " + lastSlowUpdateInterval.ToString());

            // Each setter that changes a value also re-encodes ConfigBytes from the current
            // properties.
            SlowUpdateInterval = BitConverter.ToUInt16(abytParameters, 0);
            RSSI = abytParameters[2];
            LQI = abytParameters[3];
            ReportEnabled = abytParameters[4].BitTest(0);
            // A zero interval from the device is replaced by 2, and the setter writes 2 back into
            // bytes 0-1.
            if (SlowUpdateInterval == 0)
                SlowUpdateInterval = 2;
        }

        /// <summary>
        /// Overriding ToString the object
        /// </summary>
        public override String ToString()
        {
            return Description +
                   Environment.NewLine +
                   "Enabled: " + ReportEnabled +
                   Environment.NewLine +
                   "RSSI: " + RSSI +
                   Environment.NewLine +
                   "LQI: " + LQI +
                   Environment.NewLine +
                   "Slow Data Update Interval: " + SlowUpdateInterval +
                   Environment.NewLine;
        }

        /// <summary>
        /// Gets a deep copy of the parameter
        /// </summary>
        /// <returns></returns>
        internal override ConfigurationParameter Clone()
        {
            //clone
            MiWiWirelessStatusConfigParameter clone = new MiWiWirelessStatusConfigParameter(Location);
            // The clone is built from a copy of the config bytes rather than by copying properties
            // one by one.
            clone.Update(GetConfigClone());

            return clone;
        }

        /// <summary>
        /// Equals operator override
        /// </summary>
        public override Boolean Equals(TranslatableParameter other)
        {
            MiWiWirelessStatusConfigParameter miwiWirelessStatusParam = other as MiWiWirelessStatusConfigParameter;
            if (miwiWirelessStatusParam == null)
                return false;

            // RSSI and LQI are not compared, so parameters that differ only in signal readings
            // count as equal.
            return (SlowUpdateInterval == miwiWirelessStatusParam.SlowUpdateInterval) &&
                    (ReportEnabled == miwiWirelessStatusParam.ReportEnabled);
        }
    }
}
