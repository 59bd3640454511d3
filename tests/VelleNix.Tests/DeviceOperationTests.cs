using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using LoggerDevice;
using VelleNix.Communications;
using VelleNix.Configuration;
using Xunit;

namespace VelleNix.Tests
{
    public class DeviceOperationTests
    {
        /// <summary>
        /// A Temp101 from 64 zeroed configuration bytes, with only the write address set.
        /// </summary>
        private static Device Temp101(int address = 0)
        {
            Device logger = Device.CreateVirtualDevice(ModelInformation.CreateDefaultModelInfo(Device.DeviceModel.Temp101).Bytes, new byte[64]);
            ((AddressConfigParameter)logger.ConfigParameters[ConfigTypes.Address]).Value = (uint)address;
            return logger;
        }

        private static Device Attach(Device logger, LoggerStream stream)
        {
            // The device under test is built anew from the logger's bytes, so everything else it
            // knows must come through the stream.
            Device device = Device.CreateVirtualDevice(logger.ModelInformation.Bytes, logger.Configuration);
            device.StreamProvider = new Provider { Stream = stream };
            return device;
        }

        /// <summary>
        /// Searches the port as the program's interface providers do and gives the logger found.
        /// </summary>
        private static Device Find(LoggerStream stream)
        {
            var provider = new SingleDeviceProvider(stream);
            Device found = null;
            // LoggerAttached comes from the provider's search, so the test waits on an event
            // rather than polling.
            using (var attached = new ManualResetEventSlim())
            {
                provider.LoggerAttached += d => { found = d; attached.Set(); };
                provider.Enabled = true;
                // Ten seconds bounds the search, so a logger that is never found fails the test
                // instead of hanging it.
                Assert.True(attached.Wait(10000));
            }
            return found;
        }

        /// <summary>
        /// A logger with its ID and serial number, waking as a 101 or (unprotected) 2000-series
        /// logger; a running one has the running bit set.
        /// </summary>
        private static LoggerStream Logger(Device.DeviceModel model, string serialNumber, bool running)
        {
            Device logger = Device.CreateVirtualDevice(model);
            logger.ID = "FOUND";
            ((SerialNumberConfigParameter)logger.ConfigParameters[ConfigTypes.SerialNumber]).Value = serialNumber;
            // 0x40 in configuration byte 0 is the running bit.
            if (running) logger.Configuration[0] |= 0x40;
            // A 2000-series logger answers the wake with the unprotected 2000 response, and any
            // other model answers with the 101 response.
            return new LoggerStream(logger, logger is Device_2000Series ? WakeResponse.BB_2000Unprotected : WakeResponse.AA_101);
        }

        /// <summary>
        /// Starts real time, takes the first channel's value of the first reading, and stops.
        /// </summary>
        private static double FirstRealtimeValue(Device device)
        {
            double value = double.NaN;
            using (var read = new ManualResetEventSlim())
            {
                // The handler may run off the test thread, so the value is handed over through the
                // event.
                device.RealTimeReadingCompleted += (s, e) => { value = e.Readings[0].ChannelValues[0].Value; read.Set(); };
                device.StartRealtime(1);
                Assert.True(read.Wait(5000));
                // Realtime is stopped after the wait, and the realtime test checks that
                // IsRealtimeReading is false afterwards.
                device.StopRealtime();
            }
            return value;
        }

        private static LoggerStream RunningRHTemp2000() => Logger(Device.DeviceModel.RHTemp2000, "123456789", true);

        [Theory]
        [InlineData(Device.DeviceModel.RHTemp2000, typeof(RHTemp2000), "123456789", true)]
        [InlineData(Device.DeviceModel.Temp101, typeof(Temp101), "1234567", false)]
        public void SearchFindsTheLoggerOnThePortAndReadsItsModelAndConfiguration(Device.DeviceModel model, Type type, string serialNumber, bool running)
        {
            Device device = Find(Logger(model, serialNumber, running));

            Assert.IsType(type, device);
            Assert.Equal(serialNumber, device.SerialNumber);
            Assert.Equal("FOUND", device.ID);
            Assert.Equal(running, device.IsRunning);
            Assert.True(device.COMConnected);
        }

        [Fact]
        public void StopWritesTheStopDateAndTheLoggerReadsAsStopped()
        {
            Device device = Find(RunningRHTemp2000());

            // A second of slack keeps the range valid if the stored stop date drops the fraction
            // of a second.
            DateTime before = DateTime.Now.AddSeconds(-1);
            device.Stop();

            Assert.False(device.IsRunning);
            Assert.InRange(device.StopDate, before, DateTime.Now);
            Assert.False(device.IsBusy);
        }

        [Fact]
        public void ASetPasswordIsClearedOnTheLogger()
        {
            Device device = Find(RunningRHTemp2000());
            // A password is written first, so ClearPassword has one to remove.
            device.WritePassword("secret");
            Assert.True(device.IsPasswordSet);

            device.ClearPassword();

            Assert.False(device.IsPasswordSet);
        }

        [Theory]
        [InlineData(Device.DeviceModel.Temp101)]
        [InlineData(Device.DeviceModel.RHTemp2000)]
        public void AResetEmptiesALoggerHoldingReadings(Device.DeviceModel model)
        {
            // Readings up to write address 6; a model with wraparound has also written its memory over once.
            Device logger = Device.CreateVirtualDevice(model);
            ((AddressConfigParameter)logger.ConfigParameters[ConfigTypes.Address]).Value = 6;
            // Only models with wraparound have a wrap parameter to set.
            if (logger.Features.HasWraparound) ((WrapConfigParameter)logger.ConfigParameters[ConfigTypes.Wrap]).Value = 1;
            Device device = Find(new LoggerStream(logger, logger is Device_2000Series ? WakeResponse.BB_2000Unprotected : WakeResponse.AA_101));
            Assert.True(device.HasData);

            device.Reset();

            // A reset puts the write address back to 0.
            Assert.Equal(0, device.Address);
            Assert.False(device.HasData);
        }

        [Theory]
        [InlineData(Device.DeviceModel.Temp101, "1234567")]
        [InlineData(Device.DeviceModel.RHTemp2000, "123456789")]
        public void CalibrationWritesTheEnteredOffsetAndDateAsTheyReadBack(Device.DeviceModel model, string serialNumber)
        {
            LoggerStream stream = Logger(model, serialNumber, false);
            Device device = Find(stream);

            // As the calibration wizard and the calibration date do: the reset first, then the write.
            device.Reset();
            device.MeasurementChannels[0].Calibration[0] = 0.5;
            device.WriteCalibration(new DateTime(2024, 3, 4));

            // The logger keeps the written block from its start (the date, or the calibration ID and date).
            byte[] image = (byte[])stream.Configuration.Clone();
            // Models without a calibration ID start the block at the calibration date.
            ConfigurationParameter start = device.ConfigParameters[ConfigTypes.CalibrationID] ?? device.ConfigParameters[ConfigTypes.CalibrationDate];
            stream.Frames.Single(f => f[0] == (byte)COMCommand.WriteCalibration).Skip(1).ToList().CopyTo(image, start.Location);
            Device written = Device.CreateVirtualDevice(device.ModelInformation.Bytes, image);
            // Two decimal places are checked because the offset is read back from its stored form.
            Assert.Equal(0.5, written.MeasurementChannels[0].Calibration[0], 2);
            Assert.Equal(new DateTime(2024, 3, 4), written.CalibrationDate.Date);
        }

        [Theory]
        [InlineData(Device.DeviceModel.Temp101, "1234567", "7654321")]
        [InlineData(Device.DeviceModel.RHTemp2000, "123456789", "900000000")]
        public void AWrittenSerialNumberReadsBackAsWritten(Device.DeviceModel model, string oldSerialNumber, string serialNumber)
        {
            // Numeric serials this large are stored shifted; they read back as numbers, not as a letter and digits.
            LoggerStream stream = Logger(model, oldSerialNumber, false);
            Device device = Find(stream);

            device.WriteSerialNumber(serialNumber);

            byte[] image = (byte[])stream.Configuration.Clone();
            ConfigurationParameter parameter = device.ConfigParameters[ConfigTypes.SerialNumber];
            // Only the parameter's own length is taken after the command byte, so any bytes that
            // follow in the frame are ignored.
            stream.Frames.Single(f => f[0] == (byte)COMCommand.DEVICE_COMMAND_SET_SERIAL_NUMBER).Skip(1).Take(parameter.Length).ToList().CopyTo(image, parameter.Location);
            Assert.Equal(serialNumber, Device.CreateVirtualDevice(device.ModelInformation.Bytes, image).SerialNumber);
        }

        [Fact]
        public void StartWritesOnlyTheChangedSettingsInsideTheConfigurationWindowThenTheStartDelay()
        {
            Device logger = Temp101();
            var stream = new LoggerStream(logger);
            Device device = Attach(logger, stream);

            // The settings differ from the device only in the ID, so WriteDeviceID is the only
            // settings write expected.
            Device settings = device.Clone();
            settings.ID = "NEWID";
            device.Start(false, settings);

            // Wake frames are left out, so only the order of the other commands is checked.
            byte[] commands = stream.Frames.Select(f => f[0]).Where(c => c != (byte)COMCommand.DEVICE_COMMAND_WAKE).ToArray();
            // The configuration is read, the window opened, the ID written, read back, the start
            // delay written, the window closed and the configuration read again.
            Assert.Equal(new[]
            {
                (byte)COMCommand.GetConfiguration,
                (byte)COMCommand.ToggleConfig,
                (byte)COMCommand.WriteDeviceID,
                (byte)COMCommand.GetConfiguration,
                (byte)COMCommand.WriteStartDelay,
                (byte)COMCommand.ToggleConfig,
                (byte)COMCommand.GetConfiguration,
            }, commands);
            List<byte> idFrame = stream.Frames.Single(f => f[0] == (byte)COMCommand.WriteDeviceID);
            // The ID sits in the five bytes after the command byte.
            Assert.Equal("NEWID", System.Text.Encoding.ASCII.GetString(idFrame.Skip(1).Take(5).ToArray()));
            Assert.Equal("NEWID", device.ID);
            Assert.False(device.IsBusy);
        }

        [Fact]
        public void StartLeavesTheLoggerWithTheStartDelayOfTheSettings()
        {
            Device logger = Temp101();
            // The logger holds 600 s and the settings 120 s, so the result shows which of the two
            // the start writes.
            logger.SetStartDelay(600);
            var stream = new LoggerStream(logger);
            Device device = Attach(logger, stream);

            Device settings = device.Clone();
            settings.SetStartDelay(120);
            device.Start(false, settings);

            Assert.Equal(120, ((TimeConfigParameter)device.ConfigParameters[ConfigTypes.StartDelay]).Value, 0);
        }

        [Fact]
        public void DownloadReadsTheMemoryUpToTheWriteAddressIntoADataset()
        {
            // 25, 10 and -5 °C in 1/256 °C; the byte after the write address is no reading
            Device logger = Temp101(6);
            // A write address of 6 covers three 2-byte readings, which leaves the seventh byte
            // out.
            var stream = new LoggerStream(logger) { Memory = new byte[] { 0x19, 0x00, 0x0A, 0x00, 0xFB, 0x00, 0x77 } };
            Device device = Attach(logger, stream);

            // HasData follows from the nonzero write address read with the configuration.
            Assert.True(device.HasData);
            Dataset dataset = device.Download(false);

            Assert.Equal(new[] { 25.0, 10.0, -5.0 }, dataset.Readings.Select(r => r.ChannelValues[0].Value));
            Assert.False(device.IsBusy);
        }

        [Fact]
        public void AnRHTemp101sHumidityIsCorrectedByTheTemperatureReadWithIt()
        {
            // 25 °C, then 120 counts of humidity
            Device logger = Device.CreateVirtualDevice(Device.DeviceModel.RHTemp101);
            ((AddressConfigParameter)logger.ConfigParameters[ConfigTypes.Address]).Value = 3;
            // A write address of 3 covers one reading of two temperature bytes and one humidity
            // byte.
            Device device = Attach(logger, new LoggerStream(logger) { Memory = new byte[] { 0x19, 0x00, 120 } });

            Device.ReadingValue reading = device.Download(false).Readings.Single();

            Channels.Channel humidity = device.MeasurementChannels[1];
            ((Units.ITemp)humidity).Temperature = reading.ChannelValues[0].Value;
            Assert.Equal(humidity.Calibrate(humidity.TranslateBytesToReading(new byte[] { 120 }, 0)), reading.ChannelValues[1].Value, 6);
        }

        [Fact]
        public void TheLoggersCalibrationIsReadWithItsConfigurationAndCalibratesTheDownload()
        {
            // 25 °C in memory; the logger's offset of 0.5 °C is taken off each reading.
            Device logger = Temp101(2);
            // The offset is set on the logger side, so the device can only have it from the
            // configuration it reads.
            logger.MeasurementChannels[0].Calibration[0] = 0.5;
            Device device = Attach(logger, new LoggerStream(logger) { Memory = new byte[] { 0x19, 0x00 } });

            Assert.Equal(0.5, device.MeasurementChannels[0].Calibration[0]);
            // 25 − 0.5 = 24.5.
            Assert.Equal(24.5, device.Download(false).Readings.Single().ChannelValues[0].Value);
        }

        [Theory]
        [InlineData(Device.DeviceModel.Bridge110)]
        [InlineData(Device.DeviceModel.Volt101)]
        public void TheLoggersEngineeringUnitIsReadWithItsConfiguration(Device.DeviceModel model)
        {
            // A 3-character unit "PSI" (no separate label) in the 64-byte family's block at 40.
            Device logger = Device.CreateVirtualDevice(model);
            // A length byte of 3, the three letters and 13 zeros make a 17-byte block.
            new byte[] { 0x03, (byte)'P', (byte)'S', (byte)'I' }.Concat(new byte[13]).ToArray().CopyTo(logger.Configuration, 40);

            Device device = Find(new LoggerStream(logger));

            Assert.Equal("PSI", device.MeasurementChannels.First(c => c.HasEngineeringUnits).EngineeringUnit.Label);
        }

        [Fact]
        public void AnEngineeringUnitSetOnTheSettingsIsWrittenAsItsBlock()
        {
            Device logger = Device.CreateVirtualDevice(Device.DeviceModel.Bridge110);
            var stream = new LoggerStream(logger);
            Device device = Attach(logger, stream);
            Device settings = device.Clone();
            Channels.Channel channel = settings.MeasurementChannels.First(c => c.HasEngineeringUnits);
            var unit = new VelleNix.Units.EngineeringUnit(channel.DisplayUnit.Base) { Label = "PSI" };
            channel.EngineeringUnit = unit;

            device.WriteSettings(settings);

            List<byte> block = stream.Frames.Single(f => f[0] == (byte)COMCommand.DEVICE_COMMAND_WRITE_ENGINEERING_UNITS);
            Assert.Contains("PSI", System.Text.Encoding.ASCII.GetString(block.ToArray()));
        }

        [Fact]
        public void AWrappedMemoryDownloadsFromTheOldestReadingKeptStampedAfterTheReadingsWrittenOver()
        {
            // A Temp110 with 2 KB (1024 readings) that has wrapped once and written 2 readings over:
            // its write address (byte 4) holds the oldest reading kept, the memory counts up from there.
            Device defaults = Device.CreateVirtualDevice(Device.DeviceModel.Temp110);
            byte[] modelInfo = (byte[])defaults.ModelInformation.Bytes.Clone();
            modelInfo[3] = 0x80;
            Device logger = Device.CreateVirtualDevice(modelInfo, defaults.Configuration);
            ((AddressConfigParameter)logger.ConfigParameters[ConfigTypes.Address]).Value = 4;
            ((WrapConfigParameter)logger.ConfigParameters[ConfigTypes.Wrap]).Value = 1;
            // The word at reading i holds (i + 1022) mod 1024, high byte first, so the value 0
            // sits at reading 2 (byte 4, the write address). Reading from there in wrapped order
            // gives 0 to 1023 ascending.
            byte[] memory = Enumerable.Range(0, 1024).SelectMany(i => new[] { (byte)((i + 1022) % 1024 >> 8), (byte)((i + 1022) % 1024) }).ToArray();
            Device device = Attach(logger, new LoggerStream(logger) { Memory = memory });
            // The download reads in wrapped order only when this is set on the device.
            device.IsWrapEnabled = true;

            Dataset dataset = device.Download(false);

            double[] values = dataset.Readings.Select(r => r.ChannelValues[0].Value).ToArray();
            Assert.Equal(1024, values.Length);
            Assert.Equal(values.OrderBy(v => v), values);
            // The oldest kept reading is stamped two intervals after the start, one for each
            // reading written over.
            Assert.Equal(device.StartDate.AddTicks(2 * device.ReadingRate.Interval.Ticks), dataset.Readings[0].TimeStamp);
        }

        [Fact]
        public void AnRHTemp2000HoldingReadingsDownloadsThemFromItsPackets()
        {
            // 25, 24 and 23 °C (with 50 %RH) in 1/256; the logger answers each packet read with its framed packet.
            Device logger = Device.CreateVirtualDevice(Device.DeviceModel.RHTemp2000);
            ((SerialNumberConfigParameter)logger.ConfigParameters[ConfigTypes.SerialNumber]).Value = "123456789";
            ((AddressConfigParameter)logger.ConfigParameters[ConfigTypes.Address]).Value = 12;
            // A write address of 12 covers three 4-byte readings.
            Device device = Find(new LoggerStream(logger, WakeResponse.BB_2000Unprotected) { Memory = new byte[] { 0x00, 0x19, 0x00, 0x32, 0x00, 0x18, 0x00, 0x32, 0x00, 0x17, 0x00, 0x32 } });

            Dataset dataset = device.Download(false);

            Assert.Equal(new[] { 25.0, 24.0, 23.0 }, dataset.Readings.Select(r => r.ChannelValues[0].Value));
        }

        [Fact]
        public void AMicroTempR4GivesItsPresentReadingInRealTime()
        {
            Device logger = Device.CreateVirtualDevice(Device.DeviceModel.MicroTempR4);
            // 650: tenths of a degree above -40 °C
            Device device = Find(new LoggerStream(logger, WakeResponse.BB_2000Unprotected) { Present = new byte[] { 0x8A, 0x02 } });
            double value = FirstRealtimeValue(device);

            Assert.Equal(25.0, value, 1);
        }

        [Fact]
        public void RealtimeReadsThePresentValueFromTheLoggerUntilStopped()
        {
            Device logger = Temp101();
            // These bytes answer every request for the present value.
            Device device = Attach(logger, new LoggerStream(logger) { Present = new byte[] { 0x19, 0x00 } });
            double value = FirstRealtimeValue(device);

            Assert.Equal(25.0, value);
            Assert.False(device.IsRealtimeReading);
        }
    }
}
