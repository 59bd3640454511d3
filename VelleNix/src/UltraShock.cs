/*
 * Describes one device model: its name, icon, six measurement channels and their calibration
 * records. DefineChannels adds channels in a fixed order: temperature, humidity, pressure, then X,
 * Y and Z shock. It sums their byte lengths into ReadingByteLength. Subtype bits choose the
 * pressure sensor type and the shock range. GenerateFullName and DefineCalibration index
 * MeasurementChannels by position, so they rely on that order.
 */
namespace VelleNix
{
    using VelleNix.Channels;
    using VelleNix.Properties;

    /// <summary>
    /// UltraShock device definition.
    /// </summary>
    internal class UltraShock : Device_Shock128
    {
        internal UltraShock(ModelInformation modelInformation)
            : base(modelInformation)
        {
        }

        protected override void InitializeName()
        {
            Name = "UltraShock";
            Description = "Ultra-Rugged 6,000 g Triaxial Shock, Temperature, and Humidity";
        }

        protected override string GenerateFullName()
        {
            // Index 3 is the X-axis shock channel. Its range maximum and unit label form the
            // suffix, for example "UltraShock ±" followed by the maximum and label.
            return string.Format("{0} ±{1}{2}", Name, MeasurementChannels[3].SensorRange.Maximum, MeasurementChannels[3].SensorUnit.Label);
        }

        protected override void InitializeIcon()
        {
            Icon = Resources.Shock;
        }

        protected override void DefineChannels()
        {
            Channel chanl;
            int i;
            int shockRange;
            // This one instance is shared by the temperature channel and all three shock channels.
            CalCalc CalibrationConfiguration = new CalCalcTwoPoint();
            Endianness endian = Endianness.BigEndian;

            // Temperature
            chanl = new DallasTemperatureChannel(7, endian, CalibrationConfiguration, "Temperature #1");
            chanl.SetSensorRange(-20, 60);
            // Plain assignment, not +=, so the byte count restarts from this first channel.
            ReadingByteLength = chanl.Length;
            MeasurementChannels.Add(chanl);

            // Humidity
            chanl = new SensirionHumidityChannel();
            chanl.SetSensorRange(0, 95);
            ReadingByteLength += chanl.Length;
            MeasurementChannels.Add(chanl);

            // Pressure
            int sensorType = (int)ModelInformation.Subtype >> 5 & 0b11;
            chanl = new UltraShockType4PressureChannel(sensorType);
            ReadingByteLength += chanl.Length;
            MeasurementChannels.Add(chanl);

            // Acceleration
            string[] accelLabel = { "g Force (X-Axis)", "g Force (Y-Axis)", "g Force (Z-Axis)" };
            // Bits 0–2 plus 4 give a range from 4 to 11. For example, 0x43 & 7 = 3, which yields
            // 7.
            shockRange = ((int)ModelInformation.Subtype & 0b111) + 4;
            for (i = 0; i < 3; i++)
            {
                chanl = new UnsignedShockChannel(shockRange, endian, CalibrationConfiguration, accelLabel[i]);
                ReadingByteLength += chanl.Length;
                MeasurementChannels.Add(chanl);
            }
        }

        protected override void DefineCalibration(int addr)
        {
            int i;
            int calOffset;
            Endianness endian = Endianness.BigEndian;

            calOffset = 0;
            for (i = 0; i < 3; i++)
            {
                // The temperature, humidity and pressure records each hold a gain at addr and an
                // offset at addr + 2. Advancing addr by the record's ByteLength places the next
                // record directly after it.
                MeasurementChannels[i].Calibration = new CalibrationInfo(addr, ConfigParameters);
                MeasurementChannels[i].Calibration.AddParameter(new OffsetTypeA(addr + 2, endian));
                MeasurementChannels[i].Calibration.AddParameter(new GainTypeA(addr, endian));
                addr = addr + MeasurementChannels[i].Calibration.ByteLength;
                calOffset += MeasurementChannels[i].Calibration.ByteLength;
            }
            
            // Must match the formula in DefineChannels, since the shock offsets below depend on
            // the same range.
            int shockRange = ((int)ModelInformation.Subtype & 0b111) + 4;
            for (i = 3; i < 6; i++)
            {
                MeasurementChannels[i].Calibration = new CalibrationInfo(addr, ConfigParameters);
                MeasurementChannels[i].Calibration.AddParameter(new OffsetADXLShock(addr + 2, endian, shockRange, MeasurementChannels[i].ReferenceValue));
                MeasurementChannels[i].Calibration.AddParameter(new GainTypeA(addr, endian));
                addr = addr + MeasurementChannels[i].Calibration.ByteLength;
                calOffset += MeasurementChannels[i].Calibration.ByteLength;
            }

            // The total size of all six consecutive calibration records.
            CalibrationByteLength = calOffset;
        }
    }
}
