using System.IO;
using System.ComponentModel;
using System.Drawing;
using System.Threading.Tasks;
using VelleNix.Helpers;
using VelleNix.Channels;
using VelleNix.Configuration;
using MTCommon.Extensions;

namespace VelleNix
{
    /// <summary>
    /// Base class for offline boards that have a display, with a screen that can be read back as an
    /// image.
    /// </summary>
    internal abstract class MiWiDeviceOfflineNewImage : MiWiDeviceOffline
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="MiWiDeviceOfflineNewImage"/> class.
        /// </summary>
        internal MiWiDeviceOfflineNewImage(ModelInformation ModelInfo, ModelInformation.SupportedRevisions revisions)
            : base(ModelInfo, revisions)
        {
            Features.HasDisplay = true;
        }

        internal override BootloaderBase Bootloader
        {
            // A new bootloader wrapper is built on the current Stream every time this is read.
            get { return new BootloaderBoardW(Stream); }
        }

        public override Bitmap GetDisplayImage()
        {
            // Reads the display only after the device answers the ping. Otherwise it returns null.
            if (CheckForDuplicate() == DevicePingReturn.DeviceConnectedOK)
            {
                byte[] response = null;
                // With no COM connection, response stays null and the method returns null.
                if (COMConnected)
                    Stream.SendCommandCollectResponse(((Command2000Series)CommandSet).GetDisplayImageThermAlertTest(), out response);

                if (response != null && response.Length != 0)
                {
                    // The screen is 168 by 144 pixels with one bit per pixel. That is 24192 bits,
                    // or 3024 bytes, from the response.
                    Bitmap b = new Bitmap(168, 144);
                    int y = 0, z = 0;

                    int index = 0;
                    // Bits are read column by column, and in each column from the bottom row
                    // upward, so y is flipped when drawn. A set bit becomes a black pixel. A clear
                    // bit leaves the new bitmap's default pixel.
                    for (z = 0; z < b.Width; z++)
                    {
                        for (y = 0; y < b.Height; y++)
                        {
                            try
                            {
                                // A response shorter than 3024 bytes runs past its end here. The
                                // catch breaks into an attached debugger and then continues with
                                // the next bit.
                                if (response.BitTest(index++, true))
                                    b.SetPixel(z, b.Height - y - 1, Color.Black);
                            }
                            catch
                            {
                                System.Diagnostics.Debugger.Break();
                            }

                        }
                    }

                    return b;
                }
                return null;
            }
            return null;

        }
    }

    /// <summary>
    /// Base class for online boards with a display. The alarm and engineering-unit hooks are empty
    /// overrides, so these boards set none of those parameters by default.
    /// </summary>
    internal abstract class BoardWMiWiDevice : MiWiDevice
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="BoardWMiWiDevice"/> class.
        /// </summary>
        internal BoardWMiWiDevice(ModelInformation ModelInfo, ModelInformation.SupportedRevisions revisions) : 
            base(ModelInfo, revisions) 
        {
            Features.HasDisplay = true;
            Icon = Properties.Resources.w;
        }
        /// <summary>
        /// Sets the power status parameter.
        /// </summary>
        protected override void SetPowerStatusParameter()
        {
            // Power status is kept at location 8.
            ConfigParameters[ConfigTypes.PowerStatus] = new BoardWPowerStatusConfigParameter(8);
        }

        protected override void SetAlarmStatusParameter()
        {
            
        }

        protected override void SetAlarmConfigParameter()
        {

        }

        protected override void SetEngineeringUnitsParameters()
        {
        }

        /// <summary>
        /// Writes only the display configuration parameter.
        /// </summary>
        internal void WriteDisplayOptions()
        {
            ConfigurationParameter display = ConfigParameters[ConfigTypes.DisplayStatus];
            display.UpdateBytes();

            // Configuration mode is entered before the write and left afterward.
            ToggleConfiguration(true);

            Stream.SendCommandCollectResponse(CommandSet.WriteConfigParameter(display));

            ToggleConfiguration(false);
        }

        /// <summary>
        /// Writes the settings of <paramref name="device"/> in the background; returns at once.
        /// </summary>
        internal Task WriteSettingsAsync(Device device)
        {
            return Task.Run(() => WriteSettings(device));
        }

        /// <summary>
        /// One note of a song the board plays (CommandMiWi.SongMe sends each note's bytes in order).
        /// </summary>
        internal sealed class Note
        {
            private readonly byte[] _bytes;

            internal Note(params byte[] bytes)
            {
                _bytes = bytes;
            }

            /// <summary>
            /// The note as the board receives it.
            /// </summary>
            internal byte[] GetBytes() => _bytes;
        }
    }


    /// <summary>
    /// Offline version of BoardWMiWiDevice, with the same power status and the same display
    /// write.
    /// </summary>
    internal abstract class BoardWMiWiDeviceOffline : MiWiDeviceOfflineNewImage
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="BoardWMiWiDeviceOffline"/> class.
        /// </summary>
        internal BoardWMiWiDeviceOffline(ModelInformation ModelInfo, ModelInformation.SupportedRevisions revisions) :
            base(ModelInfo, revisions)
        {
            Icon = Properties.Resources.w;
        }
        /// <summary>
        /// Sets the power status parameter.
        /// </summary>
        protected override void SetPowerStatusParameter()
        {
            // Uses the same power status layout as the online board.
            ConfigParameters[ConfigTypes.PowerStatus] = new BoardWPowerStatusConfigParameter(8);
        }

        protected override void SetAlarmStatusParameter()
        {
        }

        protected override void SetAlarmConfigParameter()
        {

        }

        protected override void SetEngineeringUnitsParameters()
        {
        }

        /// <summary>
        /// Edge of the trigger input that the board reacts to.
        /// </summary>
        internal TriggerEdge TriggerEdge
        {
            get { return StatusFlags.TriggerEdge; }
            set { StatusFlags.TriggerEdge = value; }
        }

        internal void WriteDisplayOptions()
        {
            // Only the display parameter is written.
            ConfigurationParameter display = ConfigParameters[ConfigTypes.DisplayStatus];
            display.UpdateBytes();

            ToggleConfiguration(true);

            Stream.SendCommandCollectResponse(CommandSet.WriteConfigParameter(display));

            ToggleConfiguration(false);
        }
    }
    /// <summary>
    /// Represents a W-RTDTemp radio board for 2000-series devices.
    /// </summary>
    internal class WRTDTemp : BoardWMiWiDevice
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="WRTDTemp"/> class.
        /// </summary>
        internal WRTDTemp(ModelInformation ModelInfo) :
            base(ModelInfo, new ModelInformation.SupportedRevisions(3, 0, 0)) 
        {
            Features.DeviceType = SpecialDeviceType.RTD;
        }

        protected override void InitializeName()
        {
            Name = "W RTDTemp";
        }

        protected override void DefineChannels()
        {
            // The 4 extra bytes per reading are reserved only when the board has a push-button
            // start.
            ReadingByteLength = Features.HasPushButtonStart ? 4 : 0;

            // A clear bit 1 in the low byte of Subtype means Fahrenheit, and a set bit means
            // Celsius.
            bool isFahrenheit = !((byte)(ModelInformation.Subtype & 0xFF)).BitTest(1);
            Channel channel = new RTDTemp2000Type3RTDChannel(isFahrenheit);
            // The sensor range is 18 to 400.
            channel.SetSensorRange(18, 400);
            channel.FCalculation = true;
            // The channel's size is added after any push-button bytes, so the total reading length
            // covers both.
            ReadingByteLength += channel.Length;

            MeasurementChannels.Add(channel);
        }
    }
    /// <summary>
    /// Represents a W-RTDTemp Offline radio board for 2000-series devices.
    /// </summary>    
    internal class WRTDTempOffline : BoardWMiWiDeviceOffline
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="WRTDTempOffline"/> class.
        /// </summary>
        internal WRTDTempOffline(ModelInformation ModelInfo)
            : base(ModelInfo, new ModelInformation.SupportedRevisions(3, 0, 0))
        {
            Features.DeviceType = SpecialDeviceType.RTD;
        }

        protected override void InitializeName()
        {
            Name = "W RTDTemp";
        }

        protected override void DefineChannels()
        {
            ReadingByteLength = Features.HasPushButtonStart ? 4 : 0;

            // This follows the same Fahrenheit rule as the online WRTDTemp.
            bool isFahrenheit = !((byte)(ModelInformation.Subtype & 0xFF)).BitTest(1);
            Channel channel = new RTDTemp2000Type3RTDChannel(isFahrenheit);
            channel.SetSensorRange(18, 400);
            channel.FCalculation = true;
            ReadingByteLength += channel.Length;

            MeasurementChannels.Add(channel);
        }
    }
    /// <summary>
    /// Represents a W-Temp radio board for 2000-series devices.
    /// </summary>
    internal class WTemp : BoardWMiWiDevice
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="WTemp"/> class.
        /// </summary>
        internal WTemp(ModelInformation ModelInfo) :
            base(ModelInfo, new ModelInformation.SupportedRevisions(3, 0, 0)) 
        {
            Features.DeviceType = SpecialDeviceType.RTD;
        }

        protected override void InitializeName()
        {
            Name = "W Temp";
        }

        protected override void DefineChannels()
        {
            // The reading length is set to exactly one channel.
            Channel channel = new RealTempRTDChannel();
            ReadingByteLength = channel.Length;
            MeasurementChannels.Add(channel);
        }
    }
    


        /// <summary>
        /// Represents a W-Temp Offline radio board for 2000-series devices.
        /// </summary>

    internal class WTempOffline : BoardWMiWiDeviceOffline
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="WTempOffline"/> class.
        /// </summary>
        internal WTempOffline(ModelInformation ModelInfo)
            : base(ModelInfo, new ModelInformation.SupportedRevisions(3, 0, 0))
        {
            Features.DeviceType = SpecialDeviceType.RTD;
        }

        protected override void InitializeName()
        {
            Name = "W Temp";
        }

        protected override void DefineChannels()
        {
            Channel channel = new RealTempRTDChannel();
            ReadingByteLength = channel.Length;
            MeasurementChannels.Add(channel);
        }
    }
    /// <summary>
    /// Represents a W-RHTemp radio board for 2000-series devices.
    /// </summary>
    internal class WRHTemp : WTemp
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="WRHTemp"/> class.
        /// </summary>
        internal WRHTemp(ModelInformation ModelInfo) :
            base(ModelInfo)
        {
        }

        protected override void InitializeName()
        {
            Name = "W RHTemp";
        }

        protected override void SetAlarmConfigParameter()
        {
            // The alarm settings for channel 1 start at byte 185. Their length is twice channel
            // 0's length, plus 4 when alarm delay is supported. This needs DefineChannels to have
            // already added two channels.
            MeasurementChannels[1].AlarmSettingsConfigParameter =
           new RawAlarmSettingsParameter(185,
                   MeasurementChannels[0].Length * 2 +
                       (Features.AlarmFeatures.HasAlarmDelay ? 4 : 0),
                   Endianness.LittleEndian,
                   Features.TicksPerDay,
                   Features.AlarmFeatures.HasAlarmDelay,
                   Features.AlarmFeatures.HasCumulativeAlarmDelay,
                   MeasurementChannels[1]);
        }
        protected override void SetTriggerConfigParameter()
        {
            // Trigger settings are kept at byte 198 with a length of 18,
            // and cover only the humidity channel.
            ConfigParameters[ConfigTypes.TriggerSettings] =
            new RawBoardRTriggerSettingsConfigParameter(198,
                    18,
                    new[] { MeasurementChannels[1] });
        }
        protected override void DefineChannels()
        {
            // base.DefineChannels first sets ReadingByteLength to the temperature channel's
            // length. That is why the humidity channel adds to it here instead of replacing it.
            base.DefineChannels();

            Channel channel = new RHTemp2000SensirionHumidityChannel();
            // The humidity sensor range is 0 to 95.
            channel.SetSensorRange(0, 95);
            ReadingByteLength += channel.Length;
            MeasurementChannels.Add(channel);
        }
    }

    /// <summary>
    /// Offline version of WRHTemp, which keeps the same byte offsets and the same channel order.
    /// </summary>
    internal class WRHTempOffline : WTempOffline
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="WRHTempOffline"/> class.
        /// </summary>
        internal WRHTempOffline(ModelInformation ModelInfo) :
            base(ModelInfo)
        {
        }

        protected override void InitializeName()
        {
            Name = "W RHTemp";
        }

        protected override void SetAlarmConfigParameter()
        {
            // Same as WRHTemp. MeasurementChannels must already hold two channels.
            MeasurementChannels[1].AlarmSettingsConfigParameter =
           new RawAlarmSettingsParameter(185,
                   MeasurementChannels[0].Length * 2 +
                       (Features.AlarmFeatures.HasAlarmDelay ? 4 : 0),
                   Endianness.LittleEndian,
                   Features.TicksPerDay,
                   Features.AlarmFeatures.HasAlarmDelay,
                   Features.AlarmFeatures.HasCumulativeAlarmDelay,
                   MeasurementChannels[1]);
        }
        protected override void SetTriggerConfigParameter()
        {
            ConfigParameters[ConfigTypes.TriggerSettings] =
            new RawBoardRTriggerSettingsConfigParameter(198,
                    18,
                    new[] { MeasurementChannels[1] });
        }
        protected override void DefineChannels()
        {
            // The temperature channel must come first so that it becomes index 0.
            base.DefineChannels();

            Channel channel = new RHTemp2000SensirionHumidityChannel();
            channel.SetSensorRange(0, 95);
            ReadingByteLength += channel.Length;
            MeasurementChannels.Add(channel);
        }
    }
    /// <summary>
    /// Represents a W-Volt radio board for 2000-series devices.
    /// </summary>
    internal class WVolt : BoardWMiWiDevice
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="WVolt"/> class.
        /// </summary>
        internal WVolt(ModelInformation ModelInfo)
            : base(ModelInfo, new ModelInformation.SupportedRevisions(3, 0, 0))
        {
            Icon = Properties.Resources.w;
        }

        protected override void InitializeName()
        {
            Name = "W Volt";
        }

        /// <summary>
        /// Loads the reading rates from a base rate of 0.25, as LoadReadingRates defines.
        /// </summary>
        protected override void IntializeSupportedReadingRates()
        {
            LoadReadingRates(0.25);
        }

        protected override void DefineChannels()
        {
            Channel channel = new EnhancedVoltageChannel((int)ModelInformation.Subtype);
            // Engineering units follow the device feature flag. The channel Subtype selects the
            // voltage variant.
            channel.HasEngineeringUnits = Features.HasEngineeringUnits;
            ReadingByteLength = channel.Length;
            MeasurementChannels.Add(channel);
        }

    }

        /// <summary>
        /// Represents a W-Volt Offline radio board for 2000-series devices.
        /// </summary>
    internal class WVoltOffline : BoardWMiWiDeviceOffline
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="WVoltOffline"/> class.
        /// </summary>
        internal WVoltOffline(ModelInformation ModelInfo)
            : base(ModelInfo, new ModelInformation.SupportedRevisions(3, 0, 0))
        {
            Icon = Properties.Resources.w;
        }

        protected override void InitializeName()
        {
            Name = "W Volt";
        }

        protected override void IntializeSupportedReadingRates()
        {
            LoadReadingRates(0.25);
        }

        protected override void DefineChannels()
        {
            Channel channel = new EnhancedVoltageChannel((int)ModelInformation.Subtype);
            channel.HasEngineeringUnits = Features.HasEngineeringUnits;
            ReadingByteLength = channel.Length;
            MeasurementChannels.Add(channel);
        }

    }
    /// <summary>
    /// Represents a W-Bridge radio board for 2000-series devices.
    /// </summary>
    internal class WBridge : WVolt
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="WBridge"/> class.
        /// </summary>
        internal WBridge(ModelInformation ModelInfo)
            : base(ModelInfo) 
        {
        }

        protected override void InitializeName()
        {
            Name = "W Bridge";
        }
    }

    internal class WBridgeOffline : WVoltOffline
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="WBridgeOffline"/> class.
        /// </summary>
        internal WBridgeOffline(ModelInformation ModelInfo)
            : base(ModelInfo)
        {
        }

        protected override void InitializeName()
        {
            Name = "W Bridge";
        }
    }

    /// <summary>
    /// Represents a W-Pulse radio board for 2000-series devices.
    /// </summary>
    internal class WPulse : BoardWMiWiDevice
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="WPulse"/> class.
        /// </summary>
        internal WPulse(ModelInformation ModelInfo)
            : base(ModelInfo, new ModelInformation.SupportedRevisions(3, 0, 0))
        {
        }

        protected override void InitializeName()
        {
            Name = "W Pulse";
        }

        protected override void IntializeSupportedReadingRates()
        {
            // This only calls the base implementation and changes nothing.
            base.IntializeSupportedReadingRates();
        }
        protected override void InitializeRealtimeFeatures()
        {
            // Real-time settings are built from 900, 1 and true, as RealTimeFeatures defines them.
            Features.RealTime = new RealTimeFeatures(900, 1, true);
        }

        protected override void DefineChannels()
        {
            // Pulse counts are read as little-endian.
            Channel channel = new PulseChannel(Endianness.LittleEndian);
            channel.HasEngineeringUnits = Features.HasEngineeringUnits;           
            ReadingByteLength = channel.Length;
            MeasurementChannels.Add(channel);
        }
    }

    internal class WPulseOffline : BoardWMiWiDeviceOffline
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="WPulseOffline"/> class.
        /// </summary>
        internal WPulseOffline(ModelInformation ModelInfo)
            : base(ModelInfo, new ModelInformation.SupportedRevisions(3, 0, 0))
        {
        }

        protected override void InitializeName()
        {
            Name = "W Pulse";
        }

        protected override void IntializeSupportedReadingRates()
        {
            base.IntializeSupportedReadingRates();
        }
        protected override void InitializeRealtimeFeatures()
        {
            Features.RealTime = new RealTimeFeatures(900, 1, true);
        }

        protected override void DefineChannels()
        {
            Channel channel = new PulseChannel(Endianness.LittleEndian);
            channel.HasEngineeringUnits = Features.HasEngineeringUnits;
            ReadingByteLength = channel.Length;
            MeasurementChannels.Add(channel);
        }
    }

    /// <summary>
    /// Represents a W-Wind radio board for 2000-series devices.
    /// </summary>
    internal class WWind : WPulse
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="WWind"/> class.
        /// </summary>
        internal WWind(ModelInformation ModelInfo)
            : base(ModelInfo)
        {
        }

        protected override void InitializeName()
        {
            Name = "W Wind";
        }

        /// <summary>
        /// Replaces the pulse channel entirely, because base.DefineChannels is not called.
        /// Engineering units are not configured here.
        /// </summary>
        protected override void DefineChannels()
        {
            Channel channel = new WindChannel();
            ReadingByteLength = channel.Length;
            MeasurementChannels.Add(channel);
        }
    }

    internal class WWindOffline : WPulseOffline
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="WWindOffline"/> class.
        /// </summary>
        internal WWindOffline(ModelInformation ModelInfo)
            : base(ModelInfo)
        {
        }

        protected override void InitializeName()
        {
            Name = "W Wind";
        }

        protected override void DefineChannels()
        {
            Channel channel = new WindChannel();
            ReadingByteLength = channel.Length;
            MeasurementChannels.Add(channel);
        }
    }

    /// <summary>
    /// Represents a W-TC radio board for 2000-series devices.
    /// </summary>
    internal class WTC : BoardWMiWiDevice
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="WTC"/> class.
        /// </summary>
        internal WTC(ModelInformation ModelInfo)
            : base(ModelInfo, new ModelInformation.SupportedRevisions(3, 0, 0))
        {
            Features.DeviceType = SpecialDeviceType.Thermocouple;
            Features.UsesTCLowMVCal = true;
        }

        protected override void InitializeName()
        {
            Name = "W TC";
        }

        protected override void SetAlarmConfigParameter()
        {
            // The alarm targets the thermocouple at index 1. Its byte length comes from the
            // ambient channel at index 0, so the ambient channel must be added first.
            MeasurementChannels[1].AlarmSettingsConfigParameter =
                new RawAlarmSettingsParameter(185,
                    MeasurementChannels[0].Length * 2 + ((Features.AlarmFeatures.HasAlarmDelay) ? 4 : 0),
                    Endianness.LittleEndian,
                    Features.TicksPerDay,
                    Features.AlarmFeatures.HasAlarmDelay,
                    Features.AlarmFeatures.HasCumulativeAlarmDelay,
                    MeasurementChannels[1]);
        }
        protected override void SetTriggerConfigParameter()
        {
            // Triggers watch only the thermocouple channel.
            ConfigParameters[ConfigTypes.TriggerSettings] =
            new RawBoardRTriggerSettingsConfigParameter(198,
                    18,
                    new[] { MeasurementChannels[1] });
        }

        protected override void DefineChannels()
        {
            // The ambient channel comes first at index 0, and its sensor range is -20 to 60.
            Channel envChannel = new RealTempRTDChannel();
            envChannel.Description = "Ambient Temperature";
            envChannel.SetSensorRange(-20, 60);
            // ReadingByteLength is reset here, and the thermocouple length is then added to it.
            ReadingByteLength = envChannel.Length;
            MeasurementChannels.Add(envChannel);

            Type4ThermocoupleChannel tempChannel = new Type4ThermocoupleChannel();
            tempChannel.Description = "Thermocouple 1";
            tempChannel.FCalculation = true;
            ReadingByteLength += tempChannel.Length;
            MeasurementChannels.Add(tempChannel);
        }
    }

    /// <summary>
    /// Represents a W-TC Offline radio board for 2000-series devices.
    /// </summary>
    internal class WTCOffline : BoardWMiWiDeviceOffline
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="WTCOffline"/> class.
        /// </summary>
        internal WTCOffline(ModelInformation ModelInfo)
            : base(ModelInfo, new ModelInformation.SupportedRevisions(3, 0, 0))
        {
            Features.DeviceType = SpecialDeviceType.Thermocouple;
            Features.UsesTCLowMVCal = true;
        }

        protected override void InitializeName()
        {
            Name = "W TC";
        }

        protected override void SetAlarmConfigParameter()
        {
            // The same layout as WTC applies, so channel 0 must be the ambient channel.
            MeasurementChannels[1].AlarmSettingsConfigParameter =
                new RawAlarmSettingsParameter(185,
                    MeasurementChannels[0].Length * 2 + ((Features.AlarmFeatures.HasAlarmDelay) ? 4 : 0),
                    Endianness.LittleEndian,
                    Features.TicksPerDay,
                    Features.AlarmFeatures.HasAlarmDelay,
                    Features.AlarmFeatures.HasCumulativeAlarmDelay,
                    MeasurementChannels[1]);
        }
        protected override void SetTriggerConfigParameter()
        {
            ConfigParameters[ConfigTypes.TriggerSettings] =
            new RawBoardRTriggerSettingsConfigParameter(198,
                    18,
                    new[] { MeasurementChannels[1] });
        }

        protected override void DefineChannels()
        {
            // The channel order must match the alarm and trigger indices above.
            Channel envChannel = new RealTempRTDChannel();
            envChannel.Description = "Ambient Temperature";
            envChannel.SetSensorRange(-20, 60);
            ReadingByteLength = envChannel.Length;
            MeasurementChannels.Add(envChannel);

            Type4ThermocoupleChannel tempChannel = new Type4ThermocoupleChannel();
            tempChannel.Description = "Thermocouple 1";
            tempChannel.FCalculation = true;
            ReadingByteLength += tempChannel.Length;
            MeasurementChannels.Add(tempChannel);
        }
    }

    /// <summary>
    /// Represents a W-Event radio board for 2000-series devices.
    /// </summary>
    internal class WEvent : BoardWMiWiDevice
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="WEvent"/> class.
        /// </summary>
        internal WEvent(ModelInformation ModelInfo)
            : base(ModelInfo, new ModelInformation.SupportedRevisions(3, 0, 0))
        {
            // Multiplies the tick rate by 4 relative to the base feature value, for the finer
            // timestamps used by time-stamped event readings.
            Features.TicksPerDay *= 4;
            Features.TimeStampedReadings = true;
            // Readings are time-stamped, but push-button readings are not.
            Features.HasPushbuttonTimeStampedReadings = false; 
        }

        protected override void InitializeName()
        {
            Name = "W Event";
        }

        protected override void IntializeSupportedReadingRates()
        {
            LoadReadingRates(0.25);
        }
        protected override void InitializeRealtimeFeatures()
        {
            Features.RealTime = new RealTimeFeatures(900, 1, true);
        }

        protected override void DefineChannels()
        {
            Channel channel = new EventChannel();
            channel.HasEngineeringUnits = Features.HasEngineeringUnits;
            // Each reading carries 4 bytes beyond the channel data, alongside the time-stamped
            // readings. No calibration bytes are stored.
            ReadingByteLength = channel.Length + 4;
            MeasurementChannels.Add(channel);
            CalibrationByteLength = 0;
        }
    }

    /// <summary>
    /// Represents a W-Event Offline radio board for 2000-series devices.
    /// </summary>
    internal class WEventOffline : BoardWMiWiDeviceOffline
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="WEventOffline"/> class.
        /// </summary>
        internal WEventOffline(ModelInformation ModelInfo)
            : base(ModelInfo, new ModelInformation.SupportedRevisions(3, 0, 0))
        {
            // Same timing as WEvent: 4 times the base tick rate, with time-stamped readings.
            Features.TicksPerDay *= 4;
            Features.TimeStampedReadings = true;
            Features.HasPushbuttonTimeStampedReadings = false;
        }

        protected override void InitializeName()
        {
            Name = "W Event";
        }

        protected override void IntializeSupportedReadingRates()
        {
            LoadReadingRates(0.25);
        }
        protected override void InitializeRealtimeFeatures()
        {
            Features.RealTime = new RealTimeFeatures(900, 1, true);
        }

        protected override void DefineChannels()
        {
            Channel channel = new EventChannel();
            channel.HasEngineeringUnits = Features.HasEngineeringUnits;
            // The 4 extra bytes per reading match WEvent.
            ReadingByteLength = channel.Length + 4;
            MeasurementChannels.Add(channel);
            CalibrationByteLength = 0;
        }
    }

    /// <summary>
    /// Represents a W-State radio board for 2000-series devices.
    /// </summary>
    internal class WState : BoardWMiWiDevice
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="WState"/> class.
        /// </summary>
        internal WState(ModelInformation ModelInfo)
            : base(ModelInfo, new ModelInformation.SupportedRevisions(3, 0, 0))
        {
            // Same timing as the event board: 4 times the base tick rate, with time-stamped
            // readings.
            Features.TicksPerDay *= 4;
            Features.TimeStampedReadings = true;
            Features.HasPushbuttonTimeStampedReadings = false; 
        }

        protected override void InitializeName()
        {
            Name = "W State";
        }

        protected override void IntializeSupportedReadingRates()
        {
            LoadReadingRates(0.25);
        }
        protected override void InitializeRealtimeFeatures()
        {
            Features.RealTime = new RealTimeFeatures(900, 1, true);
        }

        protected override void DefineChannels()
        {
            Channel channel = new StateChannel();
            channel.HasEngineeringUnits = Features.HasEngineeringUnits;
            // The channel length plus 4 bytes per reading, with no calibration data.
            ReadingByteLength = channel.Length + 4;
            MeasurementChannels.Add(channel);
            CalibrationByteLength = 0;
        }
    }

    /// <summary>
    /// Represents a W-State Offline radio board for 2000-series devices.
    /// </summary>
    internal class WStateOffline : BoardWMiWiDeviceOffline
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="WStateOffline"/> class.
        /// </summary>
        internal WStateOffline(ModelInformation ModelInfo)
            : base(ModelInfo, new ModelInformation.SupportedRevisions(3, 0, 0))
        {
            // Same timing as WState.
            Features.TicksPerDay *= 4;
            Features.TimeStampedReadings = true;
            Features.HasPushbuttonTimeStampedReadings = false;
        }

        protected override void InitializeName()
        {
            Name = "W State";
        }

        protected override void IntializeSupportedReadingRates()
        {
            LoadReadingRates(0.25);
        }
        protected override void InitializeRealtimeFeatures()
        {
            Features.RealTime = new RealTimeFeatures(900, 1, true);
        }

        protected override void DefineChannels()
        {
            Channel channel = new StateChannel();
            channel.HasEngineeringUnits = Features.HasEngineeringUnits;
            // The channel length plus 4 bytes per reading, with no calibration data.
            ReadingByteLength = channel.Length + 4;
            MeasurementChannels.Add(channel);
            CalibrationByteLength = 0;
        }
    }
    /// <summary>
    /// Represents a W-Process radio board for 2000-series devices.
    /// </summary>
    internal class WProcess : BoardWMiWiDevice
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="WProcess"/> class.
        /// </summary>
        internal WProcess(ModelInformation ModelInfo)
            : base(ModelInfo, new ModelInformation.SupportedRevisions(3, 0, 0))
        {
            // The tick rate is set to an absolute 345600 per day, not scaled from the base value.
            Features.TicksPerDay = 345600;
        }

        protected override void InitializeName()
        {
            Name = "W Process";
        }

        protected override void DefineChannels()
        {
            Channel channel = new EnhancedProcessChannel((int)ModelInformation.Subtype);
            channel.HasEngineeringUnits = Features.HasEngineeringUnits;
            ReadingByteLength = channel.Length;
            MeasurementChannels.Add(channel);
        }
        protected override void IntializeSupportedReadingRates()
        {
            LoadReadingRates(0.25);
        }
    }
    /// <summary>
    /// Represents a W-Process Offline radio board for 2000-series devices.
    /// </summary>
    internal class WProcessOffline : BoardWMiWiDeviceOffline
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="WProcessOffline"/> class.
        /// </summary>
        internal WProcessOffline(ModelInformation ModelInfo)
            : base(ModelInfo, new ModelInformation.SupportedRevisions(3, 0, 0))
        {
            // Uses the same absolute tick rate as WProcess.
            Features.TicksPerDay = 345600;
        }

        protected override void InitializeName()
        {
            Name = "W Process";
        }

        protected override void DefineChannels()
        {
            Channel channel = new EnhancedProcessChannel((int)ModelInformation.Subtype);
            channel.HasEngineeringUnits = Features.HasEngineeringUnits;
            ReadingByteLength = channel.Length;
            MeasurementChannels.Add(channel);
        }
        protected override void IntializeSupportedReadingRates()
        {
            LoadReadingRates(0.25);
        }
    }
}
