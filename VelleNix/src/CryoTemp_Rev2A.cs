/*
 * Describes one ultra low temperature recorder model for the shared Device_Special128 framework.
 * The constructor sets its operating range and minimum packet size. The overridden hooks set its
 * name, one big-endian thermistor channel, a two-parameter calibration block, a reading-rate table
 * picked from a subtype bit, and default alarm limits. DefineCalibration and
 * InitializeDefaultAlarmSettings index MeasurementChannels[0], so they rely on DefineChannels
 * having already added that channel.
 */
using VelleNix.Channels;
using VelleNix.Helpers;

namespace VelleNix
{
    #region Class Information

    internal class CryoTemp : Device_Special128
    {

        //Create a new instance of the Device class.
        internal CryoTemp(ModelInformation ModelInfo) : base(ModelInfo)
        {
            // The operating range runs from -86 to 35 degrees. The default alarm setpoints set
            // later (-90 and 40) lie just outside it.
            Features.OperatingRange = new Range(-86.0d, 35.0d);
            MinPacketSize = 4096;
        }

        /// <summary>
        /// Populates the SupportedSampleRateDefinitions.
        /// </summary>
        protected override void IntializeSupportedReadingRates()
        {
            // Only bit 0 of the low byte of Subtype is tested. For example, Subtype 0x0103 masks
            // to 0x03, bit 0 is set, and the base class's LoadReadingRates is called with 1
            // instead of this class's override.
            if (MTCommon.Extensions.BinaryExtensions.BitTest((byte) (ModelInformation.Subtype & 0xff), 0))
            {
                //5 - 10 min rate
                base.LoadReadingRates(1);
            }
            else
            {
                //5 - 25 min rate
                LoadReadingRates(0);
            }
        }

        protected override int GetShift()
        {
            return 0;
        }

        protected override void LoadReadingRates(double rate)
        {
            // Clearing first makes repeated calls replace the table rather than add to it. Each
            // check below adds one entry when rate is at most its index, so the argument is the
            // lowest index kept: 0 gives all sixteen periods from 5 to 1800, 1 drops the 5 entry,
            // and anything above 15 leaves the table empty.
            SupportedReadingRatesDefinitions.Clear();
            //5 - 25 min rate
            if (rate <= 0d)
                SupportedReadingRatesDefinitions.Add(5.0, new ReadingRateInfo(0, 5.0));
            //10 - 50 min rate
            if (rate <= 1d)
                SupportedReadingRatesDefinitions.Add(10.0, new ReadingRateInfo(1, 10.0));
            //15 - 75 min rate
            if (rate <= 2d)
                SupportedReadingRatesDefinitions.Add(15.0, new ReadingRateInfo(2, 15.0));
            //30 min rate
            if (rate <= 3d)
                SupportedReadingRatesDefinitions.Add(30.0, new ReadingRateInfo(3, 30.0));
            //1 hr rate
            if (rate <= 4d)
                SupportedReadingRatesDefinitions.Add(60.0, new ReadingRateInfo(4, 60.0));
            //2 hrs rate
            if (rate <= 5d)
                SupportedReadingRatesDefinitions.Add(120.0, new ReadingRateInfo(5, 120.0));
            //3 Hrs
            if (rate <= 6d)
                SupportedReadingRatesDefinitions.Add(180.0, new ReadingRateInfo(6, 180.0));
            //4 Hrs
            if (rate <= 7d)
                SupportedReadingRatesDefinitions.Add(240.0, new ReadingRateInfo(7, 240.0));
            //5 Hrs
            if (rate <= 8d)
                SupportedReadingRatesDefinitions.Add(300.0, new ReadingRateInfo(8, 300.0));
            //6 Hrs
            if (rate <= 9d)
                SupportedReadingRatesDefinitions.Add(360.0, new ReadingRateInfo(9, 360.0));
            //7 Hrs
            if (rate <= 10d)
                SupportedReadingRatesDefinitions.Add(420.0, new ReadingRateInfo(10, 420.0));
            //8 Hrs
            if (rate <= 11d)
                SupportedReadingRatesDefinitions.Add(480.0, new ReadingRateInfo(11, 480.0));
            //9 Hrs
            if (rate <= 12d)
                SupportedReadingRatesDefinitions.Add(540.0, new ReadingRateInfo(12, 540.0));
            //10 Hrs
            if (rate <= 13d)
                SupportedReadingRatesDefinitions.Add(600.0, new ReadingRateInfo(13, 600.0));
            //15 Hrs
            if (rate <= 14d)
                SupportedReadingRatesDefinitions.Add(900.0, new ReadingRateInfo(14, 900.0));
            //30 Hrs
            if (rate <= 15d)
                SupportedReadingRatesDefinitions.Add(1800.0, new ReadingRateInfo(15, 1800.0));
        }

        protected override void InitializeName()
        {
            Name = "CryoTemp";
            Description = "Ultra Low Temperature Recorder";
            DefaultID = "Cryo";
        }

        protected override void DefineChannels()
        {
            Channel temperaturechannel = new ThermistorTemperatureChannel(Endianness.BigEndian, new CalCalcTwoPoint());
            // The reading size is exactly this one channel's length, since it is the only
            // measurement channel.
            ReadingByteLength = temperaturechannel.Length;
            MeasurementChannels.Add(temperaturechannel);
        }

        protected override void DefineCalibration(int calibrationOffset)
        {
            // Ultra Low Temperature Recorder - Rev 2A
            Endianness endian = Endianness.BigEndian;
            MeasurementChannels[0].Calibration = new CalibrationInfo(calibrationOffset, ConfigParameters);
            // The parameter at calibrationOffset + 4 is added before the one at calibrationOffset.
            // So it becomes parameter 0, and the earlier bytes become parameter 1.
            MeasurementChannels[0].Calibration.AddParameter(new IEEE(calibrationOffset + 4,
                endian,
                0d));
            MeasurementChannels[0].Calibration.AddParameter(new IEEE(calibrationOffset,
                endian,
                1d));
            // Read after both parameters are added, so the length covers the whole block.
            CalibrationByteLength = MeasurementChannels[0].Calibration.ByteLength;
        }

        protected override void InitializeDefaultAlarmSettings()
        {
            // Ultra Low Temperature Recorder - Rev 2A
            AlarmSettings settings = MeasurementChannels[0].AlarmSettings;
            settings.AlarmSetpoint.Low = -90.0d;
            settings.AlarmSetpoint.High = 40.0d;
        }

        #endregion
    }
}
