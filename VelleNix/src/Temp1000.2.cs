using System;
using System.Drawing;
using VelleNix.Channels;

namespace VelleNix
{
    /// <summary>
    /// Single-channel temperature logger. Temp1000IS reuses everything here except the name and
    /// description.
    /// </summary>
    internal class Temp1000 : Device_Standard64
    {
        #region Methods (5) 

        // Protected Methods (5) 

        /// <summary>
        /// Initializes the device's name.
        /// </summary>
        protected override void InitializeName()
        {
            Name = "Temp1000";
            Description = "Temperature Logger";
            DefaultID = "0000010F";
        }

        /// <summary>
        /// Initializes the device's icon.
        /// </summary>
        protected override void InitializeIcon()
        {
            Icon = Properties.Resources._1000;
        }

        /// <summary>
        /// Defines the device's channel.
        /// </summary>
        protected override void DefineChannels()
        {
            // Only the low three bits of the model subtype reach the channel, so subtype 0x0B
            // gives 3.
            Channel channel = new DallasTemperatureChannel((Int32)ModelInformation.Subtype & 0x7,
                                                            Endianness.BigEndian,
                                                            new CalCalcTwoPoint(),
                                                            "Temperature");
            channel.SetSensorRange(-40, 80);
            channel.FCalculation = true;
            // This is assigned, not added, so it covers this one channel only. A subclass that
            // adds channels must add their lengths after this runs.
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
            Channel channel = MeasurementChannels[0];
            Int32 calAddr = address;
            channel.Calibration = new CalibrationInfo(calAddr, ConfigParameters);
            // Gain sits at the start address and the other value two bytes after it. The add order
            // matches indices 0 and 1 set in InitializeDefaultCalibration.
            MeasurementChannels[0].Calibration.AddParameter(new OffsetTypeA(address + 2, Endianness.BigEndian));
            MeasurementChannels[0].Calibration.AddParameter(new GainTypeA(address, Endianness.BigEndian));
        }


        /// <summary>
        /// Set the calibration values
        /// </summary>
        protected override void InitializeDefaultCalibration()
        {
            // With intercept -0.1 and slope 1, a raw 25.0 becomes 24.9.
            CalibrationInfo channel = MeasurementChannels[0].Calibration;
            channel[0] = (Double)(-0.1); // Y intercept
            channel[1] = (Double)1;   // Slope
        }

        #endregion Methods 
    }
}
