/*
 * Base class for temperature units. It passes each unit's gain and offset to Unit and turns a
 * temperature into a sensor signal. ConvertSpecial chooses thermistor resistance, thermocouple
 * voltage, or, by default, 100 Ω RTD resistance from the first argument. Each branch checks that
 * the target unit's type fits and validates the argument count and types. It then hands off to an
 * internal helper that works in Celsius, and in millivolts for thermocouples.
 */
using System;
using VelleNix.Configuration;
using VelleNix.Properties;

namespace VelleNix.Units
{
    public abstract class Temperature : Unit
    {
        /// <summary>
        /// Shortcut with gain 1 and offset 0, used by the kelvin unit.
        /// </summary>
        protected Temperature(UnitBase unitBase, string description, string label)
            : this(unitBase, description, label, 1, 0)
        {
        }

        protected Temperature(UnitBase unitBase, string description, string label, double gain, double offset)
            : base(UnitType.Temperature, unitBase, description, label, gain, offset, System.Drawing.Color.FromArgb(168, 62, 81))
        {
        }

        #region Methods
        protected override double ConvertSpecial(double value, Unit UnitTo, params object[] arguments)
        {
            // The resistance branches use this Celsius value. The thermocouple branch converts the
            // raw value itself.
            double Celsius = this.Convert(value, TemperatureC.Instance);
            double returnValue;

            // Do conversion
            switch (arguments.Length == 0 ? TemperatureConversionMethod.None : (TemperatureConversionMethod)arguments[0])
            {
                #region Convert to TemperatureResistance (Thermistor)
                // With no arguments the method is None and falls to the RTD default. Otherwise
                // arguments[0] is unboxed as a TemperatureConversionMethod, which throws if it is
                // any other type.
                case TemperatureConversionMethod.ThermistorResistance:
                    // check to ensure resistance is desired
                    if (UnitTo.Type != UnitType.TemperatureResistance)
                    {
                        throw new ArgumentException(String.Format(ExceptionsRes.CannotConvertUnitFormat, this.Description, UnitTo.Description));
                    }

                    // Three Steinhart–Hart coefficients a, b and c are required after the method.
                    if(arguments.Length < 4)
                    {
                        throw new ArgumentException(String.Format(ExceptionsRes.CannotConvertUnitArgCountFormat, this.Description, UnitTo.Description));
                    }

                    if (!arguments[1].IsNumeric() ||
                        !arguments[2].IsNumeric() ||
                        !arguments[3].IsNumeric())
                    {
                        throw new ArgumentException(String.Format(ExceptionsRes.CannotConvertUnitArgTypeMismatchFormat, this.Description, UnitTo.Description));
                    }

                    // convert to resistance from Celsius
                    returnValue = ToThermistorResistance(Celsius, System.Convert.ToDouble(arguments[1]),
                        System.Convert.ToDouble(arguments[2]), System.Convert.ToDouble(arguments[3]));

                    break;
                #endregion

                #region Convert to TCVoltage (Thermocouple)
                // Needs the thermocouple type at index 1, a reference temperature at index 2, and
                // that reference's Temperature unit at index 3. The cast of UnitTo to VoltageTC
                // relies on this type check.
                case TemperatureConversionMethod.ThermocoupleVoltage:
                    // check to ensure voltage is desired
                    if (UnitTo.Type != UnitType.TCVoltage)
                    {
                        throw new ArgumentException(String.Format(ExceptionsRes.CannotConvertUnitFormat, this.Description, UnitTo.Description));
                    }

                    if(arguments.Length < 4)
                    {
                        throw new ArgumentException(String.Format(ExceptionsRes.CannotConvertUnitArgCountFormat, this.Description, UnitTo.Description));
                    }

                    if (!(arguments[1] is ThermocoupleTypes) ||
                        !arguments[2].IsNumeric() ||
                        !(arguments[3] is Temperature))
                    {
                        throw new ArgumentException(String.Format(ExceptionsRes.CannotConvertUnitArgTypeMismatchFormat, this.Description, UnitTo.Description));
                    }
                     
                    // convert to voltage from passed in type/temperature
                    returnValue = ConvertReadingToVoltage(value, (ThermocoupleTypes)arguments[1], System.Convert.ToDouble(arguments[2]),(Temperature)arguments[3], (VoltageTC)UnitTo);

                    break;
                #endregion

                #region Convert to TemperatureOhms (RTD)
                // Covers None and every method not matched above.
                default:
                    // check to ensure resistance is desired
                    if (UnitTo.Type != UnitType.TemperatureResistance)
                    {
                        throw new ArgumentException(String.Format(ExceptionsRes.CannotConvertUnitFormat, this.Description, UnitTo.Description));
                    }

                    // convert to RTD resistance from celsius
                    returnValue = ToRtdResistance(Celsius);

                    break;
                #endregion
            }

            return returnValue;
        }
        #endregion

        #region Internal Methods

        #region Rtd
        /// <summary>
        /// RTD curve for R0 = 100 Ω. The cubic C term applies only below 0 °C. Worked example: at
        /// 100 °C the result is (1 + 0.390830 - 0.005775)*100 = 138.505 Ω.
        /// </summary>
        internal static double ToRtdResistance(double value)
        {
            // RTD Standard Constants
            double temperatureCoefficientAbove = 0.00390830439945;
            double temperatureCoefficientBelow = -5.77543995E-07;
            double c = 0;
            if (value < 0) { c = -4.183E-12; }

            double r = temperatureCoefficientAbove * value;
            double s = temperatureCoefficientBelow * Math.Pow(value, 2);
            double t = c * Math.Pow(value, 3) * (value - 100);

            return Math.Round((r + s + t + 1) * 100, 3);
        }
        #endregion

        #region Thermistor
        /// <summary>
        /// Solves c·x³ + b·x + (a − 1/T) = 0 for x = ln R with Cardano's formula, then returns e^x.
        /// T is the absolute temperature, celsius + 273.15.
        /// </summary>
        internal static double ToThermistorResistance(double celsius, double a, double b, double c)
        {
            double temp = celsius + 273.15;
            double y1 = (a - (1 / temp)) / c;
            double x1 = Math.Pow(b / c, 3) / 27;
            double x2 = Math.Pow(y1, 2) / 4;
            double temp1 = Math.Sqrt(x1 + x2);
            double temp2 = y1 / 2;
            double temp3 = Math.Pow(temp1 - temp2, 1 / 3.0);
            double temp4 = Math.Pow(temp1 + temp2, 1 / 3.0);
            double resistance = Math.Pow(Math.E, temp3 - temp4);

            return resistance;
        }
        #endregion

        #region VoltageConverter
        /// <summary>
        /// temp1 is in this unit and temp2 is in temp1Unit. Both go to Celsius, and the voltage for
        /// temp2 is subtracted from the voltage for temp1.
        /// </summary>
        internal double ConvertReadingToVoltage(double temp1, ThermocoupleTypes thermocoupleType, double temp2, Temperature temp1Unit, VoltageTC UnitTo)
        {
            double temperatureToVoltage = this.Convert(temp1, TemperatureC.Instance);

            double temperatureToVoltageNeutral = temp1Unit.Convert(temp2, TemperatureC.Instance);
            double millisecondAdder = 0;

            // convert to millivolts first (the underlying conversion methods are based on millivolts)
            ThermocoupleValueConverter thermocoupleConverter = ThermocoupleValueConverter.GetConverter(thermocoupleType);
            // Holds the reference temperature's voltage in millivolts, which is the unit the
            // converter works in.
            millisecondAdder = thermocoupleConverter.TempToVoltage(temperatureToVoltageNeutral);

            // The difference is in millivolts and is rescaled linearly to the requested
            // thermocouple voltage unit.
            return Unit.ConvertLinear(thermocoupleConverter.TempToVoltage(temperatureToVoltage) - millisecondAdder, Millivolts.Instance, UnitTo);
        }
        #endregion

        #endregion
    }
}
