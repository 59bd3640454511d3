/*
 * Converts a thermocouple voltage to a temperature. ConvertSpecial brings the reading to
 * millivolts and adds the millivolts that the thermocouple type's converter gives for a reference
 * temperature. It then turns the sum back into a temperature in the requested unit. The
 * thermocouple type, reference temperature and its unit come from TCType, Temperature and
 * TemperatureUnit unless positional arguments override them.
 */
using VelleNix.Configuration;
using VelleNix.Properties;
using MTCommon.Extensions;
using System;
using System.Drawing;

namespace VelleNix.Units
{
    public abstract class VoltageTC : Unit, ITemp
    {
        protected VoltageTC(UnitBase unitBase, string descriptionResource, string labelResource, double gain)
            : base(UnitType.TCVoltage, unitBase, descriptionResource, labelResource, gain, 0.0, 3, Color.FromArgb(227, 155, 63))
        {
            // Temperature is the only target type ConvertSpecial accepts; any other target type
            // makes it throw.
            ConversionTypes.Add(UnitType.Temperature);
            Temperature = 0.0;
            TemperatureUnit = TemperatureC.Instance;
        }

        public ThermocoupleTypes TCType { get; set; }

        public double Temperature { get; set; }
        
        public Temperature TemperatureUnit { get; set; }

        protected override double ConvertSpecial(double value, Unit UnitTo, params object[] arguments)
        {
            if (UnitTo.Type != UnitType.Temperature)
            {
                throw new ArgumentException(string.Format(ExceptionsRes.CannotConvertUnitFormat, this.Description, UnitTo.Description));
            }

            ThermocoupleTypes type = this.TCType;
            double temp = this.Temperature;
            // A null TemperatureUnit falls back to Celsius.
            Unit tempUnit = this.TemperatureUnit ?? TemperatureC.Instance;

            // Optional overrides by position: [0] a ThermocoupleTypes value, [1] any numeric
            // reference temperature, [2] a Unit whose Type is Temperature. An entry of the wrong
            // kind is ignored and the property value stays.
            if (arguments.Length > 0)
            {
                if (arguments[0] is ThermocoupleTypes)
                {
                    type = (ThermocoupleTypes)arguments[0];
                }
                if (arguments.Length > 1)
                {
                    if (arguments[1].IsNumeric())
                    {
                        temp = System.Convert.ToDouble(arguments[1]);
                    }
                }
                if (arguments.Length > 2)
                {
                    if (arguments[2] is Unit)
                    {
                        Unit argUnit = (Unit)arguments[2];
                        if (argUnit.Type == UnitType.Temperature)
                        {
                            tempUnit = argUnit;
                        }
                    }
                }
            }

            if (!type.IsTemperature())
            {
                throw new ArgumentException(string.Format(ExceptionsRes.CannotConvertTCTypeToTempFormat, type.GetDescription()));
            }

            // Both inputs are normalised first: the temperature to Celsius and the reading to
            // millivolts, which are the units the converter works in. For example, with a 25 °C
            // reference, the converter's millivolts for 25 °C are added to the reading, and
            // VoltageToTemp of that sum in Celsius is converted to UnitTo.
            temp = Unit.ConvertLinear(temp, tempUnit, TemperatureC.Instance);
            double voltageInput = Unit.ConvertLinear(value, this, TCMillivolts.Instance);
            double voltageTemperature = 0;
            ThermocoupleValueConverter converter = ThermocoupleValueConverter.GetConverter(type);
            //Get the millivolt value of the given temperature (assuming 0mV at 0 DegC)
            voltageTemperature = converter.TempToVoltage(temp);

            double voltageOutput = voltageInput + voltageTemperature;
            return Unit.ConvertLinear(converter.VoltageToTemp(voltageOutput), TemperatureC.Instance, UnitTo);
        }
    }
}
