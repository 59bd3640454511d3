/*
 * Defines a family of device models, each fitting a base device class to one product by overriding
 * its setup hooks for names, icon, channels, calibration layout, features and configuration
 * parameters. The channel hooks build channel objects, add them to MeasurementChannels in order
 * and total their Length into ReadingByteLength, so a reading's byte size follows from the channel
 * list. Later hooks reach channels by position (index 0 or 1), so they rely on the channels
 * already being defined in that order. Many subclasses call the base hook first and then add or
 * overwrite, so the parent's values stay unless replaced. Bits of ModelInformation.Subtype pick
 * channel variants and sensor ranges at setup time.
 */
using System.Drawing;
using VelleNix.Channels;
using VelleNix.Communications;
using VelleNix.Configuration;
using VelleNix.Properties;
using VelleNix.Units;
using SyleLio;
using SyleLio.Extensions;

namespace VelleNix
{
    /// <summary>
    /// Pulse101.
    /// </summary>
    internal class Pulse101 : Device_Standard64
    {
        /// <summary>
        /// Initializes the name.
        /// </summary>
        protected override void InitializeName()
        {
            Name = "710231784";
            Description = "710231804";
            DefaultID = "710231784";
        }

        /// <summary>
        /// Initializes the icon.
        /// </summary>
        protected override void InitializeIcon()
        {
            Icon = Resources._101;
        }

        /// <summary>
        /// Defines the channels.
        /// </summary>
        protected override void DefineChannels()
        {
            // Single pulse channel read big-endian; the reading is exactly this channel's bytes,
            // so ReadingByteLength is assigned rather than added to.
            Channel channel = new PulseChannel(Endianness.BigEndian);
            channel.HasEngineeringUnits = true;
            ReadingByteLength = channel.Length;
            MeasurementChannels.Add(channel);

            // Zero calibration bytes: this model reserves no calibration block.
            CalibrationByteLength = 0;
        }

        /// <summary>
        /// Intializes the supported reading rates.
        /// </summary>
        protected override void IntializeSupportedReadingRates()
        {
            LoadReadingRates(0);
        }

        /// <summary>
        /// Initializes the engineering units.
        /// </summary>
        protected override void InitializeDefaultEngineeringUnits()
        {
            EngineeringUnitStatus.Enabled = true;
            // Indexes channel 0, so it needs DefineChannels to have added the pulse channel first;
            // the label is set with gain 0.1 and offset 0.
            MeasurementChannels[0].EngineeringUnit = new EngineeringUnit(false) { Description = "710231845", Label = "710231765", Gain = 0.1, Offset = 0 };
        }
    }

    /// <summary>
    /// Pulse101A.
    /// </summary>
    internal class Pulse101A : Device_BoardR
    {
        /// <summary>
        /// Initializes the name.
        /// </summary>
        protected override void InitializeName()
        {
            Name = "710231784";
            Description = "710231804";
        }

        /// <summary>
        /// Initializes the realtime features.
        /// </summary>
        protected override void InitializeRealtimeFeatures()
        {
            // First argument is 15 * 60 = 900; the other two values are passed as given.
            Features.RealTime = new RealTimeFeatures(15 * 60, 1, true);
        }

        /// <summary>
        /// Initializes the alarm features.
        /// </summary>
        /// <param name="offloadAlarms">Flag indicating if alarms should be offloaded.</param>
        protected override void InitializeAlarmFeatures(bool offloadAlarms)
        {
            // Turns alarms off whatever offloadAlarms says; the parameter is not read.
            Features.AlarmFeatures.HasAlarm = false;
        }

        /// <summary>
        /// Initializes the engineering units feature.
        /// </summary>
        protected override void InitializeEngineeringUnitsFeature()
        {
            Features.HasEngineeringUnits = true;
        }

        /// <summary>
        /// Defines the channels.
        /// </summary>
        protected override void DefineChannels()
        {
            // Tests bit 0x08 of the subtype: when set, the pulse channel is built with 2 as its
            // second argument, otherwise with 4 (e.g. subtype 0x0C gives 2, subtype 0x04 gives 4).
            bool trackResetCnt = ModelInformation.Subtype.BitTest(0x08);
            Channel channel = new PulseChannel(Endianness.LittleEndian, trackResetCnt ? 2 : 4);
            // Copies whatever Features.HasEngineeringUnits holds at this moment; this class sets
            // it to true in InitializeEngineeringUnitsFeature.
            channel.HasEngineeringUnits = Features.HasEngineeringUnits;
            ReadingByteLength = channel.Length;
            MeasurementChannels.Add(channel);
        }

        /// <summary>
        /// Decodes the status bytes.
        /// </summary>
        /// <param name="deviceBytes">The device bytes.</param>
        /// <param name="offset">The offset.</param>
        /// <param name="byteCount">The reading bytes.</param>
        /// <returns>ReadingStatus.</returns>
        protected override ReadingStatus DecodeStatusBytes(byte[] deviceBytes, int offset, int byteCount)
        {
            //status does not exist in this device
            return ReadingStatus.OK;
        }
    }

    /// <summary>
    /// Pulse101 with a lockout feature.
    /// </summary>
    internal class Pulse110 : Pulse101
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="Pulse110"/> class.
        /// </summary>
        /// <param name="modelInformation">Device model information</param>
        internal Pulse110(ModelInformation modelInformation) : base(modelInformation)
        {
            // Set after the Pulse101 base constructor has finished, so these values replace any
            // the base left in place.
            Features.DeviceType = SpecialDeviceType.PulseLockout;
            MinPacketSize = 1024;
        }

        /// <summary>
        /// Initializes the name.
        /// </summary>
        protected override void InitializeName()
        {
            // Keeps Description and DefaultID from Pulse101 and replaces only Name.
            base.InitializeName();

            Name = "710231784";
        }

        /// <summary>
        /// Initializes the icon.
        /// </summary>
        protected override void InitializeIcon()
        {
            Icon = Resources._110;
        }

        /// <summary>
        /// Defines the channels.
        /// </summary>
        protected override void DefineChannels()
        {
            // Adds nothing, so a Pulse110 has the same single big-endian pulse channel as
            // Pulse101.
            base.DefineChannels();
        }

        /// <summary>
        /// Initializes the engineering units.
        /// </summary>
        protected override void InitializeDefaultEngineeringUnits()
        {
            EngineeringUnitStatus.Enabled = true;
            // Same layout as Pulse101 but with gain .01 instead of 0.1, and its own description
            // and label strings.
            MeasurementChannels[0].EngineeringUnit = new EngineeringUnit(false) { Description = "710232316", Label = "710231816", Gain = .01, Offset = 0 };
        }
    }

    /// <summary>
    /// QuadProcess2000.
    /// </summary>
    internal class QuadProcess2000 : MultichannelR4Device
    {
        /// <summary>
        /// Initializes the name.
        /// </summary>
        protected override void InitializeName()
        {
            Name = "710231424";
            Description = "710232655";
            TotalChannels = 4;
            DefaultID = "710231931";
        }

        /// <summary>
        /// Generates the full name.
        /// </summary>
        /// <returns>System.String.</returns>
        protected override string GenerateFullName()
        {
            // Builds the name from Name, channel 0's sensor range maximum and the milliampere
            // label, so MeasurementChannels must already be filled.
            return string.Format("710232169", Name, MeasurementChannels[0].SensorRange.Maximum, Milliamperes.Instance.Label);
        }

        /// <summary>
        /// Defines the channels.
        /// </summary>
        protected override void DefineChannels()
        {
            // Both counters are reset before the loop adds to them, so running DefineChannels
            // again does not carry over old totals.
            ReadingByteLength = 0;
            NameableChannels = 0;
            for (int i = 0; i < TotalChannels; i++)
            {
                // Every channel gets the same subtype value, so all four share one channel
                // variant.
                Channel channel = new EnhancedProcessChannel((int)ModelInformation.Subtype);
                channel.Nameable = true;
                channel.IsNumbered = true;
                // Channels are numbered from 1: loop index 0 becomes channel 1 and index 3 becomes
                // channel 4.
                channel.Number = i + 1;
                NameableChannels++;
                channel.CanBeDisabled = true;
                channel.HasEngineeringUnits = Features.HasEngineeringUnits;
                // Total reading size is the sum of the four channel lengths; with a 2-byte channel
                // it would be 8.
                ReadingByteLength += channel.Length;
                MeasurementChannels.Add(channel);
            }
        }
    }

    /// <summary>
    /// QuadRTD2000.
    /// </summary>
    internal class QuadRTD2000 : MultichannelR4Device
    {
        /// <summary>
        /// Initializes the name.
        /// </summary>
        protected override void InitializeName()
        {
            Name = "710231460";
            Description = "710231198";

            TotalChannels = 4;

            DefaultID = "710231260";
        }

        /// <summary>
        /// Defines the channels.
        /// </summary>
        protected override void DefineChannels()
        {
            ReadingByteLength = 0;
            NameableChannels = 0;
            // resistance is true when bit 0x01 of the subtype is clear (e.g. subtype 0x02), false
            // when it is set (e.g. subtype 0x03).
            var resistance = ((byte)ModelInformation.Subtype).BitTest(0x01) == false;
            Channel channel;
            for (var i = 0; i < TotalChannels; i++)
            {
                channel = new HighResolutionType3RTDChannel(resistance);
                // Range bounds start as 18 and 400; they are converted by TempOhms.ToRtdTemp only
                // in the resistance case, otherwise used as is.
                var minSensorRange = 18.0000;
                var maxSensorRange = 400.0000;
                if (resistance)
                {
                    minSensorRange = TempOhms.ToRtdTemp(minSensorRange, 0.01);
                    maxSensorRange = TempOhms.ToRtdTemp(maxSensorRange, 0.01);
                }
                channel.SetSensorRange(minSensorRange, maxSensorRange);
                channel.Nameable = true;
                channel.IsNumbered = true;
                channel.Number = i + 1;
                NameableChannels++;
                channel.CanBeDisabled = true;
                // Each of the four RTD channels is nameable, numbered 1 to 4, can be disabled and
                // has FCalculation on, with reading bytes summed across them.
                channel.FCalculation = true;
                ReadingByteLength += channel.Length;
                MeasurementChannels.Add(channel);
            }
        }
    }

    /// <summary>
    /// QuadState.
    /// </summary>
    internal class QuadState : NoDisplay2000SeriesDevice
    {
        /// <summary>
        /// Intializes the supported reading rates.
        /// </summary>
        protected override void IntializeSupportedReadingRates()
        {
            // Same call with argument 0 as Pulse101.
            LoadReadingRates(0);
        }

        /// <summary>
        /// Initializes the name.
        /// </summary>
        protected override void InitializeName()
        {
            Name = "710232864";
            Description = "710231321";
            TotalChannels = 4;
            DefaultID = "710231464";
        }

        /// <summary>
        /// Defines the channels.
        /// </summary>
        protected override void DefineChannels()
        {
            ReadingByteLength = 0;
            for (int i = 0; i < TotalChannels; i++)
            {
                // Four state channels, all built from the same string argument and numbered 1 to
                // 4.
                Channel channel = new StateChannel("710230951");
                channel.IsNumbered = true;
                channel.Number = i + 1;
                channel.HasEngineeringUnits = true;
                ReadingByteLength += channel.Length;
                MeasurementChannels.Add(channel);
            }

            // No calibration block, as in Pulse101.
            CalibrationByteLength = 0;
        }
    }

    /// <summary>
    /// QuadTemp.
    /// </summary>
    internal class QuadTemp : NoDisplay2000SeriesDevice
    {
        /// <summary>
        /// Initializes the name.
        /// </summary>
        protected override void InitializeName()
        {
            // Name and DefaultID get the same string in one chained assignment.
            Name = DefaultID = "710231464";

            Description = "710231306";

            TotalChannels = 4;
        }

        /// <summary>
        /// Defines the channels.
        /// </summary>
        protected override void DefineChannels()
        {
            ReadingByteLength = 0;

            // Masks the subtype to its low three bits, e.g. subtype 0x0D gives 5; the channel is
            // big-endian with two-point calibration.
            Channel channel = new DallasTemperatureChannel((int)ModelInformation.Subtype & 0x07, Endianness.BigEndian, new CalCalcTwoPoint(), "710231951");

            // The Dallas channel comes first and is not numbered, so it sits at index 0 ahead of
            // the thermocouples.
            channel.SetSensorRange(-20, 60);
            ReadingByteLength += channel.Length;
            MeasurementChannels.Add(channel);
            // Adds four numbered thermocouple channels after it, giving five channels, and adds
            // each length to ReadingByteLength.
            for (int i = 0; i < TotalChannels; i++)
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
        /// Defines the calibration.
        /// </summary>
        /// <param name="offset">calibration byte offset</param>
        protected override void DefineCalibration(int offset)
        {
            var endianness = Endianness.BigEndian;
            var calibrationByteCount = 0;
            // Lays out one calibration block per channel, back to back, in MeasurementChannels
            // order.
            foreach (var c in MeasurementChannels)
            {
                c.Calibration = new CalibrationInfo(offset, ConfigParameters);
                // Within each block the gain sits at the block start and the offset two bytes
                // later.
                c.Calibration.AddParameter(new OffsetTypeA(offset + 2, endianness));
                c.Calibration.AddParameter(new GainTypeA(offset, endianness));

                // Moves to the next block by this block's length; if each block were 4 bytes, with
                // offset 10 the blocks would start at 10, 14, 18, 22 and 26.
                offset += c.Calibration.ByteLength;
                calibrationByteCount += c.Calibration.ByteLength;
            }
            // Total is the sum of every channel's block length, matching how far offset advanced.
            CalibrationByteLength = calibrationByteCount;
        }
    }

    /// <summary>
    /// QuadTemp2000V2.
    /// </summary>
    internal class QuadTemp2000V2 : QuadTemp2000
    {
        /// <summary>
        /// Initializes the name.
        /// </summary>
        protected override void InitializeName()
        {
            // Runs the QuadTemp2000 naming first, then replaces Name only, keeping the other
            // values the base set.
            base.InitializeName();
            Name = "710232259";
        }

        protected override void Complete2000Name()
        {
            // The suffix is appended after the base has completed the name, so it lands at the
            // end.
            base.Complete2000Name();
            Name += "710232664";
        }
    }

    /// <summary>
    /// QuadVolt2000.
    /// </summary>
    internal class QuadVolt2000 : MultichannelR4Device
    {
        /// <summary>
        /// Initializes the name.
        /// </summary>
        protected override void InitializeName()
        {
            Name = "710231542";
            Description = "710232638";

            // Four channels; DefineChannels loops on this count, so it must be set before channels
            // are defined.
            TotalChannels = 4;

            DefaultID = "710230874";
        }

        /// <summary>
        /// Generates the full name.
        /// </summary>
        /// <returns>System.String.</returns>
        protected override string GenerateFullName()
        {
            // Same format as QuadProcess2000, but takes the unit label from channel 0's sensor
            // unit, so the name follows the channel variant chosen by the subtype.
            return string.Format("710232169", Name, MeasurementChannels[0].SensorRange.Maximum, MeasurementChannels[0].SensorUnit.Label);
        }

        /// <summary>
        /// Defines the channels.
        /// </summary>
        protected override void DefineChannels()
        {
            ReadingByteLength = 0;
            NameableChannels = 0;
            for (int i = 0; i < TotalChannels; i++)
            {
                // All four voltage channels share the subtype value, numbered 1 to 4, with reading
                // bytes summed as in QuadProcess2000.
                Channel channel = new EnhancedVoltageChannel((int)ModelInformation.Subtype);
                channel.Nameable = true;
                channel.IsNumbered = true;
                channel.Number = i + 1;
                NameableChannels++;
                channel.HasEngineeringUnits = Features.HasEngineeringUnits;
                channel.CanBeDisabled = true;
                ReadingByteLength += channel.Length;
                MeasurementChannels.Add(channel);
            }
        }
    }

    /// <summary>
    /// RFC1000.
    /// </summary>
    internal class RFC1000 : MiWiDevice
    {
        /// <summary>
        /// Initializes the name.
        /// </summary>
        protected override void InitializeName()
        {
            Name = "710230824"; ;
        }

        /// <summary>
        /// Initializes the icon.
        /// </summary>
        protected override void InitializeIcon()
        {
            // No icon for this model.
            Icon = null;
        }

        /// <summary>
        /// Gets the bootloader.
        /// </summary>
        /// <value>The bootloader.</value>
        internal override Bootloader Bootloader { get { return new BootloaderRFC1000(null); } }

        /// <summary>
        /// Defines the channels.
        /// </summary>
        protected override void DefineChannels()
        {
            //no channels for this device
        }
    }

    /// <summary>
    /// RFOTMiWi.
    /// </summary>
    internal class RFOTMiWi : MiWiDevice
    {
        /// <summary>
        /// Initializes the name.
        /// </summary>
        protected override void InitializeName()
        {
            Name = "710232597";
            Description = "710232162";
        }

        /// <summary>
        /// Defines the channels.
        /// </summary>
        protected override void DefineChannels()
        {
            // Same subtype rule as QuadRTD2000: bit 0x01 clear means resistance is true.
            var resistance = ((byte)ModelInformation.Subtype).BitTest(0x01) == false;

            Channel channel = new RTDTemp2000Type3RTDChannel(resistance);

            // Bounds 80.3062 and 175.8559 go through TempOhms.ToRtdTemp only when resistance is
            // true.
            var minSensorRange = 80.3062;
            var maxSensorRange = 175.8559;
            if (resistance)
            {
                minSensorRange = TempOhms.ToRtdTemp(minSensorRange, 0.01);
                maxSensorRange = TempOhms.ToRtdTemp(maxSensorRange, 0.01);
            }

            channel.SetSensorRange(minSensorRange, maxSensorRange);
            channel.FCalculation = true;

            // Adds to ReadingByteLength without resetting it first, so the total includes any
            // value already there.
            ReadingByteLength += channel.Length;
            MeasurementChannels.Add(channel);
        }

        /// <summary>
        /// Loads the configuration parameters, including the enhanced error code.
        /// </summary>
        protected override void LoadConfigParameters()
        {
            base.LoadConfigParameters();

            // Runs after base.LoadConfigParameters, so this entry is the one left under
            // EnhancedErrorCode.
            ConfigParameters[ConfigTypes.EnhancedErrorCode] = new PowerStatus.EnhancedErrorCodeConfigParameter(217);
        }

        internal override bool RequiresResetBeforeWriteSettings(Device device)
        {
            // Returns true for any device argument, without reading it.
            return true;
        }
    }

    /// <summary>
    /// RFOTOffline.
    /// </summary>
    internal class RFOTOffline : MiWiDeviceOffline
    {
        internal RFOTOffline(ModelInformation modelInformation, ModelInformation.SupportedRevisions revision)
            : base(modelInformation, revision)
        {
            // Set in the constructor after the base constructor runs, with an operating range of
            // -20 to 100.
            Icon = Resources.RFOT;
            Features.DeviceType = SpecialDeviceType.RTD;
            Features.OperatingRange = new Range(-20, 100);
        }

        /// <summary>
        /// Initializes the name.
        /// </summary>
        protected override void InitializeName()
        {
            Name = "710232597";

            Description = "710232162";
        }

        /// <summary>
        /// Loads the configuration parameters, including the enhanced error code.
        /// </summary>
        protected override void LoadConfigParameters()
        {
            base.LoadConfigParameters();
            ConfigParameters[ConfigTypes.EnhancedErrorCode] = new PowerStatus.EnhancedErrorCodeConfigParameter(217);
        }

        protected override void DefineChannels()
        {
            const double rtdMinRange = 80.3062;
            const double rtdMaxRange = 175.8559;
            // Same rule and bounds as RFOTMiWi: the RTD bounds are converted only when bit 0x01 of
            // the subtype is clear.
            var resistanceFormat = ((byte)ModelInformation.Subtype).BitTest(0x01) == false;
            var minSensorRange = rtdMinRange;
            var maxSensorRange = rtdMaxRange;
            if (resistanceFormat)
            {
                minSensorRange = TempOhms.ToRtdTemp(minSensorRange, 0.01);
                maxSensorRange = TempOhms.ToRtdTemp(maxSensorRange, 0.01);
            }

            Channel channel = new RTDTemp2000Type3RTDChannel(resistanceFormat);
            channel.SetSensorRange(minSensorRange, maxSensorRange);
            channel.FCalculation = true;
            ReadingByteLength += channel.Length;
            MeasurementChannels.Add(channel);
        }

        internal override bool RequiresResetBeforeWriteSettings(Device device)
        {
            // USB and USB HID streams defer to the base rule; any other stream, and a null Stream
            // (both type checks fail), gets true.
            if (Stream is Communications.USB.USBStream || Stream is USBHIDStream)
            {
                return base.RequiresResetBeforeWriteSettings(device);
            }

            return true;
        }
    }

    /// <summary>
    /// RFOTR2
    /// </summary>
    internal class RFOTR2 : RFOTMiWi
    {
        /// <summary>
        /// RFOTR2 devices should save some errors
        /// </summary>
        protected override void LoadConfigParameters()
        {
            base.LoadConfigParameters();
            // Runs after RFOTMiWi's loading, so these two entries add to the enhanced error code
            // entry it set.
            ConfigParameters[ConfigTypes.WirelessStatus] = new MiWiBoardWWirelessStatusConfigParameter(120);
            ConfigParameters[ConfigTypes.GenericErrorCount] = new UInt16ConfigParameter("AssertStore", 254);
        }
    }

    /// <summary>
    /// RFOTR2Offline
    /// </summary>
    internal class RFOTR2Offline : RFOTOffline
    {
        internal override Bootloader Bootloader
        {
            get
            {
                // A new bootloader is built from the current Stream on each read, so it uses
                // whatever stream is set when read.
                BootloaderRFOTR2 bootloader = new BootloaderRFOTR2(Stream);
                return bootloader;
            }
        }

        /// <summary>
        /// RFOTR2 devices should save some errors
        /// </summary>
        protected override void LoadConfigParameters()
        {
            base.LoadConfigParameters();
            // Same two extra entries as RFOTR2, added after RFOTOffline's parameters.
            ConfigParameters[ConfigTypes.WirelessStatus] = new MiWiBoardWWirelessStatusConfigParameter(120);
            ConfigParameters[ConfigTypes.GenericErrorCount] = new UInt16ConfigParameter("AssertStore", 254);
        }
    }
    /// <summary>
    /// RHTemp1000.
    /// </summary>
    internal class RHTemp1000 : Temp1000
    {
        /// <summary>
        /// Initializes the name.
        /// </summary>
        protected override void InitializeName()
        {
            Name = "710232389";
            Description = "710232212";
            DefaultID = "710232724";
        }

        /// <summary>
        /// Initializes the icon.
        /// </summary>
        protected override void InitializeIcon()
        {
            Icon = Resources.RHTemp1000;
        }

        /// <summary>
        /// Defines the channels.
        /// </summary>
        protected override void DefineChannels()
        {
            base.DefineChannels();

            // Humidity is appended after the temperature channels from Temp1000, with a range of 0
            // to 100.
            var channel = new HoneywellHumidityChannel();
            channel.SetSensorRange(0, 100);
            ReadingByteLength += channel.Length;
            MeasurementChannels.Add(channel);
        }

        /// <summary>
        /// Defines the calibration.
        /// </summary>
        /// <param name="offset">calibration byte offset</param>
        protected override void DefineCalibration(int offset)
        {
            // base temperature channel
            base.DefineCalibration(offset);
            // The humidity block starts right after channel 0's block, so base.DefineCalibration
            // must have set channel 0's calibration.
            offset += MeasurementChannels[0].Calibration.ByteLength;
            var endianness = Endianness.BigEndian;
            
            //humidity channel
            MeasurementChannels[1].Calibration = new CalibrationInfo(offset, ConfigParameters);
            // Like QuadTemp's layout but one byte apart: gain at the block start, offset one byte
            // later.
            MeasurementChannels[1].Calibration.AddParameter(new OffsetTypeB(offset + 1, endianness));
            MeasurementChannels[1].Calibration.AddParameter(new GainTypeB(offset, endianness));
        }

        /// <summary>
        /// Initializes the default calibration.
        /// </summary>
        protected override void InitializeDefaultCalibration()
        {
            base.InitializeDefaultCalibration();

            //humidity channel only
            var humidity = MeasurementChannels[1].Calibration;
            // Index 1 is taken to be humidity, which holds only if the base adds exactly one
            // channel before the humidity channel.
            humidity[0] = -1.5;
            humidity[1] = 0.98;
        }
    }

    /// <summary>
    /// RHTemp1000IS
    /// </summary>
    internal class RHTemp1000IS : RHTemp1000
    {
        protected override void InitializeName()
        {
            // Replaces the whole naming without calling the base; DefaultID matches RHTemp1000.
            Name = "710232500";
            Description = "710231353";
            DefaultID = "710232724";
        }
    }

    /// <summary>
    /// RHTemp101A.
    /// </summary>
    internal class RHTemp101A : Temp101A
    {
        /// <summary>
        /// Initializes the name.
        /// </summary>
        protected override void InitializeName()
        {
            Name = "710232724";
            Description = "710232212";
        }

        /// <summary>
        /// Overridden to set the alarm settings on the humidity channel.
        /// </summary>
        protected override void SetAlarmConfigParameter()
        {
            // One parameter object is stored both on the humidity channel and under AlarmSettings;
            // its size is 1 + 2 × channel length, plus 4 with alarm delay, e.g. a 2-byte channel
            // with delay gives 1 + 4 + 4 = 9.
            ConfigParameters[ConfigTypes.AlarmSettings] = (MeasurementChannels[1].AlarmSettingsConfigParameter = new RawAlarmSettingsParameter(184, 1 + MeasurementChannels[1].Length * 2 + (Features.AlarmFeatures.HasAlarmDelay ? 4 : 0), Endianness.LittleEndian, Features.TicksPerDay,
                Features.AlarmFeatures.HasAlarmDelay, Features.AlarmFeatures.HasCumulativeAlarmDelay, MeasurementChannels[1]));
        }

        /// <summary>
        /// Overridden to set the trigger settings on the humidity channel.
        /// </summary>
        protected override void SetTriggerConfigParameter()
        {
            // Trigger settings point at the humidity channel, not the temperature one, and the
            // channel is then marked as having a trigger.
            ConfigParameters[ConfigTypes.TriggerSettings] = new RawBoardRTriggerSettingsConfigParameter(198, 0x12, MeasurementChannels[1]);
            MeasurementChannels[1].HasTrigger = true;
        }

        /// <summary>
        /// Defines the channels.
        /// </summary>
        protected override void DefineChannels()
        {
            base.DefineChannels();

            Channel channel = new RHTemp2000SensirionHumidityChannel();
            // Sensirion humidity channel with range 0 to 95, appended after the Temp101A channels.
            channel.SetSensorRange(0, 95);
            ReadingByteLength += channel.Length;
            MeasurementChannels.Add(channel);
        }
    }

    /// <summary>
    /// RHTemp110.
    /// </summary>
    internal class RHTemp110 : Temp110
    {
        /// <summary>
        /// Initializes the name.
        /// </summary>
        protected override void InitializeName()
        {
            Name = "710231402";
            Description = "710232212";
            DefaultID = "710232724";
        }

        /// <summary>
        /// Defines the channels.
        /// </summary>
        protected override void DefineChannels()
        {
            base.DefineChannels();

            // Honeywell humidity channel with range 0 to 95 here, against 0 to 100 in RHTemp1000.
            Channel channel = new HoneywellHumidityChannel();
            channel.SetSensorRange(0, 95);
            ReadingByteLength += channel.Length;
            MeasurementChannels.Add(channel);
        }

        /// <summary>
        /// Initializes the default calibration.
        /// </summary>
        protected override void InitializeDefaultCalibration()
        {
            base.InitializeDefaultCalibration();

            //humidity channel only
            var humidity = MeasurementChannels[1].Calibration;
            // Same default humidity values as RHTemp1000, set after the base defaults so they
            // override them.
            humidity[0] = -1.5;
            humidity[1] = 0.98;
        }
    }

    /// <summary>
    /// RHTemp2000.
    /// </summary>
    internal class RHTemp2000 : Device_2000Series
    {
        /// <summary>
        /// Initializes the name.
        /// </summary>
        protected override void InitializeName()
        {
            Name = "710232265";
            Description = "710233077";
            DefaultID = "710232724";
        }

        /// <summary>
        /// Defines the channels.
        /// </summary>
        protected override void DefineChannels()
        {
            var temperatureChannel = new CalCalcTwoPoint();
            // Fixed value 0x07 instead of a subtype mask as in QuadTemp, little-endian, with
            // two-point calibration.
            Channel channel = new DallasTemperatureChannel(0x07, Endianness.LittleEndian, temperatureChannel, "710232585");
            channel.SetSensorRange(-20, 60);
            // Assigned, not added, so the total restarts at the temperature channel; the humidity
            // length is added next.
            ReadingByteLength = channel.Length;
            MeasurementChannels.Add(channel);

            // Humidity is channel index 1, range 0 to 95.
            channel = new RHTemp2000SensirionHumidityChannel();
            channel.SetSensorRange(0, 95);
            ReadingByteLength += channel.Length;
            MeasurementChannels.Add(channel);
        }

        /// <summary>
        /// Decodes the status bytes.
        /// </summary>
        /// <param name="deviceBytes">The device bytes.</param>
        /// <param name="offset">The offset.</param>
        /// <param name="byteCount">The reading bytes.</param>
        /// <returns>ReadingStatus.</returns>
        protected override ReadingStatus DecodeStatusBytes(byte[] deviceBytes, int offset, int byteCount)
        {
            //status does not exist in this device
            return ReadingStatus.OK;
        }
    }
}
