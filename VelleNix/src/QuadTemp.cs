using VelleNix.Channels;

namespace VelleNix
{
    /// <summary>
    /// QuadTemp
    /// </summary>
    class QuadTemp : NoDisplay2000SeriesDevice
    {
        internal QuadTemp(ModelInformation modelInformation)
            : base(modelInformation)
        {
        }

        /// <summary>
        /// Specifies the model name  
        /// </summary>
        protected override void InitializeName()
        {
            string tempName;
            // Name and DefaultID both end up as "QuadTemp".
            tempName = Name = DefaultID = "QuadTemp";
            Name = tempName;
            Description = "Temperature";
            TotalChannels = 4;
        }

        /// <summary>
        /// Defines the specific measuring channels supported by this model (Type3 Temperature 
        /// with thermocouple input) and adds them to the collection of measuring channels.
        /// </summary>
        protected override void DefineChannels()
        {
            Channel channel;
            ReadingByteLength = 0;

            // Only the low three bits of the subtype reach the temperature channel, so it always
            // sees a value from 0 to 7.
            var subtype = (int)ModelInformation.Subtype & 7;

            // Added first, so this channel is MeasurementChannels[0] and the thermocouples are 1
            // to 4. Five channels exist although TotalChannels is 4.
            DallasTemperatureChannel tempCh = new DallasTemperatureChannel(subtype, Endianness.BigEndian, new CalCalcTwoPoint(), "AC000400"); // Add non-thermocouple temperature channel
            tempCh.SetSensorRange(-20.0, 60.0);
            ReadingByteLength += tempCh.Length;
            MeasurementChannels.Add(tempCh);

            for (int i = 0; i < TotalChannels; ++i)
            {
                channel = new Type3ThermocoupleChannel();
                channel.IsNumbered = true;
                channel.Number = i + 1;
                channel.FCalculation = true;
                ReadingByteLength += channel.Length;

                MeasurementChannels.Add(channel);
            }
        }

        /// <summary>
        /// Defines the calibration configuration for each channel
        /// </summary>
        /// <param name="address">
        /// The address where calibration data begins
        /// </param>
        protected override void DefineCalibration(int address)
        {
            var endian = Endianness.BigEndian;
            var total = 0;

            foreach (Channel channel in MeasurementChannels)
            {
                // Each channel gets its own block at the running address, with gain at the block
                // start and offset two bytes in. Blocks follow one another in channel order.
                channel.Calibration = new CalibrationInfo(address, ConfigParameters);
                channel.Calibration.AddParameter(new OffsetTypeA(address + 0x2, endian));
                channel.Calibration.AddParameter(new GainTypeA(address, endian));

                address += channel.Calibration.ByteLength;
                total += channel.Calibration.ByteLength;
            }

            // Covers all five channels, including the non-thermocouple channel.
            CalibrationByteLength = total;
        }
    }

    /// <summary>
    /// QuadTemp2000-V2
    /// </summary>
    class QuadTemp2000V2 : QuadTemp2000
    {
        internal QuadTemp2000V2(ModelInformation modelInformation)
            : base(modelInformation)
        {
        }

        protected override void InitializeName()
        {
            base.InitializeName();

            Name = "QuadTemp2000";
        }

        /// <summary>
        /// Specifies the full name of the model.
        /// </summary>
        protected override void Complete2000Name()
        {
            // The base builds the name first and "-V2" is appended after it, so the suffix always
            // comes last.
            base.Complete2000Name();

            Name += "-V2";
        }
    }
}
