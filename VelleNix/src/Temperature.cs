using System;
using System.Drawing;

namespace VelleNix
{
    /// <summary>
    /// Represents a temperature unit.
    /// </summary>
    internal abstract class Temperature : Unit
    {
        /// <summary>
        /// Initializes a new instance of the Temperature class.
        /// </summary>
        /// <param name="unitBase">The enum base for a temperature type.</param>
        /// <param name="description">The description of the unit.</param>
        /// <param name="label">The label of the unit.</param>
        protected Temperature(UnitBase unitBase, string description, string label)
            : this(unitBase, description, label, 1, 0)
        {
        }

        /// <summary>
        /// All temperature units share one display color; gain and offset are passed to the Unit
        /// base class.
        /// </summary>
        protected Temperature(UnitBase unitBase, string description, string label, double gain, double offset)
            : base(UnitType.Temperature, unitBase, description, label, gain, offset, Color.FromArgb(168, 62, 81))
        {
        }

        /// <summary>
        /// Handles special conversions for temperature.
        /// </summary>
        /// <param name="value">The value to convert.</param>
        /// <param name="UnitTo">The temperature unit to convert to.</param>
        /// <returns>The converted value.</returns>
        protected override double ConvertSpecial(double value, Unit UnitTo)
        {
            if (UnitTo.Type != UnitType.TemperatureResistance)
                throw new ArgumentException(Resources.Translations.CannotConvert + " " + Description + " to " + UnitTo.Description, "UnitTo");

            // Only resistance targets are handled: the value goes to Celsius first, then through
            // the RTD polynomial.
            return ToResistance(Convert(value, TemperatureC.Instance));
        }

        /// <summary>
        /// Converts degrees Celsius into ohms resistance across a 100Ω platinum RTD thermometer and returns the nearest thousandth.
        /// </summary>
        /// <param name="value">The value to convert.</param>
        /// <returns>The converted value.</returns>
        internal static double ToResistance(double value)
        {
            double val1 = 3.90830439945e-3;
            double val2 = -5.77543995e-7;
            // The cubic term is used only below 0 °C; at or above 0 the curve is quadratic.
            double val3 = value < 0 ? -4.183e-12 : 0;

            double num1 = val1 * value;
            double num2 = val2 * Math.Pow(value, 2);
            double num3 = val3 * Math.Pow(value, 3) * (value - 100);

            // Resistance ratio R/R0. Example: at 100 °C this is 1 + 0.390830 - 0.005775 =
            // 1.385055, so the method returns 138.506 Ω.
            double val = num1 + num2 + num3 + 1.0;

            return Math.Round(val * (100), 3);
        }

        internal double ConvertToVoltage(double value, ThermocoupleTypes TCType, double ambientTemp, Temperature ambientUnit, VoltageTC tcToUnit, bool usePolynomials)
        {
            // Set Temperature Value to be converted, and specified Ambient Temperature to degC both values converted to degC for calculations
            double tempConvVal = Convert(value, TemperatureC.Instance);
            // The ambient value is converted through its own unit, which may differ from this
            // instance.
            double ambConvTemp = ambientUnit.Convert(ambientTemp, TemperatureC.Instance);
            double ambientMV = 0;
            double tempMV = 0;
            double convVal = 0;

            TCConverter tcConv = new TCConverter(TCType);

            if (usePolynomials)
            {
                ambientMV = tcConv.TempToVoltage_Poly(ambConvTemp);
                tempMV = tcConv.TempToVoltage_Poly(tempConvVal);
            }
            else
            {
                ambientMV = tcConv.TempToVoltage_Table(ambConvTemp);
                tempMV = tcConv.TempToVoltage_Table(tempConvVal);
            }

            // Subtracting the ambient voltage gives cold-junction compensation: the result is the
            // EMF relative to the ambient temperature, not to 0 °C.
            convVal = tempMV - ambientMV;

            // convert from mV to output unit
            convVal = ConvertLinear(convVal, Millivolts.Instance, tcToUnit);
            //need to round value to account for floating point arithmetic errors on non-polynomial conversions
            if (!usePolynomials)
                convVal = Math.Round(convVal, 4);

            return convVal;
        }
    }

    /// <summary>
    /// Represents Kelvin temperature.
    /// </summary>
    internal sealed class TemperatureK : Temperature
    {
        /// <summary>
        /// Prevents a default instance of the TemperatureK class from being created.
        /// </summary>
        private TemperatureK()
            : base(UnitBase.K, "Kelvin", "K")
        {
        }

        /// <summary>
        /// This is the singleton for the temperature Kelvin.
        /// </summary>
        internal static TemperatureK Instance
        {
            // Double-checked lazy creation; the field is volatile so the null check outside the
            // lock sees a fully built instance.
            get
            {
                if (instance == null)
                {
                    lock (syncRoot)
                    {
                        if (instance == null)
                            instance = new TemperatureK();
                    }
                }

                return instance;
            }
        }

        /// <summary>
        /// A volatile instance.
        /// </summary>
        private static volatile TemperatureK instance;

        /// <summary>
        /// A singleton object.
        /// </summary>
        private static object syncRoot = new object();
    }

    /// <summary>
    /// Represents celsius temperature.
    /// </summary>
    internal sealed class TemperatureC : Temperature
    {
        /// <summary>
        /// Prevents a default instance of the TemperatureC class from being created.
        /// </summary>
        private TemperatureC()
            : base(UnitBase.DegreesC, "Degrees Celsius", "°C", 1, -273.15)
        {
        }

        /// <summary>
        /// This is the singleton for celsius.
        /// </summary>
        internal static TemperatureC Instance
        {
            get { return instance; }
        }

        /// <summary>
        /// A singleton object.
        /// </summary>
        private static TemperatureC instance = new TemperatureC();

        /// <summary>
        /// A singleton object.
        /// </summary>
        private static object syncRoot = new object();
    }

    /// <summary>
    /// Represents rankine.
    /// </summary>
    internal sealed class TemperatureR : Temperature
    {
        /// <summary>
        /// Prevents a default instance of the TemperatureR class from being created.
        /// </summary>
        private TemperatureR()
            : base(UnitBase.DegreesR, "Degrees Rankine", "°R", 1.8, 0)
        {
        }

        /// <summary>
        /// This is the singleton for rankine temperature
        /// </summary>
        internal static TemperatureR Instance
        {
            get
            {
                if (instance == null)
                {
                    lock (syncRoot)
                    {
                        if (instance == null)
                            instance = new TemperatureR();
                    }
                }

                return instance;
            }
        }

        /// <summary>
        /// A volatile instance.
        /// </summary>
        private static volatile TemperatureR instance;

        /// <summary>
        /// A singleton object.
        /// </summary>
        private static object syncRoot = new object();
    }

    /// <summary>
    /// Represents fahrenheit.
    /// </summary>
    internal sealed class TemperatureF : Temperature
    {
        /// <summary>
        /// Prevents a default instance of the TemperatureF class from being created.
        /// </summary>
        private TemperatureF()
            : base(UnitBase.DegreesF, "Degrees Fahrenheit", "°F", 1.8, -459.67)
        {
        }

        /// <summary>
        /// This is the singleton for the fahrenheit temperature unit. 
        /// </summary>
        internal static TemperatureF Instance
        {
            get
            {
                if (instance == null)
                {
                    lock (syncRoot)
                    {
                        if (instance == null)
                            instance = new TemperatureF();
                    }
                }

                return instance;
            }
        }

        /// <summary>
        /// A volatile instance.
        /// </summary>
        private static volatile TemperatureF instance;

        /// <summary>
        /// A singleton object.
        /// </summary>
        private static object syncRoot = new object();
    }
}
