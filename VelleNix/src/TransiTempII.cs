/*
 * Temperature logger on Device_Special128 whose model subtype drives two choices: its low three
 * bits go to the Dallas temperature channel, and a BitTest(3) check selects the fastest reading
 * rate. The constructor sets an operating range of -40 to 80 and a minimum packet size of 4096.
 * The overrides define one temperature channel, load the matching rate table and enable a default
 * alarm on that channel.
 */
using VelleNix.Channels;
using VelleNix.Communications;
using MTCommon.Extensions;
using System;

namespace VelleNix
{
    /// <summary>
    /// TransiTemp II.
    /// </summary>
    internal class TransiTempII : Device_Special128
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="modelInfo">Device model info. for current device instance.</param>
        internal TransiTempII(ModelInformation modelInfo)
            : base(modelInfo)
        {
            Features.OperatingRange = new Range(-40, 80);
            MinPacketSize = 4096;
        }

        /// <summary>
        /// Initializes the device name.
        /// </summary>
        protected override void InitializeName()
        {
            Name = "Transi" + y + a;
            Description = "Transi" + y + " Temperature " + ButtonLogger;
            // DefaultID leaves out the a suffix that Name carries.
            DefaultID = "Generic Transi" + y;
        }

        /// <summary>
        /// Creates the device's channels.
        /// </summary>
        protected override void DefineChannels()
        {
            // Masking with 0b0111 keeps bits 0 to 2 of the subtype, a value from 0 to 7. For
            // example, subtype 0b1101 passes 5, and bit 3 is left for the rate choice below.
            var channel = new DallasTemperatureChannel((int)ModelInformation.Subtype & 0b0111, Endianness.BigEndian, new CalCalcTwoPoint(), "Temperature");
            channel.SetSensorRange(-40, 80);
            ReadingByteLength = channel.Length;
            MeasurementChannels.Add(channel);
        }

        /// <summary>
        /// Determines what the fastest possible sample rate is based off the device subtype.
        /// </summary>
        protected override void IntializeSupportedReadingRates()
        {
            // When BitTest(3) is true, index 1 (rate 10) becomes the fastest and the 5 entry is
            // dropped. Otherwise index 0 is passed and all 16 entries load.
            if (((byte)ModelInformation.Subtype).BitTest(3))
            {
                LoadReadingRates(1);
            }
            else
            {
                LoadReadingRates(0);
            }
        }

        protected override void LoadReadingRates(double fastSampleRate)
        {
            // Clearing first means a repeated call starts from an empty table instead of adding
            // the same keys again.
            SupportedReadingRatesDefinitions.Clear();

            // Each entry is keyed by its rate value and stores its index along with that value. An
            // index is kept only if it is at or above fastSampleRate, so 1 keeps indices 1 to 15,
            // 1.5 keeps 2 to 15, and anything above 15 keeps none.
            if (0 >= fastSampleRate) SupportedReadingRatesDefinitions.Add(5, new ReadingRateInfo(0, 5));
            if (1 >= fastSampleRate) SupportedReadingRatesDefinitions.Add(10, new ReadingRateInfo(1, 10));
            if (2 >= fastSampleRate) SupportedReadingRatesDefinitions.Add(15, new ReadingRateInfo(2, 15));
            if (3 >= fastSampleRate) SupportedReadingRatesDefinitions.Add(30, new ReadingRateInfo(3, 30));
            if (4 >= fastSampleRate) SupportedReadingRatesDefinitions.Add(60, new ReadingRateInfo(4, 60));
            if (5 >= fastSampleRate) SupportedReadingRatesDefinitions.Add(120, new ReadingRateInfo(5, 120));
            if (6 >= fastSampleRate) SupportedReadingRatesDefinitions.Add(180, new ReadingRateInfo(6, 180));
            if (7 >= fastSampleRate) SupportedReadingRatesDefinitions.Add(240, new ReadingRateInfo(7, 240));
            if (8 >= fastSampleRate) SupportedReadingRatesDefinitions.Add(300, new ReadingRateInfo(8, 300));
            if (9 >= fastSampleRate) SupportedReadingRatesDefinitions.Add(360, new ReadingRateInfo(9, 360));
            if (10 >= fastSampleRate) SupportedReadingRatesDefinitions.Add(420, new ReadingRateInfo(10, 420));
            if (11 >= fastSampleRate) SupportedReadingRatesDefinitions.Add(480, new ReadingRateInfo(11, 480));
            if (12 >= fastSampleRate) SupportedReadingRatesDefinitions.Add(540, new ReadingRateInfo(12, 540));
            if (13 >= fastSampleRate) SupportedReadingRatesDefinitions.Add(600, new ReadingRateInfo(13, 600));
            if (14 >= fastSampleRate) SupportedReadingRatesDefinitions.Add(900, new ReadingRateInfo(14, 900));
            if (15 >= fastSampleRate) SupportedReadingRatesDefinitions.Add(1800, new ReadingRateInfo(15, 1800));
        }

        protected override void InitializeDefaultAlarmSettings()
        {
            // Only channel 0, the temperature channel, gets default alarm settings here.
            AlarmSettings settings = MeasurementChannels[0].AlarmSettings;
            settings.Status.IsEnabled = true;
            settings.AlarmSetpoint.Low = -2;
            settings.AlarmSetpoint.High = 4;
            // 3 * 60 gives a 180-second, three-minute delay before the -2 to 4 alarm applies.
            settings.Delay = TimeSpan.FromSeconds(3 * 60);
        }
    }
}
