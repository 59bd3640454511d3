/*
 * Defines one logger model on top of Device_Standard64 by overriding its setup hooks.
 * DefineChannels creates a single temperature channel, and DefineCalibration, LoadConfigParameters
 * and InitializeDefaultAlarmSettings all work on MeasurementChannels[0], so that channel must
 * exist before any of them runs. The subtype byte decides which reading rates are offered and also
 * feeds the channel constructor. StartDevice passes the start on to the base only when the
 * pushbutton option is off.
 */
using VelleNix.Channels;
using VelleNix.Configuration;
using VelleNix.Properties;
using MTCommon.Extensions;

namespace VelleNix
{
    /// <summary>
    /// TransiTem EC temperature logger device class.
    /// </summary>
    internal class TransiTempEC : Device_Standard64
    {
        /// <summary>
        /// Model information goes straight to the base, which exposes it back as ModelInformation;
        /// the channel and reading-rate hooks below read its Subtype.
        /// </summary>
        internal TransiTempEC(ModelInformation modelInformation)
            : base(modelInformation)
        {
        }

        #region Private Methods 

        /// <summary>
        /// Assigns name of device.
        /// </summary>
        protected override void InitializeName()
        {
            Name = "TransiTemp EC";
            Description = "This device is a 1/2 width, 8 bit 'data logger' that measures temperature and RMS voltage. It lowers and raises its power consumption to only operate when needed, based on plug-in sensor detection, during an alarm state, or simulated power failure, allowing longer battery life.";
            DefaultID = "TransiTemp8";
        }

        /// <summary>
        /// Assigns icon of device.
        /// </summary>
        protected override void InitializeIcon()
        {
            Icon = Resources.TransiTemp_EC;
        }

        /// <summary>
        /// Assigns measurement channels.
        /// </summary>
        protected override void DefineChannels()
        {
            // Only the low three bits of the subtype reach the channel. A subtype of 0x0B passes
            // 3, so bit 3, which picks the reading rates, never reaches it.
            Channel channel = new DallasTemperatureChannel((int)ModelInformation.Subtype & 0x07, Endianness.BigEndian, new CalCalcTwoPoint(), "Temperature");
            // The sensor limits are fixed at -20 to 70 whatever the subtype.
            channel.SetSensorRange(-20, 70);

            ReadingByteLength = channel.Length; // Channels are reading as 4 bytes but this devices channels each read as 2 bytes
            MeasurementChannels.Add(channel);
        }

        /// <summary>
        /// Assigns calibration information.
        /// </summary>
        /// <param name="calculationsChecksum">Calculations checksum.</param>
        protected override void DefineCalibration(int calculationsChecksum)
        {
            var endian = Endianness.BigEndian;
            // A new CalibrationInfo replaces whatever the channel held before. It is built on the
            // same checksum value and on the shared ConfigParameters.
            MeasurementChannels[0].Calibration = new CalibrationInfo(calculationsChecksum, ConfigParameters);
            // The offset is built from the value two above the gain's, so a checksum of 100 gives
            // gain 100 and offset 102. Both are read big-endian.
            MeasurementChannels[0].Calibration.AddParameter(new OffsetTypeC(calculationsChecksum + 2, endian));
            MeasurementChannels[0].Calibration.AddParameter(new GainTypeC(calculationsChecksum, endian));
        }

        /// <summary>
        /// Assigns configuration parameters.
        /// </summary>
        protected override void LoadConfigParameters()
        {
            // Base parameters load first, so the AlarmSettings entry set below is the one left in
            // place.
            base.LoadConfigParameters();

            int offset = -8;
            // A 2-byte channel gets -24576 instead of -8. This value goes to the alarm settings
            // parameter as its offset argument.
            if (MeasurementChannels[0].Length == 2)
                offset = -24576; // Original EC devices did not properly set the start voltage value to 1.6 for 32 bit reading length

            // The length starts at five, so devices with an alarm delay get 7.
            int length = 5;
            // The parameter object built below is stored both in ConfigParameters and on the
            // channel, so both hold the same object.
            if (Features.AlarmFeatures.HasAlarmDelay)
                length += 2;

            // Alarm Settings
            ConfigParameters[ConfigTypes.AlarmSettings] =
                MeasurementChannels[0].AlarmSettingsConfigParameter =
                    new CalShiftAlarmSettingsParameter(32, length, Endianness.BigEndian, Features.AlarmFeatures.HasAlarmWarning, Features.AlarmFeatures.HasAlarmDelay, Features.TicksPerDay, offset, MeasurementChannels[0]);
        }

        /// <summary>
        /// Initializes supported reading rates from section in config
        /// </summary>
        protected override void IntializeSupportedReadingRates()
        {
            var setting = base.ModelInformation.Subtype;

            // Bit 3 has the value 8, so subtype 0x0B tests true and 0x03 tests false.
            if (((byte)setting).BitTest(3)) // Is Rtd Style Connector
            {
                // This base call runs Device_Standard64's implementation, not the table in this
                // class. The other path calls this class's override instead.
                base.LoadReadingRates(1);
                return;
            }

            LoadReadingRates(0);
        }

        /// <summary>
        /// Load the list of supported reading rate scales
        /// </summary>
        /// <param name="maxTimes">Up to and including, max scale that can be loadeds</param>
        protected override void LoadReadingRates(double maxTimes)
        {
            // Clearing first makes each call rebuild the table instead of adding to earlier
            // entries.
            SupportedReadingRatesDefinitions.Clear();

            // An entry is added only when its index is at least maxTimes. With 0 all sixteen rates
            // from 5 to 1800 are added, and with 1 the 5 entry is dropped, so the list starts at
            // 10. Each entry is keyed by its rate value, and its ReadingRateInfo pairs the index
            // with that same value.
            if (0d >= maxTimes)
                SupportedReadingRatesDefinitions.Add(5d, new ReadingRateInfo(0, 5));
            if (1d >= maxTimes)
                SupportedReadingRatesDefinitions.Add(10d, new ReadingRateInfo(1, 10));
            if (2d >= maxTimes)
                SupportedReadingRatesDefinitions.Add(15d, new ReadingRateInfo(2, 15));
            if (3d >= maxTimes)
                SupportedReadingRatesDefinitions.Add(30d, new ReadingRateInfo(3, 30));
            if (4d >= maxTimes)
                SupportedReadingRatesDefinitions.Add(60d, new ReadingRateInfo(4, 60));
            if (5d >= maxTimes)
                SupportedReadingRatesDefinitions.Add(120d, new ReadingRateInfo(5, 120));
            if (6d >= maxTimes)
                SupportedReadingRatesDefinitions.Add(180d, new ReadingRateInfo(6, 180));
            if (7d >= maxTimes)
                SupportedReadingRatesDefinitions.Add(240d, new ReadingRateInfo(7, 240));
            if (8d >= maxTimes)
                SupportedReadingRatesDefinitions.Add(300d, new ReadingRateInfo(8, 300));
            if (9d >= maxTimes)
                SupportedReadingRatesDefinitions.Add(360d, new ReadingRateInfo(9, 360));
            if (10d >= maxTimes)
                SupportedReadingRatesDefinitions.Add(420d, new ReadingRateInfo(10, 420));
            if (11d >= maxTimes)
                SupportedReadingRatesDefinitions.Add(480d, new ReadingRateInfo(11, 480));
            if (12d >= maxTimes)
                SupportedReadingRatesDefinitions.Add(540d, new ReadingRateInfo(12, 540));
            if (13d >= maxTimes)
                SupportedReadingRatesDefinitions.Add(600d, new ReadingRateInfo(13, 600));
            if (14d >= maxTimes)
                SupportedReadingRatesDefinitions.Add(900d, new ReadingRateInfo(14, 900));
            // Any maxTimes above 15 leaves the table empty.
            if (15d >= maxTimes)
                SupportedReadingRatesDefinitions.Add(1800d, new ReadingRateInfo(15, 1800));
        
        }
        #endregion

        #region Internal Functions

        /// <summary>
        /// Sets default alarm settings
        /// </summary>
        protected override void InitializeDefaultAlarmSettings()
        {
            // The defaults enable alarms on the single channel, with a low setpoint of -2 and a
            // high setpoint of 1.
            var settings = MeasurementChannels[0].AlarmSettings;
            settings.Status.IsEnabled = true;
            settings.AlarmSetpoint.Low = -2;
            settings.AlarmSetpoint.High = 1;
        }

        /// <summary>
        /// Starts device logging
        /// </summary>
        protected override void StartDevice()
        {
            // Pushbutton model uses custom start command
            if (!IsPushbuttonEnabled)
                base.StartDevice();
        }
        #endregion
    }
}
