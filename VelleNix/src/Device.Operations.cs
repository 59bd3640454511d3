using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using VelleNix.Channels;
using VelleNix.Configuration;
using VelleNix.Helpers;
using VelleNix.Properties;

namespace VelleNix
{
    /// <summary>
    /// The steps of the device operations (set-up of the channels, defaults, start, download,
    /// calibration, configuration) that the models override.
    /// </summary>
    public abstract partial class Device
    {
        #region Set-up

        /// <summary>
        /// Full name shown for the device; the models add their range or sensor to the name.
        /// </summary>
        protected virtual string GenerateFullName()
        {
            return Name;
        }

        /// <summary>
        /// Defines the channels and then their calibration, which follows the channels in the
        /// configuration image at <paramref name="calibrationOffset"/>.
        /// </summary>
        protected void InitializeChannels(int calibrationOffset)
        {
            MeasurementChannels.Clear();
            _channels = null;
            DefineChannels();
            DefineCalibration(calibrationOffset);
        }

        /// <summary>
        /// Gives each channel its calibration block, one after another from <paramref name="offset"/>.
        /// Models with calibration constants add their parameters in their override.
        /// </summary>
        protected virtual void DefineCalibration(int offset)
        {
            int calibrationByteLength = 0;
            foreach (Channel channel in MeasurementChannels)
            {
                channel.Calibration = new CalibrationInfo(offset, ConfigParameters);
                offset += channel.Calibration.ByteLength;
                calibrationByteLength += channel.Calibration.ByteLength;
            }
            CalibrationByteLength = calibrationByteLength;
        }

        /// <summary>
        /// Builds the reading rates the device offers: the standard rates (ID = place in
        /// <see cref="enumReadingRatesStandard"/>) from the shortest interval <paramref name="maxRate"/> on.
        /// </summary>
        protected virtual void LoadReadingRates(double maxRate)
        {
            SupportedReadingRatesDefinitions.Clear();
            double[] intervals = { 5, 10, 15, 30, 60, 120, 180, 240, 300, 360, 420, 480, 540, 600, 900, 1800 };
            for (int id = 0; id < intervals.Length; id++)
            {
                if (intervals[id] >= maxRate)
                {
                    SupportedReadingRatesDefinitions.Add(intervals[id], new ReadingRateInfo(id, intervals[id]));
                }
            }
        }

        /// <summary>
        /// Sets the sizes of the packets the device sends when it is downloaded.
        /// </summary>
        protected virtual void LoadPacketParameters()
        {
        }

        #endregion Set-up

        #region Defaults

        /// <summary>
        /// Sets the configuration of a device that has not been read from a logger: calibration,
        /// and the engineering units and alarms of the models that have them, to their factory values.
        /// </summary>
        protected virtual void InitializeDefaultConfiguration(bool resetReadingRate)
        {
            if (resetReadingRate && SupportedReadingRatesDefinitions.Count > 0)
            {
                ReadingRate = SupportedReadingRatesDefinitions.Values.First();
            }
            InitializeDefaultCalibration();
            // Engineering units and alarms have parameters only on the models that have them
            // (LoadConfigParameters adds them by the same features).
            if (Features.HasEngineeringUnits)
            {
                InitializeDefaultEngineeringUnits();
            }
            if (Features.AlarmFeatures.HasAlarm)
            {
                InitializeDefaultAlarmSettings();
            }
        }

        /// <summary>
        /// Sets every channel's calibration to its factory value.
        /// </summary>
        protected virtual void InitializeDefaultCalibration()
        {
            foreach (Channel channel in MeasurementChannels)
            {
                channel.Calibration?.Default();
            }
        }

        /// <summary>
        /// Sets the engineering units to their factory values; models with engineering units override it.
        /// </summary>
        protected virtual void InitializeDefaultEngineeringUnits()
        {
        }

        /// <summary>
        /// Sets the alarms to their factory values; models with alarms override it.
        /// </summary>
        protected virtual void InitializeDefaultAlarmSettings()
        {
        }

        #endregion Defaults

        #region Operations

        /// <summary>
        /// Writes the settings of <paramref name="device"/> (a clone the user has set up) to the
        /// logger and starts it: at once, or armed for the start date when <paramref name="delayStart"/> is set.
        /// </summary>
        public virtual void Start(bool delayStart, Device device)
        {
            try
            {
                IsBusy = true;
                StartOperation();
                Wake();
                UpdateConfiguration();
                if (RequiresResetBeforeWriteSettings(device))
                {
                    ResetDevice();
                }

                // Settings set up on another logger (several started at once) keep this logger's own ID and serial number.
                if (device.SerialNumber != SerialNumber)
                {
                    device.ID = ID;
                    device.SerialNumber = SerialNumber;
                }

                OnStatusChanged(Resources.ApplyingDeviceSettings);
                ToggleConfiguration(true);
                foreach (ConfigurationParameter parameter in device.GetChangedConfigParameters(this))
                {
                    if (!Stream.SendCommandCollectResponse(CommandSet.WriteConfigParameter(parameter)))
                    {
                        throw new TimeoutException(ExceptionsRes.UnableToWriteSettings);
                    }
                }

                LaunchDateTimeZoneConfigParameter ltParam = device.ConfigParameters[ConfigTypes.LaunchDateTimeZone] as LaunchDateTimeZoneConfigParameter;
                StartDateConfigParameter sdParam = device.ConfigParameters[ConfigTypes.StartDate] as StartDateConfigParameter;
                if (sdParam != null)
                {
                    WriteStartDate(delayStart, ltParam, sdParam);
                }

                // StartDevice and its overrides read the settings just written (start delay, push-button).
                UpdateConfiguration();
                OnStatusChanged(Resources.StartingDevice);
                StartDevice();
                ToggleConfiguration(false);
                UpdateConfiguration();
                StopOperation(true);
            }
            finally
            {
                StopOperation(false);
                OnStatusChanged(string.Empty);
                IsBusy = false;
            }
        }

        /// <summary>
        /// The parameters that differ between this device and <paramref name="device"/> (Equals re-encodes both first),
        /// as this device holds them (the properties dialog asks its edited clone against the
        /// logger it was read from).
        /// </summary>
        internal ReadOnlyCollection<ConfigurationParameter> GetChangedConfigParameters(Device device)
        {
            List<ConfigurationParameter> changedParameters = new List<ConfigurationParameter>();
            for (int i = 0; i < ConfigParameters.Count; i++)
            {
                ConfigurationParameter changed = ConfigParameters[i];
                ConfigurationParameter current = device.ConfigParameters[i];
                if (changed != null && changed.AssociatedCommand != 0
                    && (current == null || !changed.Equals(current)))
                {
                    changedParameters.Add(changed);
                }
            }
            return changedParameters.AsReadOnly();
        }

        /// <summary>
        /// Writes the settings of <paramref name="device"/> (a clone the user has changed) to the
        /// logger without starting it.
        /// </summary>
        internal virtual void WriteSettings(Device device)
        {
            try
            {
                IsBusy = true;
                StartOperation();
                Wake();
                UpdateConfiguration();
                OnStatusChanged(Resources.ApplyingDeviceSettings);
                ToggleConfiguration(true);
                foreach (ConfigurationParameter parameter in device.GetChangedConfigParameters(this))
                {
                    if (!Stream.SendCommandCollectResponse(CommandSet.WriteConfigParameter(parameter)))
                    {
                        throw new TimeoutException(ExceptionsRes.UnableToWriteSettings);
                    }
                }
                // A unit block (no configuration parameter) that differs goes out with its own command, once a block.
                foreach (EngineeringUnitParameter unit in device.MeasurementChannels.Select(c => c.EngineeringUnitConfigParameter).Where(p => p != null).GroupBy(p => p.Location).Select(g => g.First()))
                {
                    if (!unit.ConfigBytes.SequenceEqual(Configuration.Skip(unit.Location).Take(unit.Length))
                        && !Stream.SendCommandCollectResponse(CommandSet.WriteEngineeringUnits(unit.ConfigBytes)))
                    {
                        throw new TimeoutException(ExceptionsRes.UnableToWriteSettings);
                    }
                }
                ToggleConfiguration(false);
                UpdateConfiguration();
                StopOperation(true);
            }
            finally
            {
                StopOperation(false);
                OnStatusChanged(string.Empty);
                IsBusy = false;
            }
        }

        /// <summary>
        /// Removes the password from the logger.
        /// </summary>
        internal void ClearPassword()
        {
            PasswordConfigParameter password = Password;
            if (password == null)
            {
                throw new NotSupportedException(ExceptionsRes.DeviceDoesNotHavePasswordCapabilites);
            }
            Device device = Clone();
            PasswordConfigParameter cleared = new PasswordConfigParameter(password.Location, password.Endian);
            cleared.SetPassword(null);
            device.Password = cleared;
            WriteSettings(device);
        }

        /// <summary>
        /// True when <paramref name="password"/> is the password set on the logger.
        /// </summary>
        public bool ValidatePassword(string password)
        {
            PasswordConfigParameter parameter = Password;
            return parameter != null && parameter.Test(password);
        }

        /// <summary>
        /// Sets <paramref name="password"/> as the password of the logger and writes it.
        /// </summary>
        public void WritePassword(string password)
        {
            PasswordConfigParameter parameter = Password;
            if (parameter == null)
            {
                throw new NotSupportedException(ExceptionsRes.DeviceDoesNotHavePasswordCapabilites);
            }
            Device device = Clone();
            PasswordConfigParameter newPassword = new PasswordConfigParameter(parameter.Location, parameter.Endian);
            newPassword.SetPassword(password);
            device.Password = newPassword;
            WriteSettings(device);
        }

        /// <summary>
        /// Sets how the trigger of the device works (for a clone that is written later).
        /// </summary>
        internal void UpdateTriggerSettings(TriggerMode mode)
        {
            TriggerSettings settings = TriggerSettings;
            if (settings == null)
            {
                throw new InvalidOperationException(ExceptionsRes.DeviceDoesNotSupportTriggering);
            }
            settings.Status.TriggerMode = mode;
            TriggerSettings = settings;
        }

        /// <summary>
        /// Starts the logging: the start delay written last sets the logger counting down to its start.
        /// </summary>
        protected virtual void StartDevice()
        {
            ConfigurationParameter startDelay = ConfigParameters[ConfigTypes.StartDelay];
            if (startDelay != null && !Stream.SendCommandCollectResponse(CommandSet.WriteConfigParameter(startDelay)))
            {
                throw new TimeoutException(ExceptionsRes.UnableToStartDevice);
            }
        }

        /// <summary>
        /// Empties the logger: the write address and the wrap count go back to 0, each written
        /// with an EEPROM write at its place in the configuration image (the image's locations are
        /// the EEPROM's addresses), then the configuration is read back.
        /// </summary>
        protected virtual void ResetDevice()
        {
            ConfigurationParameter address = ConfigParameters[ConfigTypes.Address];
            OnStatusChanged(Resources.ResettingDevice);
            ToggleConfiguration(true);
            SetAddress(0);
            Stream.SendCommandCollectResponse(CommandSet.WriteEEPROMData(address.Location, address.ConfigBytes));
            if (Features.HasWraparound && ConfigParameters[ConfigTypes.Wrap] != null)
            {
                SetWraps(0);
                Stream.SendCommandCollectResponse(CommandSet.WriteEEPROMData(ConfigParameters[ConfigTypes.Wrap].Location, ConfigParameters[ConfigTypes.Wrap].ConfigBytes));
            }
            ToggleConfiguration(false);
            UpdateConfiguration();
        }

        /// <summary>
        /// Whether the logger must be reset (emptied) before the settings of <paramref name="device"/>
        /// are written: when it holds data or runs.
        /// </summary>
        internal virtual bool RequiresResetBeforeWriteSettings(Device device)
        {
            return StatusFlags.ContainsData || StatusFlags.Running || StatusFlags.Armed;
        }

        /// <summary>
        /// Writes <paramref name="parameter"/> to the logger and takes its bytes into
        /// <paramref name="current"/>, the parameter the device holds.
        /// </summary>
        protected void WriteConfigParam(ConfigurationParameter parameter, ConfigurationParameter current)
        {
            if (!Stream.SendCommandCollectResponse(CommandSet.WriteConfigParameter(parameter)))
            {
                throw new TimeoutException(string.Format(ExceptionsRes.UnableToWriteParameterFormat, parameter.Description));
            }
            current?.Update(parameter.ConfigBytes);
        }

        /// <summary>
        /// Opens (true) or closes (false) the configuration of the logger for writing.
        /// </summary>
        protected virtual void ToggleConfiguration(bool enable)
        {
            if (!Stream.SendCommandCollectResponse(CommandSet.CommandNoResponse(COMCommand.ToggleConfig, new byte[] { (byte)(enable ? 1 : 0) })))
            {
                throw new TimeoutException(ExceptionsRes.UnableToToggleConfiguration);
            }
        }

        /// <summary>
        /// Writes the start date (and its time zone) of a delayed start.
        /// </summary>
        protected virtual void WriteStartDate(bool armImmediate, LaunchDateTimeZoneConfigParameter ltParam, StartDateConfigParameter sdParam, TimeConfigParameter startParam = null)
        {
            if (ltParam != null)
            {
                Stream.SendCommandCollectResponse(CommandSet.WriteConfigParameter(ltParam));
            }
            Stream.SendCommandCollectResponse(CommandSet.WriteConfigParameter(sdParam));
            if (startParam != null)
            {
                Stream.SendCommandCollectResponse(CommandSet.WriteConfigParameter(startParam));
            }
        }

        /// <summary>
        /// Reads the configuration of the logger and updates the parameters from it.
        /// </summary>
        internal virtual void UpdateConfiguration()
        {
            byte[] configuration;
            if (!Stream.SendCommandCollectResponse(CommandSet.GetConfiguration(), out configuration))
            {
                throw new ConfigurationUpdateTimeoutException(ExceptionsRes.ConfigurationTimedOut);
            }
            UpdateConfigurationParameters(configuration);
            LastConfigUpdateTime = DateTime.Now;
        }

        /// <summary>
        /// Takes <paramref name="inBuffer"/> as the configuration image and updates every parameter,
        /// the channels' calibration and engineering units and the status flags from it.
        /// </summary>
        internal virtual void UpdateConfigurationParameters(byte[] inBuffer)
        {
            CheckInitializeConfiguration();
            ConfigParameters.Update(inBuffer);
            foreach (Channel channel in MeasurementChannels)
            {
                channel.Calibration?.Update(ConfigParameters);
                if (channel.EngineeringUnitConfigParameter != null)
                {
                    channel.EngineeringUnitConfigParameter.Parent = ConfigParameters;
                }
            }
            // Alarm settings are read through their channel's calibration: they are read again with the one just read.
            ConfigParameters.Update(inBuffer);
            TranslateStatusFlags();
            OnPropertyChanged(string.Empty);
        }

        /// <summary>
        /// Updates the parameters from the configuration image the device holds.
        /// </summary>
        internal void UpdateConfigurationParameters()
        {
            UpdateConfigurationParameters(Configuration);
        }

        /// <summary>
        /// Makes the parameters when there are none yet, over an empty image of the configuration
        /// length, with the reading rates and packet sizes they depend on.
        /// </summary>
        protected void CheckInitializeConfiguration()
        {
            if (_ConfigParameters == null)
            {
                _ConfigParameters = new ConfigParameterCollection(new byte[CommandSet.ConfigurationLength]);
                LoadConfigParameters();
                IntializeSupportedReadingRates();
                LoadPacketParameters();
            }
        }

        /// <summary>
        /// Sets the status flags from the parameters: data is held when the write address or the
        /// wrap count is not 0.
        /// </summary>
        protected virtual void TranslateStatusFlags()
        {
            AddressConfigParameter address = ConfigParameters[ConfigTypes.Address] as AddressConfigParameter;
            WrapConfigParameter wrap = ConfigParameters[ConfigTypes.Wrap] as WrapConfigParameter;
            StatusFlags.ContainsData = (address != null && address.Value > 0) || (Features.HasWraparound && wrap != null && wrap.Value > 0);
            StatusFlags.Reset = !StatusFlags.Running && !StatusFlags.ContainsData;
        }

        /// <summary>
        /// Writes the calibration of the channels and its date to the logger.
        /// </summary>
        internal void WriteCalibration()
        {
            WriteCalibration(DateTime.Today, false);
        }

        /// <summary>
        /// Writes the calibration of the channels and the date <paramref name="calTime"/> to the logger.
        /// </summary>
        internal void WriteCalibration(DateTime calTime)
        {
            WriteCalibration(calTime, false);
        }

        /// <summary>
        /// Writes the calibration of the channels (or their factory values) and the date <paramref name="calTime"/>.
        /// </summary>
        internal virtual void WriteCalibration(DateTime calTime, bool setFactoryDefault)
        {
            // The date leads the channels' calibration; a model with no date parameter writes from its first channel's.
            ConfigurationParameter dateParameter = ConfigParameters[ConfigTypes.CalibrationDate];
            int location = dateParameter?.Location ?? MeasurementChannels.Where(c => c.Calibration != null).Select(c => c.Calibration.Location).DefaultIfEmpty(0).Min();
            WriteCalibrationToDevice(location, dateParameter?.Length ?? 0, calTime, setFactoryDefault);
        }

        /// <summary>
        /// Sets the calibration date, and the factory calibration when asked, and writes the
        /// <paramref name="byteLength"/> configuration bytes from <paramref name="byteLocation"/> (the date, or the
        /// calibration ID and date) and the channels' calibration that follows them with the calibration command.
        /// </summary>
        protected void WriteCalibrationToDevice(int byteLocation, int byteLength, DateTime calTime, bool setFactoryDefault)
        {
            try
            {
                IsBusy = true;
                Wake();
                if (setFactoryDefault)
                {
                    InitializeDefaultCalibration();
                }
                OnStatusChanged(Resources.WritingCalibration);
                CalibrationDate = calTime;
                byte[] bytes = new byte[byteLength + CalibrationByteLength];
                Array.Copy(Configuration, byteLocation, bytes, 0, bytes.Length);
                ToggleConfiguration(true);
                if (!Stream.SendCommandCollectResponse(CommandSet.WriteCalibration(bytes)))
                {
                    throw new TimeoutException(ExceptionsRes.UnableToWriteCalibration);
                }
                ToggleConfiguration(false);
                UpdateConfiguration();
            }
            finally
            {
                OnStatusChanged(string.Empty);
                IsBusy = false;
            }
        }

        /// <summary>
        /// Writes the serial number <paramref name="serialNumber"/> to the logger, encoded as its
        /// serial number parameter encodes it.
        /// </summary>
        public void WriteSerialNumber(string serialNumber)
        {
            try
            {
                IsBusy = true;
                Wake();
                SerialNumberConfigParameter parameter = (SerialNumberConfigParameter)ConfigParameters[ConfigTypes.SerialNumber].Clone();
                parameter.Value = serialNumber;
                OnStatusChanged(Resources.WritingSerialNumber);
                ToggleConfiguration(true);
                if (!Stream.SendCommandCollectResponse(CommandSet.WriteSerialNumber(parameter.ConfigBytes)))
                {
                    throw new TimeoutException(ExceptionsRes.UnableToWriteSerialNumber);
                }
                ToggleConfiguration(false);
                UpdateConfiguration();
            }
            finally
            {
                OnStatusChanged(string.Empty);
                IsBusy = false;
            }
        }

        /// <summary>
        /// Makes the pinger that tells when the logger is taken away: it wakes the logger each second,
        /// so a logger taken off its cable goes offline.
        /// </summary>
        protected virtual void AddPinger()
        {
            DevPinger = new DevicePingerEnhanced(this, true);
        }

        /// <summary>
        /// Sends the firmware in <paramref name="firmware"/> to the logger; <paramref name="ignoreCheck"/>
        /// lets firmware older than the logger's replace it.
        /// </summary>
        public void UpdateFirmware(Stream firmware, bool ignoreCheck)
        {
            DoFirmwareUpdate(firmware, ignoreCheck);
        }

        /// <summary>
        /// Sends the firmware in <paramref name="firmwareUpdateStream"/> to the logger through its bootloader.
        /// </summary>
        protected virtual void DoFirmwareUpdate(Stream firmwareUpdateStream, bool ignoreCheck)
        {
            try
            {
                IsBusy = true;
                BootloaderBase bootloader = Bootloader;
                bootloader.LoadFirmware(firmwareUpdateStream);
                bootloader.CheckImageCompatibility(ModelInformation, ignoreCheck);
                bootloader.SendFirmwareToDevice();
            }
            finally
            {
                IsBusy = false;
            }
        }

        /// <summary>
        /// Whether the display update mode can be set; devices with a configurable display have it.
        /// </summary>
        protected virtual bool HasConfigurableDisplayUpdateMode => Features.HasConfigurableDisplaySettings;

        #endregion Operations

        #region Readings

        /// <summary>
        /// Downloads the readings stored since the logger started.
        /// </summary>
        public Dataset Download()
        {
            return DownloadInternal(false);
        }

        /// <summary>
        /// Downloads the readings; with <paramref name="downloadAll"/> the whole memory, also when
        /// the logger reports no data since its start.
        /// </summary>
        public Dataset Download(bool downloadAll)
        {
            return DownloadInternal(downloadAll);
        }

        /// <summary>
        /// Reads the stored readings out of the logger, packet by packet, and translates them.
        /// </summary>
        protected virtual Dataset DownloadInternal(bool ignoreStartTime)
        {
            try
            {
                StartOperation();
                Wake();
                UpdateConfiguration();
                IsBusy = true;
                if (!ignoreStartTime && !HasData)
                {
                    return null;
                }
                if (StatusFlags.Running && Features.RequiresStopOnDownload)
                {
                    throw new InvalidOperationException(ExceptionsRes.DeviceMustBeStoppedBeforeDownload);
                }

                int readingsStop = Address;
                if (ignoreStartTime || (Features.HasWraparound && StatusFlags.WraparoundEnabled && Wraps > 0))
                {
                    readingsStop = (int)ModelInformation.Memory;
                }

                Device clone = Clone();
                List<byte> allBytes = new List<byte>();
                OperationProgress.Total = readingsStop + 1;
                structPacketParameters dataContent;
                int packetLength = PacketParameters.TryGetValue(PacketParameterKey.DataContent, out dataContent) ? dataContent.Length : MinPacketSize;
                // Models with a packet layout answer with the whole packet (headers, data, validation).
                structPacketParameters fullPacket;
                bool hasPacket = PacketParameters.TryGetValue(PacketParameterKey.Packet, out fullPacket);
                while (allBytes.Count < readingsStop)
                {
                    AsyncContext asyncContext = AsyncOpContext;
                    if (asyncContext != null && asyncContext.CancellationPending)
                    {
                        return null;
                    }
                    int length = Math.Min(packetLength, readingsStop - allBytes.Count);
                    byte[] address = BitConverter.GetBytes(allBytes.Count).Take(AddressByteLength).Reverse().ToArray();
                    byte[] packet;
                    if (!Stream.SendCommandCollectResponse(CommandSet.ReadPacket(address, hasPacket ? fullPacket.Length : length), out packet) || packet == null || packet.Length <= dataContent.Location)
                    {
                        throw new TimeoutException(string.Format(ExceptionsRes.UnableToReadPacketFormat, allBytes.Count / packetLength + 1));
                    }
                    // The data stands at its place in the packet, after the frame and packet headers.
                    allBytes.AddRange(packet.Skip(dataContent.Location).Take(length));
                    OperationProgress.Progress = allBytes.Count + 1;
                    OnProgressChanged();
                }

                OnStatusChanged(Resources.ProcessingReadings);
                Dataset dataset = TranslateDataToReading(allBytes.ToArray(), ignoreStartTime, clone);
                StopOperation(true);
                return dataset;
            }
            finally
            {
                StopOperation(false);
                OnStatusChanged(string.Empty);
                OperationProgress.Reset();
                OnProgressChanged();
                IsBusy = false;
            }
        }

        /// <summary>
        /// Translates the downloaded bytes into readings, one every reading period from the start
        /// date of <paramref name="clone"/> (this device when none is given). Once the memory has
        /// wrapped, the readings start at the oldest one kept, at the write address, stamped after
        /// the readings written over (the wraps before the last, and the readings before the write address).
        /// Times step in UTC, so a daylight-saving change inside the readings keeps the period.
        /// </summary>
        internal virtual Dataset TranslateDataToReading(byte[] data, bool ignoreStartTime = false, Device clone = null)
        {
            Device device = clone ?? this;
            Dataset dataset = new Dataset(device, device.ReadingRate, data);
            DateTime timeStamp = device.StartDate.ToUniversalTime();
            double seconds = device.ReadingRate.Seconds;
            int length = device.ReadingByteLength;
            int memory = length > 0 ? data.Length / length * length : 0;
            int first = 0;
            if (device.Wraps > 0 && memory > 0)
            {
                first = device.Address / length * length % memory;
                timeStamp = timeStamp.AddTicks((long)(((device.Wraps - 1L) * memory + first) / length * seconds * TimeSpan.TicksPerSecond));
            }
            for (int index = 0; length > 0 && index + length <= data.Length; index += length)
            {
                byte[] readingBytes = new byte[length];
                Array.Copy(data, (first + index) % memory, readingBytes, 0, length);
                ReadingValue value = new ReadingValue { TimeStamp = timeStamp.ToLocalTime() };
                device.TranslateReadingFromBytes(value, readingBytes);
                dataset.AddReading(value);
                timeStamp = timeStamp.AddTicks((long)(seconds * TimeSpan.TicksPerSecond));
            }
            return dataset;
        }

        /// <summary>
        /// Translates the bytes of readings taken in real time into readings, one every
        /// <paramref name="readingRate"/> from <paramref name="startTime"/>; the dataset keeps
        /// <paramref name="downloadTime"/> as its download time.
        /// </summary>
        internal virtual Dataset TranslateRealtimeDataToReading(byte[] data, ReadingRateInfo readingRate, DateTime startTime, DateTime downloadTime)
        {
            Dataset dataset = new Dataset(this, readingRate, data, true);
            DateTime timeStamp = startTime.ToUniversalTime();
            double seconds = readingRate.Seconds;
            int length = ReadingByteLength;
            for (int index = 0; length > 0 && index + length <= data.Length; index += length)
            {
                byte[] readingBytes = new byte[length];
                Array.Copy(data, index, readingBytes, 0, length);
                ReadingValue value = new ReadingValue { TimeStamp = timeStamp.ToLocalTime() };
                TranslateReadingFromBytes(value, readingBytes);
                dataset.AddReading(value);
                timeStamp = timeStamp.AddTicks((long)(seconds * TimeSpan.TicksPerSecond));
            }
            dataset.UpdateDownloadDate(downloadTime);
            return dataset;
        }

        /// <summary>
        /// Index of the last byte of the readings that follow <paramref name="startIndex"/>: the
        /// data ends before the first reading whose bytes are all erased (0xFF), or at the end of
        /// <paramref name="data"/>. -1 when no reading follows.
        /// </summary>
        protected int GetDataEndIndex(int startIndex, byte[] data)
        {
            int length = ReadingByteLength;
            int index = startIndex;
            while (length > 0 && index + length <= data.Length)
            {
                bool erased = true;
                for (int i = 0; i < length; i++)
                {
                    erased &= data[index + i] == 0xFF;
                }
                if (erased)
                {
                    break;
                }
                index += length;
            }
            return index > startIndex ? index - 1 : -1;
        }

        /// <summary>
        /// Translates the bytes of one reading into the calibrated values of the channels.
        /// </summary>
        protected virtual void TranslateReadingFromBytes(ReadingValue readingValue, byte[] data)
        {
            TranslateReadingFromBytes(readingValue, data, false);
        }

        /// <summary>
        /// Translates the bytes of one reading into the values of the channels, calibrated unless
        /// <paramref name="ignoreCalibration"/> is set.
        /// </summary>
        protected virtual void TranslateReadingFromBytes(ReadingValue readingValue, byte[] data, bool ignoreCalibration)
        {
            List<ReadingData> values = new List<ReadingData>();
            int offset = 0;
            foreach (Channel channel in MeasurementChannels)
            {
                // A humidity channel is corrected by the temperature read before it, as the 128-byte family hands it on.
                if (channel is Units.ITemp && values.Count > 0) ((Units.ITemp)channel).Temperature = values[values.Count - 1].Value;
                double value = channel.TranslateBytesToReading(data, offset);
                if (!ignoreCalibration)
                {
                    value = channel.Calibrate(value);
                }
                ReadingData reading = new ReadingData(value);
                AddMetAlarmThresholds(channel, reading);
                values.Add(reading);
                offset += channel.Length;
            }
            readingValue.ChannelValues = values;
        }

        /// <summary>
        /// Notes on <paramref name="reading"/> the alarm limits of <paramref name="channel"/> it
        /// crossed (below the low or above the high limit, where that alarm is on).
        /// </summary>
        protected static void AddMetAlarmThresholds(Channel channel, ReadingData reading)
        {
            AlarmSettings alarm = channel.HasAlarmSettings ? channel.AlarmSettings : null;
            if (alarm == null || !alarm.Status.IsEnabled)
            {
                return;
            }
            if (alarm.Status.IsLowAlarmEnabled && reading.Value < alarm.AlarmSetpoint.Low)
            {
                reading.MetAlarmThresholds.Add(new ReadingAlarmThreshold(ReadingAlarmThresholdType.Low, alarm.AlarmSetpoint.Low, channel.SensorUnit));
            }
            if (alarm.Status.IsHighAlarmEnabled && reading.Value > alarm.AlarmSetpoint.High)
            {
                reading.MetAlarmThresholds.Add(new ReadingAlarmThreshold(ReadingAlarmThresholdType.High, alarm.AlarmSetpoint.High, channel.SensorUnit));
            }
        }

        #endregion Readings
    }
}
