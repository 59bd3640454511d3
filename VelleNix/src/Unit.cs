using VelleNix.Helpers;
using VelleNix.Properties;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Linq;
using System.Reflection;
using MTCommon.Extensions;

namespace VelleNix.Units
{
    /// <summary>
    /// Subclasses register themselves through a static Instance property and are found by
    /// reflection. Instances built through the short constructors are read-only, and every setter
    /// except RoundDigits and Color checks that.
    /// </summary>
    [Serializable]
    public abstract class Unit : NotifyPropertyChangedBase
    {
        /// <summary>
        /// Gets a dictionary that contains all available implementations of unit abstract class.
        /// </summary>
        private static Dictionary<UnitBase, Unit> MasterDictionary
        {
            get
            {
                // The registry is built on first access and reused afterwards.
                if (_masterDictionary == null)
                {
                    PopulateDictionary();
                }
                return _masterDictionary;
            }
        }

        /// <summary>
        /// Gets all of the units available from the API.
        /// </summary>
        public static Unit[] AllUnits
        {
            get
            {
                // Each call copies the values into a new array, in dictionary enumeration order.
                return MasterDictionary.Values.ToArray<Unit>();
            }
        }

        /// <summary>
        /// Gets all units this unit can be converted to.
        /// </summary>
        public Unit[] AllConversions
        {
            get
            {
                // This includes this unit and every other unit of its own type, because the
                // constructor always puts Type into ConversionTypes. A type listed twice
                // contributes its units twice.
                List<Unit> conversions = new List<Unit>();

                foreach (UnitType conversionType in ConversionTypes)
                {
                    conversions.AddRange(GetUnitsByType(conversionType));
                }

                return conversions.ToArray();
            }
        }

        /// <summary>
        /// Gets all units this unit can be converted to, engineering units included: an engineering
        /// unit, which the registry does not hold, lists itself and the units of its reference
        /// unit's type, which it converts to through that reference.
        /// </summary>
        public IEnumerable<Unit> AllConversionsEU()
        {
            List<Unit> conversions = new List<Unit>();
            EngineeringUnit engineeringUnit = this as EngineeringUnit;

            if (engineeringUnit != null)
            {
                conversions.Add(this);
                if (engineeringUnit.ReferenceUnit != null)
                    conversions.AddRange(GetUnitsByType(engineeringUnit.ReferenceUnit.Type));
            }

            conversions.AddRange(AllConversions.Where(unit => !conversions.Contains(unit)));
            return conversions;
        }

        /// <summary>
        /// This unit named after <paramref name="baseUnit"/> (a <see cref="DerivedUnit"/>): the
        /// engineering unit's values shown in this unit.
        /// </summary>
        internal Unit GetDerivedUnit(EngineeringUnit baseUnit)
        {
            return new DerivedUnit(this, baseUnit);
        }

        public virtual UnitType Type
        {
            get
            {
                return _type;
            }
            set
            {
                if (this.IsReadOnly)
                    throw new NotSupportedException("Unit is read-only.");

                if (_type != value)
                {
                    // Swapping the entry keeps the current Type among the conversion types. Remove
                    // drops only the first match, and the new type goes to the end, which changes
                    // the order of AllConversions.
                    ConversionTypes.Remove(_type);
                    ConversionTypes.Add(value);
                    _type = value;
                }
            }
        }

        /// <summary>
        /// Returns the base unit of this unit.
        /// </summary>
        public virtual UnitBase Base
        {
            get
            {
                return _base;
            }
            set
            {
                if (this.IsReadOnly)
                    throw new NotSupportedException("Unit is read-only.");

                _base = value;
            }
        }

        /// <summary>
        /// Gets or sets the name of the unit object
        /// </summary>
        public string Name
        {
            get
            {
                // An unset or empty name falls back to the text for Type.
                if (String.IsNullOrEmpty(_name))
                    return Type.GetDescription();
                else
                    return _name;
            }
            set
            {
                if (this.IsReadOnly)
                    throw new NotSupportedException("Unit is read-only.");

                _name = value;
                OnPropertyChanged("Name");
            }
        }

        public virtual string Description
        {
            get
            {
                return _description;
            }
            set
            {
                if (this.IsReadOnly)
                    throw new NotSupportedException("Unit is read-only.");

                _description = value;
                OnPropertyChanged("Description");
            }
        }

        public virtual string Label
        {
            get
            {
                return _label;
            }
            set
            {
                if (this.IsReadOnly)
                    throw new NotSupportedException("Unit is read-only.");

                _label = value;
                OnPropertyChanged("Label");
            }
        }

        /// <summary>
        /// Gets or sets the linear gain for unit conversion.
        /// </summary>
        public virtual double Gain
        {
            get
            {
                return _gain;
            }
            set
            {
                if (this.IsReadOnly)
                    throw new NotSupportedException("Unit is read-only.");

                _gain = value;
                OnPropertyChanged("Gain");
            }
        }

        /// <summary>
        /// Gets or sets the linear offset for unit conversion.
        /// </summary>
        public virtual double Offset
        {
            get
            {
                return _offset;
            }
            set
            {
                if (this.IsReadOnly)
                    throw new NotSupportedException("Unit is read-only.");

                _offset = value;
                OnPropertyChanged("Offset");
            }
        }

        /// <summary>
        /// Gets or sets the rounding digits.
        /// </summary>
        public int RoundDigits
        {
            get
            {
                return _roundDigits;
            }
            protected set
            {
                _roundDigits = value;
            }
        }

        /// <summary>
        /// Color the chart points for this unit.
        /// </summary>
        public Color Color
        {
            get
            {
                return _color;
            }
            protected set
            {
                _color = value;
            }
        }

        private static void PopulateDictionary()
        {
            // The field is assigned before filling, so a failure part-way through leaves it
            // non-null and only partly filled.
            _masterDictionary = new Dictionary<UnitBase, Unit>();

            // IsSubclassOf also matches indirect subclasses. Only the assembly that defines Unit
            // is scanned, and the abstract Unit itself is excluded.
            var sensorUnitTypes = from type in Assembly.GetAssembly(typeof(Unit)).GetTypes()
                                  where type.IsSubclassOf(typeof(Unit))
                                  select type;

            foreach (var unitType in sensorUnitTypes)
            {
                // Only a static property named Instance is looked up, so a subclass without one is
                // left out of the registry. The lookup does not return static properties inherited
                // from a base class, so each subclass must declare its own.
                PropertyInfo instanceProperty = unitType.GetProperty("Instance", BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public);

                if (instanceProperty != null)
                {
                    // The target argument is ignored for a static property. If Instance returns
                    // null or a non-Unit value, the next line throws NullReferenceException.
                    Unit instance = instanceProperty.GetValue(unitType, null) as Unit;
                    // Dictionary.Add throws ArgumentException when two subclasses report the same
                    // Base, so each registered unit needs its own UnitBase value, including any
                    // left at UnitBase.None.
                    _masterDictionary.Add(instance.Base, instance);
                }
            }
        }

        /// <summary>
        /// Constructor passes type and readOnly as true
        /// </summary>
        /// <param name="unitType">Type measurement of unit</param>
        protected Unit(UnitType unitType)
            : this(unitType, true)
        {
        }

        /// <summary>
        /// Constructor passes the type of measurement and the read-only flag
        /// </summary>
        /// <param name="unitType">Type measurement of unit</param>
        /// <param name="readOnly">Determines if unit is settable</param>
        protected Unit(UnitType unitType, bool readOnly)
            : this(unitType, UnitBase.None, String.Empty, String.Empty, 1.0, 0.0, 2, Color.Black)
        {
            // Only this constructor stores the flag. Every other overload leaves _isReadOnly
            // false, so units built through them stay writable.
            _isReadOnly = readOnly;
        }

        /// <summary>
        /// Constructor for base unit class
        /// </summary>
        /// <param name="unitType">Type of measurement for unit</param>
        /// <param name="description">Localized unit description for this measurement</param>
        /// <param name="label">Abbreviation for the units measurement</param>
        /// <param name="color">Color code for chart points</param>
        protected Unit(UnitType unitType, string description, string label, Color color)
            : this(unitType, UnitBase.None, description, label, 1.0, 0.0, 2, color)
        {
            this.Color = color;
        }

        /// <summary>
        /// Constructor for all special units
        /// </summary>
        /// <param name="unitType">Type of measurement for unit</param>
        /// <param name="unitBase">Base unit type for this unit</param>
        /// <param name="description">Long name of unit</param>
        /// <param name="label">Abbreviation of unit</param>
        protected Unit(UnitType unitType, UnitBase unitBase, string description, string label)
            : this(unitType, unitBase, description, label, 1.0, 0.0)
        {
        }

        /// <summary>
        /// Constructor for linear units
        /// </summary>
        /// <param name="unitType">Type of measurement for unit</param>
        /// <param name="unitBase">Base unit type for this unit</param>
        /// <param name="description">Localized unit description for this measurement</param>
        /// <param name="label">Abbreviation for the units measurement</param>
        /// <param name="gain">Linear gain amount</param>
        /// <param name="offset">Linear offset amount</param>
        protected Unit(UnitType unitType, UnitBase unitBase, string description, string label, double gain, double offset)
            : this(unitType, unitBase, description, label, gain, offset, 2, Color.Black)
        { }

        /// <summary>
        /// Constructor for linear units
        /// </summary>
        /// <param name="unitType">Type of measurement for unit</param>
        /// <param name="unitBase">Base unit type for this unit</param>
        /// <param name="description">Localized unit description for this measurement</param>
        /// <param name="label">Abbreviation for the units measurement</param>
        /// <param name="gain">Linear gain amount</param>
        /// <param name="offset">Linear offset amount</param>
        /// <param name="color">Color of chart points</param>
        protected Unit(UnitType unitType, UnitBase unitBase, string description, string label, double gain, double offset, Color color)
            : this(unitType, unitBase, description, label, gain, offset, 2, color)
        { }

        /// <summary>
        /// Constructor for linear units with rounding
        /// </summary>
        /// <param name="unitType">Type of measurement for unit</param>
        /// <param name="unitBase">Base unit type for this unit</param>
        /// <param name="description">Localized unit description for this measurement</param>
        /// <param name="label">Abbreviation for the units measurement</param>
        /// <param name="gain">Linear gain amount</param>
        /// <param name="offset">Linear offset amount</param>
        /// <param name="roundDigits">Number of digits to round to</param>
        /// <param name="color">Color of chart points</param>
        protected Unit(UnitType unitType, UnitBase unitBase, string description, string label, double gain, double offset, int roundDigits, Color color)
        {
            // The list is created before _type is added, so the unit's own type is always its
            // first entry.
            ConversionTypes = new List<UnitType>();
            _type = unitType;
            ConversionTypes.Add(_type);
            _base = unitBase;
            _description = description;
            _label = label;
            _gain = gain;
            _offset = offset;
            _roundDigits = roundDigits;
            _color = color;
        }

        /// <summary>
        /// Constructor for units that carry their own name beside the description
        /// </summary>
        protected Unit(UnitType unitType, UnitBase unitBase, string name, string description, string label, double gain, double offset, int roundDigits, Color color)
            : this(unitType, unitBase, description, label, gain, offset, roundDigits, color)
        {
            _name = name;
        }

        /// <summary>
        /// Takes type, base, texts, gain, offset, rounding and colour from unit, and the name given;
        /// the fields are written directly, so read-only units can be filled too.
        /// </summary>
        protected void UpdatePropertiesFromUnit(Unit unit, string name)
        {
            ConversionTypes.Remove(_type);
            _type = unit.Type;
            ConversionTypes.Add(_type);
            _base = unit.Base;
            _name = name;
            _description = unit.Description;
            _label = unit.Label;
            _gain = unit.Gain;
            _offset = unit.Offset;
            _roundDigits = unit.RoundDigits;
            _color = unit.Color;
        }

        /// <summary>
        /// Puts the unit's own Type back among its conversion types after they were cleared.
        /// </summary>
        protected void RepopulateConversions()
        {
            if (!ConversionTypes.Contains(Type))
                ConversionTypes.Add(Type);
        }

        /// <summary>
        /// Returns the real gain of this unit against the passed unit extracted from the offsets.
        /// </summary>
        /// <param name="toUnit">Unit which represents this units Gain</param>
        /// <param name="arguments">Passed on to <see cref="Convert"/>, e.g. the reading interval in seconds for a rate unit.</param>
        public double GetRelativeGain(Unit toUnit, params object[] arguments)
        {
            // This is the slope of the conversion between inputs 0 and 1, so offsets cancel out.
            // With gain 1, offset 0 converted to gain 1.8, offset 32: 33.8 - 32 = 1.8. For a
            // special conversion that is not linear, it reflects only that interval.
            double zero = this.Convert(0, toUnit, arguments);
            double one = this.Convert(1, toUnit, arguments);

            return one - zero;
        }

        /// <summary>
        /// Grabs all available units and organizes them with their corresponding UnitType
        /// </summary>
        /// <returns>Dictionary of units</returns>
        public static Dictionary<UnitType, List<Unit>> GetAvailableUnits()
        {
            Dictionary<UnitType, List<Unit>> guiOptions = new Dictionary<UnitType, List<Unit>>();

            foreach (Unit mainUnit in MasterDictionary.Values)
            {
                // These types are never given an entry in the returned dictionary.
                switch (mainUnit.Type)
                {
                    //Any units that don't need to be listed in the GUI forms

                    case UnitType.AbsoluteHumidity:
                    case UnitType.DewPoint:
                    case UnitType.None:
                    case UnitType.pH:
                    case UnitType.pHVoltage:
                    case UnitType.Altitude:
                        break;

                    default:

                        // The first unit of each type that is found builds that type's list, so
                        // the list follows that unit's ConversionTypes. Later units of the same
                        // type add nothing.
                        if (!guiOptions.Keys.Contains(mainUnit.Type))
                        {
                            guiOptions.Add(mainUnit.Type, new List<Unit>());

                            // Thermocouple voltage offers only temperature units, not the voltage
                            // units of its own type.
                            if (mainUnit.Type == UnitType.TCVoltage)
                                guiOptions[mainUnit.Type].AddRange(mainUnit.AllConversions.Where(u => u.Type == UnitType.Temperature).ToList());
                            else
                                guiOptions[mainUnit.Type].AddRange(mainUnit.AllConversions);
                        }

                        break;
                }
            }

            return guiOptions;
        }

        /// <summary>
        /// Returns a unit based on the base value given
        /// </summary>
        public static Unit GetUnitFromBase(UnitBase baseUnit)
        {
            // Throws KeyNotFoundException for a base that no registered unit reports.
            return MasterDictionary[baseUnit];
        }

        /// <summary>
        /// Get all units that are the given type
        /// </summary>
        public static IEnumerable<Unit> GetUnitsByType(UnitType type)
        {
            // The filter runs lazily on enumeration, but the registry is built when this method is
            // called.
            return MasterDictionary.Values.Where(val => val.Type == type);
        }

        /// <summary>
        /// Gets the boolean value that determines if a unit is read-only.
        /// </summary>
        public bool IsReadOnly
        {
            get
            {
                return _isReadOnly;
            }
        }

        /// <summary>
        /// Provides the conversion implementation of converting a value from
        /// this unit to the specified unit.
        /// </summary>
        /// <param name="value">Value to convert.</param>
        /// <param name="unitTo">Unit to convert to.</param>
        /// <returns>Value after unit conversion.</returns>
        public virtual double Convert(double value, Unit unitTo, params object[] arguments)
        {
            // A derived unit of a different type is reached in two steps: first into its BaseUnit,
            // then from that BaseUnit into the derived unit.
            if (unitTo is DerivedUnit && unitTo.Type != Type)
            {
                DerivedUnit derived = unitTo as DerivedUnit;
                double temp = Convert(value, derived.BaseUnit);
                return derived.BaseUnit.Convert(temp, unitTo);
            }
            else if (Type == unitTo.Type || (unitTo is EngineeringUnit && Type == ((EngineeringUnit)unitTo).ReferenceUnit.Type))
                return ConvertLinear(value, this, unitTo);
            else
                return ConvertSpecial(value, unitTo, arguments);
        }

        public override string ToString()
        {
            return Description + " (" + Label + ")";
        }

        #region Protected Methods

        /// <summary>
        /// Performs linear conversion algorithm between two units.
        /// </summary>
        /// <param name="value">Value to convert.</param>
        /// <param name="uFrom">Original unit.</param>
        /// <param name="uTo">Unit to convert value to.</param>
        /// <returns>Value after unit conversion.</returns>
        protected static double ConvertLinear(double value, Unit uFrom, Unit uTo)
        {
            try
            {
                // The first step takes the value back to the base unit, and the second scales it
                // into uTo. For example, 100 in a unit with gain 1 and offset 0 becomes 1.8 * 100
                // + 32 = 212 in a unit with gain 1.8 and offset 32. A zero Gain gives Infinity or
                // NaN rather than an exception, because double division does not throw.
                double returnValue = (value - uFrom.Offset) / uFrom.Gain;
                returnValue = uTo.Gain * returnValue + uTo.Offset;

                // The result is rounded to 12 digits to trim the floating-point residue left by
                // the divide and multiply pair.
                returnValue = MathExtensions.Round(returnValue, 12);

                return returnValue;
            }
            catch
            {
                // Any exception here, such as one caused by a null unit, breaks into an attached
                // debugger and returns 0.
                Debugger.Break();
                return 0;
            }
        }

        /// <summary>
        /// Provides the implementation of converting a value from
        /// this unit to the specified unit through defined special implementations.
        /// </summary>
        /// <param name="value">Value to convert.</param>
        /// <param name="UnitTo">Unit to convert to.</param>
        /// <returns>Value after unit conversion.</returns>
        protected virtual double ConvertSpecial(double value, Unit UnitTo, params object[] arguments)
        {
            // The default refuses the conversion. Units with non-linear rules override this.
            throw new ArgumentException(Translations.CannotConvert + " " + Description + " to " + UnitTo.Description, "UnitTo");
        }

        #endregion Protected Methods

        UnitType _type;
        UnitBase _base;
        double _gain;
        double _offset;
        string _name;
        string _description;
        string _label;
        int _roundDigits;
        bool _isReadOnly;
        Color _color;
        static Dictionary<UnitBase, Unit> _masterDictionary;

        #region Protected Fields

        /// <summary>
        /// These are the types this unit can convert into. They drive AllConversions and therefore
        /// the lists built by GetAvailableUnits.
        /// </summary>
        protected internal List<UnitType> ConversionTypes { get; protected set; }

        #endregion Protected Fields
    }
}
