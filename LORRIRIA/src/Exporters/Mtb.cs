/*
 * Reads a logger file whose header starts with the block id "MTT8" and turns it into a Dataset.
 * TryGetDataset reads and CRC-checks the variable-length header, then locates fields through
 * MtbHeaderOffsets, built for the header's file version (0 for the 8-channel S8 layout, 1 or 2 for
 * S20). GetDevice rebuilds a virtual device from the header with its dates, versions, time zone
 * and per-channel mode, calibration, alarm and engineering-unit settings. TryGetDataset then reads
 * the fixed-length records after the header, keeps only the raw half of each record's data, and
 * hands the joined bytes to that device to translate into readings. Failures return false and
 * leave a message in the shared static LastError.
 */
namespace LORRIRIA.Exporters
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.IO;
    using System.Linq;
    using VelleNix;
    using VelleNix.Channels;
    using VelleNix.Communications.OctPro;
    using VelleNix.Units;
    using LORRIRIA.Properties;

    public static class Mtb
    {
        /// <summary>
        /// Static and shared by every call. It is only written when TryGetDataset fails, so a
        /// successful call leaves the message from an earlier failure in place; check the return
        /// value before reading it.
        /// </summary>
        private static string lastError;

        internal static string LastError
        {
            get => lastError;
            private set => lastError = value;
        }
        
        private const string BlockId = "MTT8";
        private const byte   S8FileVersion          = 0; // 4-channel
        private const byte   S20MinimumFileVersion  = 1;
        private const byte   MaximumFileVersion     = 2; // 8-channel
        /// <summary>
        /// Byte position of the file version inside the header buffer, read right after the header
        /// has passed its CRC test.
        /// </summary>
        private const int    FileVersionHeaderOffset = 6;
        private const int    MinimumHeaderLength = 8; // BlockID + Size
        private const int    S8ChannelCount = 8;
        private const int    S20ChannelCount = 20;
        private const char   RecordIdConvertedOnly = 'D';
        private const char   RecordIdRaw = 'X';
        private const int    RecordDataOffset = 6;
        private const int    CrcLength = 2;
        
        public static bool TryGetDataset(string filePath, out Dataset dataset)
        {
            dataset = null;
            Device device;
            var channelBuffer = new List<byte>();
            using (var fileStream = new FileStream(filePath, FileMode.Open, FileAccess.Read))
            {
                var blockIdBytes = new byte[4];
                // Each of the first four bytes is turned into a char one-to-one and compared with
                // the literal "MTT8". A short read or any other id fails here, before anything
                // else is read.
                if (fileStream.Read(blockIdBytes, 0, blockIdBytes.Length) != blockIdBytes.Length || !"MTT8".Equals(new string(blockIdBytes.Select(a => (char)a).ToArray())))
                {
                    LastError = ExceptionsRes.UnrecognizedFileFormat;
                    return false;
                }

                // Right now we can determine the file version using the known header version offset
                var remainingHeaderBytes = new byte[2];
                // BitConverter reads these two bytes in the machine's byte order. The value is the
                // full header length, counting the four id bytes and these two length bytes
                // themselves.
                int lengthBytesRead = fileStream.Read(remainingHeaderBytes, 0, remainingHeaderBytes.Length);
                // Next two bytes contain the length of the header
                var length = BitConverter.ToUInt16(remainingHeaderBytes, 0);

                // A length below 8 could not even hold the id and size fields that were already
                // read, so it is rejected as well as a short read.
                if (lengthBytesRead != remainingHeaderBytes.Length || length < MinimumHeaderLength)
                {
                    LastError = ExceptionsRes.UnrecognizedFileFormat;
                    return false;
                }

                // The buffer holds the whole header as stored in the file, so the six bytes
                // already read are copied back in front. The CRC test below then runs over exactly
                // the bytes the file holds, and every offset from MtbHeaderOffsets counts from the
                // start of the id.
                byte[] fileBytes = new byte[length];
                blockIdBytes.CopyTo(fileBytes, 0);
                remainingHeaderBytes.CopyTo(fileBytes, blockIdBytes.Length);

                // Example: a header length of 952 leaves 952 - 4 - 2 = 946 bytes still to read. A
                // file that ends sooner fails the check below.
                int bodyLength = length - blockIdBytes.Length - remainingHeaderBytes.Length;
                if (fileStream.Read(fileBytes, blockIdBytes.Length + remainingHeaderBytes.Length, bodyLength) != bodyLength)
                {
                    LastError = ExceptionsRes.UnrecognizedFileFormat;
                    return false;
                }

                // The same generator is reused for every record in the loop below, with the same
                // CRC16 Modbus settings.
                var crcFileGen = new CRCGenerator(CRCGenerator.CRCType.CRC16Modbus);
                if (!crcFileGen.Test(fileBytes))
                {
                    LastError = ExceptionsRes.UnrecognizedFileFormat;
                    return false;
                }

                byte fileVersion = fileBytes[FileVersionHeaderOffset];
                // Only versions 0 to 2 pass. Version 0 selects the S8 layout and versions 1 and 2
                // the S20 layout, whose channel blocks differ in size between the two.
                if (fileVersion < S8FileVersion || fileVersion > MaximumFileVersion)
                {
                    LastError = Resources.UnsupportedExcelVersionTitle;
                    return false;
                }

                // The offsets depend only on the version byte, so the same table serves the flag
                // checks here, GetDevice and the record totals below.
                var offsets = MtbHeaderOffsets.Generate(fileVersion);
                var flags = (FileFlags)BitConverter.ToUInt16(fileBytes, offsets.Flags);
                // When the time-zone flag is set, times and the stored UTC offset are used as
                // written. Without it GetDevice falls back to the current machine offset.
                var treatTimesAsUtc = (flags & FileFlags.HasTimeZone) == FileFlags.HasTimeZone;

                // Only files whose records carry raw data are accepted, because the record loop
                // below copies the raw half of each record.
                if ((flags & FileFlags.HasRawData) != FileFlags.HasRawData)
                {
                    LastError = ExceptionsRes.UnrecognizedFileFormat;
                    return false;
                }

                // Builds the device and its channel list from the header. The ambient block just
                // below depends on that list's length.
                device = GetDevice(fileBytes, offsets, treatTimesAsUtc);
                var hasAmbient = (flags & FileFlags.HasAmbient) == FileFlags.HasAmbient;
                var hasAmbientCalibration = (flags & FileFlags.HasAmbientCalibration) == FileFlags.HasAmbientCalibration;
                // For devices with more than 8 channels, the Ambient Calibration is moved into the last channel so we
                // can properly deal with it below in the event that it needs to be used, otherwise, we'll have a Calibration value of 0
                if (hasAmbient && hasAmbientCalibration && device.Channels.Count > S8ChannelCount)
                {
                    var ambientChannel = device.Channels[device.Channels.Count - 1];
                    // Index 1 takes the gain and index 0 the offset, the same order GetDevice uses
                    // for the other channels.
                    ambientChannel.Calibration[1] = BitConverter.ToDouble(fileBytes, offsets.AmbientCalibrationGain);
                    ambientChannel.Calibration[0] = BitConverter.ToDouble(fileBytes, offsets.AmbientCalibrationOffset);
                }

                // Enabled channels plus one when the ambient flag is set, because Convert.ToInt32
                // maps true to 1 and false to 0. Example: three enabled channels and ambient give
                // 4.
                var channelCount = device.Channels.Count(a => a.Enabled) + Convert.ToInt32(hasAmbient);

                // total records is supposed to be uint but is read as a signed value
                var totalRecords     = BitConverter.ToInt32(fileBytes, offsets.TotalRecords);
                // Both totals are read before the zero checks below, and totalReadings may be
                // replaced when the file is truncated.
                var totalReadings    = BitConverter.ToInt32(fileBytes, offsets.TotalReadings);
                var totalReadingsCount = BitConverter.ToInt32(fileBytes, offsets.TotalReadingValues);
                // S8 keeps the record length in one byte inside the trailer; S20 keeps it as a
                // UInt16 at a different offset, chosen by MtbHeaderOffsets.
                var recordLength     = fileVersion == S8FileVersion ? fileBytes[offsets.RecordLength] : BitConverter.ToUInt16(fileBytes, offsets.RecordLength);
                const int recordId      = 6; // Position of recordId right before RecordData, in both file versions
                int recordDataStart = recordId; // recordId is the same positional offset for both S8 and S20 versions
                if (fileVersion > S8FileVersion)
                    ++recordDataStart; // The record length field is two bytes wide after the S8 version

                // The bytes between the record header and the two CRC bytes are split into two
                // equal halves, and this value is the size in bytes of one half. Example: an S8
                // record length of 100 gives (100 - 6 - 2) / 2 = 46, so bytes 6-51 are converted
                // data, 52-97 raw data and 98-99 the CRC. Integer division drops an odd byte.
                var readingsPerRecord = (recordLength - recordDataStart - CrcLength) / 2;

                // A zero channelCount is rejected here before it can be used as a divisor in the
                // truncated-file branch below.
                if (totalRecords == 0 || totalReadingsCount == 0 || channelCount == 0)
                {
                    LastError = ExcelRes.FileHasNoReadings;
                    return false;
                }

                // When a log download is terminated, either by logging user command or from a power outage, all of the log data is not written to the file header
                // block, but is integrated from the number of log records in the file. If in the process of logging, some log records are missing, then the average
                // is calculated from totalReadingsValues / totalReading.
                if ((flags & FileFlags.FileTruncated) == FileFlags.FileTruncated)
                {
                    // Example: 1000 stored reading values over 4 channels give 250 readings.
                    totalReadings = totalReadingsCount / channelCount;
                }

                // totalRecords is a signed int, so a negative value from the header skips the loop
                // and leaves the buffer empty.
                for (int i = 0; i < totalRecords; i++)
                {
                    // Every record is expected to have the header's record length; there is no
                    // search for record boundaries, so one bad record stops the whole read.
                    var readingRecordFileBytes = new byte[recordLength];
                    var channelFileBytes = new byte[readingsPerRecord];

                    // A file that ends before totalRecords full records fails with the format
                    // message and no dataset.
                    if (fileStream.Read(readingRecordFileBytes, 0, readingRecordFileBytes.Length) != readingRecordFileBytes.Length)
                    {
                        LastError = ExcelRes.FileHasNoReadingsOrBadFormat;
                        return false;
                    }

                    // The record's own length field sits right after its id byte: one byte for S8,
                    // a UInt16 at byte 1 for S20, matching the header's width.
                    var actualRecordLength = fileVersion == S8FileVersion ? readingRecordFileBytes[1] : BitConverter.ToUInt16(readingRecordFileBytes, 1);
                    // The record must be of the raw type ('X'), state the same length as the
                    // header, and pass the CRC test. Converted-only records ('D') fail here.
                    if (readingRecordFileBytes[0] != RecordIdRaw || actualRecordLength != readingRecordFileBytes.Length || !crcFileGen.Test(readingRecordFileBytes))
                    {
                        LastError = ExcelRes.FileHasNoReadingsOrBadFormat;
                        return false;
                    }

                    // The raw data follows the converted data in each record
                    Array.Copy(readingRecordFileBytes, recordDataStart + readingsPerRecord, channelFileBytes, 0, channelFileBytes.Length);
                    // Raw halves are appended in file order, so the buffer grows by
                    // readingsPerRecord bytes per record. Example: 10 records of 46 raw bytes give
                    // 460 bytes.
                    channelBuffer.AddRange(channelFileBytes);
                }

                // Example: 250 readings with 46 bytes per half give 11500, passed to the device
                // before it translates the buffer.
                var bufferAddress = totalReadings * readingsPerRecord;
                device.SetAddress(bufferAddress);
            }

            // The device built from the header, with its channel modes and calibration, turns the
            // joined raw bytes into the dataset. This runs after the file stream has been closed.
            dataset = device.TranslateDataToReading(channelBuffer.ToArray(), false);
            // The download date is set to DateTime.MinValue instead of any time taken from the
            // file header.
            dataset.UpdateDownloadDate(DateTime.MinValue);

            return true;
        }
        
        /// <summary>
        /// Builds a virtual device from the checked header. The file version and the
        /// Has8AnalogChannels flag pick one of three models: version 0 gives S8 with 8 channel
        /// blocks; later versions give S20 with 20 blocks, of which the first 16 are analog for
        /// plain S20 or only the first 8 for the 8-analog variant, and the last 4 are digital.
        /// Device-wide fields come first, then each kept header channel is copied into the next
        /// device channel, and the configuration parameters are updated once at the end.
        /// </summary>
        private static Device GetDevice(byte[] headerBytes, MtbHeaderOffsets offsets, bool treatTimesAsUtc)
        {
            var fileVersion = headerBytes[offsets.FileVersion];
            var flags = (FileFlags)BitConverter.ToUInt16(headerBytes, offsets.Flags);
            var isEnc2 = (flags & FileFlags.Has8AnalogChannels) == FileFlags.Has8AnalogChannels;
            var model = fileVersion == S8FileVersion ? Device.DeviceModel.OctProAnalogS8 : isEnc2 ? Device.DeviceModel.OctProAnalogS20AnalogChannels : Device.DeviceModel.OctProAnalogS20;
            // Plain S20 has 16 analog blocks; both S8 and the 8-analog S20 variant have 8.
            var analogChannelCount = model != Device.DeviceModel.OctProAnalogS20 ? 8 : 16;
            // Number of digital blocks at the end of the channel list: none for S8, the last 4 for
            // both S20 models.
            var digitalChannelOffset = model == Device.DeviceModel.OctProAnalogS8 ? 0 : 4;

            // Total number of channels we'll be pulling into our Device.
            var channelCount = model == Device.DeviceModel.OctProAnalogS8 ? S8ChannelCount : S20ChannelCount;
            var device = Device.CreateVirtualDevice(model) as OctProAnalog;

            // Start and Stop Dates
            var startDate = headerBytes.ToFileDateTimeFromLinuxEpoch(offsets.LoggingStartTime, treatTimesAsUtc);
            // Both dates are decoded with the same time-zone setting and then moved to local time.
            var stopDate  = headerBytes.ToFileDateTimeFromLinuxEpoch(offsets.LoggingStopTime, treatTimesAsUtc);
            startDate = startDate.ToLocalTime();
            stopDate = stopDate.ToLocalTime();

            // Serial Number
            var serialNumber     = headerBytes.ToOctProSerialNumber(offsets.SerialNumber);

            // Calibration Information
            var calibrationDate = headerBytes.ToFileDateTimeFromLinuxEpoch(offsets.FactoryCalibrationDate, treatTimesAsUtc);
            calibrationDate = calibrationDate.ToLocalTime();
            // Only the calendar day is kept, taken after the conversion to local time.
            var calibrationDateOnly = calibrationDate.Date; // Remove time
            
            // Reading Rate
            var readingInterval   = BitConverter.ToUInt64(headerBytes, offsets.ReadingInterval) / 1000000.0;

            // Device Info
            var analogFirmwareVersion = headerBytes.ToVersion(offsets.AnalogFirmwareVersion, 2, Endianness.BigEndian);
            // Every version field is read as two bytes in big-endian order, unlike the
            // little-endian-style BitConverter reads elsewhere in the header.
            var analogHardwareVersion = headerBytes.ToVersion(offsets.AnalogHardwareVersion, 2, Endianness.BigEndian);
            var digitalHardwareVersion = headerBytes.ToVersion(offsets.DigitalHardwareVersion, 2, Endianness.BigEndian);
            var guiVersion = headerBytes.ToVersion(offsets.GuiVersion, 2, Endianness.BigEndian);
            var kernelVersion = headerBytes.ToVersion(offsets.KernelVersion, 2, Endianness.BigEndian);

            // The Beyond software previously saved 8-channel logs without updating the UtcOffset / Time Zone from the header.
            // It assumed using "now" or the current offset from UTC.  Since we don't have that dependency anymore, in these
            // situations, we'll be using the offset from now, so that the software behaves as it did previously.
            device.TimeZoneOffset = treatTimesAsUtc ? TimeSpan.FromMinutes(BitConverter.ToInt16(headerBytes, offsets.UtcOffset)) : DateTimeOffset.Now.Offset;
            device.StartDate = startDate;
            device.StopDate = stopDate;
            device.SerialNumber = serialNumber;
            device.CalibrationDate = calibrationDateOnly;
            device.ReadingRate = new Device.ReadingRateInfo(readingInterval);
            // The analog firmware version becomes the model revision, and the GUI version becomes
            // the digital software version two lines below.
            device.ModelInformation.UpdateRevision(analogFirmwareVersion);
            device.HardwareRevision = analogHardwareVersion;
            device.DigitalHardwareVersion = digitalHardwareVersion;
            device.DigitalSoftwareVersion = guiVersion;
            device.KernelVersion = kernelVersion;

            int channelIndex = 0;
            for (var i = 0; i < channelCount; i++)
            {
                // Picks which header channel blocks become device channels, and channelIndex packs
                // them with no gaps. S8 takes all 8 blocks. Plain S20 takes all 20, because its
                // 16 analog blocks reach the digital blocks at 16. The 8-analog S20 variant takes
                // blocks 0-7 and 16-19 (20 - 4 = 16), so header block 16 lands in device channel 8
                // and blocks 8-15 are skipped.
                if (i < analogChannelCount || i >= channelCount - digitalChannelOffset)
                {
                    // channelIndex advances only for kept blocks, so it stays within the device's
                    // channel list even when header blocks are skipped.
                    var channel = device.Channels[channelIndex++] as MultiModeChannel;
                    var channelOffset = offsets.Channels[i];

                    var channelFlags = (ChannelFlags)BitConverter.ToUInt16(headerBytes, channelOffset.Flags);
                    var channelMode = (ChannelMode)headerBytes[channelOffset.ChannelMode];

                    // Mode numbers 19 and 20 mean pulse-with-unit and occupied only on S8. S20
                    // uses 42 and 43 for those, and there 19 and 20 are the NTC4 and TCTypeC
                    // sensor modes, so the special values are chosen by model.
                    var pulseEngineeringUnitMode = device.ModelInformation.Model == Device.DeviceModel.OctProAnalogS8 ? ChannelMode.PulseEngineeringUnitS8 : ChannelMode.PulseEngineeringUnitS20;
                    var occupiedMode = device.ModelInformation.Model == Device.DeviceModel.OctProAnalogS8 ? ChannelMode.OccupiedS8 : ChannelMode.OccupiedS20;
                    VelleNix.Communications.OctPro.ChannelMode newChannelMode;
                    // Pulse with an engineering unit is read as a plain Pulse channel
                    if (channelMode == pulseEngineeringUnitMode)
                    {
                        newChannelMode = VelleNix.Communications.OctPro.ChannelMode.Pulse;
                    }
                    // Occupied channels are disabled
                    else if (channelMode == occupiedMode)
                    {
                        newChannelMode = VelleNix.Communications.OctPro.ChannelMode.Disabled;
                    }
                    else
                    {
                        // Every other mode is cast by its number into the library enum, so the
                        // numbers in the local ChannelMode must match that enum for those modes.
                        newChannelMode = (VelleNix.Communications.OctPro.ChannelMode)channelMode;
                    }

                    // This allows us to add or remove channel modes without messing things up
                    channel.Mode = newChannelMode;

                    double gain;
                    double offset;

                    // Manual Calibration Information
                    // For Pulse and Frequency modes, the calibration gain and offset need to be 1 and 0 respectively.
                    if (channel.Mode == VelleNix.Communications.OctPro.ChannelMode.Pulse || channel.Mode == VelleNix.Communications.OctPro.ChannelMode.Frequency)
                    {
                        // Calibration always 1 and 0 for [1] and [0] respectively.
                        gain = 1;
                        offset = 0;
                    }
                    else
                    {
                        gain = BitConverter.ToDouble(headerBytes, channelOffset.CalibrationGain);
                        offset = BitConverter.ToDouble(headerBytes, channelOffset.CalibrationOffset);
                    }

                    channel.Calibration[1] = gain;
                    channel.Calibration[0] = offset;

                    double lowAlarm;
                    double highAlarm;

                    // Pulse Channels do not have conversion done here so do not need
                    // to translate from float to double.
                    if (channelMode == ChannelMode.Pulse)
                    {
                        lowAlarm = BitConverter.ToUInt32(headerBytes, channelOffset.LowAlarmThreshold);
                        highAlarm = BitConverter.ToUInt32(headerBytes, channelOffset.HighAlarmThreshold);
                    }
                    else
                    {
                        lowAlarm = BitConverter.ToSingle(headerBytes, channelOffset.LowAlarmThreshold).ToDoubleExact();
                        highAlarm = BitConverter.ToSingle(headerBytes, channelOffset.HighAlarmThreshold).ToDoubleExact();
                    }

                    var alarmSettings = channel.AlarmSettings;

                    // High Alarm
                    if ((channelFlags & ChannelFlags.HighAlarmEnabled) == ChannelFlags.HighAlarmEnabled)
                    {
                        alarmSettings.Status.IsHighAlarmEnabled = true;
                        alarmSettings.AlarmSetpoint.High = highAlarm;
                    }

                    // Low Alarm
                    if ((channelFlags & ChannelFlags.LowAlarmEnabled) == ChannelFlags.LowAlarmEnabled)
                    {
                        alarmSettings.Status.IsLowAlarmEnabled = true;
                        alarmSettings.AlarmSetpoint.Low = lowAlarm;
                    }

                    // Engineering Unit
                    if ((channelFlags & ChannelFlags.UsesEngineeringUnit) == ChannelFlags.UsesEngineeringUnit)
                    {
                        var egGain = BitConverter.ToSingle(headerBytes, channelOffset.EngineeringUnitGain).ToDoubleExact();
                        // A stored gain of zero becomes 1 so the setpoint division below cannot
                        // divide by zero.
                        if (egGain == 0)
                        {
                            egGain = 1;
                        }

                        var egOffset = BitConverter.ToSingle(headerBytes, channelOffset.EngineeringUnitOffset).ToDoubleExact();
                        // The long name is read as 36 ASCII bytes and the short name as 8,
                        // starting at the offsets for this file version.
                        var egDescription = headerBytes.ToASCIIString(channelOffset.EngineeringUnitLongName, 36);
                        var egLabel = headerBytes.ToASCIIString(channelOffset.EngineeringUnitShortName, 8);

                        // Engineering Unit replaces alarm settings
                        if ((channelFlags & ChannelFlags.LowAlarmEnabled) == ChannelFlags.LowAlarmEnabled)
                        {
                            // Converts a setpoint stored in engineering units back to the sensor
                            // scale. Example: low 212, offset 32 and gain 1.8 give (212 - 32) /
                            // 1.8 = 100. Only enabled alarms are converted, since only those were
                            // loaded from the header.
                            alarmSettings.AlarmSetpoint.Low = (alarmSettings.AlarmSetpoint.Low - egOffset) / egGain;
                        }

                        if ((channelFlags & ChannelFlags.HighAlarmEnabled) == ChannelFlags.HighAlarmEnabled)
                        {
                            alarmSettings.AlarmSetpoint.High = (alarmSettings.AlarmSetpoint.High - egOffset) / egGain;
                        }

                        // Applied after the setpoints have been rescaled, so the alarm parameter
                        // carries the converted values.
                        channel.AlarmSettingsConfigParameter.UpdateBytes();

                        var unit = new EngineeringUnit(channel.SensorUnit)
                        {
                            Gain = egGain * channel.SensorUnit.Gain,
                            Offset = egOffset,
                            Description = egDescription,
                            Label = egLabel,
                        };

                        channel.EngineeringUnit = unit;
                        channel.IsEngineeringUnitEnabled = true;

                        channel.EngineeringUnitConfigParameter.UpdateBytes();
                    }

                    // Runs for every kept channel, with or without an engineering unit, so plain
                    // alarm settings reach the alarm parameter too.
                    channel.AlarmSettingsConfigParameter.UpdateBytes();
                }
            }

            // Runs once, after every kept channel has its mode, calibration, alarms and units.
            device.UpdateConfigurationParameters(device.Configuration);
            return device;
        }
        
        // Header Offsets
        // The offsets table is here for documentation purposes as we don't need to use any of the actual fields,
        // except for those used to parse the header information into a Dataset.
        private class MtbHeaderOffsets
        {
            // Common to both S8 and S20
            public int BlockId { get; private set; }
            public int Size { get; private set; }
            public int FileVersion { get; private set; }
            public int Flags { get; private set; }
            public int AnalogFirmwareVersion { get; private set; }
            public int AnalogHardwareVersion { get; private set; }
            public int DigitalHardwareVersion { get; private set; }
            public int FileCreationTime { get; private set; }
            public int LoggingStartTime { get; private set; }
            public int LoggingStopTime { get; private set; }
            public int FactoryCalibrationDate { get; private set; }
            public int ReadingInterval { get; private set; }
            public int ChannelData { get; private set; }

            // Follow the channel data
            public int SerialNumber { get; private set; }
            public int TotalRecords { get; private set; }
            public int TotalReadings { get; private set; }
            public int TotalReadingValues { get; private set; }
            public int ActiveChannelCount { get; private set; }
            public int ReadingIntervalId { get; private set; }
            public int ReadingsPerRecord { get; private set; }

            // Position differs between S8 and S20
            public int RecordLength { get; private set; }

            // Common to S8 and S20
            public int GuiVersion { get; private set; }
            public int KernelVersion { get; private set; }
            public int FileName { get; private set; }
            public int SessionName { get; private set; }
            public int AmbientCalibrationGain { get; private set; }
            public int AmbientCalibrationOffset { get; private set; }
            public int UtcOffset { get; private set; }
            public int Crc { get; private set; }
            public ReadOnlyCollection<MtbChannelOffset> Channels { get; private set; }

            /// <summary>
            /// Fixed offsets cover the first 56 bytes. The channel blocks follow back to back, each
            /// sized by MtbChannelOffset.Generate, and the trailer fields are then placed relative
            /// to where the last block ends. Example: S8 has 8 blocks of 96 bytes, so the trailer
            /// starts at 56 + 768 = 824, the total records at 828 and the CRC at 950. Version 2 S20
            /// has 20 blocks of 96 bytes, giving 1976; version 1 S20 has 20 blocks of 136 bytes,
            /// giving 2776.
            /// </summary>
            public static MtbHeaderOffsets Generate(byte fileVersion)
            {
                var channelCount = fileVersion == S8FileVersion ? S8ChannelCount : S20ChannelCount;
                var offsets = new MtbHeaderOffsets {
                    BlockId = 0,
                    Size = 4,
                    FileVersion = 6,
                    Flags = 8,
                    AnalogFirmwareVersion = 10,
                    AnalogHardwareVersion = 12,
                    DigitalHardwareVersion = 14,
                    FileCreationTime = 16,
                    LoggingStartTime = 24,
                    LoggingStopTime = 32,
                    FactoryCalibrationDate = 40,
                    ReadingInterval = 48,
                    ChannelData = 56
                };
                
                int offset = offsets.ChannelData;
                var channels = new List<MtbChannelOffset>();
                for (int i = 0; i < channelCount; i++)
                {
                    MtbChannelOffset channelOffset;
                    // Each call returns the start of the next block, which is how the blocks are
                    // laid out one after another.
                    offset = MtbChannelOffset.Generate(offset, fileVersion, out channelOffset);
                    channels.Add(channelOffset);
                }

                offsets.Channels = channels.AsReadOnly();

                offsets.SerialNumber = offset;
                offsets.TotalRecords = offset + 4;
                offsets.TotalReadings = offset + 8;
                offsets.TotalReadingValues = offset + 12;
                offsets.ActiveChannelCount = offset + 16;
                offsets.ReadingIntervalId = offset + 17;
                offsets.ReadingsPerRecord = offset + 18;
                if (fileVersion == S8FileVersion)
                    offsets.RecordLength = offset + 19; // S8 only
                offsets.GuiVersion = offset + 20;
                offsets.KernelVersion = offset + 22;
                offsets.FileName = offset + 24;
                offsets.SessionName = offset + 48;
                // The ambient calibration doubles are used only when a device has more than 8
                // channels and both ambient flags are set.
                offsets.AmbientCalibrationGain = offset + 104;
                offsets.AmbientCalibrationOffset = offset + 112;
                if (fileVersion > S8FileVersion)
                    offsets.RecordLength = offset + 120; // S20 (V1 and V2) only
                offsets.UtcOffset = offset + 124;
                offsets.Crc = offset + 126;

                return offsets;
            }
        }

        private class MtbChannelOffset
        {
            public int Flags { get; private set; }
            public int SensorType { get; private set; }
            public int MeasurementType { get; private set; }
            public int Unit { get; private set; }
            public int ChannelMode { get; private set; }
            public int CalibrationGain { get; private set; }
            public int CalibrationOffset { get; private set; }
            public int HighAlarmThreshold { get; private set; }
            public int LowAlarmThreshold { get; private set; }
            public int EngineeringUnitGain { get; private set; }
            public int EngineeringUnitOffset { get; private set; }
            public int MinimumReading { get; private set; }
            public int MaximumReading { get; private set; }
            public int AverageReading { get; private set; }
            public int EngineeringUnitLongName { get; private set; }
            public int EngineeringUnitShortName { get; private set; }
            public int UserChannelName { get; private set; }

            /// <summary>
            /// Fills in every field position of one channel block from its start and returns the
            /// offset just past the block. S8 blocks are always 96 bytes. S20 blocks are 64 plus
            /// twice a name length, which is 36 for version 1 and 16 for version 2, giving 136 or
            /// 96 bytes; the long name, short name (8 bytes) and user channel name follow one
            /// another inside that space. UserChannelName is set only for S20.
            /// </summary>
            public static int Generate(int startOffset, byte fileVersion, out MtbChannelOffset channel)
            {
                channel = new MtbChannelOffset {
                    Flags               = startOffset + 0, // UInt16
                    SensorType          = startOffset + 2, // byte
                    MeasurementType     = startOffset + 3, // byte
                    Unit                = startOffset + 4, // byte
                    ChannelMode         = startOffset + 5, // byte
                    CalibrationGain     = startOffset + 8, // double
                    CalibrationOffset   = startOffset + 16, // double
                    HighAlarmThreshold  = startOffset + 24, // Float
                    LowAlarmThreshold   = startOffset + 28, // Float
                    EngineeringUnitGain = startOffset + 32, // Float
                    EngineeringUnitOffset = startOffset + 36,  // Float
                    MinimumReading = startOffset + 40,
                    MaximumReading = startOffset + 44,
                };
                
                var offset = startOffset;
                if (fileVersion == S8FileVersion)
                {
                    channel.AverageReading            = startOffset + 48;
                    channel.EngineeringUnitLongName   = startOffset + 52;
                    channel.EngineeringUnitShortName  = startOffset + 88;
                    offset = startOffset + 96;
                }
                else
                {
                    // fileVersion reaches this branch only as 1 or 2, so version 2 gets 16 and
                    // version 1 gets 36.
                    var minReadingSizeOnFirmwareV1 = fileVersion > 1 ? 16 : 36;
                    channel.AverageReading            = startOffset + 52;
                    channel.EngineeringUnitLongName   = startOffset + 56;
                    channel.EngineeringUnitShortName  = startOffset + 56 + minReadingSizeOnFirmwareV1;
                    channel.UserChannelName           = startOffset + 64 + minReadingSizeOnFirmwareV1;
                    offset = startOffset + 64 + minReadingSizeOnFirmwareV1 * 2;
                }

                return offset;
            }
        }

        /// <summary>
        /// Aliases for the two record id characters; TryGetDataset accepts only the
        /// converted-and-raw id.
        /// </summary>
        private static class MtbRecordId
        {
            public const char ConvertedOnly = RecordIdConvertedOnly;
            public const char ConvertedAndRaw = RecordIdRaw;
        }

        /// <summary>
        /// Bits of the 16-bit flags word at header offset 8. Each test in this class masks one bit
        /// and compares it with that bit, so other bits never affect the result.
        /// </summary>
        [Flags]
        private enum FileFlags : ushort
        {
            None = 0x00,
            HasAmbient = 0x01,
            HasRawData = 0x02,
            HasTimeZone = 0x04,
            FileTruncated = 0x08,
            Clock24Hour = 0x10,
            HasAmbientCalibration = 0x20,
            UsesRtdForThermocouple = 0x40,
            HasUtf8Text = 0x80,
            HasCanBusData = 0x100,
            HasCanBusChannels = 0x200,
            Has8AnalogChannels = 0x400
        }

        /// <summary>
        /// Bits of the 16-bit flags word at the start of each channel block.
        /// </summary>
        [Flags]
        private enum ChannelFlags : ushort
        {
            None = 0x00,
            Active = 0x01,
            HighAlarmEnabled = 0x02,
            LowAlarmEnabled = 0x04,
            UsesEngineeringUnit = 0x08,
            AlarmOutputNormallyClosed = 0x10
        }

        /// <summary>
        /// Channel mode byte at offset 5 of each channel block. Values 0 to 18 are shared by both
        /// models. Values 19 and 20 have two names each because S8 and S20 give them different
        /// meanings, and the numbering carries on at 21 after the aliases. GetDevice casts values
        /// other than the model's pulse-with-unit and occupied modes into the library enum by
        /// number.
        /// </summary>
        private enum ChannelMode
        {
            Disabled,
            Current20mA,
            Voltage100mV,
            Voltage10V,
            NTC12252,
            NTC210K,
            PT1002,
            PT1003,
            PT1004,
            TCTypeJ,
            TCTypeK,
            TCTypeT,
            TCTypeE,
            TCTypeR,
            TCTypeS,
            TCTypeN,
            TCTypeB,
            Frequency,
            Pulse,
            PulseEngineeringUnitS8,
            OccupiedS8,
            NTC4 = PulseEngineeringUnitS8, //19
            TCTypeC = OccupiedS8, //20
            Voltage50mV, //21
            Voltage1V, //22
            Voltage5V, //23
            Voltage20V, //24
            Voltage35V, //25
            PT5002, //26
            PT5003, //27,
            PT5004, //28,
            PT10002, //29,
            PT10003, //30,
            PT10004, //31,
            Strain120Ohm3V6, //32,
            Strain120Ohm5V, //33
            Strain350Ohm2V5, //34
            Strain350Ohm3V6, //35
            Strain350Ohm5V, //36
            Strain350Ohm10V, //37
            Strain1000Ohm2V5, //38
            Strain1000Ohm3V6, //39
            Strain1000Ohm5V, //40
            Strain1000Ohm10V, //41
            PulseEngineeringUnitS20, //42
            OccupiedS20, //43
            CanBus //44
        }
    }
}
