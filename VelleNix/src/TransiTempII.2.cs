/*
 * Sets up a temperature recorder on top of Device_Special128: the constructor fixes the operating
 * range and minimum packet size, DefineChannels adds one Dallas temperature channel, the
 * reading-rate table is built from a subtype bit, and default alarm limits are set on that
 * channel. InitializeDefaultAlarmSettings reads MeasurementChannels[0], so it depends on
 * DefineChannels having already added the channel. TransiTempIIRH calls this DefineChannels first
 * and then appends a humidity channel, which keeps temperature at index 0.
 */
#region Using Directives
using VelleNix.Channels;
using VelleNix.Communications;
using VelleNix.Configuration;
using VelleNix.Properties;
using MTCommon;
using MTCommon.Extensions;
using System;
#endregion
namespace VelleNix
{
    /// <summary>
    /// Defines the <see cref="TransiTempII" />
    /// Transi-Temp® II Temperature Data Recorder with Event Capture
    /// </summary>
    internal class TransiTempII : Device_Special128
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="TransiTempII"/> class.
        /// </summary>
        internal TransiTempII(ModelInformation modelInfo) : base(modelInfo)
        {
            // Matches the -40 to 80 sensor range that DefineChannels sets on the temperature
            // channel.
            Features.OperatingRange = new Range(-40.0, 80.0);
            MinPacketSize = 4096;
        }
		   
        #endregion
        #region Methods


        /// <summary>
        /// Intializes the device-specific name and description.
        /// </summary>
        protected override void InitializeName()
        {
            Name = "TRANSI_TEMP_II";
            Description = "Transi-Temp® Temperature Data Recorder with Event Capture";
            DefaultID = "050000000xAxxxxx";
        }

        /// <summary>
        /// Defines the channel associated with this device.
        /// </summary>
        protected override void DefineChannels()
        {
            // Only the low three bits of the subtype are passed as the channel's first argument;
            // for example, a subtype of 0x0D gives 5.
            Channel tempC = new DallasTemperatureChannel((int)ModelInformation.Subtype & 0x7, Endianness.BigEndian, new CalCalcTwoPoint(), "TEMPERATURE_CHANNEL");
            tempC.SetSensorRange(-40.0, 80.0);

            // Plain assignment restarts the total here, and subclasses then add their own channel
            // lengths to it with +=.
            ReadingByteLength = tempC.Length; // Calculate the size of the ReadingBytes
            MeasurementChannels.Add(tempC);
        }

        protected override void IntializeSupportedReadingRates()
        {
            // The result is the only input to LoadReadingRates: when the test on bit 3 is true,
            // the limit is 1.0, which drops the 5-second entry; otherwise the limit is 0 and all
            // 16 entries are kept.
            if (((byte)ModelInformation.Subtype).BitTest(3))
                LoadReadingRates(1.0);
            else
                LoadReadingRates(0);
        }

        /// <summary>
        /// Loads the reading rates.
        /// </summary>
        /// <param name="maxRate">Highest Reading Rate.</param>
        protected override void LoadReadingRates(double maxRate)
        {
            // Clearing first means a repeated call rebuilds the table instead of adding to entries
            // left from an earlier call.
            SupportedReadingRatesDefinitions.Clear();
            // Each test compares an entry's code index with maxRate and keeps entries whose index
            // is at least maxRate, so maxRate is the lowest code kept, not a rate in seconds. For
            // example, 1.0 keeps codes 0x01 to 0x0F (10 s to 1800 s), and anything above 15 leaves
            // the table empty.
            if (0.0 >= maxRate)
            {
                // The key is the interval in seconds, and ReadingRateInfo pairs it with the code
                // byte.
                SupportedReadingRatesDefinitions.Add(5.0, new ReadingRateInfo(0x00, 5.0));
            }
            if (1.0 >= maxRate)
            {
                SupportedReadingRatesDefinitions.Add(10.0, new ReadingRateInfo(0x01, 10.0));
            }
            if (2.0 >= maxRate)
            {
                SupportedReadingRatesDefinitions.Add(15.0, new ReadingRateInfo(0x02, 15.0));
            }
            if (3.0 >= maxRate)
            {
                SupportedReadingRatesDefinitions.Add(30.0, new ReadingRateInfo(0x03, 30.0));
            }
            if (4.0 >= maxRate)
            {
                SupportedReadingRatesDefinitions.Add(60.0, new ReadingRateInfo(0x04, 60.0));
            }
            if (5.0 >= maxRate)
            {
                SupportedReadingRatesDefinitions.Add(120.0, new ReadingRateInfo(0x05, 120.0));
            }
            if (6.0 >= maxRate)
            {
                SupportedReadingRatesDefinitions.Add(180.0, new ReadingRateInfo(0x06, 180.0));
            }
            if (7.0 >= maxRate)
            {
                SupportedReadingRatesDefinitions.Add(240.0, new ReadingRateInfo(0x07, 240.0));
            }
            if (8.0 >= maxRate)
            {
                SupportedReadingRatesDefinitions.Add(300.0, new ReadingRateInfo(0x08, 300.0));
            }
            if (9.0 >= maxRate)
            {
                SupportedReadingRatesDefinitions.Add(360.0, new ReadingRateInfo(0x09, 360.0));
            }
            if (10.0 >= maxRate)
            {
                SupportedReadingRatesDefinitions.Add(420.0, new ReadingRateInfo(0x0A, 420.0));
            }
            if (11.0 >= maxRate)
            {
                SupportedReadingRatesDefinitions.Add(480.0, new ReadingRateInfo(0x0B, 480.0));
            }
            if (12.0 >= maxRate)
            {
                SupportedReadingRatesDefinitions.Add(540.0, new ReadingRateInfo(0x0C, 540.0));
            }
            if (13.0 >= maxRate)
            {
                SupportedReadingRatesDefinitions.Add(600.0, new ReadingRateInfo(0x0D, 600.0));
            }
            if (14.0 >= maxRate)
            {
                SupportedReadingRatesDefinitions.Add(900.0, new ReadingRateInfo(0x0E, 900.0));
            }
            if (15.0 >= maxRate)
            {
                SupportedReadingRatesDefinitions.Add(1800.0, new ReadingRateInfo(0x0F, 1800.0));
            }
        }

        /// <summary>
        /// Initializes the default alarm settings.
        /// </summary>
        protected override void InitializeDefaultAlarmSettings()
        {
            // Throws if MeasurementChannels is empty; otherwise this changes the channel's own
            // AlarmSettings object.
            AlarmSettings tempAS = MeasurementChannels[0].AlarmSettings;
            tempAS.Status.IsEnabled = true;
            tempAS.AlarmSetpoint.Low = -2.0;
            tempAS.AlarmSetpoint.High = 4.0;
            // An excursion outside -2 to 4 must last 180 seconds before the alarm applies.
            tempAS.Delay = TimeSpan.FromSeconds(180.0);
        }
        #endregion
    }
}
