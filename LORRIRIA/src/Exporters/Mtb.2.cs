using VelleNix;
using VelleNix.Channels;
using VelleNix.Communications.OctPro;
using VelleNix.Configuration;
using VelleNix.Units;
using LORRIRIA.Properties;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;

namespace LORRIRIA.Exporters
{
	/// <summary>
	/// Class to perform operations on .mtb files.
	/// </summary>
	public static class Mtb
	{
		#region Properties and Members
		private const string BlockId = "MTT8";
		private const byte S8FileVersion = 0;
		private const byte S20MinimumFileVersion = 1;
		private const byte MaximumFileVersion = 2;
		private const int FileVersionHeaderOffset = 6;
		private const int MinimumHeaderLength = 8;
		private const int S8ChannelCount = 8;
		private const int S20ChannelCount = 20;
		private const char RecordIdConvertedOnly = 'D';
		private const char RecordIdRaw = 'X';
		private const int RecordDataOffset = 6;
		private const int CrcLength = 2;
		internal static string LastError { get; private set; }
		#endregion

		#region .mtb File Header Block and Channel Header Blocks
		private class ChannelBlockOffset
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
			/// Fills in the byte positions of one channel header block that starts at start, and
			/// returns where the next block starts.
			/// </summary>
			public static int Generate(
				int start,
				byte version,
				out ChannelBlockOffset cho)
			{
				var length = start;

				cho = new ChannelBlockOffset();
				cho.Flags = start + 0;
				cho.SensorType = start + 2;
				cho.MeasurementType = start + 3;
				cho.Unit = start + 4;
				cho.ChannelMode = start + 5;

				cho.CalibrationGain = start + 8;
				cho.CalibrationOffset = start + 16;

				cho.HighAlarmThreshold = start + 24;
				cho.LowAlarmThreshold = start + 28;

				cho.EngineeringUnitGain = start + 32;
				cho.EngineeringUnitOffset = start + 36;

				cho.MinimumReading = start + 40;
				cho.MaximumReading = start + 44;

				// The original Nexsys, file version 0, had slightly different offsets.
				if (version == S8FileVersion)
				{
					cho.AverageReading = start + 48;
					cho.EngineeringUnitLongName = start + 52;
					cho.EngineeringUnitShortName = start + 88;
					// Version 0 channel blocks are a fixed 96 bytes, with no user channel name and
					// no padding.
					length = start + 96;
				}
				else
				{
					// Each channel block ends in padding of this size both before and after the
					// short name. Version 2 gives 56 + 16 + 8 + 16 = 96 bytes per channel; version
					// 1 gives 56 + 36 + 8 + 36 = 136 bytes.
					var unusedLength = (version > 1 ? 16 : 36);

					cho.AverageReading = start + 52;
					cho.EngineeringUnitLongName = start + 56;
					length = start + 56;

					length += unusedLength;
					cho.EngineeringUnitShortName = length;
					length += 8;
					cho.UserChannelName = length;
					length += unusedLength;
				}

				return length;
			}
		}

		private class FileBlockOffsets
		{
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
			public ReadOnlyCollection<ChannelBlockOffset> Channels { get; private set; }
			public int SerialNumber { get; private set; }
			public int TotalRecords { get; private set; }
			public int TotalReadings { get; private set; }
			public int TotalReadingValues { get; private set; }
			public int ActiveChannelCount { get; private set; }
			public int ReadingIntervalId { get; private set; }
			public int ReadingsPerRecord { get; private set; }
			public int RecordLength { get; private set; }
			public int GuiVersion { get; private set; }
			public int KernelVersion { get; private set; }
			public int FileName { get; private set; }
			public int SessionName { get; private set; }
			public int AmbientCalibrationGain { get; private set; }
			public int AmbientCalibrationOffset { get; private set; }
			public int UtcOffset { get; private set; }
			public int Crc { get; private set; }

			/// <summary>
			/// Generates the byte offsets based on the given mtb header block format version.
			/// </summary>
			/// <param name="version">The version of the mtb file header block.</param>
			/// <returns>Object containing array of byte offsets.</returns>
			public static FileBlockOffsets Generate(byte version)
			{
				// Version 0 headers always hold 8 channel blocks, and later versions hold 20,
				// whatever the device model.
				var channelsLength = (version == S8FileVersion ? S8ChannelCount : S20ChannelCount);

				var fho = new FileBlockOffsets();
				fho.BlockId = 0;
				fho.Size = 4;
				fho.FileVersion = FileVersionHeaderOffset;
				fho.Flags = 8;
				fho.AnalogFirmwareVersion = 10;
				fho.AnalogHardwareVersion = 12;
				fho.DigitalHardwareVersion = 14;
				fho.FileCreationTime = 16;
				fho.LoggingStartTime = 24;
				fho.LoggingStopTime = 32;
				fho.FactoryCalibrationDate = 40;
				fho.ReadingInterval = 48;
				fho.ChannelData = 56;

				var offset = fho.ChannelData;
				var chos = new List<ChannelBlockOffset>();
				for (var i = 0; i < channelsLength; i++)
				{
					ChannelBlockOffset cho;
					offset = ChannelBlockOffset.Generate(offset, version, out cho);
					chos.Add(cho);
				}

				fho.Channels = chos.AsReadOnly();

				// The trailing fields follow the last channel block. Version 0 puts this at 56 + 8
				// * 96 = 824, version 1 at 56 + 20 * 136 = 2776, and version 2 at 56 + 20 * 96 =
				// 1976.
				fho.SerialNumber = offset;
				fho.TotalRecords = offset + 4;
				fho.TotalReadings = offset + 8;
				fho.TotalReadingValues = offset + 12;
				fho.ActiveChannelCount = offset + 16;
				fho.ReadingIntervalId = offset + 17;
				fho.ReadingsPerRecord = offset + 18;

				if (version == S8FileVersion)
				{
					// In version 0 the record length is a single byte placed here. Later versions
					// store it as a ushort at offset + 120.
					fho.RecordLength = offset + 19;
				}

				fho.GuiVersion = offset + 20;
				fho.KernelVersion = offset + 22;
				fho.FileName = offset + 24;
				fho.SessionName = offset + 48;
				fho.AmbientCalibrationGain = offset + 104;
				fho.AmbientCalibrationOffset = offset + 112;

				if (version != S8FileVersion)
				{
					fho.RecordLength = offset + 120;
				}

				fho.UtcOffset = offset + 124;
				// The header CRC takes the last two bytes, so a version 2 header needs at least
				// 1976 + 126 + 2 = 2104 bytes.
				fho.Crc = offset + 126;

				return fho;
			}
		}
		#endregion

		#region Attribute Flag Values and Priority

		/// <summary>
		/// The file attributes available in .mtb files.
		/// </summary>
		[Flags]
		private enum FileFlags : ushort
		{
			/// <summary>
			/// No extended attributes.
			/// </summary>
			None = 0,

			/// <summary>
			/// Ambient attributes exist for file.
			/// </summary>
			HasAmbient = 1,

			/// <summary>
			/// Raw ADC attributes exist for samples in file.
			/// </summary>
			HasRawData = 2,

			/// <summary>
			/// Time zone attributes exist for file.
			/// </summary>
			HasTimeZone = 4,

			/// <summary>
			/// File has been truncated to remove readings containing missing values.
			/// </summary>
			FileTruncated = 8,

			/// <summary>
			/// File Display Time Option, false for 12 hour, true for 24 hour.
			/// </summary>
			Clock24Hour = 16,

			/// <summary>
			/// Ambient channel has calibration.
			/// </summary>
			HasAmbientCalibration = 32,

			/// <summary>
			/// Temperature data may be a combination of PRT and Thermocouple channels.
			/// </summary>
			UsesRtdForThermocouple = 64,

			/// <summary>
			/// Text data is UTF-8 encoded.
			/// </summary>
			HasUtf8Text = 128,

			/// <summary>
			/// File has CAN bus data.
			/// </summary>
			HasCanBusData = 256,

			/// <summary>
			/// File has CAN bus channels.
			/// </summary>
			HasCanBusChannels = 512,

			/// <summary>
			/// File has the PRIRONOR-Nexsys eight analog channel format.
			/// </summary>
			Has8AnalogChannels = 1024,
		}

		/// <summary>
		/// Provide accessors for the attributes of the current channel.
		/// </summary>
		[Flags]
		private enum ChannelFlags : ushort
		{
			None = 0,                    // channel disabled
			Active = 1 << 0,             // channel enabled
			HighAlarmEnabled = 1 << 1,   // channel High Alarm enabled
			LowAlarmEnabled = 1 << 2,    // channel Low Alarm enabled
			UsesEngineeringUnit = 1 << 3, // true if this channel has an alternate engineering unit defined.
			AlarmOutputNormallyClosed = 1 << 4, // true if alarm output state is normally closed.
		}

		/// <summary>
		/// Channel mode ids stored in the .mtb channel header blocks.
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

			/// <summary>
			/// These share ids with the S8 pulse engineering unit and occupied modes. Which meaning
			/// applies depends on the model, as resolved in GetDevice.
			/// </summary>
			NTC4 = PulseEngineeringUnitS8,
			TCTypeC = OccupiedS8,
			Voltage50mV = 21,
			Voltage1V = 22,
			Voltage5V = 23,
			Voltage20V = 24,
			Voltage35V = 25,

			PT5002 = 26,
			PT5003 = 27,
			PT5004 = 28,
			PT10002 = 29,
			PT10003 = 30,
			PT10004 = 31,

			Strain120Ohm3V6 = 32,
			Strain120Ohm5V = 33,

			Strain350Ohm2V5 = 34,
			Strain350Ohm3V6 = 35,
			Strain350Ohm5V = 36,
			Strain350Ohm10V = 37,

			Strain1000Ohm2V5 = 38,
			Strain1000Ohm3V6 = 39,
			Strain1000Ohm5V = 40,
			Strain1000Ohm10V = 41,

			PulseEngineeringUnitS20 = 42,
			OccupiedS20 = 43,

			CanBus = 44,
		}

		private static class RecordIdentifier
		{
			public const char ConvertedOnly = RecordIdConvertedOnly;
			public const char ConvertedAndRaw = RecordIdRaw;
		}

		#endregion

		#region Internal Functions

		/// <summary>
		/// Parses a device and its datapoints out of a local .mtb file.
		/// </summary>
		/// <param name="filePath">.mtb file to parse.</param>
		/// <returns>Whether the parse was a success.</returns>
		public static bool TryGetDataset(
			string filePath,
			out Dataset dataset)
		{
			dataset = null;

			FileFlags fileFlags;
			Device device;
			var rawDatapoints = new List<byte>();

			using (var mtbStream = new FileStream(filePath, FileMode.Open, FileAccess.Read))
			{
				// Read File ID.
				var fileIdBytes = new byte[4];
				if (mtbStream.Read(fileIdBytes, 0, fileIdBytes.Length) != fileIdBytes.Length
					|| !string.Equals(BlockId, new string(fileIdBytes.Select(value => (char)value).ToArray())))
				{
					LastError = ExceptionsRes.UnrecognizedFileFormat;
					return false;
				}

				// Read File Length.
				var headerLengthBytes = new byte[2];
				if (mtbStream.Read(headerLengthBytes, 0, headerLengthBytes.Length) != headerLengthBytes.Length
					|| BitConverter.ToUInt16(headerLengthBytes, 0) < MinimumHeaderLength)
				{
					LastError = ExceptionsRes.UnrecognizedFileFormat;
					return false;
				}

				// Read the Headers to attain attribute data.
				var headerLength = BitConverter.ToUInt16(headerLengthBytes, 0);
				var headerBytes = new byte[headerLength];
				// The signature and length bytes are put back at the front so that the CRC test
				// covers the whole header as stored in the file.
				fileIdBytes.CopyTo(headerBytes, 0);
				headerLengthBytes.CopyTo(headerBytes, fileIdBytes.Length);
				// MinimumHeaderLength is 8, so this is never negative. It only guarantees that the
				// version byte at offset 6 exists.
				var headerBytesLengthLeft = headerLength - fileIdBytes.Length - headerLengthBytes.Length;
				if (mtbStream.Read(headerBytes, fileIdBytes.Length + headerLengthBytes.Length, headerBytesLengthLeft) != headerBytesLengthLeft)
				{
					LastError = ExceptionsRes.UnrecognizedFileFormat;
					return false;
				}

				var crcGenerator = new CRCGenerator(CRCGenerator.CRCType.CRCCCITT);

				if (!crcGenerator.Test(headerBytes))
				{
					LastError = ExceptionsRes.UnrecognizedFileFormat;
					return false;
				}

				var mtbTableFormatVersion = headerBytes[FileVersionHeaderOffset];
				if (mtbTableFormatVersion < S8FileVersion ||
					mtbTableFormatVersion > MaximumFileVersion)
				{
					LastError = Resources.UnsupportedExcelVersionTitle;
					return false;
				};

				var ho = FileBlockOffsets.Generate(mtbTableFormatVersion);
				// The offsets for the version must fit inside the declared header before any field
				// is read from them.
				if (headerLength < ho.Crc + CrcLength)
				{
					LastError = ExceptionsRes.UnrecognizedFileFormat;
					return false;
				}

				fileFlags = (FileFlags)BitConverter.ToUInt16(headerBytes, ho.Flags);
				// HasTimeZone is in the low byte of the flags, so testing that byte alone gives
				// the same result as testing the full ushort.
				var utc = ((FileFlags)(headerBytes[ho.Flags + 0])).HasFlag(FileFlags.HasTimeZone);

				// Files without raw ADC data are rejected, because readings are rebuilt only from
				// the raw values.
				if (0 == (fileFlags & FileFlags.HasRawData))
				{
					LastError = ExceptionsRes.UnrecognizedFileFormat;
					return false;
				}

				device = GetDevice(headerBytes, ho, utc);

				// Apply the ambient channel calibration.
				if (fileFlags.HasFlag(FileFlags.HasAmbient) && fileFlags.HasFlag(FileFlags.HasAmbientCalibration) && device.Channels.Count > S8ChannelCount)
				{
					// The ambient channel is taken to be the last virtual channel, and only
					// devices with more than 8 channels receive this calibration.
					var ambientChannel = device.Channels[device.Channels.Count - 1];
					ambientChannel.Calibration[1] = BitConverter.ToDouble(headerBytes, ho.AmbientCalibrationGain);
					ambientChannel.Calibration[0] = BitConverter.ToDouble(headerBytes, ho.AmbientCalibrationOffset);
				}

				// The ambient channel counts as an extra value in each reading when the HasAmbient
				// flag is set.
				var enabledChannels = device.Channels.Count(channel => channel.Enabled) + Convert.ToInt32(fileFlags.HasFlag(FileFlags.HasAmbient));

				var totalRecords = BitConverter.ToInt32(headerBytes, ho.TotalRecords);
				var totalReadings = BitConverter.ToInt32(headerBytes, ho.TotalReadings);
				var totalSecondaryDataPointsToParse = BitConverter.ToInt32(headerBytes, ho.TotalReadingValues);

				// Version 0 holds the record length in one byte, so its records cannot be longer
				// than 255 bytes.
				var recordLengthInBytes =
					mtbTableFormatVersion == S8FileVersion
						? headerBytes[ho.RecordLength]
						: BitConverter.ToUInt16(headerBytes, ho.RecordLength);

				// Each row in the file has a 6 byte header value before the body of the 2-byte unsigned sensor values.
				var headerSizeInBytes = 6;
				// Records after version 0 carry a two-byte length field instead of one, which
				// makes the record header 7 bytes.
				if (mtbTableFormatVersion > 0)
				{
					headerSizeInBytes += 1;
				}

				if (recordLengthInBytes < headerSizeInBytes + CrcLength)
				{
					LastError = ExcelRes.FileHasNoReadingsOrBadFormat;
					return false;
				}

				// The last two bytes are CRC.
				var readingsBytesToParsePerRecord = (recordLengthInBytes - headerSizeInBytes - 2) / sizeof(ushort);

				// If the numbers in headers don't work out as you'd expect, there are probably no readings.
				if (totalRecords == 0 || totalSecondaryDataPointsToParse == 0 || enabledChannels == 0)
				{
					LastError = ExcelRes.FileHasNoReadings;
					return false;
				}

				// If the file was truncated for broken datapoints, we need to trim the table so that it has the correct readings count.
				if (fileFlags.HasFlag(FileFlags.FileTruncated))
				{
					// For example, 900 stored values across 9 enabled channels give a reading
					// count of 100.
					totalReadings = totalSecondaryDataPointsToParse / enabledChannels;
				}

				for (var i = 0; i < totalRecords; i++)
				{
					var recordBytes = new byte[recordLengthInBytes];
					var recordDatapoints = new byte[readingsBytesToParsePerRecord];

					if (mtbStream.Read(recordBytes, 0, recordBytes.Length) != recordBytes.Length)
					{
						LastError = ExcelRes.FileHasNoReadingsOrBadFormat;
						return false;
					}

					// Validate readings.
					var recordFormatVersion = mtbTableFormatVersion == 0 ? recordBytes[1] : BitConverter.ToUInt16(recordBytes, 1);

					// Each record must start with the raw-data id, store its own length, and pass
					// the same CRC-CCITT test as the header. Any failure stops the whole parse.
					if (recordBytes[0] != RecordIdRaw || recordFormatVersion != recordBytes.Length || !crcGenerator.Test(recordBytes))
					{
						LastError = ExcelRes.FileHasNoReadingsOrBadFormat;
						return false;
					}

					Array.Copy(recordBytes, headerSizeInBytes + readingsBytesToParsePerRecord, recordDatapoints, 0, recordDatapoints.Length);
					rawDatapoints.AddRange(recordDatapoints);
				}

				// Position reader in place to collect minimum and maximum values.
				var firstAddressOfMaximumsBlock = totalReadings * readingsBytesToParsePerRecord;
				device.SetAddress(firstAddressOfMaximumsBlock);
			}

			// Convert the data to readings.
			dataset = device.TranslateDataToReading(rawDatapoints.ToArray());
			// The file carries no download date, so the minimum date is set in its place.
			dataset.UpdateDownloadDate(DateTime.MinValue);

			return true;
		}

		/// <summary>
		/// Builds a virtual device from the mtb file headers.
		/// </summary>
		/// <param name="headerBytes">The file header block.</param>
		/// <param name="offsets">The byte offsets of the header block.</param>
		/// <param name="treatTimesAsUtc">Whether the header times carry a time zone.</param>
		/// <returns>The virtual device.</returns>
		private static Device GetDevice(
			byte[] headerBytes,
			FileBlockOffsets offsets,
			bool treatTimesAsUtc)
		{
			var fileVersion = headerBytes[offsets.FileVersion];
			var fileFlags = (FileFlags)BitConverter.ToUInt16(headerBytes, offsets.Flags);
			var newSViceChannels = fileFlags.HasFlag(FileFlags.Has8AnalogChannels);
			var model = fileVersion == S8FileVersion
				? Device.DeviceModel.OctProS8
				: (newSViceChannels ? Device.DeviceModel.OctProAnalog8 : Device.DeviceModel.OctProAnalog20);
			var totalTotalChanneks = model == Device.DeviceModel.OctProS8 ? S8ChannelCount : S20ChannelCount;
			var prefixChannels = model != Device.DeviceModel.OctProAnalog20 ? 8 : 16;
			var suffixChannels = model == Device.DeviceModel.OctProS8 ? 0 : 4;

			var blockMeasurementCount = totalTotalChanneks;

			var dgp = Device.CreateVirtualDevice(model) as OctProAnalog;

			var loggingStart = headerBytes.ToFileDateTimeFromLinuxEpoch(offsets.LoggingStartTime, treatTimesAsUtc).ToLocalTime();
			var loggingStop = headerBytes.ToFileDateTimeFromLinuxEpoch(offsets.LoggingStopTime, treatTimesAsUtc).ToLocalTime();
			var serialNumber = headerBytes.ToOctProSerialNumber(offsets.SerialNumber);
			var calibrationDate = headerBytes.ToFileDateTimeFromLinuxEpoch(offsets.FactoryCalibrationDate, treatTimesAsUtc).ToLocalTime().Date;
			// The interval is stored in microseconds, so 1000000 becomes a 1 second reading rate.
			var readingInterval = BitConverter.ToUInt64(headerBytes, offsets.ReadingInterval) / 1000000D; // File microseconds
			var analogSoftwareVersion = headerBytes.ToVersion(offsets.AnalogFirmwareVersion);
			var analogHardwareVersion = headerBytes.ToVersion(offsets.AnalogHardwareVersion);
			var digitalHardwareVersion = headerBytes.ToVersion(offsets.DigitalHardwareVersion);
			var guiSoftwareVersion = headerBytes.ToVersion(offsets.GuiVersion);
			var kernelVersion = headerBytes.ToVersion(offsets.KernelVersion);
			// Without the time zone flag, the machine's current offset is used. With it, the
			// stored value is in minutes, so -300 becomes minus 5 hours.
			var tzOffset = !treatTimesAsUtc
							? DateTimeOffset.Now.Offset
							: TimeSpan.FromMinutes(BitConverter.ToInt16(headerBytes, offsets.UtcOffset));

			dgp.TimeZoneOffset = tzOffset;
			dgp.StartDate = loggingStart;
			dgp.StopDate = loggingStop;
			dgp.SerialNumber = serialNumber;
			dgp.CalibrationDate = calibrationDate;
			dgp.ReadingRate = new Device.ReadingRateInfo(readingInterval);

			dgp.ModelInformation.UpdateRevision(analogSoftwareVersion);
			dgp.HardwareRevision = analogHardwareVersion;
			dgp.DigitalHardwareVersion = digitalHardwareVersion;
			dgp.DigitalSoftwareVersion = guiSoftwareVersion;
			dgp.KernelVersion = kernelVersion;

			var channelIndex = 0;
			for (var j = 0; j < blockMeasurementCount; j++)
			{
				// Only slots that pass this test take the next virtual channel, and channelIndex
				// advances only for them. For the 8-channel model that means blocks 0 to 7 and 16
				// to 19.
				if (j < prefixChannels || j >= blockMeasurementCount - suffixChannels)
				{
					var mtc = dgp.Channels[channelIndex++] as MultiModeChannel;
					var channelOffsets = offsets.Channels[j];

					var flags = (ChannelFlags)BitConverter.ToUInt16(headerBytes, channelOffsets.Flags);
					var mode = (ChannelMode)headerBytes[channelOffsets.ChannelMode];

					// The pulse engineering unit and occupied modes have different ids on S8 and S20 firmware.
					var pulseEngineeringUnitMode = dgp.ModelInformation.Model != Device.DeviceModel.OctProS8
						? ChannelMode.PulseEngineeringUnitS20
						: ChannelMode.PulseEngineeringUnitS8;
					var occupiedMode = dgp.ModelInformation.Model != Device.DeviceModel.OctProS8
						? ChannelMode.OccupiedS20
						: ChannelMode.OccupiedS8;

					// Apart from the two remapped ids, the file mode id is cast straight to the
					// library enum, so both enums must keep the same numbering.
					mtc.Mode = mode == pulseEngineeringUnitMode
						? VelleNix.Communications.OctPro.ChannelMode.Pulse
						: mode == occupiedMode
						? VelleNix.Communications.OctPro.ChannelMode.Disabled
						: (VelleNix.Communications.OctPro.ChannelMode)mode;

					// Handle Effective Gain/Offset
					double gain;
					double offset;
					// Pulse and frequency channels use an identity calibration, and the stored
					// gain and offset are ignored for them.
					if (mtc.Mode == VelleNix.Communications.OctPro.ChannelMode.Pulse ||
						mtc.Mode == VelleNix.Communications.OctPro.ChannelMode.Frequency)
					{
						gain = 1D;
						offset = 0D;
					}
					else
					{
						gain = BitConverter.ToDouble(headerBytes, channelOffsets.CalibrationGain);
						offset = BitConverter.ToDouble(headerBytes, channelOffsets.CalibrationOffset);
					}

					mtc.Calibration[1] = gain;
					mtc.Calibration[0] = offset;

					// Handle Engineering Unit Alarm Thresholds
					double lowAlarmThreshold;
					double highAlarmThreshold;

					// A pulse channel stores its thresholds as 32-bit counts, while every other
					// mode stores them as 32-bit floats in the same slots.
					if (mode == ChannelMode.Pulse)
					{
						lowAlarmThreshold = BitConverter.ToUInt32(headerBytes, channelOffsets.LowAlarmThreshold);
						highAlarmThreshold = BitConverter.ToUInt32(headerBytes, channelOffsets.HighAlarmThreshold);
					}
					else
					{
						lowAlarmThreshold = BitConverter.ToSingle(headerBytes, channelOffsets.LowAlarmThreshold).ToDoubleExact();
						highAlarmThreshold = BitConverter.ToSingle(headerBytes, channelOffsets.HighAlarmThreshold).ToDoubleExact();
					}

					var alarmStatus = mtc.AlarmSettings;

					if (flags.HasFlag(ChannelFlags.HighAlarmEnabled))
					{
						alarmStatus.Status.IsHighAlarmEnabled = true;
						alarmStatus.AlarmSetpoint.High = highAlarmThreshold;
					}

					if (flags.HasFlag(ChannelFlags.LowAlarmEnabled))
					{
						alarmStatus.Status.IsLowAlarmEnabled = true;
						alarmStatus.AlarmSetpoint.Low = lowAlarmThreshold;
					}

					// Apply Engineering Units.
					if (flags.HasFlag(ChannelFlags.UsesEngineeringUnit))
					{
						var engineeringUnitGain = BitConverter.ToSingle(headerBytes, channelOffsets.EngineeringUnitGain).ToDoubleExact();

						// A zero gain would turn the alarm conversion below into a division by
						// zero, so it is treated as 1.
						if (engineeringUnitGain == 0)
						{
							engineeringUnitGain = 1;
						}

						var engineeringUnitOffset = BitConverter.ToSingle(headerBytes, channelOffsets.EngineeringUnitOffset).ToDoubleExact();

						var engineeringUnitLongName = headerBytes.ToASCIIString(channelOffsets.EngineeringUnitLongName, 36);
						var engineeringUnitShortName = headerBytes.ToASCIIString(channelOffsets.EngineeringUnitShortName, 8);

						if (flags.HasFlag(ChannelFlags.LowAlarmEnabled))
						{
							// Thresholds are stored in engineering units and are converted back to
							// sensor units. With gain 2 and offset 10, a threshold of 50 becomes
							// (50 - 10) / 2 = 20.
							alarmStatus.AlarmSetpoint.Low = (alarmStatus.AlarmSetpoint.Low - engineeringUnitOffset) / engineeringUnitGain;
						}

						if (flags.HasFlag(ChannelFlags.HighAlarmEnabled))
						{
							alarmStatus.AlarmSetpoint.High = (alarmStatus.AlarmSetpoint.High - engineeringUnitOffset) / engineeringUnitGain;
						}

						// The alarm bytes are refreshed here after the conversion, and again below
						// for channels without an engineering unit.
						mtc.AlarmSettingsConfigParameter.UpdateBytes();

						var engineeringUnit = new EngineeringUnit(mtc.SensorUnit)
						{
							Gain = engineeringUnitGain * mtc.SensorUnit.Gain,
							Offset = engineeringUnitOffset,
							Description = engineeringUnitLongName,
							Label = engineeringUnitShortName,
						};
						mtc.EngineeringUnit = engineeringUnit;
						mtc.IsEngineeringUnitEnabled = true;
						mtc.EngineeringUnitConfigParameter.UpdateBytes();

					}

					mtc.AlarmSettingsConfigParameter.UpdateBytes();
				}
			}

			// This runs after every channel has been configured, so the device configuration
			// reflects the final channel settings.
			dgp.UpdateConfigurationParameters(dgp.Configuration);

			return dgp;
		}
		#endregion
	}
}
