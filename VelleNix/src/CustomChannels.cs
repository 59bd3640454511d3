using System;
using VelleNix.Resources;
using VelleNix.Channels;
using MTCommon;

namespace VelleNix
{
	/// <summary>
	/// Represents a pressure channel on an Extended Pressure device.
	/// </summary>
	internal class ExtendedSeries101Type4PressureChannel : Type4PressureChannel
	{
		#region Constructors (2) 

		/// <summary>
		/// Create a new channel for use on an Extended Pressure device using the supplied sensor type.
		/// </summary>
		/// <param name="Subtype">Subtype of pressure sensor for this channel.</param>
		internal ExtendedSeries101Type4PressureChannel(int Subtype, Endianness endian, CalCalc calCalc)
			: base(Subtype, endian, calCalc)
		{
		}

		#endregion Constructors 

		#region Protected Methods (1)

		protected override void TranslatePressureSubtype(int ChannelSubType)
		{
			// The low two bits choose absolute (0) or gauge (1, 2); 3 is rejected.
			switch (ChannelSubType & 3)
			{
				case 0: //psia
					SensorUnit = DisplayUnit = PSIA.Instance;
					break;
				case 1:
				case 2:
					SensorUnit = DisplayUnit = PSIG.Instance;
					break;
				default:
					throw new ArgumentException(Translations.InvalidChannelSubtype, "subtype");
			}

			//translate the sensor type
			switch (ChannelSubType >> 2 & 15)
			{
				//00 = 1 PSI, 01 = 2 PSI, 02 = 5 PSI, 03 = 15 PSI
				case 0: throw new NotImplementedException(Translations.PressureTypeNotImplemented + ": 1PSI");
				case 1: throw new NotImplementedException(Translations.PressureTypeNotImplemented + ": 2PSI");
				case 2: throw new NotImplementedException(Translations.PressureTypeNotImplemented + ": 5PSI");
				case 3: ReferenceRange = 15; ReferenceValue = 75; break;

				//04=30PSI
				case 4: ReferenceRange = 30; ReferenceValue = 75;break;

				//05 = 50 PSI, 06 = 60 PSI
				case 5: throw new NotImplementedException(Translations.PressureTypeNotImplemented + ": 50PSI");
				case 6: throw new NotImplementedException(Translations.PressureTypeNotImplemented + ": 60PSI");

				//07=100PSI
				case 7: ReferenceRange = 100; ReferenceValue = 83.333333333333329; break;

				//08 = 150 PSI, 09 = 200 PSI, 10 = 300 PSI, 11 = 500 PSI
				case 8: throw new NotImplementedException(Translations.PressureTypeNotImplemented + ": 150PSI");
				case 9: throw new NotImplementedException(Translations.PressureTypeNotImplemented + ": 200PSI");
				case 10: throw new NotImplementedException(Translations.PressureTypeNotImplemented + ": 300PSI");
				case 11: throw new NotImplementedException(Translations.PressureTypeNotImplemented + ": 500PSI");

				//inches of water G: 0C = 2 in. H2O, 0D = 5 in. H2O 0E = 10 in. H2O
				case 12:
					// Inches-of-water ranges exist only as gauge, so this needs the unit set by
					// the first switch; an absolute subtype is rejected.
					if (SensorUnit.Type != Unit.UnitType.GagePressure)
						throw new NotSupportedException(Translations.PressureTypeNotSupported); 
					SensorUnit = DisplayUnit = InchesWaterG.Instance;
					ReferenceRange = 2; ReferenceValue = 8.333333333333334;
					break;

				case 13:
					if (SensorUnit.Type != Unit.UnitType.GagePressure)
						throw new NotSupportedException(Translations.PressureTypeNotSupported); 
					SensorUnit = DisplayUnit = InchesWaterG.Instance;
					ReferenceRange = 5; ReferenceValue = 16.666666666666668;
					break;
				case 14:
					if (SensorUnit.Type != Unit.UnitType.GagePressure)
						throw new NotSupportedException(Translations.PressureTypeNotSupported); 
					SensorUnit = DisplayUnit = InchesWaterG.Instance;
					ReferenceRange = 10; ReferenceValue = 20.833333333333332;
					break;
				default:
					throw new NotSupportedException(Translations.PressureTypeNotSupported);
			}
		}

		#endregion Protected Methods 
	}

	/// <summary>
	/// Represents a pressure channel on an Extended Pressure device.
	/// </summary>
	internal class PR2000Type4PressureChannel : Type4PressureChannel
	{
		#region Constructors (2) 

		/// <summary>
		/// Create a new channel for use on an Extended Pressure device using the supplied sensor type.
		/// </summary>
		/// <param name="Subtype">Subtype of pressure sensor for this channel.</param>
		internal PR2000Type4PressureChannel(int Subtype)
			: this(Subtype, Endianness.LittleEndian)
		{
		}

		/// <summary>
		/// Create a new channel for use on an Extended Pressure device using the supplied sensor type.
		/// </summary>
		/// <param name="Subtype">Subtype of pressure sensor for this channel.</param>
		internal PR2000Type4PressureChannel(int Subtype, Endianness endian)
			: base(Subtype, endian, new CalCalcTwoPoint())
		{
		}

		#endregion Constructors 

		#region Protected Methods (1)

		protected override void TranslatePressureSubtype(int ChannelSubType)
		{
			switch (ChannelSubType & 3)
			{
				case 0: //psia
					SensorUnit = DisplayUnit = PSIA.Instance;
					break;
				case 1:
				case 2:
					SensorUnit = DisplayUnit = PSIG.Instance;
					break;
				default:
					throw new ArgumentException(Translations.InvalidChannelSubtype, "ChannelSubType");
			}

			//translate the sensor type
			switch (ChannelSubType >> 2 & 15)
			{
				//00 = 1 PSI, 01 = 2 PSI, 02 = 5 PSI, 03 = 15 PSI
				case 0: throw new NotImplementedException(Translations.PressureTypeNotImplemented + ": 1PSI");
				case 1: throw new NotImplementedException(Translations.PressureTypeNotImplemented + ": 2PSI");
				case 2: throw new NotImplementedException(Translations.PressureTypeNotImplemented + ": 5PSI");
				case 3: //15PSI
					ReferenceRange = 15;
					ReferenceValue = 100;
					break;

				//04=30PSI
				case 4:
					ReferenceRange = 30;
					ReferenceValue = 100;
					break;

				//05 = 50 PSI, 06 = 60 PSI
				case 5: throw new NotImplementedException(Translations.PressureTypeNotImplemented + ": 50PSI");
				case 6: throw new NotImplementedException(Translations.PressureTypeNotImplemented + ": 60PSI");

					//07=100PSI
				case 7:
					ReferenceRange = 100;
					ReferenceValue = 100;
					break;

				//08 = 150 PSI, 09 = 200 PSI, 10 = 300 PSI, 11 = 500 PSI 12=GAGE 1000
				//0E =GAGE 5000
				case 8: throw new NotImplementedException(Translations.PressureTypeNotImplemented + ": 150PSI");
				case 9:
					ReferenceRange = 200;
					ReferenceValue = 100;
					break;
				case 10:
					ReferenceRange = 300;
					ReferenceValue = 100;
					break;
				case 11:
					ReferenceRange = 500;
					ReferenceValue = 100;
					break;
				case 12:
					ReferenceRange = 1000;
					ReferenceValue = 100;
					break;
				// Code 13 has no case and reaches the NotSupported default.
				case 14:
					ReferenceRange = 5000;
					ReferenceValue = 150;
					break;
				default:
					throw new NotSupportedException(Translations.PressureTypeNotSupported);
			}
		}

		#endregion Protected Methods 
	}
	
	/// <summary>
	/// Represents a thermocouple channel on a E36 or DIGI PLUS device.
	/// </summary>
	internal class Type4ThermocoupleChannel : ThermocoupleChannel
	{
		#region Constructors (2) 

		/// <summary>
		/// Create a new channel for use on an E36 device using the supplied sensor type.
		/// </summary>
		internal Type4ThermocoupleChannel() : this(false)
		{
		}

		/// <summary>
		/// Create a new channel for use on an E36 device using the supplied sensor type.
		/// </summary>
		internal Type4ThermocoupleChannel(bool usePolynomials) :
			base(Endianness.LittleEndian, new CalCalcTwoPoint())
		{
			// Set after the base constructor so the base value is overridden; the cast assumes the
			// base set a VoltageTC sensor unit.
			Resolution = 0.001;
			((VoltageTC)SensorUnit).UsePolynomials = usePolynomials;
		}

		#endregion Constructors 

		#region Internal Methods (2)

		internal override double TranslateBytesToReading(byte[] abytReadingBytes, int Offset)
		{
			int intReading = (abytReadingBytes[Offset + 1] << 8) + abytReadingBytes[Offset];

			double doubleReading = 0;

			switch (ThermocoupleType)
			{
				case ThermocoupleTypes.OneMV: //1mV
					// The 1 mV and default mV ranges are signed 16-bit two's complement, so 65536
					// is subtracted when the high bit is set; the thermocouple types are unsigned.
					if (abytReadingBytes[Offset + 1].BitTest(7)) //if negative
						intReading -= 65536;
					// 2500 / 2^26 volts per count; count 26843 gives about 1.0 mV.
					doubleReading = 2500.0d * intReading / 67108864d;
					break;

				case ThermocoupleTypes.J: //J
					// Each thermocouple type subtracts its own zero count and scales by a per-type
					// gain; for J, count 8987 reads 0 and 9988 reads about 1.249.
					doubleReading = (intReading - 8987) * 124.761273d / 100000;
					break;

				case ThermocoupleTypes.K: //K
					doubleReading = (intReading - 9039) * 98.409046d / 100000;
					break;

				case ThermocoupleTypes.T: //T
					doubleReading = (intReading - 18839) * 46.3194371d / 100000;
					break;

				case ThermocoupleTypes.E: //E
					doubleReading = (intReading - 9732) * 138.931776d / 100000;
					break;

				case ThermocoupleTypes.N: //N
					doubleReading = (intReading - 7239) * 82.3998888d / 100000;
					break;

				case ThermocoupleTypes.B: //B
					doubleReading = (intReading - 42) * 21.4039391d / 100000;
					break;

				case ThermocoupleTypes.R: //R
					doubleReading = (intReading - 1576) * 33.2038973d / 100000;
					break;

				case ThermocoupleTypes.S: //S
					doubleReading = (intReading - 1811) * 29.5293162d / 100000;
					break;
				//coded as default because it allows default case to be used
				default: //mv
					if (abytReadingBytes[Offset + 1].BitTest(7))		//if negative
						intReading -= 65536;

					doubleReading = 2500.0d * intReading / 1048576;

					break;
			}

			return doubleReading;
		}

		internal override byte[] TranslateReadingToBytes(byte[] abytReadingBytes, double value, int Offset)
		{

			switch (ThermocoupleType)
			{
				case ThermocoupleTypes.Millivolts:  //mv
					// Inverse of the default read scaling, clamped to the signed 16-bit range; the
					// two's complement bytes are produced by the mask below.
					value *= 1048576d / 2500;
					if (value > 32767)
						value = 32767;
					else if (value < -32768)
						value = -32768;
					break;

				case ThermocoupleTypes.OneMV:  //1mV
					value *= 67108864d / 2500;
					if (value > 32767)
						value = 32767;
					else if(value < -32768)
						value = -32768;
					break;

				case ThermocoupleTypes.J: //J
					value = value * 100000 / 124.761273 + 8987;
					if (value > 65535.0)
						value = 65535.0;
					else if (value < 0.0)
						value = 0.0;
					break;

				case ThermocoupleTypes.K: //K
					value = value * 100000 / 98.409046 + 9039;
					if (value > 65535.0)
						value = 65535.0;
					else if (value < 0.0)
						value = 0.0;
					break;

				case ThermocoupleTypes.T: //T
					value = value * 100000 / 46.3194371 + 18839;
					if (value > 65535.0)
						value = 65535.0;
					else if (value < 0.0)
						value = 0.0;
					break;

				case ThermocoupleTypes.E: //E
					value = value * 100000 / 138.931776 + 9732;
					if (value > 65535.0)
						value = 65535.0;
					else if (value < 0.0)
						value = 0.0;
					break;

				case ThermocoupleTypes.N: //N
					value = value * 100000 / 82.3998888 + 7239;
					if (value > 65535.0)
						value = 65535.0;
					else if (value < 0.0)
						value = 0.0;
					break;

				case ThermocoupleTypes.B: //B
					value = value * 100000 / 21.4039391 + 42;
					if (value > 65535.0)
						value = 65535.0;
					else
						if (value < 0.0)
							value = 0.0;
					break;

				case ThermocoupleTypes.R: //R
					value = value * 100000 / 33.2038973 + 1576;
					if (value > 65535.0)
						value = 65535.0;
					else if (value < 0.0)
						value = 0.0;
					break;

				case ThermocoupleTypes.S: //S
					value = value * 100000 / 29.5293162 + 1811;
					if (value > 65535.0)
						value = 65535.0;
					else if (value < 0.0)
						value = 0.0;
					break;
				// Unlisted types write zero, even though reading falls back to the millivolt
				// scaling.
				default:
					value = 0;
					break;
			}
			// Now that we have clipped the doubleValue to an appropriate value, stuff it into bytes
			int intValue = (int)Math.Round(value);

			// Stuff the reading into an integer.  To validate the translation, test using 0x12, 0x34, 0x56, and 0x78
			abytReadingBytes[Offset] = (byte) (intValue & 0x0FF);
			// Low byte first, matching the little-endian read; a negative int still masks
			// correctly into two's complement bytes.
			abytReadingBytes[Offset + 1] = (byte) ((intValue >> 8) & 0x0FF);

			return abytReadingBytes;
		}

		#endregion Internal Methods 
	}

	/// <summary>
	/// Represents a RTD channel on a RTDTemp2000 device.
	/// </summary>
	internal class RTDTemp2000Type3RTDChannel : Channel
	{
		#region Fields (1) 

		private bool _forceTemp = false;

		#endregion Fields 

		#region Constructors (3) 

		/// <summary>
		/// Create a new channel for use on an RTD2000 device using the supplied enpdoint type
		/// </summary>
		internal RTDTemp2000Type3RTDChannel(bool forceTemp)
			: this(3, new CalCalcTwoPoint(), 625, 0, forceTemp, -200, 850)
		{
			
		}
		/// <summary>
		/// This overload always uses 2-byte readings; its callers choose the scaling and the range.
		/// </summary>
		internal RTDTemp2000Type3RTDChannel(CalCalc calCalc, double refRange, double refOffset, bool ForceTemp, double minOhms, double maxOhms)
			: this(2, calCalc, refRange, refOffset, ForceTemp, minOhms, maxOhms)
		{
		}
		private RTDTemp2000Type3RTDChannel(int length, CalCalc calCalc, double refRange, double refOffset, bool ForceTemp, double minOhms, double maxOhms)
			: base(Endianness.LittleEndian, calCalc)
		{
			HasRTD = true;
			_forceTemp = ForceTemp;
			ReferenceRange = refRange;
			ReferenceValue = refOffset;
			Description = "Temperature";
			Length = length;
			// The order matters: forced temperature reports degrees C on both units, otherwise the
			// sensor unit stays in ohms and only the display is degrees C.
			if (ForceTemp)
			{
				SensorUnit = DisplayUnit = TemperatureC.Instance;
				Range n = new Range(TempOhms.Instance.Convert(minOhms, TemperatureC.Instance), TempOhms.Instance.Convert(maxOhms, TemperatureC.Instance));
				SensorRange = n;
				AbsoluteRange = n;
				Resolution = 0.01;
			}
			else
			{
				SensorUnit = TempOhms.Instance;
				DisplayUnit = TemperatureC.Instance;
				Range n = new Range(18, 400);
				SensorRange = n;
				AbsoluteRange = n;
				Resolution = 0.0005;
			}
		}
		#endregion Constructors 

		#region Internal Methods (2)

		internal override double TranslateBytesToReading(byte[] abytReadingBytes, int Offset)
		{
			int intReading = 0;
			double reading = 0;

			switch (Length)
			{
				case 2:     //16 bit
					// First convert the two bytes into an integer.
					intReading = (abytReadingBytes[Offset + 1] << 8) + abytReadingBytes[Offset];

					// Software shutdown check 0x0001.
					// Open sensor check 0xFFFC.
                    switch(intReading)
                    {
                        case 1:
                        case 65532:
                            reading = 100;
                            break;
                        default:
							// A 16-bit count is scaled as a fraction of 65536 across
							// ReferenceRange and then offset; with the defaults (625, 0), count
							// 32768 gives 312.5.
							reading = (intReading / 65536.0) * ReferenceRange + ReferenceValue;
							break;
                    }
                    
					break;

				case 3:     //24 bit
					// First convert the three bytes into an integer.
					intReading = (abytReadingBytes[Offset + 2] << 16) + (abytReadingBytes[Offset + 1] << 8) + abytReadingBytes[Offset];

					// Software shutdown check 0x000001.
					// Open sensor check 0xFFFFFC.
                    switch(intReading)
                    {
                        case 1:
                        case 16777212:
                            reading = 100;
                            break;
                        default:
							// Same scaling over 2^24 for 24-bit readings; with 625 and 0, count
							// 8388608 gives 312.5.
							reading = (intReading / 16777216.0) * ReferenceRange + ReferenceValue;
							break;
                    }
                    
					break;

				default: //0 and 1 not supported
					throw new NotSupportedException(Translations.InvalidChannelSize); 
			}

			//force temperature on RTD and SN
			if (_forceTemp) reading = TempOhms.ToTemp(reading, -1);

			return reading;
		}

		internal override byte[] TranslateReadingToBytes(byte[] abytReadingBytes, double value, int Offset)
		{
			//force temperature on RTD and SN
			if (_forceTemp) value = TemperatureC.Instance.Convert(value, TempOhms.Instance); 

			// Negative values are floored to zero here, before scaling, because the byte encoding
			// below is unsigned.
			if (value < 0d) value = 0;

			int intValue = 0;

			switch (Length)
			{
				case 2:
					value = 65536d * ((value - ReferenceValue) / ReferenceRange);

					if (value > 65535.0d)
						value = 65535.0d;
					else if (value < 0.0)
						value = 0.0;

					// Stuff the reading into an integer.  To validate the translation, test using 0x1234 and 0x5678
					intValue = (int)Math.Round(value);
					abytReadingBytes[Offset] = (byte)(intValue & 0x0FF);
					abytReadingBytes[Offset + 1] = (byte)((intValue >> 8) & 0x0FF);

					break;
				case 3:
					value = 16777216d * ((value - ReferenceValue) / ReferenceRange);

					// Anything above 11534337 counts is replaced by 10747904, not by the 24-bit
					// maximum, so a large input writes a smaller count than the limit tested.
					if (value > 11534337d) value = 10747904;

					if (value < 0.0) value = 0.0;

					// Stuff the reading into an integer.  To validate the translation, test using 0x12, 0x34, 0x56, and 0x78
					intValue = (int)Math.Round(value);
					abytReadingBytes[Offset] = (byte)(intValue & 0x0FF);
					abytReadingBytes[Offset + 1] = (byte)((intValue >> 8) & 0x0FF);
					abytReadingBytes[Offset + 2] = (byte)((intValue >> 16) & 0x0FF);

					break;
				default:
					throw new NotSupportedException(Translations.InvalidChannelSize); 
			}

			return abytReadingBytes;
		}

		#endregion Internal Methods 
	}

	/// <summary>
	/// Represents a temperature sensor on a RealTemp2000
	/// </summary>
	internal class RealTempRTDChannel : Channel
	{
		#region Constructors (1) 

		/// <summary>
		/// Create a new channel for use on an RealTemp2000 device
		/// </summary>
		internal RealTempRTDChannel(int subtype)
			: base(Endianness.LittleEndian, new CalCalcTwoPoint(), subtype)
		{
			Description = "Temperature";
			HasRTD = true;
			Length = 2;
			SensorUnit = DisplayUnit = TemperatureC.Instance;
			AbsoluteRange = new Range(-200, 260);
			SensorRange = new Range(-40, 140);
			ReferenceRange = 0.01;
			ReferenceValue = 205;
			Resolution = 0.01;
		}

		#endregion Constructors 

		#region Internal Methods (2)

		internal override double TranslateBytesToReading(byte[] abytReadingBytes, int Offset)
		{
			int intReading = (abytReadingBytes[Offset + 1] << 8) + abytReadingBytes[Offset];
			// Count times 0.01, minus 205: count 0 is -205 C, and 20500 is 0 C.
			return intReading * ReferenceRange - ReferenceValue;
		}

		internal override byte[] TranslateReadingToBytes(byte[] abytReadingBytes, double value, int Offset)
		{
			// Convert.ToInt32 rounds halves to even; the result is clamped to 0..65535 before the
			// bytes are written.
			int intValue = System.Convert.ToInt32((value + ReferenceValue) / ReferenceRange);
			if (intValue < 0)
			{
				intValue = 0;
			}
			else if (intValue > 65535)
			{
				intValue = 65535;
			}

			// Stuff the reading into an integer.  To validate the translation, test using 0x1234 and 0x5678
			abytReadingBytes[Offset + 1] = (byte)((intValue >> 8) & 0x0FF);
			abytReadingBytes[Offset] = (byte)(intValue & 0x0FF);

			return abytReadingBytes;
		}

		#endregion Internal Methods 
	}

	/// <summary>
	/// Represents a voltage channel on an E35 or DIGI PLUS device.
	/// </summary>
	internal class EnhancedVoltageChannel : PotentialChannel
	{
		#region Constructors (1) 

		/// <summary>
		/// Create a new channel for use on an E35 or DIGI PLUS device using the supplied sensor type.
		/// </summary>
		internal EnhancedVoltageChannel(int subtype)
			: base(Endianness.LittleEndian, new CalCalcTwoPoint(), subtype)
		{
		}

		#endregion Constructors 

		#region Protected Methods (1)

		protected override void InitializeProperties()
		{
			//set properties that all channels have
			Description = "Voltage";
			Length = 2;

			//get ranges
			int tempSubtype = (Subtype >> 16) & 255;

			double mv;
			double referenceOffset;
			// Offset is bits 8-15 plus 256 times bits 16-20, a 13-bit count; the low bits of the
			// range byte are shared with it.
			double referenceValue = ((Subtype >> 8 & 255) + (256 * (Subtype >> 16 & 31)));
			// Bit 24 marks a volt-based channel; that multiplies the offset by 10 and later
			// divides every scale by 1000.
			bool usesVoltage = ((byte)((Subtype >> 24) & 255)).BitTest(0);

			switch ((tempSubtype >> 5) & 7)
			{
				case 1: mv = 100.0; break;
				case 2: mv = 50.0; break;
				case 3: mv = 20.0; break;
				case 4: mv = 10.0; break;
				case 5: mv = 5.0; break;
				case 6: mv = 2.0; break;
				case 7: //5.12V or 500mV
				default: mv = 1.0; break;
			}

			// Volt mode leaves mv unscaled; range code 7 in millivolt mode uses 26.2144, and the
			// other millivolt codes multiply by 10.
			if (usesVoltage) //check for voltage
				referenceValue *= 10;
			else if (((tempSubtype >> 5) & 7) == 7)
				mv = 26.2144;
			else
				mv *= 10;

			// Counts per unit over the signed 16-bit half scale; mv 1000 (code 1, millivolts)
			// gives 32.768 counts per mV and a resolution of 0.001.
			ReferenceRange = 32768.0 / mv; //mV full scale
			referenceOffset = -referenceValue;
			Resolution = (1 / mv);

			DisplayUnit = Volts.Instance;
			if (usesVoltage)
			{ 
				SensorUnit = Volts.Instance;
				ReferenceRange /= 1000;
				referenceOffset /= 1000;
				Resolution /= 1000;
				mv *= 1000;
				referenceValue /= 1000;
			}
			else
				SensorUnit = Millivolts.Instance;

			// Rounds the resolution up to a power of ten and times 1000 to get the step for
			// trimming the range; resolution 0.001 gives 1.
			double units = Math.Pow(10, Math.Ceiling(Math.Log10(Resolution))) * 1000; 

			//min is equal to minus volt range divide by mv*referencevalue
			double min = (-32767 / mv) + referenceValue;
			//here we enforce the -8V rule
			if (usesVoltage && min < -8.0) min = -8;
			else min = -(int)(-min / units) * units;

			double max = 32767 / mv + referenceValue;
			if (!usesVoltage)
			{
				// Millivolt channels are capped at ±1200 whatever the scale allows.
				max = Math.Min(max, 1200);
				min = Math.Max(min, -1200);
			}

			AbsoluteRange = new Range(min, max);
			// The sensor range maximum is cut down to a whole number of units; the absolute range
			// keeps the exact value.
			SensorRange = new Range(min, (int)(max / units) * units);

			// The stored reference is the negated offset, so it is set last, after the volt-mode
			// division.
			ReferenceValue = referenceOffset;
		}

		#endregion Protected Methods (1) 
	}

	/// <summary>
	/// Represents a current channel on an E35 or DIGI PLUS device.
	/// </summary>
	internal class EnhancedProcessChannel : EnhancedVoltageChannel
	{
		#region Constructors (1) 

		/// <summary>
		/// Create a new channel for use on an E35 or DIGI PLUS device using the sepcified sensor type.
		/// </summary>
		/// <param name="subtype">A valid type of sensor to be used for this channel.</param>
		internal EnhancedProcessChannel(int subtype)
			: base(subtype)
		{
		}
		protected override void InitializeProperties()
		{
			// The voltage setup runs first, and every range and scale is then divided by the
			// current span, so the base must not leave them unset.
			base.InitializeProperties();

			//add constructor items for current
			Description = "Current";
			//get ranges
			double currentRange;
			// Only the low nibble of bits 16-19 is read, and it overlaps the bits the base used;
			// codes above 0x0B fall back to a span of 1.
			switch ((Subtype >> 16) & 0x0F)
			{
				case 0x0B: currentRange = 100.0; break;
				case 0x0A: currentRange = 50.0; break;
				case 0x09: currentRange = 20.0; break;
				case 0x08: currentRange = 10.0; break;
				case 0x07: currentRange = 5.0; break;
				case 0x06: currentRange = 2.0; break;
				case 0x05: currentRange = 1.0; break;
				case 0x04: currentRange = 0.5; break;
				case 0x03: currentRange = 0.2; break;
				case 0x02: currentRange = 0.1; break;
				case 0x01: currentRange = 0.05; break;
				case 0x00: currentRange = 0.02; break;
				default: currentRange = 1; break;
			}

			//manage units
			AbsoluteRange = new Range(
				AbsoluteRange.Minimum / currentRange,
				AbsoluteRange.Maximum / currentRange);
			SensorRange = new Range(
				SensorRange.Minimum / currentRange,
				SensorRange.Maximum / currentRange);
			ReferenceRange /= currentRange;
			ReferenceValue /= currentRange;
			Resolution /= currentRange;

			SensorUnit = Milliamperes.Instance;
			DisplayUnit = Microamperes.Instance;
		}

		#endregion Constructors 
	}

	/// <summary>
	/// Represents a potential channel on a Voltage2000 device.
	/// </summary>
	internal class Volt2000PotentialChannel : PotentialChannel
	{
		#region Constructors (1) 

		/// <summary>
		/// Create a new channel for use on a Voltage2000 or other device using the supplied sensor type.
		/// </summary>
		/// <param name="subtype">A valid type of sensor to be used for this channel.</param>
		internal Volt2000PotentialChannel(int subtype)
			: base(Endianness.LittleEndian, new CalCalcTwoPoint(), subtype)
		{
		}

		#endregion Constructors 

		#region Protected Methods (1)

		protected override void InitializeProperties()
		{
			Length = 2;
			Description = "Voltage";
			SensorUnit = DisplayUnit = Volts.Instance;
			ReferenceValue = 0;

			// Codes 0-5 are unipolar, 8-15 bipolar, and 256, 257, 512 and 513 are 0-2.5 V and 0-5
			// V forms with coarser resolution; others throw.
			switch (Subtype)
			{
				case 0:
					ReferenceRange = 15;     //max value of added correction
					AbsoluteRange = new Range(-1, 16);
					SensorRange = new Range(0, 15);
					Resolution = 0.0005;
					break;
				case 1:
					ReferenceRange = 30;
					AbsoluteRange = new Range(-2, 32);
					SensorRange = new Range(0, 30);
					Resolution = 0.001;
					break;
				case 2:
					ReferenceRange = 5;
					AbsoluteRange = new Range(-0.5, 5.5);
					SensorRange = new Range(0, 5);
					Resolution = 0.0002;
					break;
				case 3:
					ReferenceRange = 2.5;
					AbsoluteRange = new Range(-0.25, 2.75);
					SensorRange = new Range(0, 2.5);
					Resolution = 0.0001;
					break;
				case 4:
					ReferenceRange = 1.25;
					AbsoluteRange = new Range(-0.125, 1.375);
					SensorRange = new Range(0, 1.25);
					Resolution = 0.00005;
					break;
				case 5:
					ReferenceRange = 10;
					AbsoluteRange = new Range(-1, 11);
					SensorRange = new Range(0, 10);
					Resolution = 0.0005;
					break;
				case 8:
					ReferenceRange = 0.078125;
					AbsoluteRange = new Range(-0.075, 0.075);
					SensorRange = new Range(-0.05, 0.05);
					Resolution = 0.000002;
					break;
				case 9:
					ReferenceRange = 0.15625;
					AbsoluteRange = new Range(-0.15, 0.15);
					SensorRange = new Range(-0.1, 0.1);
					Resolution = 0.000005;
					break;
				case 10:
					ReferenceRange = 0.3125;
					AbsoluteRange = new Range(-0.3, 0.3);
					SensorRange = new Range(-0.25, 0.25);
					Resolution = 0.00001;
					break;
				case 11:
					ReferenceRange = 0.625;
					AbsoluteRange = new Range(-0.6, 0.6);
					SensorRange = new Range(-0.5, 0.5);
					Resolution = 0.00002;
					break;
				case 12:
					ReferenceRange = 1.25;
					AbsoluteRange = new Range(-1.25, 1.25);
					SensorRange = new Range(-1, 1);
					Resolution = 0.00005;
					break;
				case 13:
					ReferenceRange = 2.5;
					AbsoluteRange = new Range(-2.5, 2.5);
					SensorRange = new Range(-2, 2);
					Resolution = 0.0001;
					break;
				case 14:
					ReferenceRange = 7.5;
					AbsoluteRange = new Range(-7.5, 7.5);
					SensorRange = new Range(-5, 5);
					Resolution = 0.00025;
					break;
				case 15:
					ReferenceRange = 12.5;
					AbsoluteRange = new Range(-12.5, 12.5);
					SensorRange = new Range(-10, 10);
					Resolution = 0.0005;
					break;
				case 256:
					//5C 0-2.5V
					ReferenceRange = 2.5;
					AbsoluteRange = SensorRange = new Range(0.0, 2.5);
					Resolution = 0.01;
					break;
				case 257:
					//5E 0-5V
					ReferenceRange = 5;
					AbsoluteRange = SensorRange = new Range(0.0, 5);
					Resolution = 0.02;
					break;
				case 512:
					//05 0-2.5V
					ReferenceRange = 2.5;
					AbsoluteRange = SensorRange = new Range(0.0, 2.5);
					Resolution = 0.001;
					break;
				case 513:
					//07 0-5V
					ReferenceRange = 5;
					AbsoluteRange = SensorRange = new Range(0.0, 5.0);
					Resolution = 0.002;
					break;
				default:
					throw new ArgumentException(Translations.InvalidChannelSubtype, "subtype");
			}
		}

		#endregion Protected Methods 
	}

	/// <summary>
	/// Represents a potential channel on a pHTemp2000 device.
	/// </summary>
	internal class pHTemp2000PotentialChannel : PotentialChannel
	{
		#region Constructors (1) 

		/// <summary>
		/// Create a new channel for use on a pHTemp2000 device.
		/// </summary>
		internal pHTemp2000PotentialChannel() : base(Endianness.LittleEndian, new CalCalcTwoPoint(), 1250, 0)
		{
		}

		#endregion Constructors 

		#region Protected Methods (1)

		protected override void InitializeProperties()
		{
			base.InitializeProperties();
			// Applied after the base setup so this value overrides the one it set.
			Resolution = 0.01;
		}

		#endregion Protected Methods 
	}


	/// <summary>
	/// Represents a WindChannel channel on a CC2000-WV-5L/UL
	/// </summary>
	internal class WindChannel : Channel
	{
		#region Constructors (1)

		/// <summary>
		/// Create a new channel for use on an CC2000-WV-5L/UL device 
		/// </summary>
		internal WindChannel()
			: base(Endianness.LittleEndian, new CalCalcTwoPoint())
		{
			Length = 2;
			Description = "Velocity";
			SensorUnit = DisplayUnit = MetersPerSecond.Instance;
			ReferenceRange = 650;
			ReferenceValue = 1;
			// AbsoluteRange is tied to ReferenceRange, so changing 650 moves the limit as well.
			AbsoluteRange = new Range(0, ReferenceRange - 1);
			SensorRange = new Range(0, 80);
			Resolution = 0.01;
		}

		#endregion Constructors 

		#region Internal Methods (2)

		internal override double TranslateBytesToReading(byte[] abytReadingBytes, int Offset)
		{
			double value = (abytReadingBytes[Offset + 1] << 8) + abytReadingBytes[Offset];
			// Counts above 65500 read as 0; otherwise each count is 0.01 m/s, so 1234 reads 12.34.
			if (value > 65500) value = 0;
			else value *= 0.01;
			return value;
		}

		internal override byte[] TranslateReadingToBytes(byte[] abytReadingBytes, double value, int Offset)
		{
			//clip value if needed
			value *= 100;
			if (value < 0) value = 0;
			else if (value > 65500) value = 65500;

			//convert to bytes
			byte[] abytValue = ((int)value).ToByteArray(2);

			//copy value into reading
			Array.Copy(abytValue, 0, abytReadingBytes, Offset, Length);

			return abytReadingBytes;
		}

		#endregion Internal Methods 
	}

	/// <summary>
	/// Represents a DigiPlus data logger.
	/// </summary>
	internal class DigiPlus : Device_BoardR
	{
		#region Constructors (1)

		/// <summary>
		/// Create a new "DigiPlus" device with supplied device information.
		/// </summary>
		/// <param name="ModelInfo">Information needed to detect which models are available in this format.</param>
		internal DigiPlus(ModelInformation ModelInfo)
			: base(ModelInfo, new ModelInformation.SupportedRevisions(3, 0, 0))
		{
            // In its current state, this device is incompatible with the endpoint data collection code. 
            throw new NotImplementedException();
        }

		#endregion Constructors 

		#region Protected Methods (2) 

		protected override void DefineChannels()
		{
		}

		protected override void InitializeName()
		{
		}

		#endregion Protected Methods 
	}

	/// <summary>
	/// Represents a generic pressure channel.
	/// Useful to read the counter values of pressure devices.
	/// </summary>
	internal class GenericRawChannel : Channel
	{
		public GenericRawChannel(int length)
			: base(Endianness.LittleEndian, null, 0)
		{
			//set properties that all channels have
			Length = length;
			Description = "Channel for Generic Things";
			Resolution = 1;

			// The full range is 2^(8*length): 65536 for length 2.
			AbsoluteRange = SensorRange = new Range(0, Math.Pow(2, length*8));
			DisplayUnit = SensorUnit = Unit.GetUnitFromBase(Unit.UnitBase.Pulses);
		}

		internal override double TranslateBytesToReading(byte[] abytReadingBytes, int Offset)
		{
			// Only lengths 2, 4 and 8 are read, as unsigned values in machine byte order, which
			// BitConverter ties to the platform rather than to the endianness passed to the base.
			switch (Length)
			{
				// Lengths other than 2, 4 and 8 are accepted by the constructor but throw here on
				// first read.
				case 2: return BitConverter.ToUInt16(abytReadingBytes, Offset);
				case 4: return BitConverter.ToUInt32(abytReadingBytes, Offset);
				case 8: return BitConverter.ToUInt64(abytReadingBytes, Offset);
				default: throw new NotSupportedException("No supported length");
			}
		}

		internal override byte[] TranslateReadingToBytes(byte[] abytReadingBytes, double value, int Offset)
		{
			throw new NotImplementedException();
		}
	}
}
