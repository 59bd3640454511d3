/*
 * Defines the common BTemp-series device. LoadConfigParameters maps each setting to its byte
 * offset in the configuration image and adds trigger, engineering-unit, calibration and alarm
 * entries according to Features. Trigger and alarm settings attach to the last measurement
 * channel, so they depend on the channels being set up first. Reading decoding strips two flag
 * bits from a status byte, turns them into an annotation shared by all channel values, and defers
 * to the base parser for the values. ToggleButtonsBlocked flips the button lock by command and
 * confirms the change by re-reading the configuration.
 */
using System;
using System.Linq;
using VelleNix.Channels;
using VelleNix.Configuration;
using VelleNix.Configuration.PowerStatus;
using VelleNix.Properties;
using MTCommon.Extensions;

namespace VelleNix.Definitions.SeriesBTemp
{
	internal abstract class SeriesBTempDevice : Device_BoardR
	{
		#region Protected Methods

		/// <summary>
		/// Bit 13 of the first four configuration bytes is the buttons-blocked flag; the LCD
		/// subclass repeats this read and adds the unit bit.
		/// </summary>
		protected override void TranslateStatusFlags()
		{
			base.TranslateStatusFlags();

			byte[] b = new byte[4];
			Array.Copy(Configuration, 0, b, 0, 4);
			StatusFlags.BTempButtonsBlocked = b.BitTest(13);
		}

		protected override void LoadConfigParameters()
		{
			// Each entry takes its byte offset in the configuration image first; where a second
			// number is given, it is the field length in bytes, so each field ends where the next
			// one begins.
			this.ConfigParameters[ConfigTypes.PowerStatus] = new BTempPowerStatusConfigParameter(4);
			this.ConfigParameters[ConfigTypes.ChannelEnable] = new ChannelEnableConfigParameter(8, 1);
			this.ConfigParameters[ConfigTypes.Address] = new AddressConfigParameter(9, 4);
			this.ConfigParameters[ConfigTypes.Wrap] = new WrapConfigParameter(13, 4);
			this.ConfigParameters[ConfigTypes.LaunchDateTimeZone] = new LaunchDateTimeZoneConfigParameter(17, 2, Endianness.LittleEndian, this.Features.HasInternalClock);
			// TicksPerDay / 86400 is ticks per second, since a day has 86400 seconds; for example,
			// 864000 ticks per day gives 10, and integer division drops any remainder.
			this.ConfigParameters[ConfigTypes.Clock] = new SystemTimeConfigParameter("SystemTime", 19, 8, this.Features.TicksPerDay / 86400);
			this.ConfigParameters[ConfigTypes.AwakeTime] = new AwakeTimeConfigParameter(27);
			this.ConfigParameters[ConfigTypes.UpTime] = new UpTimeConfigParameter(30);
			this.ConfigParameters[ConfigTypes.BootCounts] = new BootCountConfigParameter(34);
			this.ConfigParameters[ConfigTypes.LifeTimeReadings] = new TotalMeasurementsConfigParameter(36);
			this.ConfigParameters[ConfigTypes.StartDate] = new StartDateConfigParameter(40, 8, this.Features.TicksPerDay / 86400);
			this.ConfigParameters[ConfigTypes.StopDate] = new StopDateConfigParameter(48, 8, this.Features.TicksPerDay / 86400);
			this.ConfigParameters[ConfigTypes.StopAddress] = new StopAddressConfigParameter(56);
			this.ConfigParameters[ConfigTypes.ReadingRate] = new ExtendedReadingRateConfigParameter(60);
			this.ConfigParameters[ConfigTypes.SerialNumber] = new SerialNumberConfigParameter(64, 4);
			this.ConfigParameters[ConfigTypes.DeviceID] = new DeviceIDConfigParameter(68, 12);
			this.ConfigParameters[ConfigTypes.Password] = new PasswordConfigParameter(80, Endianness.BigEndian);

			// Runs before the trigger, engineering-unit and alarm steps below, each of which reads
			// MeasurementChannels.
			InitializeChannels(147);

			//Triggering
			this.ConfigParameters[ConfigTypes.TriggerCount] = new TriggerCountConfigParameter(84, 4);

			if (this.Features.TriggerFeatures.HasTrigger)
			{
				SetTriggerConfigParameter();
			}

			// The thermocouple type and the engineering-unit status both sit at offset 111, so
			// only one of the two branches registers an entry there.
			if (this.Features.DeviceType == SpecialDeviceType.Thermocouple)
			{
				this.ConfigParameters[ConfigTypes.SpecialDeviceType] = new ThermocoupleTypeConfigParameter(111, false);
			}
			// Initialize Engineering Units
			else if (Features.HasEngineeringUnits)
			{
				//Load Engineering Unit Status Configuration Parameters
				ConfigParameters[ConfigTypes.EngineeringUnitsStatus] = new Rev2EngineeringUnitStatusConfigParameter(111);

				// Only the first channel with engineering units gets the parameter; if there is
				// none, only the status entry is registered.
				VelleNix.Channels.Channel engineeringUnitChannel = this.MeasurementChannels
					.Where(b => b.HasEngineeringUnits)
					.FirstOrDefault();

				//Load Rev 2 Engineering Units Configuration Parameter
				if (engineeringUnitChannel != null)
					engineeringUnitChannel.EngineeringUnitConfigParameter = new Rev2EngineeringUnitParameter(111, this.ConfigParameters, engineeringUnitChannel.DisplayUnit);
			}

			if (this.Features.RequiresCalibration)
			{
				ConfigParameters[ConfigTypes.CalibrationID] = new CalibrationIDConfigParameter(143);
				ConfigParameters[ConfigTypes.CalibrationDate] = new CalibrationDateConfigParameter(145, 2, this.Features.HasInternalClock);
			}

			ConfigParameters[ConfigTypes.EnhancedErrorCode] = new EnhancedErrorCodeConfigParameter(267);
			ConfigParameters[ConfigTypes.HardwareRevision] = new HardwareRevisionConfigParameter(271);
			
			//Alarms
			if (Features.AlarmFeatures.HasAlarm)
			{
				SetAlarmConfigParameter();
			}

			// The five error counters are consecutive two-byte fields from 273 to 282, followed by
			// the four-byte build revision at 283.
			ConfigParameters[ConfigTypes.RealTimeClockErrorCount] = new UInt16ConfigParameter("RealTimeClockErrCount", 273);
			ConfigParameters[ConfigTypes.AdcErrorCount] = new UInt16ConfigParameter("AdcErrorCount", 275);
			ConfigParameters[ConfigTypes.FlashErrorCount] = new UInt16ConfigParameter("FlashErrorCount", 277);
			ConfigParameters[ConfigTypes.EepromErrorCount] = new UInt16ConfigParameter("EepromErrorCount", 279);
			ConfigParameters[ConfigTypes.GenericErrorCount] = new UInt16ConfigParameter("GenericErrorCount", 281);
			ConfigParameters[ConfigTypes.BuildRevision] = new UInt32ConfigParameter("BuildRevision", 283);
		}

		/// <summary>
		/// Sets the Alarm Configuration Parameter
		/// </summary>
		protected override void SetAlarmConfigParameter()
		{
			// Last() throws InvalidOperationException if there are no measurement channels.
			VelleNix.Channels.Channel measChannel = this.MeasurementChannels.Last();

			// The length is one status byte, plus two values of the channel's length, plus four
			// delay bytes when alarm delay is supported; a channel of length 2 with alarm delay
			// gives 1 + 4 + 4 = 9.
			int settingByteLength = 1 + (measChannel.Length * 2) + (this.Features.AlarmFeatures.HasAlarmDelay ? 4 : 0);

			//Load Alarm Configuration Parameters which are the same regardless of channel
			ConfigParameters[ConfigTypes.AlarmSettings] = measChannel.AlarmSettingsConfigParameter = new RawAlarmSettingsParameter(215, settingByteLength, Endianness.LittleEndian,
				this.Features.TicksPerDay, this.Features.AlarmFeatures.HasAlarmDelay,
				this.Features.AlarmFeatures.HasCumulativeAlarmDelay, measChannel);
		}

		/// <summary>
		/// Sets the Trigger Configuration Parameter
		/// </summary>
		protected override void SetTriggerConfigParameter()
		{
			// Like the alarm settings, the trigger is attached to the last measurement channel,
			// which is then flagged HasTrigger.
			VelleNix.Channels.Channel measChannel = this.MeasurementChannels.Last();
			this.ConfigParameters[ConfigTypes.TriggerSettings] = new PR1000TriggerSettingsConfigParameter(89, measChannel);
			measChannel.HasTrigger = true;
		}

		protected override void ToggleConfiguration(bool wake)
		{
			// The wake argument is ignored; toggling configuration always wakes the device.
			this.Wake();
		}

		protected override void TranslateReadingFromBytes(ReadingValue readingValue, byte[] reading, bool steady)
		{
			int offset = 0;
			// Timestamp bytes, when present, come before the channel data, so the status byte
			// index shifts past them.
			if (this.NeedsTimeStamps)
			{
				offset += this.Features.TimestampByteLength;
			}

			string annotation = string.Empty;
			// The status byte is the last byte of the first channel's value; with a channel length
			// of 2 and 4 timestamp bytes, it is reading[5].
			int statusByteIndex = this.MeasurementChannels[0].Length - 1 + offset;
			byte b = reading[statusByteIndex];
			bool parseExternalTimeStamp = b.BitTest(7);
			bool parseErrorFlag = b.BitTest(6);
			// Clearing bits 7 and 6 and writing the byte back keeps the flags out of the value the
			// base class parses; the caller's array is changed in place.
			b &= 0b0011_1111;
			reading[statusByteIndex] = b;

			// The timestamp annotation is added only when the reading has no Data and bit 7 is
			// set; format "g" gives the local short date and time.
			if ((readingValue.Data == null || readingValue.Data.Length == 0) && parseExternalTimeStamp)
			{
				annotation = readingValue.TimeStamp.ToLocalTime().ToString("g");
			}

			// Add the error flag to the bottom of the annotation
			if (parseErrorFlag)
			{
				if (!string.IsNullOrWhiteSpace(annotation))
				{
					annotation += Environment.NewLine;
				}

				annotation += Resources.ReadingError;
			}

			// Annotations are assigned after the base call, so every entry of ChannelValues gets
			// the same text, which is an empty string when neither flag was set.
			base.TranslateReadingFromBytes(readingValue, reading, steady);

			foreach (ReadingData channelValue in readingValue.ChannelValues)
			{
				channelValue.Annotation = annotation;
			}
		}

		protected override ReadingStatus DecodeStatusBytes(byte[] status, int startIndex, int length)
		{
			// Always reports OK; this series handles its flag bits in TranslateReadingFromBytes.
			return ReadingStatus.OK;
		}

		#endregion Protected Methods

		protected override void IntializeSupportedReadingRates()
		{
			// Each key equals the value passed to its ReadingRateInfo.
			SupportedReadingRatesDefinitions.Add(1, new ReadingRateInfo(1));
			SupportedReadingRatesDefinitions.Add(2, new ReadingRateInfo(2));
			SupportedReadingRatesDefinitions.Add(3, new ReadingRateInfo(3));
			SupportedReadingRatesDefinitions.Add(4, new ReadingRateInfo(4));
			SupportedReadingRatesDefinitions.Add(5, new ReadingRateInfo(5));
			SupportedReadingRatesDefinitions.Add(6, new ReadingRateInfo(6));
			SupportedReadingRatesDefinitions.Add(7, new ReadingRateInfo(7));
			SupportedReadingRatesDefinitions.Add(8, new ReadingRateInfo(8));
			SupportedReadingRatesDefinitions.Add(9, new ReadingRateInfo(9));
			SupportedReadingRatesDefinitions.Add(10, new ReadingRateInfo(10));
			SupportedReadingRatesDefinitions.Add(15, new ReadingRateInfo(15));
			SupportedReadingRatesDefinitions.Add(30, new ReadingRateInfo(30));
			SupportedReadingRatesDefinitions.Add(60, new ReadingRateInfo(60));
			SupportedReadingRatesDefinitions.Add(120, new ReadingRateInfo(120));
			SupportedReadingRatesDefinitions.Add(180, new ReadingRateInfo(180));
			SupportedReadingRatesDefinitions.Add(240, new ReadingRateInfo(240));
			SupportedReadingRatesDefinitions.Add(300, new ReadingRateInfo(300));
			SupportedReadingRatesDefinitions.Add(360, new ReadingRateInfo(360));
			SupportedReadingRatesDefinitions.Add(420, new ReadingRateInfo(420));
			SupportedReadingRatesDefinitions.Add(480, new ReadingRateInfo(480));
			SupportedReadingRatesDefinitions.Add(540, new ReadingRateInfo(540));
			SupportedReadingRatesDefinitions.Add(600, new ReadingRateInfo(600));
			SupportedReadingRatesDefinitions.Add(900, new ReadingRateInfo(900));
			SupportedReadingRatesDefinitions.Add(1800, new ReadingRateInfo(1800));
			SupportedReadingRatesDefinitions.Add(3600, new ReadingRateInfo(3600));
			SupportedReadingRatesDefinitions.Add(7200, new ReadingRateInfo(7200));
			SupportedReadingRatesDefinitions.Add(10800, new ReadingRateInfo(10800));
			SupportedReadingRatesDefinitions.Add(14400, new ReadingRateInfo(14400));
			SupportedReadingRatesDefinitions.Add(18000, new ReadingRateInfo(18000));
			SupportedReadingRatesDefinitions.Add(21600, new ReadingRateInfo(21600));
			SupportedReadingRatesDefinitions.Add(28800, new ReadingRateInfo(28800));
			SupportedReadingRatesDefinitions.Add(43200, new ReadingRateInfo(43200));
		}

		protected override bool HasTriggerSettings => true;

		/// <summary>
		/// A new bootloader object is created on every access.
		/// </summary>
		internal override Bootloader Bootloader => new BootloaderBTemp(Stream);
		internal void ToggleButtonsBlocked(bool buttonsBlocked)
		{
			if(this.StatusFlags.BTempButtonsBlocked == buttonsBlocked)
				return;

			// Up to three tries are made, each sending the toggle command and re-reading the
			// configuration to confirm the flag; if no try reaches the wanted state, or
			// COMConnected stays false, a TimeoutException is thrown.
			for(int i = 0; i < 3; i++)
			{
				if(this.COMConnected)
				{
					Stream?.SendCommandCollectResponse(CommandSet.CommandNoResponse(COMCommand.BTLCDToggleBlockedButtons));

					this.UpdateConfiguration();

					if (this.StatusFlags.BTempButtonsBlocked == buttonsBlocked)
						return;
				}
			}

			throw new TimeoutException(string.Format(ExceptionsRes.UnableToWriteParameterFormat, ToString()));
		}

		protected override void InitializeIcon()
		{
			this.Icon = Properties.Resources.BTemp;
		}
	}
}
