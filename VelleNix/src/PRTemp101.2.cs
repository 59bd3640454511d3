/*
 * Turns the Temp101 logger into a two-channel pressure and temperature logger: a Dallas
 * temperature channel followed by a pressure channel. Each channel gets a calibration block of
 * offset and gain, laid out one after another.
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
	internal class PRTemp101 : Temp101
	{
		internal PRTemp101(ModelInformation modelInformation)
			: base(modelInformation)
		{
		}

		protected override void InitializeName() { Name = "PRTemp101"; Description = "Pressure Temperature Logger"; DefaultID = "PRTEMPXXXXXXXX"; }
		
		protected override void DefineChannels()
		{
			//1  TEMP_LOW
			Channel c;
			
			CalCalc calcMethod = new CalCalcTwoPoint();
			
			// Bits 5–7 of the subtype go to the temperature channel and bits 0–4 to the pressure
			// channel, so subtype 0xA5 gives 5 and 5.
			c = new DallasTemperatureChannel(((int)this.ModelInformation.Subtype >> 5) & 0x07, Endianness.BigEndian, calcMethod, "Temp");
			c.SetSensorRange(-40, 80);
			// This is assigned, not added, so any reading length left by the base is discarded.
			ReadingByteLength = c.Length;
			MeasurementChannels.Add(c);

			c = new Series101Type1PressureChannel((int)ModelInformation.Subtype & 0x1f);
			ReadingByteLength += c.Length;
			MeasurementChannels.Add(c);
		}
		
		protected override void DefineCalibration(int baseAddr)
		{
			Endianness e = Endianness.BigEndian;
			
			CalibrationByteLength = 0;
			
			foreach (Channel patt in MeasurementChannels)
			{
				// Gain is read at the block start and offset two bytes later. Advancing baseAddr
				// by the block length keeps the pressure block right after the temperature block,
				// and CalibrationByteLength ends as their sum.
				patt.Calibration = new CalibrationInfo(baseAddr, ConfigParameters);
				patt.Calibration.AddParameter(new OffsetTypeA(baseAddr + 0x02, e));
				patt.Calibration.AddParameter(new GainTypeA(baseAddr,e));
				CalibrationByteLength += patt.Calibration.ByteLength;
				
				baseAddr += patt.Calibration.ByteLength;
			}
		}
	}
}
