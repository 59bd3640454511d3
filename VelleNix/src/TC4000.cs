namespace VelleNix
{
    using System.Drawing;
    using VelleNix.Configuration;
    using VelleNix.Channels;
    using VelleNix.Properties;

    /// <summary>
    /// Represents the logic for a TC4000.
    /// </summary>
    class TC4000 : Device_Standard64
    {
        internal TC4000(ModelInformation modelInformation)
            : base(modelInformation)
        {
        }

        /// <summary>
        /// Initializes the <see cref="Device.Name"/> and <see cref="Device.Description" /> properties for the device.
        /// </summary>
        protected override void InitializeName()
        {
            Name = "TC-4000";
            Description = nameof(TC101A);
            DefaultID = "TC-4000";
        }

        /// <summary>
        /// Initializes the device icon.
        /// </summary>
        protected override void InitializeIcon()
        {
            Icon = Resources._101;
        }

        /// <summary>
        /// Defines the device's specific <see cref="Channel"/>s.
        /// </summary>
        protected override void DefineChannels()
        {
            CalCalc calCalc = new CalCalcTwoPoint();
            // Only the low three bits of the subtype (0 to 7) reach the channel.
            Channel channel = new DallasTemperatureChannel((int)ModelInformation.Subtype & 0x7, Endianness.BigEndian, calCalc, nameof(VelleNix.Properties.Resources.Ambient));
            channel.SetSensorRange(-40, 80);

            // Reset here, then the thermocouple length is added, so one reading covers both
            // channels.
            ReadingByteLength = channel.Length;
            MeasurementChannels.Add(channel);
            channel = new Type3ThermocoupleChannel();
            channel.FCalculation = true;
            ReadingByteLength += channel.Length;
            MeasurementChannels.Add(channel);
        }

        /// <summary>
        /// Defines the device's specific <see cref="Channel"/> <see cref="CalibrationInfo"/>.
        /// </summary>
        /// <param name="address">The base address of where channel's calibration parameters are stored.</param>
        protected override void DefineCalibration(int address)
        {
            Channel ch;
            Endianness endianness = Endianness.BigEndian;
            // Each channel gets its own block, with gain at address and offset two bytes after it.
            // The next channel starts ByteLength further on. CalibrationByteLength is added to,
            // not reset, so any earlier value is kept.
            foreach (Channel channel in MeasurementChannels)
            {
                ch = channel;
                ch.Calibration = new CalibrationInfo(address, ConfigParameters);
                ch.Calibration.AddParameter(new OffsetTypeA(address + sizeof(short), endianness));
                ch.Calibration.AddParameter(new GainTypeA(address, endianness));

                address += ch.Calibration.ByteLength;
                CalibrationByteLength += ch.Calibration.ByteLength;
            }
        }

        /// <summary>
        /// Defines the device's <see cref="Device.SupportedReadingRatesDefinitions"/>.
        /// </summary>
        /// <remarks>
        /// Template is the only instance that creates all reading rates. Clones will create what is appropriate for the
        /// device's current configuration.
        /// </remarks>
        protected override void IntializeSupportedReadingRates()
        {
            // The resolution of Channels[0] picks the LoadReadingRates argument: finer than 0.125
            // passes 1, otherwise 0.
            if (Channels[0].Resolution < 0.125)
            {
                LoadReadingRates(1);
                return;
            }

            LoadReadingRates(0);
        }

        /// <summary>
        /// Initializes the device's default Channel'ss <see cref="CalibrationInfo"/>.
        /// </summary>
        protected override void InitializeDefaultCalibration()
        {
            CalibrationInfo ci;

            // ci[0] is the offset and ci[1] the gain because DefineCalibration adds the offset
            // first, although the gain sits at the lower address.
            ci = MeasurementChannels[0].Calibration;
            ci[0] = -0.1;    //offset
            ci[1] = 1;       //gain

            ci = MeasurementChannels[1].Calibration;
            ci[0] = -0.005;  //offset
            ci[1] = 1;       //gain
        }
    }
}
