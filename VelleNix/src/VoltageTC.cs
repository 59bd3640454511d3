using System;
using System.Linq;
using System.Drawing;
using VelleNix.Resources;

namespace VelleNix
{
    /// <summary>
    /// A collection of measurement units that relate to Voltage
    /// </summary>
    abstract class VoltageTC : Unit, ITemp
    {
        #region Members
        #region Private TC Members
        /// <summary>
        /// This flag picks between the converter's polynomial and table methods. Both the forward
        /// and the inverse step use the same choice.
        /// </summary>
        bool usePolly = false;
        ThermocoupleTypes tcType;
        #endregion
        #region Private Temp Members

        double _temp = 0;
        Temperature _tempUnit;

        #endregion

        #endregion
        #region Constructors

        /// <summary>
        /// Thermocouple Voltage Constructor
        /// </summary>
        /// <param name="unitBase">Base type for this unit</param>
        /// <param name="description">Description of the unit</param>
        /// <param name="label">Label of the unit</param>
        /// <param name="gain">Scale factor between this unit and the base unit</param>
        protected VoltageTC(UnitBase unitBase, String description, String label, double gain)
            : base(UnitType.TCVoltage, unitBase, description, label, gain, 0, Color.FromArgb(227, 155, 63))
        {
            // Registering Temperature makes thermocouple voltage convertible to temperature units
            // through ConvertSpecial.
            ConversionTypes.Add(UnitType.Temperature);
            Temperature = 0;
        }

        #endregion
        #region Inherited Members

        /// <summary>
        /// Called on the base unit to convert to a specific unit from this unit to a different measurement type unit
        /// </summary>
        /// <param name="value">The value to be converted</param>
        /// <param name="UnitTo">The unit to convert the value to</param>
        /// <returns>A double value that has been converted from the base unit to the specified unit</returns>
        protected override double ConvertSpecial(double value, Unit UnitTo)
        {
            // Temperature is the only target type this unit can convert to. Anything else throws.
            if (UnitTo.Type != UnitType.Temperature)
                throw new ArgumentException(Translations.CannotConvert + " " + Translations.ThermocoupleVoltage + " to " + UnitTo.Description, "UnitTo");

            double result = 0;

            // Millivolt modes have no temperature curve, so the measured value passes through.
            if (TCType == ThermocoupleTypes.Millivolts || TCType == ThermocoupleTypes.OneMV)
                return value;
            else
            {
                // The reference temperature must be in Celsius for the converter, so it is
                // converted into a local value.
                double refTempC = Unit.ConvertLinear(Temperature, TemperatureUnit, TemperatureC.Instance);
                // The measured value is expressed in millivolts before it is added to the
                // converter's voltage below.
                double volts = Unit.ConvertLinear(value, this, TCMillivolts.Instance);
                double TCVolts = 0;

                TCConverter converter = new TCConverter(TCType);

                // The voltage the thermocouple type would show at the reference temperature is
                // added to the measured voltage. The inverse of that sum gives the junction
                // temperature.
                if (usePolly)
                    TCVolts = converter.TempToVoltage_Poly(refTempC);
                else
                    TCVolts = converter.TempToVoltage_Table(refTempC);
                // The sum has to be formed before the inverse lookup. Converting the measured
                // voltage alone would leave out the reference temperature.
                double Volts2 = (volts + TCVolts);

                if (usePolly)
                    result = converter.VoltageToTemp_Poly(Volts2);
                else
                    result = converter.VoltageToTemp_Table(Volts2);

                // The result is kept to two decimal places in Celsius before the final unit
                // conversion.
                result = Math.Round(result, 2);
                return Unit.ConvertLinear(result, TemperatureC.Instance, UnitTo);
            }
        }
        #endregion

        /// <summary>
        /// Boolean value representing if using polynomials is enabled
        /// </summary>
        internal bool UsePolynomials
        {
            get { return usePolly; }
            set { usePolly = value; }
        }
        /// <summary>
        /// The TCType that should be used for conversation
        /// </summary>
        internal ThermocoupleTypes TCType
        {
            get { return tcType; }
            set { tcType = value; }
        }

        /// <summary>
        /// Temperature vale used for conversion math
        /// </summary>
        public double Temperature
        {
            get { return _temp; }
            set { _temp = value; }
        }
        /// <summary>
        /// Temperature units of the Temperature
        /// </summary>
        public Temperature TemperatureUnit
        {
            get { return _tempUnit; }
            set { this._tempUnit = value; }
        }
    }
    /// <summary>
    /// TCVolts units class
    /// </summary>
    sealed class TCVolts : VoltageTC
    {
        static volatile TCVolts instance;
        static object syncRoot = new object();

        /// <summary>
        /// Private Constructor
        /// </summary>
        TCVolts()
            : base(UnitBase.TCVolts, "Volts", "V", 1)
        {
        }

        /// <summary>
        /// Returns TCVolts Instance of Unit 
        /// </summary>
        internal static TCVolts Instance
        {
            get
            {
                if (instance == null)
                {
                    lock (syncRoot)
                    {
                        if (instance == null)
                            instance = new TCVolts();
                    }
                }

                return instance;
            }
        }
    }
    /// <summary>
    /// TCMillivolts units class
    /// </summary>
    sealed class TCMillivolts : VoltageTC
    {
        static volatile TCMillivolts instance;
        static object syncRoot = new object();

        /// <summary>
        /// Private Constructor
        /// </summary>
        TCMillivolts()
            : base(UnitBase.TCMillivolts, "Millivolts", "mV", 1000)
        {
        }

        /// <summary>
        ///  Returns TCMillivolts Instance of Unit 
        /// </summary>
        internal static TCMillivolts Instance
        {
            get
            {
                if (instance == null)
                {
                    lock (syncRoot)
                    {
                        if (instance == null)
                            instance = new TCMillivolts();
                    }
                }

                return instance;
            }
        }
    }
    /// <summary>
    /// TCMicrovolts units class
    /// </summary>
    sealed class TCMicrovolts : VoltageTC
    {
        static volatile TCMicrovolts instance;
        static object syncRoot = new object();

        /// <summary>
        /// Private Constructor
        /// </summary>
        TCMicrovolts()
            : base(UnitBase.TCMicrovolts, "Microvolts", "µV", 1000000)
        {
        }

        /// <summary>
        /// Returns TCMicrovolts Instance of Unit 
        /// </summary>
        internal static TCMicrovolts Instance
        {
            get
            {
                if (instance == null)
                {
                    lock (syncRoot)
                    {
                        if (instance == null)
                            instance = new TCMicrovolts();
                    }
                }

                return instance;
            }
        }
    }
}
