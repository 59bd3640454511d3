using System;
using VelleNix.Configuration;

namespace VelleNix
{
    /// <summary>
    /// Four status bytes: byte 0 holds battery chemistry (bit 0) and wall power (bit 6), byte 1 the
    /// battery level, byte 2 an error code, and byte 3 the reset flags.
    /// </summary>
    internal class PowerStatus : ConfigurationParameter
    {
        /// <summary>
        /// Reset flags in byte 3, bits 5 to 7. Other bits in that byte are ignored on read and
        /// cleared on write.
        /// </summary>
        [Flags]
        protected enum ResetOptions
        {
            None = 0x00,
            Stopped = 0x20,
            DelayStart= 0x40,
            Logging   = 0x80,
        }

        private sPowerStatus _status;
        internal sPowerStatus Status { get { return _status; } set { _status = value; } }

        /// <summary>
        /// All parameters should pass in the type of parameter (string), the location in the configuration bytes (int), 
        /// the number of bytes that make up the parameter (int), how the parameter interprets endianness (enumeration), 
        /// and the full set of configuration bytes (byte[]).
        /// </summary>
        internal PowerStatus(int location, int length, byte[] _configBytes)
            : base("Power Status", location, length, _configBytes) {
                // There is no AssociatedCommand here, and the Status setter does not run
                // TranslateToBytes, so bytes only change when TranslateToBytes is called directly.
                UpdatesIndependently = false;
        }

        /// <summary>
        /// Translates the configuration bytes to the parameter.
        /// </summary>
        protected override void TranslateToParameter() {
            byte[] bytArrayT = ConfigBytes;

            _status.BatteryChemistry = (BatteryChemistryType)(bytArrayT[0] & 1);
            _status.WallPower = bytArrayT[0].BitTest(6);
            _status.BatteryLife = TranslateBatteryStatusToParameter();
            ResetOptions resetOptions = (ResetOptions)bytArrayT[3];
            _status.ResetWhileDelayStart = ((resetOptions & ResetOptions.DelayStart) == ResetOptions.DelayStart);
            _status.ResetWhileLogging = ((resetOptions & ResetOptions.Logging) == ResetOptions.Logging);
            _status.ResetWhileStopped = ((resetOptions & ResetOptions.Stopped) == ResetOptions.Stopped);
            _status.ErrorCode = bytArrayT[2];
        }


        /// <summary>
        /// Bit 7 set means full. Otherwise the raw value is scaled from 0–128 to 0–100; for
        /// example, raw 64 gives 50.
        /// </summary>
        protected virtual int TranslateBatteryStatusToParameter() {
            //Convert the value read to a standard % value (0 - 100)
            byte btBat = ConfigBytes[1];

            if (btBat.BitTest(7))
                return 100;
            else
                return ((btBat * 100) / 128);
        }

        /// <summary>
        /// Translates the parameter to a byte array of configuration bytes.
        /// </summary>
        protected override void TranslateToBytes() {
            byte[] bytArrayT = new byte[Length];

            byte bt = 0;
            bt |= (byte)_status.BatteryChemistry;
            bt |= _status.WallPower ? (byte)BitMask.Val6 : (byte)0x00;
            bytArrayT[0] = bt;
            bytArrayT[1] = TranslateBatteryStatusToByte();
            bytArrayT[2] = (byte)_status.ErrorCode;
            // bt is reset here but not used again; byte 3 comes from resetOptions.
            bt = 0;
            ResetOptions resetOptions = ResetOptions.None;
            if (_status.ResetWhileDelayStart)
                resetOptions |= ResetOptions.DelayStart;
            if (_status.ResetWhileLogging)
                resetOptions |= ResetOptions.Logging;
            if (_status.ResetWhileStopped)
                resetOptions |= ResetOptions.Stopped;
            bytArrayT[3] = (byte)resetOptions;

            ConfigBytes = bytArrayT;           
        }

        /// <summary>
        /// The inverse of the base read scaling: 100 is written as 128, which has bit 7 set, and 50
        /// is written as 64. Integer division truncates, so a read and write round trip can be off
        /// by one percent.
        /// </summary>
        protected virtual byte TranslateBatteryStatusToByte() {
            //Convert the value to a raw byte value for writing
            if (_status.BatteryLife == 100)
                return 128;
            else
                return (byte)((_status.BatteryLife * 128) / 100);
        }

        /// <summary>
        /// Copies the current parameter into a new parameter.
        /// </summary>
        /// <returns>Copied configuration parameter.</returns>
        internal override ConfigurationParameter Clone() {
            // Status is a struct, so the clone gets its own copy. The bytes are not re-encoded
            // from it.
            return new PowerStatus(Location, Length, FullConfigurationBytes.Clone() as byte[]) { Status = Status };
        }

        /// <summary>
        /// Writes the parameter and it's value as a string.
        /// </summary>
        /// <returns>Parameter/Value as string.</returns>
        public override string ToString() {
            string retValue = Description + ":\r\n\tBattery Chemistry: " + Status.BatteryChemistry + "\r\n\tBattery Life: " +
                              Status.BatteryLife + "\r\n\tWall Power: " + (Status.WallPower ? "present" : "not present") +
                              "\r\n\tError Code: " + Status.ErrorCode;
            retValue += Status.ResetWhileDelayStart ? "\r\n\tReset occurred in delay start" : string.Empty;
            retValue += Status.ResetWhileLogging ? "\r\n\tReset occurred while logging" : string.Empty;
            retValue += Status.ResetWhileStopped ? "\r\n\tReset occurred while stopped" : string.Empty;

            return retValue;
        }
    }



    /// <summary>
    /// This variant reads byte 1 as a voltage, 1.50 V plus raw/100, and maps it to a percentage
    /// with a cubic fit clamped to 0–100.
    /// </summary>
    internal class PowerStatus_BoardR : PowerStatus
    {
        private double mv;

        /// <summary>
        /// All parameters should pass in the type of parameter (string), the location in the configuration bytes (int), 
        /// the number of bytes that make up the parameter (int), how the parameter interprets endianness (enumeration), 
        /// and the full set of configuration bytes (byte[]).
        /// </summary>
        internal PowerStatus_BoardR(int location, int length, byte[] _configBytes)
            : base(location, length, _configBytes) {
        }

        /// <summary>
        /// Battery voltage
        /// </summary>
        protected internal double BatteryVoltage {
            get { return mv; }
            protected set { mv = value; }
        }
 
        protected override int TranslateBatteryStatusToParameter() {
            //Convert the value read to a standard % value (0 - 100)
            byte btBat = ConfigBytes[1];
            // Example: raw 120 gives 2.70 V.
            double battmv = (btBat / 100.00) + (double)1.50;
            BatteryVoltage = battmv;

            //Curve Fit for battery life
            battmv = -124.32012 * Math.Pow(battmv, 3) + 1289.04429 * Math.Pow(battmv, 2) + -4189.08314 * battmv + 4351.59674;
            if (battmv > 100)
                battmv = 100;
            else if (battmv < 0)
                battmv = 0;

            // Truncates the clamped fit. Writing back still uses the base 0–128 scaling, not the
            // inverse of this curve.
            return (int)battmv; 
        }

        protected override byte TranslateBatteryStatusToByte() {
            return base.TranslateBatteryStatusToByte();
        }

        /// <summary>
        /// Writes the parameter and it's value as a string.
        /// </summary>
        /// <returns>Parameter/Value as string.</returns>
        public override string ToString() {
            string retValue = base.ToString() + "\r\nBattery Volt: " + BatteryVoltage;

            return retValue;
        }
    }

    /// <summary>
    /// This variant reads byte 1 as 0.05 V per step and maps it through a quartic fit clamped to
    /// 0–100.
    /// </summary>
    internal class BoardWPowerStatus : PowerStatus_BoardR
    {
        /// <summary>
        /// All parameters should pass in the type of parameter (string), the location in the configuration bytes (int), 
        /// the number of bytes that make up the parameter (int), how the parameter interprets endianness (enumeration), 
        /// and the full set of configuration bytes (byte[]).
        /// </summary>
        internal BoardWPowerStatus(int location, int length, byte[] _configBytes)
            : base(location, length, _configBytes) {
        }

       

        protected override int TranslateBatteryStatusToParameter() {
            //Convert the value read to a standard % value (0 - 100)
            byte btBat = ConfigBytes[1];
            // Example: raw 72 gives 3.60 V.
            double battmv = (btBat * (0.05));
            BatteryVoltage = battmv;

            //Curve Fit for battery life
            battmv = (13.41 * Math.Pow(battmv, 4)) + (-481.69 * Math.Pow(battmv, 3)) + (6435.8 * Math.Pow(battmv, 2)) + (-37865 * battmv) + 82754;

            //Limits for projected battery life
            if (battmv > 100)
                battmv = 100;
            else if (battmv < 0)
                battmv = 0;

            return (int)battmv;
        }

        protected override byte TranslateBatteryStatusToByte() {
            return base.TranslateBatteryStatusToByte();
        }
    }
}
