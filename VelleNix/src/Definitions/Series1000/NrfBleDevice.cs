/*
 * Connects a family of nRF Bluetooth loggers to the shared 1000-series device model. A Bluetooth
 * stream provider supplies the stream, and the device listens to that stream's RSSI, battery and
 * real-time reading events while a Bluetooth id is set. Realtime start runs on the thread pool. It
 * first sets the device's reading-reporting flag and then starts logging from a cloned
 * configuration. Downloads read memory one packet at a time with retries. A nested pinger checks
 * pairing and contact once per call and refreshes the configuration periodically while logging
 * runs, signalling a disconnect when either check fails.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using InTheHand.Bluetooth;
using VelleNix.Channels;
using VelleNix.Commands;
using VelleNix.Communications.Bluetooth;
using VelleNix.Configuration;
using VelleNix.Helpers;
using VelleNix.Properties;
using MTCommon.Extensions;
using static VelleNix.Device;
using static VelleNix.Device_2000Series;
using static VelleNix.Definitions.Series1000.NrfBleDevice;
using static VelleNix.Definitions.Series1000.NrfBleDevice.ReadingRateInfo;
using static VelleNix.Definitions.Series1000.RTCValues;
using TimeoutException = System.TimeoutException;

namespace VelleNix.Definitions.Series1000
{
  /// <summary>
  /// <inheritdoc cref="BoardRDevice.BoardRDevice"/>
  /// </summary>
  
  [XmlDeviceAttribute("NrfBleDevice")]
  internal abstract class NrfBleDevice : Device1000SeriesR2, IBluetoothDevice, IRSSIDevice, IReadingReportingDevice
  {
    private string _BluetoothId;
    private DateTime _LastTimestampProcessed;

    /// <summary>
    /// <see cref="CommandSet"/> cast to <see cref="CommandBluetooth"/>
    /// </summary>
    protected CommandBluetooth BleCommandSet => CommandSet as CommandBluetooth;

    /// <summary>
    /// <inheritdoc cref="DeviceIO.Bootloader"/>
    /// </summary>
    [Browsable(false)]
    internal override BootloaderBase Bootloader
    {
      get
      {
        // With a Bluetooth provider the bootloader gets the stream through an `as` cast, so a
        // stream of any other type reaches it as null.
        if (StreamProvider is BluetoothDeviceProvider)
        {
          return new BootloaderNrfBle(Stream as NrfBluetoothStream);
        }

        // A device with no provider still gets the nRF bootloader, just without a stream; only
        // other providers fall back to the base bootloader.
        if (StreamProvider == null)
        {
          return new BootloaderNrfBle(null);
        }

        return base.Bootloader;
      }
    }

    /// <summary>
    /// <inheritdoc cref="Device.Status"/>
    /// <para/> Sub-classes should always prefer base property <see cref="Device.Status"/> except in cases like <see cref="NrfBleDevice"/> where realtime status should be used.
    /// </summary>
    public override string Status
    {
      get
      {
        // Realtime text replaces the normal status whenever the device is logging with reading
        // reporting on (see TranslateStatusFlags).
        if (IsRealtimeReading)
        {
          return Resources.RealTime;
        }

        return base.Status;
      }
    }

    /// <summary>
    /// The Bluetooth provider resolves the stream for this particular device instance, so any of
    /// this class's stream lookups can return a different object once the provider's state changes.
    /// </summary>
    internal override CommStream Stream => StreamProvider is BluetoothDeviceProvider prv ? prv.GetStream(this) : base.Stream;

    /// <summary>
    /// Gets the current RSSI value of the device.
    /// </summary>
    [Category(Resources.DeviceInfoHeader)]
    [DisplayName(Resources.RSSIDisplayName)]
    [Description(Resources.RSSIDescription)]
    public byte RSSI => (ConfigParameters[ConfigTypes.Rssi] as RssiConfigParameter).Value;

    /// <inheritdoc/>
    string IBluetoothDevice.BluetoothId
    {
      get => _BluetoothId;
      set
      {
        if (_BluetoothId == value)
        {
          return;
        }

        // Handlers are removed before the new id is stored and added after it. Each stream lookup
        // therefore runs with the id in effect at that moment, and a blank id leaves no handlers
        // attached.
        if (!String.IsNullOrWhiteSpace(_BluetoothId) && Stream is NrfBluetoothStream oldStream)
        {
          oldStream.RssiChanged -= Stream_RssiChanged;
          oldStream.BatteryLevelChanged -= Stream_BatteryLevelChanged;
          oldStream.ReadingsReceived -= Stream_ReadingsReceived;
        }

        _BluetoothId = value;

        if (!String.IsNullOrWhiteSpace(value) && Stream is NrfBluetoothStream newStream)
        {
          newStream.RssiChanged += Stream_RssiChanged;
          newStream.BatteryLevelChanged += Stream_BatteryLevelChanged;
          newStream.ReadingsReceived += Stream_ReadingsReceived;
        }
      }
    }

    /// <inheritdoc/>
    protected override void TranslateStatusFlags()
    {
      base.TranslateStatusFlags();

      // Only the first four configuration bytes carry these flags; bit 31 of them marks reading
      // reporting.
      var flags = new byte[4];
      Array.Copy(Configuration, 0, flags, 0, 4);
      StatusFlags.IsReadingReportingEnabled = flags.BitTest(31);
      // Realtime means both conditions hold: a running log with reporting off is ordinary logging.
      IsRealtimeReading = StatusFlags.Running && StatusFlags.IsReadingReportingEnabled;
    }

    /// <inheritdoc/>
    protected override DevicePingReturn CheckForDuplicate()
    {
      //Always OK. Sub-classes can override this to return a different value.
      return DevicePingReturn.DeviceConnectedOK;
    }

    /// <inheritdoc/>
    internal override void UpdateConfiguration()
    {
      base.UpdateConfiguration();
      // RSSI is read from the configuration parameters, so bindings are told to refresh after
      // every configuration read.
      OnPropertyChanged(nameof(RSSI));
      (DevPinger as BluetoothPinger)?.ResetConfigurationUpdateTimer();
    }

    /// <inheritdoc/>
    protected override void ToggleConfiguration(bool wasRunning)
    {
    }

    /// <inheritdoc/>
    protected override void AddPinger()
    {
      // The second argument is the pinger's non-blocking flag.
      DevPinger = new BluetoothPinger(this, true);
    }

    /// <inheritdoc/>
    protected override void DoStartAsync(Device device, bool reinit)
    {
      // An ordinary start passes false, so DoStartAsync turns reading reporting off before
      // starting.
      DoStartAsync(device, reinit, false);
    }

    /// <inheritdoc/>
    public override void StartRealtime(int _ReadingRate, DateTime _FirstStartSampleDate)
    {
      StartRealtime(_ReadingRate, _FirstStartSampleDate, DateTime.MinValue);
    }

    /// <inheritdoc/>
    public void StartRealtime(int _ReadingRate, DateTime _FirstStartSampleDate, DateTime _StopDate)
    {
      // The async context must exist before the background task runs, because DoStartAsync returns
      // at once when there is none.
      InitializeAsync();
      var deviceClone = Clone();
      // The rate must be one of SupportedReadingRates; otherwise First throws before any
      // background work begins.
      deviceClone.ReadingRate = SupportedReadingRates.First(ri => ri.Seconds == _ReadingRate);
      deviceClone.IsWrapEnabled = true; // To ensure the FirstReadingDate is set to the logging start date
      // DateTime.MinValue means no stop date, leaving the clone's existing stop date as it is.
      if (_StopDate != DateTime.MinValue) deviceClone.StopDate = _StopDate;

      var reinit = _FirstStartSampleDate.ToUniversalTime() >= DateTime.UtcNow; //to avoid update config and pinger returning true log not running, we need to evaluate a logging time that is not a past date from the current utc time
      if (reinit)
      {
        // If the requested start is already in the past, the clone keeps its current start date
        // and Start is called with reinit false.
        deviceClone.StartDate = _FirstStartSampleDate;
      }

      Task.Run(() =>
      {
        DoStartAsync(deviceClone, reinit, true);
      });
    }
    protected void DoStartAsync(Device device, bool reinit, bool isRealtime)
    {
      Exception error = null;
      var asyncState = AsyncOpContext;
      if (asyncState == null) return;
      // The worker thread takes the caller's UI culture so that localized status text and
      // exceptions match the caller's language.
      Thread.CurrentThread.CurrentUICulture = asyncState.UICulture;

      try
      {
        // Reporting is set to match the requested mode before Start. A failure here skips the
        // start, and its exception is reported through the completion event.
        ToggleReportingEnabled(isRealtime);
        Start(reinit, device);
      }
      catch (Exception e)
      {
        error = e;
      }

      var args = new AsyncCompletedEventArgs(error, asyncState.CancellationPending, null);
      // Completion is posted through the async operation, so OnStartCompleted runs in the caller's
      // context with any captured error. After that the async context is disposed.
      CurrentAsyncOperation.PostOperationCompleted(@as => OnStartCompleted((AsyncCompletedEventArgs)@as), args);
      DisposeAsync();
    }

    /// <inheritdoc/>
    public override void StopRealtime()
    {
      StopAsync();
    }

    protected override Dataset DownloadInternal(bool bOnlyNewReadings)
    {
      // Streams other than the nRF Bluetooth stream use the base download.
      if (!(Stream is NrfBluetoothStream))
      {
        return base.DownloadInternal(bOnlyNewReadings);
      }

      Dataset system = null;
      try
      {
        UpdateConfiguration();
        IsBusy = true;

        StartOperation();
        // There is nothing to read when the log is empty, or when the write address is zero and
        // memory has never wrapped.
        if (Readings == 0 || (Address == 0 && (!Features.HasWraparound || Wraps == 0)))
        {
          return null;
        }

        if (StatusFlags.Running)
        {
          if (Features.RequiresStopOnDownload || IsWrapEnabled)
          {
            throw new InvalidOperationException(ExceptionsRes.DeviceMustBeStoppedBeforeDownload);
          }
        }

        int addressMax = Address;
        if (bOnlyNewReadings)
        {
          addressMax = Address;
        }
        else
        {
          // When memory has wrapped with wraparound enabled, a full download reads the whole
          // memory, not just up to the write address.
          if (Features.HasWraparound && StatusFlags.WraparoundEnabled && Wraps > 0)
          {
            addressMax = (int)ModelInformation.Memory;
          }
        }

        // The clone freezes the configuration that matches the downloaded bytes, so later
        // configuration changes don't affect how they are translated.
        var devClone = Clone();
        int downloaded = 0, addressMaxIn = addressMax;
        int packetIndex = 1;
        var dataBytes = new List<byte>();
        OperationProgress.Total = addressMaxIn + 1;
        // Packets are requested at the running byte count, so each reply's length moves the next
        // address. For example, two 128-byte packets put the third request at address 256.
        while (downloaded < addressMax)
        {
          // Cancelling drops everything read so far and returns null; the finally block still
          // resets busy and progress state.
          if (AsyncOpContext != null && AsyncOpContext.CancellationPending)
          {
            system = null;
            return system;
          }

          OnStatusChanged(string.Format(Resources.DownloadingNumFormat, GetProgressPercentage(downloaded + 1, addressMaxIn)));

          var packetBytes = ReadPacket(downloaded, packetIndex++);
          dataBytes.AddRange(packetBytes);
          downloaded += packetBytes.Length;

          OperationProgress.Progress = downloaded + 1;
          OnProgressChanged();
        }

        OnStatusChanged(Resources.ProcessingReadings);
        var data = TranslateDataToReading(dataBytes.ToArray(), bOnlyNewReadings, devClone);
        StopOperation(true);
        system = data;
      }
      finally
      {
        StopOperation(false);
        OnStatusChanged(string.Empty);
        OperationProgress.Reset();
        OnProgressChanged();
        IsBusy = false;
      }

      return system;
    }

    private byte[] ReadPacket(int desiredAddress, int packetIndex)
    {
      const int retries = 5;
      var stream = Stream as NrfBluetoothStream;
      int actualAddress = desiredAddress;
      for (var i = 0; i < retries; i++)
      {
        if (!COMConnected) throw new InvalidOperationException(ExceptionsRes.DeviceDisconnected);

        // The first packet, and any retry after a reply for the wrong address, asks for an
        // explicit address. Otherwise the shorter next-readings command is used, which relies on
        // the device continuing from where it stopped.
        var readPacket = (desiredAddress == 0 || actualAddress != desiredAddress) ? ((Command2000Series)CommandSet).ReadPacket(desiredAddress, 0) : new Command.CommandStruct(COMCommand.ReadReadings, 0, 0, 2000, 3, true, true);
        var packet = stream.GetNextDataPacketReceived(readPacket);
        if (packet != null)
        {
          var packet2000 = new Packet2000Series(packet, readPacket.PerformValidation, stream.SerialBytes);
          if (packet2000.PacketValid)
          {
            actualAddress = packet2000.Address;
            // A valid packet for another address is thrown away. Its address is kept so that the
            // next attempt switches to an explicit address request.
            if (actualAddress == desiredAddress)
            {
              return packet2000.DataBytes;
            }
          }
        }
      }

      // After five failed attempts the error gives the one-based packet index, not the memory
      // address.
      throw new TimeoutException(string.Format(ExceptionsRes.UnableToReadPacketFormat, packetIndex));
    }

    /// <summary>
    /// Toggles reading reporting on the device until it matches <paramref name="reportingEnabled"/>, trying at most three times.
    /// </summary>
    protected void ToggleReportingEnabled(bool reportingEnabled)
    {
      if (StatusFlags.IsReadingReportingEnabled != reportingEnabled)
      {
        // Each attempt sends one toggle command and re-reads the configuration. A disconnected
        // attempt sends nothing but still counts. Success on the third attempt breaks with the
        // counter at two, so the exception is thrown only after three failures.
        var attempts = 0;
        while (attempts < 3)
        {
          if (COMConnected)
          {
            Stream?.SendCommandCollectResponse(CommandSet.CommandNoResponse(COMCommand.ToggleConfig));
            UpdateConfiguration();

            if (StatusFlags.IsReadingReportingEnabled == reportingEnabled)
            {
              break;
            }
          }

          attempts++;
        }

        if (attempts == 3)
        {
          throw new TimeoutException(ExceptionsRes.UnableToToggleConfiguration);
        }
      }
    }

    private void Stream_RssiChanged(BluetoothDataEventArgs e)
    {
      // Any RSSI notification counts as contact, so the pinger's contact timer restarts before
      // property listeners are notified.
      ConfigParameters[ConfigTypes.Rssi].Update(e.Data);
      DebugOut.Write(Debug.Bluetooth, $"[{_BluetoothId}] UPDATE RSSI: {SerialNumber} [{ID}] {(ConfigParameters[ConfigTypes.Rssi] as RssiConfigParameter).Raw}");
      DevPinger?.ResetContactTimer();
      OnPropertyChanged(nameof(RSSI));
    }

    private void Stream_BatteryLevelChanged(BluetoothDataEventArgs e)
    {
      var bytes = PowerStatus.ConfigBytes;
      // Battery data is copied in from offset 1, leaving byte 0 of the power status bytes as it
      // was; the data must fit in the remaining bytes.
      Array.Copy(e.Data, 0, bytes, 1, e.Data.Length);
      PowerStatus.Update(bytes);
      DebugOut.Write(Debug.Bluetooth, $"[{_BluetoothId}] UPDATE Power: {SerialNumber} [{ID}] {PowerStatus.BatteryLife} {(PowerStatus as BoardRPowerStatusConfigParameter).BatteryVoltage}");
      DevPinger?.ResetContactTimer();
    }

    private void Stream_ReadingsReceived(BluetoothRealTimeReadingEventArgs e)
    {
      var bytes = e.Data;
      // Payloads too short for a timestamp plus one reading are ignored without acknowledgement or
      // contact reset.
      if (bytes.Length < ReadingByteLength + Features.TimestampByteLength)
      {
        return;
      }

      //Grab the timestamp
      var tsBytes = new byte[sizeof(ulong)];
      // The timestamp is taken from the first eight bytes. Readings are then spaced one
      // ReadingRate apart, starting after TimestampByteLength bytes.
      Array.Copy(bytes, tsBytes, tsBytes.Length);
      var timestamp = BitConverter.ToUInt64(tsBytes, 0).ToMTTime();

      //Get all readings up to the latest from the bytes
      var valueList = new List<ReadingValue>();
      var lastTimestamp = _LastTimestampProcessed;
      // Example: with an 8-byte timestamp, 2-byte readings and a 60 s rate, a 14-byte payload
      // holds readings at t, t+60 and t+120. If t+60 was already processed, only t+120 is kept.
      for (var i = Features.TimestampByteLength; i < bytes.Length; i += ReadingByteLength)
      {
        //Check for a duplicated timestamp
        if (timestamp > lastTimestamp)
        {
          var readingBytes = new byte[ReadingByteLength];
          lastTimestamp = timestamp;
          Array.Copy(bytes, i, readingBytes, 0, ReadingByteLength);

          //create the reading object to add to the lists
          var reading = new ReadingValue
          {
            Data = readingBytes
          };

          TranslateReadingFromBytes(reading, readingBytes, false);
          reading.TimeStamp = timestamp.ToLocalTime();

          valueList.Add(reading);
        }

        // The timestamp advances on every slot, including skipped duplicates, so later readings
        // keep their correct times.
        timestamp = timestamp.AddSeconds(ReadingRate.Seconds);
      }

      var success = true;
      //Ensure we only push readings to app level when there are readings to be pushed
      if (valueList.ListAny())
      {
        LastRealTimeValue = valueList.Last();

        var args = new RealTimeReadingsRetrievedEventArgs(valueList);
        // The last processed timestamp moves forward only when the app accepts the readings.
        // Rejected readings are therefore not marked as processed and can still pass the duplicate
        // check if the device sends them again.
        success = OnRealtimeReadingRetrieved(args);
        if (success)
        {
          _LastTimestampProcessed = lastTimestamp;
        }
      }

      // When there is nothing new, success stays true, so a batch made only of duplicates is still
      // acknowledged with its timestamp bytes.
      e.AcknowledgeReadingsReceived = success;
      if (success)
      {
        e.ResponseData = tsBytes;
      }

      DevPinger?.ResetContactTimer();
    }
    protected override void SignalDisconnect()
    {
      if (Stream is NrfBluetoothStream stream)
      {
        // Handlers are detached before the base disconnect runs, so no stream events reach the
        // device after it has signalled disconnection.
        stream.RssiChanged -= Stream_RssiChanged;
        stream.BatteryLevelChanged -= Stream_BatteryLevelChanged;
        stream.ReadingsReceived -= Stream_ReadingsReceived;
      }

      base.SignalDisconnect();
    }

    void IBluetoothDevice.ResetContactTimer()
    {
      DevPinger?.ResetContactTimer();
      // Contact resets can change the displayed connection status, so listeners are told to
      // re-read it.
      OnPropertyChanged(nameof(ConnectionStatus));
    }
    void IBluetoothDevice.SignalDisconnect() => SignalDisconnect();

    /// <inheritdoc/>
    public override bool Equals(Device other)
    {
      var bleOther = other as IBluetoothDevice;
      // The other device must also be a Bluetooth device. Ids are compared only when both are
      // non-blank, so a device without an id matches on base equality alone.
      var equal = base.Equals(other) && bleOther != null;

      if (equal && !String.IsNullOrWhiteSpace(_BluetoothId) && !String.IsNullOrWhiteSpace(bleOther.BluetoothId))
      {
        equal &= _BluetoothId == bleOther.BluetoothId;
      }

      return equal;
    }

    /// <summary>
    /// Pinger for <see cref="NrfBleDevice"/>
    /// </summary>
    protected class BluetoothPinger : DevicePinger
    {
      /// <summary>
      /// Counts pinger calls while the device is running; a configuration refresh is due once it
      /// passes the threshold in CheckForContinuedConnection.
      /// </summary>
      private int ConfigCycleWaitCount = 0;
      private IBluetoothDevice ParentBluetoothDevice;
      internal BluetoothPinger(NrfBleDevice bleDevice, bool _NonBlocking) : base(bleDevice, _NonBlocking)
      {
        this.ParentBluetoothDevice = bleDevice;
      }

      protected override void CheckForContinuedConnection()
      {
        // Each call adds one to the contact counter. Event handlers and configuration updates
        // reset it through ResetContactTimer.
        SecondsSinceLastContact += 1;
        var device = Parent;
        if (device == null)
        {
          Dispose();
          return;
        }

        if (ParentBluetoothDevice.BluetoothId == null)
        {
          return;
        }
        var bleDevice = ParentBluetoothDevice;
        // The platform device lookup runs synchronously on the pinger's thread.
        var bluetoothDevice = BluetoothDevice.FromIdAsync(bleDevice.BluetoothId).GetAwaiter().GetResult();
        // Connection is treated as lost when the device can't be found, is no longer paired, or
        // has had no contact for more than 60 calls.
        if (bluetoothDevice == null
          || (SecondsSinceLastContact > 60)
          || (!bluetoothDevice.IsPaired))
        {
          DebugOut.Write(Debug.Bluetooth, bleDevice.BluetoothId + " LOST CONNECTION");
          bleDevice.SignalDisconnect();
          return;
        }

        if (device.IsRunning)
        {
          // The refresh period is the reading rate with a floor of 60. For example, a 300 s rate
          // refreshes after 301 calls and a 10 s rate after 61.
          var cycle = (int)Math.Max(Parent.ReadingRate.Seconds, 60);

          if (++ConfigCycleWaitCount > cycle)
          {
            try
            {
              device.UpdateConfiguration();
              ConfigCycleWaitCount = 0;
            }
            catch (TimeoutException)
            {
              // A configuration read that times out is treated as a lost connection. The counter
              // is not reset, so the next call tries again if still connected.
              bleDevice.SignalDisconnect();
            }
          }
        }
        else
        {
          ConfigCycleWaitCount = 0;
        }
      }

      /// <summary>
      /// Called from UpdateConfiguration, so any configuration read, not only the pinger's own,
      /// pushes the next periodic refresh back.
      /// </summary>
      internal void ResetConfigurationUpdateTimer() => ConfigCycleWaitCount = 0;

      public override void Dispose()
      {
        base.Dispose();
        // The Bluetooth parent is cleared after base disposal so the pinger no longer holds a
        // reference to the device.
        ParentBluetoothDevice = null;
      }
    }
  }
}
