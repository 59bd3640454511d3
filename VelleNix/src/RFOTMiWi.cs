/*
 * Defines the Tri-Clamp RF temperature models, both connected and offline, and several RH +
 * temperature models built on existing temperature loggers. Each RF temperature class builds one
 * RTD channel whose sensor range depends on a subtype bit. Each also replaces or adds entries in
 * ConfigParameters after its base has loaded its own. The RH models call the base DefineChannels
 * first and then append a humidity channel. They then treat that channel as index 1 for
 * calibration, alarm and trigger settings.
 */
using MTCommon.Extensions;
using VelleNix.Channels;
using VelleNix.Configuration;
using VelleNix.Configuration.PowerStatus;
using VelleNix.Properties;
using VelleNix.Units;

namespace VelleNix
{
    /// <summary>
    /// RFOTMiWi
    /// </summary>
    class RFOTMiWi : MiWiDevice
    {
        /// <summary>
        /// Both revision 5.0.0 and revision 6.0.0 are passed to the base as one supported set.
        /// </summary>
        internal RFOTMiWi(ModelInformation modelInformation)
            : base(modelInformation, new ModelInformation.SupportedRevisions(new[] { new ModelInformation.SupportedRevision(5, 0, 0), new ModelInformation.SupportedRevision(6, 0, 0) }))
        {
        }

        /// <summary>
        /// Specifies the model name  
        /// </summary>
        protected override void InitializeName()
        {
            Name = "RFOT";
            Description = "Tri-Clamp RF Temperature";
        }

        /// <summary>
        /// Defines the specific measuring channels supported by this model (RTDTemp2000Type3RTD)
        /// and adds them to the collection of measuring channels.
        /// </summary>
        protected override void DefineChannels()
        {
            RTDTemp2000Type3RTDChannel channel;
            // The bit test being false selects high resolution; this one flag decides both the
            // channel's constructor argument and whether the range bounds are converted.
            bool isHighResolution = !ModelInformation.Subtype.BitTest(1); // bitwise compare the Subtype
            channel = new RTDTemp2000Type3RTDChannel(isHighResolution);
            // For high resolution each bound goes through TempOhms.ToRtdTemp with 0.01 before
            // SetSensorRange, so the range is expressed on the same scale as a high-resolution
            // channel; otherwise the bounds are used as written.
            double lower = 80.3062, upper = 175.8559;
            if( isHighResolution )
            {
                lower = TempOhms.ToRtdTemp( lower, 0.01 );
                upper = TempOhms.ToRtdTemp( upper, 0.01 );
            }
            channel.SetSensorRange( lower, upper );
            channel.FCalculation = true;

            // The channel length is added to the existing value rather than assigned, so any
            // length already counted is kept.
            ReadingByteLength += channel.Length;

            MeasurementChannels.Add(channel);
        }

        protected override void LoadConfigParameters()
        {
            // The base parameters load first, so this enhanced error code entry is set on top of
            // them.
            base.LoadConfigParameters();

            ConfigParameters[ConfigTypes.EnhancedErrorCode] = new EnhancedErrorCodeConfigParameter(0xD9); // 217 
        }

        internal override bool RequiresResetBeforeWriteSettings(Device device)
        {
            // A reset is requested for every device, whatever the argument or the stream in use.
            return true;
        }
    }

    /// <summary>
    /// RFOTOffline
    /// </summary>
    class RFOTOffline : MiWiDeviceOffline
    {
        internal RFOTOffline(ModelInformation modelInformation)
            : this(modelInformation, new ModelInformation.SupportedRevisions(new[] { new ModelInformation.SupportedRevision(5, 0, 0), new ModelInformation.SupportedRevision(6, 0, 0) }))
        {
        }

        /// <summary>
        /// Subclasses can pass their own revision set here; the icon, device type and operating
        /// range of -20.0 to 100.0 are applied after the base constructor has run.
        /// </summary>
        internal RFOTOffline(ModelInformation info, ModelInformation.SupportedRevisions revs) : base(info, revs)
        {
            Icon = Resources.RFOT;
            Features.DeviceType = SpecialDeviceType.RTD;
            Features.OperatingRange = new Range(-20.0, 100.0);
        }

        /// <summary>
        /// Specifies the model name  
        /// </summary>
        protected override void InitializeName()
        {
            Name = "RFOT";
            Description = "Tri-Clamp RF Temperature";
        }

        protected override void LoadConfigParameters()
        {
            base.LoadConfigParameters();

            ConfigParameters[ConfigTypes.EnhancedErrorCode] = new EnhancedErrorCodeConfigParameter(0xD9); // 217 
        }

        protected override void DefineChannels()
        {
            // Same channel as the connected model, except that the range is worked out before the
            // channel is created.
            double lower = 80.3062, upper = 175.8559;
            var isHighResolution = !ModelInformation.Subtype.BitTest(1); // bitwise compare the Subtype
            if( isHighResolution )
            {
                lower = TempOhms.ToRtdTemp( lower, 0.01 );
                upper = TempOhms.ToRtdTemp( upper, 0.01 );
            }

            var channel = new RTDTemp2000Type3RTDChannel(isHighResolution);
            channel.SetSensorRange( lower, upper );
            channel.FCalculation = true;

            ReadingByteLength += channel.Length;
            MeasurementChannels.Add(channel);
        }

        /// <summary>
        /// Determines whether a reset is required before configuring a connected device.
        /// </summary>
        /// <returns>
        /// A value of true if a reset is required before configuring the device; 
        /// otherwise, a value of false.
        /// </returns>
        internal override bool RequiresResetBeforeWriteSettings(Device device)
        {
            // Over a USB or USB HID stream the base decides; every other stream type forces a
            // reset before settings are written.
            if (Stream is Communications.USB.USBStream || Stream is Communications.USBHIDStream)
                return base.RequiresResetBeforeWriteSettings(device);
            else
                return true;
        }
    }

    class RFOTR2 : RFOTMiWi
    {
        internal RFOTR2(ModelInformation modelInformation)
            : base(modelInformation)
        {
        }

        protected override void LoadConfigParameters()
        {
            // The RFOTMiWi override runs first and sets the enhanced error code, then this adds
            // wireless status and generic error count entries.
            base.LoadConfigParameters();

            ConfigParameters[ConfigTypes.WirelessStatus] = new MiWiBoardWWirelessStatusConfigParameter(0x78); // 120
            ConfigParameters[ConfigTypes.GenericErrorCount] = new UInt16ConfigParameter("Generic Error Count", 0xFE); // 254
        }
    }

    class RFOTR2Offline : RFOTOffline
    {
        internal RFOTR2Offline(ModelInformation modelInformation)
            : base(modelInformation)
        {
        }

        internal override BootloaderBase Bootloader
        {
            get
            {
                // Each read of the property builds a new bootloader on the Stream in use at that
                // moment.
                return new VelleNix.BootloaderRFOTR2( this.Stream );
            }
        }

        protected override void LoadConfigParameters()
        {
            base.LoadConfigParameters();

            ConfigParameters[ConfigTypes.WirelessStatus] = new MiWiBoardWWirelessStatusConfigParameter(0x78); // 120
            ConfigParameters[ConfigTypes.GenericErrorCount] = new UInt16ConfigParameter("Generic Error Count", 0xFE); // 254
        }
    }

    class RHTemp1000 : Temp1000
    {
        internal RHTemp1000(ModelInformation modelInformation)
            : base(modelInformation)
        {
        }

        protected override void InitializeName()
        {
            Name = "RHTemp1000";
            Description = "RH + Temperature";
            DefaultID = "RHTemp101A";
        }

        protected override void InitializeIcon()
        {
            Icon = Resources.RHTemp1000;
        }

        protected override void DefineChannels()
        {
            // The humidity channel is appended after the base channels, and the later code reaches
            // it as index 1, so the base must add exactly one channel before it.
            base.DefineChannels();

            var channel = new HoneywellHumidityChannel();
            channel.SetSensorRange(0.0, 100.0);
            ReadingByteLength += channel.Length;
            MeasurementChannels.Add(channel);
        }

        protected override void DefineCalibration(int address)
        {
            base.DefineCalibration(address);

            // The humidity block starts right after channel 0's calibration, with gain at its
            // start and offset one byte later. For example, a base address of 0x10 and a 4-byte
            // channel 0 block put gain at 0x14 and offset at 0x15.
            address += MeasurementChannels[0].Calibration.ByteLength;
            var endianness = Endianness.BigEndian;
            MeasurementChannels[1].Calibration = new CalibrationInfo(address, ConfigParameters);
            MeasurementChannels[1].Calibration.AddParameter(new OffsetTypeB(address + 1, endianness));
            MeasurementChannels[1].Calibration.AddParameter(new GainTypeB(address, endianness));
        }

        protected override void InitializeDefaultCalibration()
        {
            base.InitializeDefaultCalibration();

            // These humidity defaults are written after the base defaults, into positions 0 and 1
            // of channel 1's calibration.
            var calChannel = MeasurementChannels[1].Calibration;
            calChannel[0] = -1.500000;
            calChannel[1] = 0.980000;
        }
    }

    class RHTemp1000IS : RHTemp1000
    {
        internal RHTemp1000IS(ModelInformation modelInformation)
            : base(modelInformation)
        {
        }

        protected override void InitializeName()
        {
            // Only the name and description differ from RHTemp1000; the default ID is the same.
            Name = "RHTemp1000IS";
            Description = "Intrinsically Safe RH + Temperature";
            DefaultID = "RHTemp101A";
        }
    }

    class RHTemp101A : Temp101A
    {
        internal RHTemp101A(ModelInformation modelInformation)
            : base(modelInformation)
        {
        }

        protected override void InitializeName()
        {
            Name = "RHTemp101A";
            Description = "RH + Temperature";
        }

        protected override void SetAlarmConfigParameter()
        {
            // One instance is stored both in ConfigParameters and on the humidity channel. Its
            // length is 1 plus twice the channel length, plus 4 when alarm delay is supported. For
            // example, a 2-byte channel with delay gives 1 + 4 + 4 = 9.
            ConfigParameters[ConfigTypes.AlarmSettings] = MeasurementChannels[1].AlarmSettingsConfigParameter =
                  new RawAlarmSettingsParameter( 0x00B8, 1 + MeasurementChannels[1].Length * 2 + ( Features.AlarmFeatures.HasAlarmDelay ? 4 : 0 ),
                      Endianness.LittleEndian,
                      Features.TicksPerDay, Features.AlarmFeatures.HasAlarmDelay, Features.AlarmFeatures.HasCumulativeAlarmDelay,
                      MeasurementChannels[1] );
        }

        protected override void SetTriggerConfigParameter()
        {
            // The trigger block length is 24 - 6 = 18, and only the humidity channel is given a
            // trigger.
            ConfigParameters[ConfigTypes.TriggerSettings] = new RawBoardRTriggerSettingsConfigParameter( 0x00C6, 24 - 6, new Channel[] { MeasurementChannels[1] } );
            MeasurementChannels[1].HasTrigger = true;
        }

        protected override void DefineChannels()
        {
            base.DefineChannels();

	        Channel channel;
	        channel = new RHTemp2000SensirionHumidityChannel();
	        channel.SetSensorRange(0.0, 95.0);
	        ReadingByteLength += channel.Length;
	        MeasurementChannels.Add(channel);
        }
    }

    class RHTemp110 : Temp110
    {
        internal RHTemp110(ModelInformation modelInformation)
            : base(modelInformation)
        {
        }


        protected override void InitializeName()
        {
	        Name = "RHTemp110";
            Description = "RH + Temperature";
            DefaultID = "RHTemp101A";
        }

        protected override void DefineChannels()
        {
            // As in RHTemp1000, the humidity channel must end up at index 1 for the calibration
            // defaults below.
            base.DefineChannels();

	        Channel channel;
	        channel= new HoneywellHumidityChannel();
            channel.SetSensorRange(0.0, 95.0);
	        ReadingByteLength += channel.Length;
	        MeasurementChannels.Add(channel);
        }

        protected override void InitializeDefaultCalibration()
        {
            base.InitializeDefaultCalibration();

            // Channel 1 must already have a Calibration from the base setup, or indexing it fails;
            // the values match RHTemp1000's defaults.
            var calChannel = MeasurementChannels[1].Calibration;
            calChannel[0] = -1.500000;
            calChannel[1] = 0.980000;
        }
    }
}
