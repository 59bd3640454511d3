/*
 * Extends the RHTemp101A_r4 logger with an extra pressure channel appended after the base
 * channels. Its alarm and trigger configuration is bound to the channel at index 2, and
 * HasTriggerSettings reports trigger support.
 */
using System;
using VelleNix.Configuration;
using VelleNix.Channels;
using MTCommon;
using VelleNix.Properties;

using sint16 = System.Int16;
using uint8 = System.Byte;
using uint16 = System.UInt16;


namespace VelleNix
{
	internal class PRHTemp101A : RHTemp101A_r4
	{
		internal PRHTemp101A(ModelInformation modelInformation)
			: base(modelInformation)
		{
		}

		protected override bool HasTriggerSettings => true;

		protected override void InitializeName() { Name = "PRHTemp101A"; Description = "Pressure Humidity Temperature Logger"; }

		//Alarm on the ST pressure channel.
		protected override void SetAlarmConfigParameter()
		{
			// The same parameter object is stored both in ConfigParameters and on the channel. The
			// length argument is one byte plus twice the channel length, plus four when alarm
			// delay is supported; a 2-byte channel gives 5, or 9 with delay.
			ConfigParameters[ConfigTypes.AlarmSettings] = MeasurementChannels[2].AlarmSettingsConfigParameter =
					new CalShiftAlarmSettingsParameter(0xb8, 0x01 + (MeasurementChannels[2].Length * 2) + (Features.AlarmFeatures.HasAlarmDelay ? 4 : 0),
															 Endianness.LittleEndian,
															 Features.AlarmFeatures.HasAlarmWarning,
															 Features.AlarmFeatures.HasAlarmDelay,
															 Features.AlarmFeatures.HasCumulativeAlarmDelay,
															 Features.TicksPerDay,
															 0,
															 MeasurementChannels[2]);
		}

		protected override void SetTriggerConfigParameter()
		{
			ConfigParameters[ConfigTypes.TriggerSettings] = new RawBoardRTriggerSettingsConfigParameter(198, 18, new Channel[] { MeasurementChannels[2] });

			// Marks the channel at index 2 as triggerable, matching the single channel passed to
			// the trigger parameter.
			MeasurementChannels[2].HasTrigger = true;
		}


		//	Added ST Pressure channel
		protected override void DefineChannels()
		{
			// The base channels are added first, so the pressure channel lands after them and its
			// length is added to the base reading length.
			base.DefineChannels();

			Channel c = new STPressureChannel();
			ReadingByteLength += c.Length;
			MeasurementChannels.Add(c);
		}
	}
}
