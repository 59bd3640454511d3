/*
 * Describes a three-axis shock logger of the 2000 series. The constructor sets feature flags, a
 * table of three ranges and a fixed 1/512 peak rate. The overrides define X, Y and Z channels, lay
 * out calibration with one block per range for shock channels, map each setting to a byte offset
 * in the configuration block, and fill default configuration and calibration. The range and shock
 * recording mode properties read and write their own config parameters and refuse changes while
 * the logger is armed, running or reading in real time. A range change also re-encodes the trigger
 * settings.
 */
using VelleNix.Channels;
using VelleNix.Configuration;
using VelleNix.Properties;
using VelleNix.Units;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

namespace VelleNix
{
   /// <summary>
   /// Every property below goes through ConfigParameters keyed by ConfigTypes, so the RangeSelect,
   /// TriggerSettings and ShockRecordingMode entries set in LoadConfigParameters must exist before
   /// the properties are used.
   /// </summary>
   internal abstract class ShockR3SeriesDevice : Device_2000Series, IRangeSelectDevice, IShockRecordingModeDevice
   {
      /// <summary>
      /// Range Ids run 0 to 2. DefineCalibration lays out per-range calibration blocks in Id order,
      /// so this table sets both the ranges offered and the calibration layout.
      /// </summary>
      private readonly IEnumerable<DeviceRangeSelection> _deviceRanges;
      /// <summary>
      /// A fixed 1/512 value exposed as PeakSampleRate; it does not follow the configurable
      /// ReadingRate.
      /// </summary>
      private readonly ReadingRateInfo _sampleRateInfo;

      /// <summary>
      /// Constructor
      /// </summary>
      public ShockR3SeriesDevice(ModelInformation information) : base(information, new ModelInformation.SupportedRevisions(new[] { new ModelInformation.SupportedRevision(3, 0, 0) }))
      {
         // The clock, start-date and stop-date parameters are built from TicksPerDay / 86400, so
         // this scaling makes them count 1024 times finer per second. For example, a base of 86400
         // ticks per day (one per second) becomes 1024 per second.
         Features.TicksPerDay *= 1024;

         Features.HasPassword = false;
         Features.CanStopOnReading = false;
         Features.HasToggleableChannels = true;
         Features.HasConfigurableRange = true;
         // Eight bytes matches the 8-byte Clock, StartDate and StopDate parameters.
         Features.TimestampByteLength = 8;
         Features.HasConfigurableShockRecordingMode = true;
         // Window triggering with sample and trigger counts; InitializeDefaultConfiguration
         // selects TriggerMode.Window to match.
         Features.TriggerFeatures = new TriggerFeatures
         {
            HasTrigger = true,
            TriggerType = DeviceTriggerType.ShockR3,
            CanTriggerFillMemory = true,
            HasTriggerSampleCount = true,
            HasTriggerCount = true,
            TriggerWindow = true,
         };

         // Each selection pairs two ranges, an integer, a step value and the Gravities unit with
         // an Id. RangeSelect and the per-range calibration are keyed on that Id.
         _deviceRanges = new[]
         {
            new DeviceRangeSelection(new Range(-15, 15), new Range(-16, 16), 13, 0.02, VelleNix.Units.Gravities.Instance, 0),
            new DeviceRangeSelection(new Range(-100, 100), new Range(-200, 200), 16, 0.1, VelleNix.Units.Gravities.Instance, 1),
            new DeviceRangeSelection(new Range(-300, 300), new Range(-400, 400), 16, 0.2, VelleNix.Units.Gravities.Instance, 2),
         };
         _sampleRateInfo = new ReadingRateInfo(1.0 / 512);
      }

      #region Public Interface
      public IEnumerable<DeviceRangeSelection> AvailableRanges => _deviceRanges;

      public DeviceRangeSelection SelectedRange
      {
         get => ((RangeSelectConfigParameter)ConfigParameters[ConfigTypes.RangeSelect]).SelectedRange;
         set
         {
            // Null is rejected before the running-state check, so a null value throws
            // ArgumentNullException even while the logger is running.
            if (value == null)
            {
               throw new ArgumentNullException();
            }

            // Changing the range while armed, running or reading in real time throws, and leaves
            // the stored range untouched.
            if (IsArmed || IsRunning || IsRealtimeReading)
            {
               throw new InvalidOperationException(ExceptionsRes.SettingsCannotBeChangedWhileRunning);
            }

            ((RangeSelectConfigParameter)ConfigParameters[ConfigTypes.RangeSelect]).SelectedRange = value;
            // Re-encodes the trigger-settings bytes after the new range is stored; without this,
            // those bytes keep the encoding made under the previous range.
            ConfigParameters[ConfigTypes.TriggerSettings].UpdateBytes();
            // Raised only after both the range and the trigger bytes are updated, so listeners see
            // a consistent state.
            OnPropertyChanged(nameof(SelectedRange));
         }
      }

      /// <summary>
      /// Shock recording mode
      /// </summary>
      public ShockRecordingMode ShockRecordingMode
      {
         get => ((ShockRecordingModeConfigParameter)ConfigParameters[ConfigTypes.ShockRecordingMode]).Value;
         set
         {
            // Same guard as SelectedRange, but there is no null check because the value is an
            // enum.
            if (IsArmed || IsRunning || IsRealtimeReading)
            {
               throw new InvalidOperationException(ExceptionsRes.SettingsCannotBeChangedWhileRunning);
            }

            ((ShockRecordingModeConfigParameter)ConfigParameters[ConfigTypes.ShockRecordingMode]).Value = value;
            OnPropertyChanged(nameof(ShockRecordingMode));
         }
      }

      public ReadingRateInfo PeakSampleRate => _sampleRateInfo;

      #endregion Public Interface

      #region Base Overrides
      /// <summary>
      /// Each access builds a new bootloader over the current Stream.
      /// </summary>
      internal override BootloaderBase Bootloader => new BootloaderShockR3(Stream);

      protected override void InitializeIcon()
      {
         Icon = Resources.UltraShock;
      }

      protected override void InitializeDisplayFeature()
      {
         Features.HasDisplay = false;
      }

      protected override void InitializeBootloader()
      {
         Features.HasBootloader = true;
      }

      /// <summary>
      /// Builds X, Y and Z channels, each able to be disabled and to trigger, in that order; later
      /// code indexes them as 0, 1 and 2.
      /// </summary>
      protected override void DefineChannels()
      {
         string[] channelNames = { "X", "Y", "Z" };

         for (int i = 0; i < 3; ++i)
         {
            Channel currentChannel = new R3ShockChannel(channelNames[i]);

            currentChannel.CanBeDisabled = true;


            currentChannel.HasTrigger = true;

            MeasurementChannels.Add(currentChannel);
         }

         // One reading holds all three channels back to back, so its length is the sum of their
         // lengths.
         ReadingByteLength = MeasurementChannels.Sum(c => c.Length);
      }

      /// <summary>
      /// Walks the channels in order from startAddress. A shock channel gets one calibration block
      /// per range, in Id order; any other channel gets a single block. If each block were 8 bytes,
      /// three shock channels with three ranges would take 9 blocks, or 72 bytes.
      /// </summary>
      protected override void DefineCalibration(int startAddress)
      {
         int calByteLength = 0;
         const Endianness CalEndian = Endianness.LittleEndian;

         foreach (Channel channel in MeasurementChannels)
         {
            // Measurement Channels
            if (channel.SensorUnit.Type == VelleNix.Units.UnitType.Shock)
            {
               // Assumes every shock channel implements IMultipleRangeChannel; the as-cast yields
               // null otherwise.
               IMultipleRangeChannel c = channel as IMultipleRangeChannel;

               foreach (DeviceRangeSelection range in AvailableRanges.OrderBy(s => s.Id))
               {
                  RangeCalibrationInfo info = new RangeCalibrationInfo(startAddress, ConfigParameters, range.Id);

                  // Parameter index 0 is stored 4 bytes above index 1, so in memory the order is
                  // index 1 followed by index 0.
                  info.AddParameter(new IEEE((startAddress + 4), CalEndian, 0));
                  info.AddParameter(new IEEE(startAddress, CalEndian, 1));
                  c.CalibrationInfos.AddCalibrationInfo(info);

                  // Advances past this block so the next range or channel starts right after it;
                  // the running total becomes CalibrationByteLength.
                  startAddress += info.ByteLength;
                  calByteLength += info.ByteLength;
               }
            }
            else // All Other Channels
            {
               // Non-shock channels keep a single CalibrationInfo with the same two-parameter
               // layout.
               channel.Calibration = new CalibrationInfo(startAddress, ConfigParameters);

               channel.Calibration.AddParameter(new IEEE((startAddress + 4), CalEndian, 0));
               channel.Calibration.AddParameter(new IEEE(startAddress, CalEndian, 1));

               startAddress += channel.Calibration.ByteLength;
               calByteLength += channel.Calibration.ByteLength;
            }
         }

         CalibrationByteLength = calByteLength;
      }

      /// <summary>
      /// Order matters here: the trigger fields are set and encoded first, and SelectedRange is
      /// assigned last because its setter encodes the trigger bytes again.
      /// </summary>
      protected override void InitializeDefaultConfiguration(bool isUsaUnits)
      {
         StartDate = DateTime.Today.Add(new TimeSpan(13, 13, 37)); // default start time
         // The indexer needs the exact key 1/64.0, which IntializeSupportedReadingRates adds.
         ReadingRate = SupportedReadingRatesDefinitions[1 / 64.0];
         // Starts the address 1024 readings in. For example, a 6-byte reading gives 6144.
         Address = 1024 * ReadingByteLength;
         TriggerSettings trigger = TriggerSettings;
         trigger.Status.TriggerMode = TriggerMode.Window;
         trigger.Status.IsYAxisTriggerEnabled = trigger.Status.IsZAxisTriggerEnabled = trigger.Status.IsXAxisTriggerEnabled = true;
         trigger.Samples = 1024;

         trigger.XAxis.High = .5;
         trigger.YAxis.High = 1.1;
         trigger.ZAxis.High = 1.5;
         // Encodes the trigger changes above into the configuration bytes.
         ConfigParameters[ConfigTypes.TriggerSettings].UpdateBytes();
         // Picks the first entry (Id 0, ±15). The table is never empty, so FirstOrDefault does not
         // hand null to the setter, which would throw.
         SelectedRange = AvailableRanges.FirstOrDefault();
      }

      /// <summary>
      /// Gives channels 0 to 2 fixed offsets of -0.1, 0.3 and -0.2, each with a gain of 1. It then
      /// sets every per-range calibration of the shock channels to gain 1, with offsets rising by
      /// 0.1 in iteration order. If all three channels are shock channels, the nine ranges receive
      /// offsets of about 0.1 through 0.9.
      /// </summary>
      protected override void InitializeDefaultCalibration()
      {
         CalibrationInfo info = MeasurementChannels[0].Calibration;
         info[0] = -.1;
         info[1] = 1;

         info = MeasurementChannels[1].Calibration;
         info[0] = .3;
         info[1] = 1;

         info = MeasurementChannels[2].Calibration;
         info[0] = -.2;
         info[1] = 1;

         double offset = .1;

         // Shock XYZ
         foreach (var rangeCalibrationInfo in MeasurementChannels.Where(c => c.SensorUnit.Type == VelleNix.Units.UnitType.Shock).Select(d => d as IMultipleRangeChannel)
            .SelectMany(a => a.CalibrationInfos.Calibrations))
         {
            rangeCalibrationInfo[0] = offset;
            rangeCalibrationInfo[1] = 1;

            offset += 0.1;
         }
      }

      /// <summary>
      /// Places each setting at a fixed byte offset in the configuration block. RangeSelect is at
      /// byte 100, the trigger settings occupy bytes 101 to 118, and shock recording mode is at
      /// byte 119.
      /// </summary>
      protected override void LoadConfigParameters()
      {
         ConfigParameters[ConfigTypes.PowerStatus] = new ShockR3PowerStatusConfigParameter(8);
         ConfigParameters[ConfigTypes.ChannelEnable] = new ChannelEnableConfigParameter(12, 2);
         ConfigParameters[ConfigTypes.Address] = new AddressConfigParameter(22, 4, Endianness.LittleEndian);
         ConfigParameters[ConfigTypes.Wrap] = new WrapConfigParameter(26, 4, Endianness.LittleEndian);
         ConfigParameters[ConfigTypes.LaunchDateTimeZone] = new LaunchDateTimeZoneConfigParameter(30, 2, Endianness.LittleEndian, Features.HasInternalClock);
         // TicksPerDay / 86400 is ticks per second, taken after the constructor's 1024 scaling.
         ConfigParameters[ConfigTypes.Clock] = new SystemTimeConfigParameter("Clock", 32, 8, Features.TicksPerDay/86400);
         ConfigParameters[ConfigTypes.AwakeTime] = new AwakeTimeConfigParameter(41);
         ConfigParameters[ConfigTypes.UpTime] = new UpTimeConfigParameter(44);
         ConfigParameters[ConfigTypes.BootCounts] = new BootCountConfigParameter(48);
         ConfigParameters[ConfigTypes.LifeTimeReadings] = new TotalMeasurementsConfigParameter(50);
         ConfigParameters[ConfigTypes.StartDate] = new StartDateConfigParameter(54, 8, Features.TicksPerDay / 86400);
         ConfigParameters[ConfigTypes.StopDate] = new StopDateConfigParameter(62, 8, Features.TicksPerDay / 86400);
         ConfigParameters[ConfigTypes.StopAddress] = new StopAddressConfigParameter(70, Endianness.LittleEndian);
         ConfigParameters[ConfigTypes.ReadingRate] = new ExtendedReadingRateConfigParameter(74);
         ConfigParameters[ConfigTypes.SerialNumber] = new SerialNumberConfigParameter(78, 4, Endianness.LittleEndian);
         ConfigParameters[ConfigTypes.DeviceID] = new DeviceIDConfigParameter(82, 12);
         // Runs before the RangeSelect and TriggerSettings parameters, which are built from the
         // shock channels selected just below.
         InitializeChannels(142);
         ConfigParameters[ConfigTypes.TriggerCount] = new TriggerCountConfigParameter(98, 2, Endianness.LittleEndian);
         Channel[] shockChannels = MeasurementChannels.Where(c => c.SensorUnit.Type == VelleNix.Units.UnitType.Shock).ToArray();
         ConfigParameters[ConfigTypes.RangeSelect] = new RangeSelectConfigParameter(100, AvailableRanges,
            shockChannels.Select(b => b as IMultipleRangeChannel));
         ConfigParameters[ConfigTypes.TriggerSettings] = new ShockR3TriggerSettingsConfigParameter(101, 18, shockChannels);
         ConfigParameters[ConfigTypes.ShockRecordingMode] = new ShockRecordingModeConfigParameter(119);
         ConfigParameters[ConfigTypes.CalibrationID] = new CalibrationIDConfigParameter(138, 2, Endianness.LittleEndian);
         ConfigParameters[ConfigTypes.CalibrationDate] = new CalibrationDateConfigParameter(140, 2, Features.HasInternalClock);
         ConfigParameters[ConfigTypes.HardwareRevision] = new HardwareRevisionConfigParameter(246);

         // Two-byte error counters at consecutive even offsets, from 256 to 276.
         ConfigParameters[ConfigTypes.RealTimeClockErrorCount] = new UInt16ConfigParameter("RTCECnt", 256);
         ConfigParameters[ConfigTypes.TemperatureHumidityErrorCount] = new UInt16ConfigParameter("THECnt", 258);
         ConfigParameters[ConfigTypes.SensorInitializationErrorCount] = new UInt16ConfigParameter("SIECnt", 260);
         ConfigParameters[ConfigTypes.PressureErrorCount] = new UInt16ConfigParameter("PECnt", 262);
         ConfigParameters[ConfigTypes.GasGaugeErrorCount] = new UInt16ConfigParameter("GECnt", 264);
         ConfigParameters[ConfigTypes.GenericErrorCount] = new UInt16ConfigParameter("GenBECnt", 266);
         ConfigParameters[ConfigTypes.EepromErrorCount] = new UInt16ConfigParameter("EERCnt", 268);
         ConfigParameters[ConfigTypes.FlashErrorCount] = new UInt16ConfigParameter("EFLCnt", 270);
         ConfigParameters[ConfigTypes.LowGErrorCount] = new UInt16ConfigParameter("XLECnt", 272);
         ConfigParameters[ConfigTypes.HighGErrorCount] = new UInt16ConfigParameter("XHECnt", 274);
         ConfigParameters[ConfigTypes.ChargerErrorCount] = new UInt16ConfigParameter("CECnt", 276);
      }

      /// <summary>
      /// Clear runs first, so only these twenty entries remain, from 1/1024 up to 300. Each entry
      /// is keyed by the same value its ReadingRateInfo is built from, and
      /// InitializeDefaultConfiguration looks one up by that key.
      /// </summary>
      protected override void IntializeSupportedReadingRates()
      {
         SupportedReadingRatesDefinitions.Clear();

         SupportedReadingRatesDefinitions.Add(1 / 1024.0, new ReadingRateInfo(1 / 1024.0));
         SupportedReadingRatesDefinitions.Add(1 / 512.0, new ReadingRateInfo(1 / 512.0));
         SupportedReadingRatesDefinitions.Add(1 / 256.0, new ReadingRateInfo(1 / 256.0));
         SupportedReadingRatesDefinitions.Add(1 / 128.0, new ReadingRateInfo(1 / 128.0));
         SupportedReadingRatesDefinitions.Add(1 / 64.0, new ReadingRateInfo(1 / 64.0));
         SupportedReadingRatesDefinitions.Add(1 / 32.0, new ReadingRateInfo(1 / 32.0));
         SupportedReadingRatesDefinitions.Add(1 / 16.0, new ReadingRateInfo(1 / 16.0));
         SupportedReadingRatesDefinitions.Add(1 / 8.0, new ReadingRateInfo(1 / 8.0));
         SupportedReadingRatesDefinitions.Add(1 / 4.0, new ReadingRateInfo(1 / 4.0));
         SupportedReadingRatesDefinitions.Add(1 / 2.0, new ReadingRateInfo(1 / 2.0));
         SupportedReadingRatesDefinitions.Add(1, new ReadingRateInfo(1));
         SupportedReadingRatesDefinitions.Add(2, new ReadingRateInfo(2));
         SupportedReadingRatesDefinitions.Add(3, new ReadingRateInfo(3));
         SupportedReadingRatesDefinitions.Add(4, new ReadingRateInfo(4));
         SupportedReadingRatesDefinitions.Add(5, new ReadingRateInfo(5));
         SupportedReadingRatesDefinitions.Add(10, new ReadingRateInfo(10));
         SupportedReadingRatesDefinitions.Add(15, new ReadingRateInfo(15));
         SupportedReadingRatesDefinitions.Add(30, new ReadingRateInfo(30));
         SupportedReadingRatesDefinitions.Add(60, new ReadingRateInfo(60));
         SupportedReadingRatesDefinitions.Add(300, new ReadingRateInfo(300));
      }

      /// <summary>
      /// The flag is not consulted; this override only wakes the logger.
      /// </summary>
      protected override void ToggleConfiguration(bool configuration)
      {
         bool wakeTypeSuccess = Wake();
      }

      /// <summary>
      /// Readings carry no status bytes, so every reading reports OK and the arguments are ignored.
      /// </summary>
      protected override ReadingStatus DecodeStatusBytes(byte[] status, int pos, int length)
      {
         return ReadingStatus.OK;  // no status bytes
      }
      #endregion Base Overrides
   }
}
