using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using InTheHand.Bluetooth;
using VelleNix.Commands;

namespace VelleNix.Communications.Bluetooth
{
    /// <summary>
    /// Listens for BLE advertisements, queues them from the event thread and handles them on a
    /// one-second timer. It keeps at most one NrfBluetoothStream and one Device per device id.
    /// </summary>
    internal class BluetoothDeviceProvider : DeviceProviderBase
    {
        /// <summary>
        /// Static, so every provider shares one scan. Dispose sets it back to null.
        /// </summary>
        private static BluetoothLEScan _scan;
        private ConcurrentQueue<AdvertisementQueueItem> _foundAdvertisements = new ConcurrentQueue<AdvertisementQueueItem>();
        /// <summary>
        /// A key here means a stream exists or is being set up. Advertisements for that id are
        /// dropped as soon as they arrive.
        /// </summary>
        private readonly ConcurrentDictionary<string, NrfBluetoothStream> _dictionaryOfStreams = new ConcurrentDictionary<string, NrfBluetoothStream>();

        /// <summary>
        /// Specifies the position and lenght of fileds in the Tail end of the advertisement packet returned by ISM Supporting devices
        /// </summary>
        private static readonly ByteRange SerialNumberRange = new ByteRange(0, 16);
        /// <summary>
        /// Power bytes 16..19, push button bytes 20..21, configured flag at byte 22. Data shorter
        /// than 22 bytes is rejected, so bytes 0..21 are always present but byte 22 may not be.
        /// </summary>
        private static readonly ByteRange PowerLevelRange = new ByteRange(16, 4);
        private static readonly ByteRange PushButtonRange = new ByteRange(20, 2);
        private static readonly ByteRange ConfiguredRange = new ByteRange(22, 1);

        private readonly Timer _monitor;

        internal BluetoothDeviceProvider(CommStream stream) : base(stream)
        {
            global::InTheHand.Bluetooth.Bluetooth.AdvertisementReceived += Bluetooth_AdvertisementReceived;
            // Created without a due time. It runs once per arming, and the callback re-arms it, so
            // passes never overlap.
            _monitor = new Timer(ProcessAdvertisementQueue);


            // Set after subscribing to the event so no early advertisement is missed.
            Enabled = true; //Start scanning immediately
        }

        internal override bool Enabled
        {
            get => base.Enabled;
            set
            {
                if (base.Enabled == value)
                    return; //No change


                // Stored before starting or stopping the scan so the queue pass sees the new
                // value.
                base.Enabled = value;


                if (value)
                {
                    StartScan();
                }
                else
                {
                    StopScan();
                }
            }
        }

        /// <summary>
        /// Returns null when the id is blank or no stream is held for it.
        /// </summary>
        internal NrfBluetoothStream GetStream(IBluetoothDevice device)
        {
            NrfBluetoothStream nrfBluetoothStream = null;
            if (!string.IsNullOrWhiteSpace(device.BluetoothId))
            {
                _dictionaryOfStreams.TryGetValue(device.BluetoothId, out nrfBluetoothStream);
            }
            return nrfBluetoothStream;
        }

        /// <summary>
        /// Adds the device and raises the event inside one lock, so other holders of the lock see
        /// both steps or neither.
        /// </summary>
        private void OnLoggerAttached(string deviceId, Device device)
        {
            lock (_attachedDevices)
            {
                _attachedDevices.Add(deviceId, device);
                OnLoggerAttached(device);
            }
        }

        protected override void OnLoggerRemoved(Device device)
        {

            // Reverse lookup by value. When nothing matches, the default pair has a null key and
            // the stream step is skipped.
            KeyValuePair<string, Device> keyvalue = _attachedDevices.FirstOrDefault(x => x.Value == device);
            string deviceId = keyvalue.Key;

            if (!string.IsNullOrWhiteSpace(deviceId))
            {
                // The stream is removed and closed before base removal, so a later advertisement
                // can build a fresh one.
                if (_dictionaryOfStreams.TryRemove(deviceId, out NrfBluetoothStream stream))
                {
                    stream.Close();
                }

                // This provider keeps its loggers under their Bluetooth id, so a returning logger
                // is made anew.
                lock (_attachedDevices)
                {
                    _attachedDevices.Remove(deviceId);
                }
            }

            base.OnLoggerRemoved(device);
        }

        private void StartScan()
        {

            DebugOut.Write(nameof(BluetoothDeviceProvider), "Starting BLE Scan");

            //Empty the contents of the Queue - Just in Case
            while (_foundAdvertisements.TryDequeue(out AdvertisementQueueItem _ignore))
            {

            }

            //Enable the monitor thread
            _monitor.Change(1000, -1);

            //Start Scanning
            if (_scan == null)
            {
                // _scan is assigned only when the request completes. Later starts reuse it instead
                // of requesting again.
                global::InTheHand.Bluetooth.Bluetooth.RequestLEScanAsync(new BluetoothLEScanOptions { ScanMode = BluetoothLEScanMode.Balanced }).ContinueWith(task => _scan = task.Result).ConfigureAwait(false);
            }
            else
            {
                _scan.Start();
            }

        }

        private void StopScan()
        {
            DebugOut.Write(nameof(BluetoothDeviceProvider), "Stop BLE Scan");
            // Null when no scan has been created yet.
            _scan?.Stop();
        }

        private void Bluetooth_AdvertisementReceived(object sender, BluetoothAdvertisingEvent args)
        {
            BluetoothDevice device = args.Device;
            string devID = device?.Id;
            if (devID == null)
            {
                return;
            }

            // Known ids are dropped here, before any Gatt call.
            if (_dictionaryOfStreams.ContainsKey(devID))
            {
                //Already Connected. Potentially attached as well
                string end = !_attachedDevices.ContainsKey(devID) ? " (Not attached yet)" : string.Empty;
                DebugOut.Write(nameof(BluetoothDeviceProvider), $"Advertisement from logger: [{devID}] - ignored" + end);
                return;
            }

            device.Gatt.Disconnect(); // Ensure not connected as we have decided not to care about this device.

            var name = device?.Name;   // right now we can't filter on the name as this is variable depending on whether the device is joined or not.

            byte[] mydata = null;
            foreach (KeyValuePair<ushort, byte[]> mfgdata in args.ManufacturerData)
            {
                if (mfgdata.Key == 3310) //3310 is VelleNix's reserved number
                {
                    mydata = mfgdata.Value;
                    break; // we found data
                }
            }

            // Needs both a name and id-3310 data. Unpaired devices are dropped here and checked
            // again in the queue pass.
            if (!string.IsNullOrWhiteSpace(name) && mydata != null)
            {
                DebugOut.Write(nameof(BluetoothDeviceProvider), $"Advertisement from: [{devID}] device name [{name}] paired or bonded = [{device.IsPaired}] rssi = [{args.Rssi}]");

                //Since RequestDevice option IgnoreCachedDevices doesn't appear to work, Test for .IsPaired as we don't want the device until the user has intentionally paired it up.
                if (!device.IsPaired)
                {
                    return;
                }
                // Only queued here. Connection and parsing happen on the timer thread.
                _foundAdvertisements.Enqueue(new AdvertisementQueueItem(devID, name, mydata, args.Rssi));
            }
        }

        private void ProcessAdvertisementQueue(object state)
        {
            //Ok. Now it's time to check to see if there is any queue items.
            while (_foundAdvertisements.TryDequeue(out AdvertisementQueueItem item))
            {
                if (!Enabled)
                {
                    continue; // While disabled, queued advertisements are dropped.
                }

                string deviceId = item.DeviceId;
                byte[] advertisementData = item.AdvertisementData;

                //Attempt to parse DeviceID as a hexadecimal value. This is how the serial number is "derived"
                if (!long.TryParse(deviceId,
                        NumberStyles.HexNumber,
                        CultureInfo.InvariantCulture.NumberFormat,
                        out _))
                {
                    DebugOut.Write(nameof(BluetoothDeviceProvider), $"Returned DeviceID '{deviceId}' is not a hexadecimal value. Advertisement ignored.");
                    continue;
                }

                //Now We simulate receiving device created event
                if (string.IsNullOrWhiteSpace(item.DeviceName))
                {
                    continue;
                }

                if (item.AdvertisementData == null)
                {
                    continue;
                }

                // 22 bytes cover the serial, power and push button ranges (bytes 0..21).
                if (item.AdvertisementData.Length < 22)
                {
                    continue;
                }


                // Blocks the timer thread until the lookup completes.
                BluetoothDevice device = BluetoothDevice.FromIdAsync(deviceId).Result;
                if (device == null)
                {
                    continue;
                }
                if (device.Gatt.IsConnected)
                {
                    DebugOut.Write(nameof(BluetoothDeviceProvider), deviceId + " is already connected. Advertisement ignored.");
                    continue;
                }
                device.Gatt.Disconnect();


                // Byte 22 is optional and only logged.
                if (item.AdvertisementData.Length > ConfiguredRange.Start)
                {
                    var conf = Convert.ToBoolean(item.AdvertisementData[ConfiguredRange.Start]) ? "Configured (activity started, and <=24hrs old)" : "Not Configured";
                    DebugOut.Write(nameof(BluetoothDeviceProvider), $"Advertisement from: [{deviceId}], this logger is: [{conf}]");
                }

                if (!device.IsPaired)
                {
                    DebugOut.Write(nameof(BluetoothDeviceProvider), $"'{deviceId}' has been found but is not paired. Advertisement ignored.");
                    continue;
                }

                //Ok..
                // First, we need to check to see if a device already exists and is currently attached for the given SerialNo
                if (!_attachedDevices.ContainsKey(deviceId))
                {
                    //Not yet attached, may not exist yet. Create the stream, update it's info, then create the device
                    advertisementData = item.AdvertisementData;
                    byte[] serialNoArray = new byte[SerialNumberRange.Length];
                    // Takes bytes 16..19. The same array becomes the stream's SerialBytes and the
                    // SerialNumber config value.
                    byte[] serialNumberBytes = new byte[PowerLevelRange.Length];
                    Array.Copy(advertisementData, SerialNumberRange.Start, serialNoArray, 0, serialNoArray.Length);
                    Array.Copy(advertisementData, PowerLevelRange.Start, serialNumberBytes, 0, serialNumberBytes.Length);

                    // The model comes from the first 16 bytes. Models outside Device.DeviceModel
                    // are skipped.
                    ModelInformation configurationInformation = ModelInformation.ParseModelInformation(serialNoArray);

                    if (!Enum.IsDefined(typeof(Device.DeviceModel), configurationInformation.Model))
                    {
                        continue;
                    }

                    if (_dictionaryOfStreams.ContainsKey(deviceId))
                    {
                        DebugOut.Write(nameof(BluetoothDeviceProvider), deviceId + " is already a stream");
                        continue;
                    }

                    //Create the Stream
                    NrfBluetoothStream stream = new NrfBluetoothStream(device, deviceId)
                    {
                        SerialBytes = serialNumberBytes
                    };
                    // TryAdd settles any race after the ContainsKey check. The losing stream is
                    // disposed.
                    if (!_dictionaryOfStreams.TryAdd(deviceId, stream))
                    {
                        DebugOut.Write(nameof(BluetoothDeviceProvider), deviceId + " is already a stream");
                        stream.Dispose();
                        continue;
                    }

                    // Create device/Add eventhandler and OnLoggeattached on a new thread
                    _ = Task.Run(() =>
                        {
                            try
                            {
                                var command = new CommandBluetooth();
                                Device newDevice = Device.GetNewLogger(configurationInformation, this, command);
                                // Fills the configuration with zeros of ConfigurationLength first,
                                // so every parameter exists before single fields are set.
                                newDevice.UpdateConfigurationParameters(new byte[command.ConfigurationLength]);
                                byte[] temper = new byte[newDevice.ConfigParameters[Configuration.ConfigTypes.PowerStatus].Length];
                                // Power bytes land at index 1 onward, e.g. 4 bytes fill
                                // temper[1..4]. PowerStatus must therefore be at least 5 bytes.
                                Array.Copy(advertisementData, PowerLevelRange.Start, temper, 1, PowerLevelRange.Length);
                                newDevice.ConfigParameters[Configuration.ConfigTypes.SerialNumber].ConfigBytes = serialNumberBytes;
                                newDevice.ConfigParameters[Configuration.ConfigTypes.PowerStatus].ConfigBytes = temper;
                                // The unchecked cast keeps the low 8 bits: an rssi of -60 is
                                // stored as 196.
                                newDevice.ConfigParameters[Configuration.ConfigTypes.Rssi].ConfigBytes = new byte[] { (byte)item.Rssi };
                                var adName = item.DeviceName.Split(new[] { '_' }, StringSplitOptions.RemoveEmptyEntries);
                                // "ABC_12345" gives ID "12345". A name made only of underscores
                                // keeps the whole name.
                                newDevice.ID = adName.Length == 0 ? item.DeviceName : adName.Last();
                                newDevice.UpdateConfigurationParameters();
                                ( newDevice as IBluetoothDevice ).BluetoothId = deviceId;
                                newDevice.UpdateConfiguration();
                                DebugOut.Write(nameof(BluetoothDeviceProvider), $"{deviceId}\t{newDevice.SerialNumber}\t{newDevice.Name}");

                                // Raised only after the configuration and BluetoothId are set.
                                OnLoggerAttached(deviceId, newDevice);
                            }
                            catch (Exception ex)
                            {
                                _dictionaryOfStreams.TryRemove(deviceId, out _); // we don't know how long this will stay in the stream and blcok the next attempt, so we remove it.
                                OnExceptionThrown(ex);
                            }
                        });
                }
                else
                {
                    //In this case we have already attached the device, and the device has already been interrogated for more than one packet.

                    IBluetoothDevice connected = _attachedDevices[deviceId] as IBluetoothDevice;


                    // This is the right place to reset the timer.

                    if (device != null)
                    {
                        // Paired restarts the contact timer. Unpaired signals a disconnect.
                        if (device.IsPaired)
                        {
                            DebugOut.Write(nameof(BluetoothDeviceProvider), $"paired device received: [{deviceId}]");
                            connected.ResetContactTimer();
                        }
                        else
                        {
                            DebugOut.Write(nameof(BluetoothDeviceProvider), $"unpaired device received: [{deviceId}]");
                            connected.SignalDisconnect();
                        }
                    }
                }
            }

            // Re-armed only while enabled. Once disabled the timer lapses until StartScan arms it
            // again.
            if (Enabled)
                _monitor.Change(1000, -1);
        }

        /// <inheritdoc />
        public override void Dispose()
        {
            // The event is static, so the provider stays referenced and called until it
            // unsubscribes.
            global::InTheHand.Bluetooth.Bluetooth.AdvertisementReceived -= Bluetooth_AdvertisementReceived;

            base.Dispose();

            // The next StartScan requests a new scan.
            _scan = null;
        }

        /// <summary>
        /// Offset and length of a field inside the manufacturer data.
        /// </summary>
        private struct ByteRange
        {
            private readonly int _start;
            private readonly int _length;

            internal ByteRange(int start, int length)
            {
                _start = start;
                _length = length;
            }

            internal int Start => _start;

            internal int Length => _length;
        }
    }
}
