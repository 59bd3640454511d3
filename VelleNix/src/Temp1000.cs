using VelleNix;
using VelleNix.Channels;

namespace VelleNix
{
    class Temp1000 : Device_Standard64
    {
        internal Temp1000(ModelInformation modelInformation)
            : base(modelInformation)
        {
        }

        #region Initializations

        /// <summary>
        /// Sets Name, Description, DefaultID of device
        /// </summary>
        protected override void InitializeName()
        {
            Name = "Temp1000";
            Description = "High Accuracy Temperature";
            DefaultID = "HSE15";
        }

        /// <summary>
        /// Sets the Icon of this device
        /// </summary>
        protected override void InitializeIcon()
        {
            Icon = global::VelleNix.Properties.Resources._1000;
        }

        /// <summary>
        /// Defines Channels of this device
        /// </summary>
        protected override void DefineChannels()
        {
            // Only the low three bits of Subtype pick the thermistor type, so it is always 0 to 7
            // and the higher bits are ignored; for example, a Subtype of 0x0B gives 3.
            var thermType = (int)ModelInformation.Subtype & 0x7;

            // Initialize Temperature Channel
            Channel temperatureChannel = new DallasTemperatureChannel(thermType, Endianness.BigEndian, new CalCalcTwoPoint(), "Temperature");
            temperatureChannel.SetSensorRange(-40, 80);
            temperatureChannel.FCalculation = true;

            // Add channel(s) to collection
            ReadingByteLength = temperatureChannel.Length;
            // This device has one channel, so the reading length is just that channel's length. A
            // subclass that adds a channel has to add its length too, as TempRetrieverRH does.
            MeasurementChannels.Add(temperatureChannel);
        }

        /// <summary>
        /// Defines Calibration of this device
        /// </summary>
        /// <param name="calibrationAddress">Calibration Address</param>
        protected override void DefineCalibration(int calibrationAddress)
        {
            // Initialize Calibration for temperature channel
            MeasurementChannels[0].Calibration = new CalibrationInfo(calibrationAddress, ConfigParameters);
            // Gain is stored at the calibration base address and offset two bytes after it. The
            // offset parameter is added first.
            MeasurementChannels[0].Calibration.AddParameter(new OffsetTypeA(calibrationAddress + 2, Endianness.BigEndian));
            MeasurementChannels[0].Calibration.AddParameter(new GainTypeA(calibrationAddress, Endianness.BigEndian));
        }

        protected override void InitializeDefaultCalibration()
        {
            CalibrationInfo calInfo = MeasurementChannels[0].Calibration;
            // These defaults apply to channel 0, the only channel this class defines.
            calInfo[0] = -0.1;
            calInfo[1] = 1;
        }

        #endregion
    }

    /// <summary>
    /// Channels, calibration and icon are all inherited from Temp1000. Only the name and
    /// description change, and the DefaultID stays the same.
    /// </summary>
    class Temp1000IS : Temp1000
    {
        internal Temp1000IS(ModelInformation modelInformation)
            : base(modelInformation)
        {
        }

        #region Initializations

        /// <summary>
        /// Sets Name, Description, DefaultID of device
        /// </summary>
        protected override void InitializeName()
        {
            Name = "Temp1000IS";
            Description = "Temp1000 Intrinsically Safe";
            DefaultID = "HSE15";
        }

        #endregion
    }

    class Temp1000P : Device_Standard64
    {
        internal Temp1000P(ModelInformation modelInformation)
            : base(modelInformation)
        {
        }

        #region Initializations

        /// <summary>
        /// Sets Name, Description, DefaultID of device
        /// </summary>
        protected override void InitializeName()
        {
            Name = "Temp1000P";
            Description = "High Accuracy Temperature";
            DefaultID = "HSE15";
        }

        /// <summary>
        /// Sets the Icon of this device
        /// </summary>
        protected override void InitializeIcon()
        {
            Icon = global::VelleNix.Properties.Resources.Temp1000P_icon;
        }

        /// <summary>
        /// Defines Channels of this device
        /// </summary>
        protected override void DefineChannels()
        {
            // Initialize Temperature Channel
            Channel temperatureChannel = new Temp1000PType1RTDChannel("Temperature");
            temperatureChannel.FCalculation = true;
            temperatureChannel.SetSensorRange(-40, 150);

            // Add channel(s) to collection
            ReadingByteLength = temperatureChannel.Length;
            MeasurementChannels.Add(temperatureChannel);
        }

        /// <summary>
        /// Defines Calibration of this device
        /// </summary>
        /// <param name="calibrationAddress">Calibration Address</param>
        protected override void DefineCalibration(int calibrationAddress)
        {
            Endianness endian = Endianness.BigEndian;

            // Initialize Calibration for temperature channel
            MeasurementChannels[0].Calibration = new CalibrationInfo(calibrationAddress, ConfigParameters);
            // The factor at +4 starts four bytes after the one at the base address, so the
            // parameter at the base address occupies those first four bytes.
            MeasurementChannels[0].Calibration.AddParameter(new IEEE(calibrationAddress + 4, endian, 0.0));
            MeasurementChannels[0].Calibration.AddParameter(new IEEE(calibrationAddress, endian, 1.0));
            // Set from the parameters just added, so the calibration length follows this layout.
            CalibrationByteLength = MeasurementChannels[0].Calibration.ByteLength;
        }

        protected override void InitializeDefaultCalibration()
        {
            CalibrationInfo calInfo = MeasurementChannels[0].Calibration;
            calInfo[0] = -0.1;
            calInfo[1] = 1;
        }

        #endregion
    }

    /// <summary>
    /// Inherits the channel, calibration layout and defaults from Temp1000P.
    /// </summary>
    class Temp1000S : Temp1000P
    {
        internal Temp1000S(ModelInformation modelInformation)
            : base(modelInformation)
        {
        }

        #region Initializations

        /// <summary>
        /// Sets Name, Description, DefaultID of device
        /// </summary>
        protected override void InitializeName()
        {
            // Called first so the Description and DefaultID come from Temp1000P. Only the Name is
            // replaced afterwards.
            base.InitializeName();
            Name = "Temp1000S";
        }

        /// <summary>
        /// Sets the Icon of this device
        /// </summary>
        protected override void InitializeIcon()
        {
            Icon = global::VelleNix.Properties.Resources.Temp1000S;
        }

        /// <summary>
        /// Defines Channels of this device
        /// </summary>
        protected override void DefineChannels()
        {
            base.DefineChannels();
            // Applied after base.DefineChannels, so this range is the one that ends up on the
            // channel.
            MeasurementChannels[0].SetSensorRange(-40, 150);
        }

        #endregion
    }
}
