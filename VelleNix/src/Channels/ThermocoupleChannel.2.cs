/*
 * Models a thermocouple input whose raw value is a millivolt reading. The constructor sets a
 * two-byte width with a ±75 default range. Assigning ThermocoupleType pulls the display unit,
 * millivolt range, temperature range and resolution from ThermocoupleInfo. The unit conversions
 * and GetRange then choose between millivolt and temperature behaviour from that type and the
 * display unit. Decoding bytes is left to derived channel classes.
 */
using System;
using VelleNix.Configuration;
using VelleNix.Units;
using MTCommon;
using Extensions = VelleNix.Units.Extensions;

namespace VelleNix.Channels
{
    internal abstract class ThermocoupleChannel : Channel, IThermocoupleChannel
    {
        /// <summary>
        /// Starts at None, so the constructor's millivolt defaults stay in effect until a type is
        /// assigned.
        /// </summary>
        private ThermocoupleTypes _thermocoupleType = ThermocoupleTypes.None;
        private Range _temperatureRange;

        internal ThermocoupleChannel(Endianness endianness, CalCalc calCalc, string id = "ThermocoupleTemperature") : base(endianness, calCalc, id)
        {
            Length = 2;
            HasThermocouple = true;
            SensorUnit = TCMillivolts.Instance;
            DisplayUnit = TemperatureC.Instance;

            var millivoltRange = new Range(-75, 75);
            SensorRange = millivoltRange;
            AbsoluteRange = millivoltRange;

            Resolution = 0.0005;
        }

        public ThermocoupleTypes ThermocoupleType
        {
            get { return _thermocoupleType; }
            set
            {
                // Only a real change reapplies the type settings. SetTCInfo runs before the
                // notification, so listeners read the updated ranges and units.
                if (_thermocoupleType != value)
                {
                    _thermocoupleType = value;
                    SetTCInfo();
                    OnPropertyChanged(nameof(ThermocoupleType));
                }
            }
        }

        public Range TemperatureRange
        {
            get { return _temperatureRange; }
            private set { _temperatureRange = value; }
        }

        /// <summary>
        /// Requires SensorUnit to be a VoltageTC, because the result of the as-cast is
        /// dereferenced. The sensor and absolute ranges both take the type's millivolt range.
        /// </summary>
        private void SetTCInfo()
        {
            (SensorUnit as VoltageTC).TCType = ThermocoupleType;
            var tcInfo = ThermocoupleInfo.GetThermocoupleInfo(_thermocoupleType);
            DisplayUnit = tcInfo.DisplayUnit;
            Range millivoltRange = tcInfo.MillivoltRange;

            AbsoluteRange = millivoltRange;
            SensorRange = millivoltRange;
            TemperatureRange = tcInfo.TemperatureRange;
            Resolution = tcInfo.Resolution;
            OnPropertyChanged(nameof(AbsoluteRange));
            OnPropertyChanged(nameof(SensorRange));
            OnPropertyChanged(nameof(TemperatureRange));
            OnPropertyChanged(nameof(DisplayUnit));
            OnPropertyChanged(nameof(Resolution));
        }

        internal override double ConvertToDisplayUnit(double reading)
        {
            // Converts only when a type is chosen and the display unit is a temperature; otherwise
            // the reading passes through unchanged in sensor units.
            if (ThermocoupleType != ThermocoupleTypes.None && DisplayUnit.Type == UnitType.Temperature)
                return SensorUnit.Convert(reading, DisplayUnit, ThermocoupleType, 0, TemperatureC.Instance);
            return reading;
        }

        internal override double ConvertToSensorUnit(double reading)
        {
            // A reading already in the sensor's base unit, or shown in a non-temperature unit,
            // needs no conversion back.
            if (SensorUnit.Base == DisplayUnit.Base || DisplayUnit.Type != UnitType.Temperature)
                return reading;
            return (DisplayUnit as Temperature).ConvertReadingToVoltage(reading, _thermocoupleType, 0, TemperatureC.Instance, SensorUnit as VoltageTC);
        }

        internal override Range GetRange()
        {
            // Reports the temperature range only when Extensions.IsTemperature accepts the chosen
            // type; otherwise it reports the millivolt sensor range.
            if (_thermocoupleType != ThermocoupleTypes.None && Extensions.IsTemperature(_thermocoupleType))
                return TemperatureRange;
            return SensorRange;
        }
    }
}
