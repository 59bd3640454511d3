using System;
using VelleNix.Channels;

namespace VelleNix
{
    internal class Temp1000P : Device_Standard64
    {
        #region Methods (5) 

        // Protected Methods (5) 

        /// <summary>
        /// Initializes the device's name.
        /// </summary>
        protected override void InitializeName()
        {
            Name = "Temp1000P";
            Description = "Temperature Logger";
            DefaultID = "0000010F";
        }

        /// <summary>
        /// Initializes the device's icon.
        /// </summary>
        protected override void InitializeIcon()
        {
            Icon = Properties.Resources.Temp1000P_icon;
        }

        /// <summary>
        /// Defines the device's channel.
        /// </summary>
        protected override void DefineChannels()
        {
            // This must stay at index 0, because calibration setup and Temp1000S both address
            // MeasurementChannels[0].
            Channel channel = new Temp1000PType1RTDChannel("Channel 1");
            channel.FCalculation = true;
            // The range is -40 to 150, wider than Temp1000's -40 to 80.
            channel.SetSensorRange(-40, 150);
            ReadingByteLength = channel.Length;
            MeasurementChannels.Add(channel);
        }

        /// <summary>
        /// Defines the device's default calibration bytes.  It may be overwritten later
        /// depending on the settings.
        /// </summary>
        /// <param name="address">Start address for calibration bytes</param>
        protected override void DefineCalibration(Int32 address)
        {
            const Endianness End = Endianness.BigEndian;
            MeasurementChannels[0].Calibration = new CalibrationInfo(address, ConfigParameters);
            // Index 0 is stored four bytes after index 1. This matches the defaults -0.1 at index
            // 0 and 1 at index 1 in InitializeDefaultCalibration.
            MeasurementChannels[0].Calibration.AddParameter(new IEEE(address + 4, End, 0));
            MeasurementChannels[0].Calibration.AddParameter(new IEEE(address, End, 1));

            // Read after both parameters are added, so the length spans the whole calibration
            // block.
            CalibrationByteLength = MeasurementChannels[0].Calibration.ByteLength;
        }

        ///<summary>
        /// Set the calibration values
        /// </summary>
        protected override void InitializeDefaultCalibration()
        {
            // These are the same defaults as Temp1000: a raw 25.0 becomes 24.9.
            CalibrationInfo channel = MeasurementChannels[0].Calibration;
            channel[0] = (Double)(-0.1);
            channel[1] = (Double)1;
        }
        #endregion Methods 
    }
}
