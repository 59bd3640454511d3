using VelleNix.Properties;
using MTCommon.Extensions;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.Serialization;

namespace VelleNix.Units
{
    /// <summary>
    /// A user defined unit of measurement.
    /// </summary>
    /// <seealso cref="VelleNix.Units.Unit" />
    /// <seealso cref="System.ICloneable" />
    [Serializable]
    internal class EngineeringUnit : Unit, ISerializable, ICloneable, IEquatable<EngineeringUnit>
    {
        #region Properties

        /// <summary>
        /// Gets or sets the reference unit used for scaling.
        /// </summary>
        public Unit ReferenceUnit { get { return _referenceUnit; } set { _referenceUnit = value; OnPropertyChanged(nameof(ReferenceUnit)); } }

        private Unit _referenceUnit = null;

        /// <summary>
        /// When set, Type, Base, Description and Label are read from this unit and their setters
        /// have no effect.
        /// </summary>
        private Unit _destinationUnit;

        /// <summary>
        /// Gets or sets the reference unit scale which is used to calculate the gain and offset of the unit.
        /// </summary>
        public Scale ReferenceUnitScale
        {
            get { return _referenceUnitScale; }
            set
            {
                // Detach from the old scale so editing it no longer recalculates this unit's gain
                // and offset.
                if (_referenceUnitScale != null)
                    _referenceUnitScale.PropertyChanged -= UnitScale_PropertyChanged;
                _referenceUnitScale = value;
                // The value must not be null, because subscribing dereferences it.
                _referenceUnitScale.PropertyChanged += UnitScale_PropertyChanged;
                OnPropertyChanged(nameof(ReferenceUnitScale));
            }
        }

        private Scale _referenceUnitScale = new Scale();

        /// <summary>
        /// Gets or sets the engineering unit scale which is used to calculate the display gain and offset of the unit.
        /// </summary>
        public Scale EngineeringUnitScale
        {
            get { return _engineeringUnitScale; }
            set
            {
                // Detach from the old scale so editing it no longer recalculates this unit's gain
                // and offset.
                if (_engineeringUnitScale != null)
                    _engineeringUnitScale.PropertyChanged -= UnitScale_PropertyChanged;
                _engineeringUnitScale = value;
                _engineeringUnitScale.PropertyChanged += UnitScale_PropertyChanged;
                OnPropertyChanged(nameof(EngineeringUnitScale));
            }
        }

        private Scale _engineeringUnitScale = new Scale();

        /// <inheritdoc />
        public override UnitType Type
        {
            get
            {
                // A destination unit overrides any type stored on this instance.
                if (_destinationUnit != null)
                    return _destinationUnit.Type;
                return base.Type;
            }
            set
            {
                if (_destinationUnit == null)
                {
                    base.Type = value;
                    OnPropertyChanged(nameof(Type));
                }
            }
        }

        /// <inheritdoc />
        public override UnitBase Base
        {
            // Reports None whenever there is no destination unit, whatever base.Base holds.
            get { return _destinationUnit is null ? UnitBase.None : _destinationUnit.Base; }
            set
            {
                // Cleared first so ConversionTypes lists only the new destination's type, or
                // nothing for None.
                ConversionTypes.Clear();
                base.Base = value;
                if (value != UnitBase.None)
                {
                    _destinationUnit = GetUnitFromBase(value);
                    ConversionTypes.Add(_destinationUnit.Type);
                }
                else
                    _destinationUnit = null;

                RepopulateConversions();
                OnPropertyChanged(nameof(Base));
                // Type, Description and Label all derive from the destination, so their listeners
                // are notified too.
                OnPropertyChanged(nameof(Type));
                OnPropertyChanged(nameof(Description));
                OnPropertyChanged(nameof(Label));
            }
        }

        /// <inheritdoc />
        public override string Description
        {
            get
            {
                if (_destinationUnit is null)
                    return base.Description;
                return _destinationUnit.Description;
            }
            set
            {
                if (_destinationUnit == null)
                    base.Description = value;
            }
        }

        /// <inheritdoc />
        public override string Label
        {
            get { return _destinationUnit is null ? base.Label : _destinationUnit.Label; }
            set { if (_destinationUnit == null) base.Label = value; }
        }

        /// <inheritdoc />
        public override double Gain
        {
            get { return base.Gain; }
            set
            {
                // A zero gain is rejected here, but a zero DisplayGain is silently ignored.
                if (value == 0)
                    throw new ArgumentOutOfRangeException(nameof(Gain), ExceptionsRes.GainCannotBeZero);

                base.Gain = value;
                // The engineering scale and display gain are derived from Gain, so both are
                // refreshed after it changes.
                CalculateScale();
                UpdateDisplayGainFromGain();
            }
        }

        /// <inheritdoc />
        public override double Offset
        {
            get { return base.Offset; }
            set
            {
                // An unchanged offset returns early and skips the scale recalculation.
                if (value == base.Offset)
                    return;

                base.Offset = value;
                CalculateScale();
                UpdateDisplayGainFromGain();
            }
        }

        /// <summary>
        /// Update the Display Gain from the Gain.
        /// </summary>
        private void UpdateDisplayGainFromGain()
        {
            // Skipped without a reference unit or when its gain is zero. Example: Gain 2 with
            // reference gain 0.5 gives DisplayGain 4.
            if (ReferenceUnit is not null && ReferenceUnit.Gain != 0)
            {
                double d = Gain / ReferenceUnit.Gain;
                DisplayGain = d;
            }
        }

        /// <summary>
        /// Update the Gain from the Display Gain.
        /// </summary>
        /// <param name="calcOffset">True to calculate offset</param>
        private void UpdateGainFromDisplayGain(bool calcOffset = true)
        {
            // Needs a non-null ReferenceUnit. Example: DisplayGain 4 with reference gain 0.5 gives
            // Gain 2.
            double d = DisplayGain * ReferenceUnit.Gain;
            // The true path goes through the Gain setter, which rescales and rechecks zero. The
            // false path writes the stored gain only.
            if (calcOffset)
                Gain = d;
            else
                base.Gain = d;
        }

        /// <summary>
        /// Gets or sets the display gain which is used to define gain.
        /// </summary>
        /// <value>
        /// The display gain.
        /// </value>
        public double DisplayGain
        {
            get { return _DisplayGain; }
            set
            {
                // The equality check also ends the round trip Gain -> DisplayGain -> Gain once the
                // value stops changing.
                if (value == _DisplayGain || value == 0)
                    return;

                _DisplayGain = value;
                OnPropertyChanged(nameof(DisplayGain));
                UpdateGainFromDisplayGain();
            }
        }

        private double _DisplayGain = 1;

        #endregion
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="EngineeringUnit"/> class.
        /// </summary>
        public EngineeringUnit(bool register = false) : base(UnitType.None, register)
        {
            Name = nameof(EngineeringUnit);

            // Subscribing to the default scales means that editing Low or High recomputes gain and
            // offset.
            _referenceUnitScale.PropertyChanged += UnitScale_PropertyChanged;
            _engineeringUnitScale.PropertyChanged += UnitScale_PropertyChanged;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="EngineeringUnit"/> class.
        /// </summary>
        /// <param name="referenceUnit">The reference unit is used to calculate the <see cref="Unit.Gain"/> and <see cref="Unit.Offset"/> of the unit.</param>
        public EngineeringUnit(Unit referenceUnit, bool register = false) : this(false)
        {
            _referenceUnit = referenceUnit;

            // These land in the base fields. When a destination unit is set later, it hides them.
            Description = nameof(EngineeringUnit);
            Label = "EU";
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="EngineeringUnit"/> class.
        /// </summary>
        /// <param name="referenceUnit">The reference unit is used to calculate the <see cref="Unit.Gain"/> and <see cref="Unit.Offset"/> of the unit.</param>
        public EngineeringUnit(Unit referenceUnit, UnitType type) : this(referenceUnit, false)
        {
            base.Type = type;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="EngineeringUnit"/> class.
        /// </summary>
        /// <param name="referenceUnit">The reference unit is used to calculate the <see cref="Unit.Gain"/> and <see cref="Unit.Offset"/> of the unit.</param>
        public EngineeringUnit(Unit referenceUnit, Unit destinationUnit) : this(referenceUnit, false)
        {
            // Must not be null; its type becomes the only conversion type.
            _destinationUnit = destinationUnit;
            ConversionTypes.Add(_destinationUnit.Type);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="EngineeringUnit"/> class.
        /// </summary>
        /// <param name="baseUnit">The <see cref="UnitBase"/> of the reference unit used to generate a <see cref="Unit"/> from <see cref="Unit.GetUnitFromBase(UnitBase)"/>.</param>
        public EngineeringUnit(UnitBase baseUnit) : this(false)
        {
            _referenceUnit = GetUnitFromBase(baseUnit);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="EngineeringUnit"/> class.
        /// </summary>
        /// <param name="baseUnit">The <see cref="UnitBase"/> of the reference unit used to generate a <see cref="Unit"/> from <see cref="Unit.GetUnitFromBase(UnitBase)"/>.</param>
        public EngineeringUnit(UnitBase baseUnit, UnitType type) : this(baseUnit)
        {
            base.Type = type;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="EngineeringUnit"/> class.
        /// </summary>
        /// <param name="baseUnit">The <see cref="UnitBase"/> of the reference unit used to generate a <see cref="Unit"/> from <see cref="Unit.GetUnitFromBase(UnitBase)"/>.</param>
        public EngineeringUnit(UnitBase baseUnit, Unit destinationUnit) : this(baseUnit)
        {
            _destinationUnit = destinationUnit;
            ConversionTypes.Add(_destinationUnit.Type);
        }

        #endregion
        #region Serialization Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="EngineeringUnit"/> class using a <see cref="SerializationInfo"/> and a <see cref="StreamingContext"/>.
        /// </summary>
        /// <param name="info">The <see cref="SerializationInfo"/>.</param>
        /// <param name="context">The <see cref="StreamingContext"/>.</param>
        internal EngineeringUnit(SerializationInfo info, StreamingContext context)
            : this(false)
        {
            if (info is null)
                throw new ArgumentNullException(nameof(info));

            Unit referenceUnit = null;
            UnitBase baseUnit = UnitBase.None;

            // Entries are read in whatever order they were stored, and missing entries keep the
            // defaults.
            foreach (var item in info)
            {
                switch (item.Name)
                {
                    case nameof(Name): Name = info.GetString(nameof(Name)); break;
                    // Present only when the reference was itself an EngineeringUnit; see
                    // GetObjectData.
                    case nameof(ReferenceUnit): referenceUnit = (Unit)info.GetValue(nameof(ReferenceUnit), typeof(Unit)); break;
                    case "BaseReferenceUnit": baseUnit = (UnitBase)info.GetValue("BaseReferenceUnit", typeof(UnitBase)); break;
                    case nameof(Base):
                        {
                            UnitBase baseDestinationUnit = (UnitBase)info.GetValue(nameof(Base), typeof(UnitBase));
                            _destinationUnit = GetUnitFromBase(baseDestinationUnit);
                            ConversionTypes.Add(_destinationUnit.Type);
                        }
                        break;
                    // Ignored if a Base entry has already set the destination unit.
                    case nameof(Type): Type = (UnitType)info.GetValue(nameof(Type), typeof(UnitType)); break;
                    case nameof(Description): Description = info.GetString(nameof(Description)); break;
                    case nameof(Label): Label = info.GetString(nameof(Label)); break;
                    // ReferenceUnit is still null here, so the display gain is not derived from
                    // this value.
                    case nameof(Gain): Gain = info.GetDouble(nameof(Gain)); break;
                    case nameof(Offset): Offset = info.GetDouble(nameof(Offset)); break;
                    // Written to the field directly, so the stored Gain and Offset are not
                    // recomputed from the scale.
                    case nameof(ReferenceUnitScale): _referenceUnitScale = (Scale)info.GetValue(nameof(ReferenceUnitScale), typeof(Scale)); _referenceUnitScale.PropertyChanged += UnitScale_PropertyChanged; break;
                    case nameof(EngineeringUnitScale): _engineeringUnitScale = (Scale)info.GetValue(nameof(EngineeringUnitScale), typeof(Scale)); _engineeringUnitScale.PropertyChanged += UnitScale_PropertyChanged; break;
                    default: break;
                }
            }

            // Standard reference units are rebuilt from their stored base rather than
            // deserialized.
            _referenceUnit = referenceUnit ?? GetUnitFromBase(baseUnit);
        }

        #endregion
        #region Event Handlers

        private void UnitScale_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            CalculateGainOffset();
        }

        #endregion

        /// <summary>
        /// Gets the compatible <see cref="Unit"/>s for the given <see cref="UnitType"/>.
        /// </summary>
        /// <param name="type">The <see cref="UnitType"/> to find compatible <see cref="Unit"/>s.</param>
        /// <returns></returns>
        internal static IEnumerable<Unit> GetCompatibleUnits(UnitType type)
        {
            List<Unit> list = new List<Unit>();

            // Temperature and Rainfall share one list. Types not listed here return an empty list.
            switch (type)
            {
                case UnitType.Temperature:
                case UnitType.Rainfall:
                    list.AddRange(GetUnitsByType(UnitType.Temperature));
                    list.AddRange(GetUnitsByType(UnitType.AbsolutePressure));
                    list.AddRange(GetUnitsByType(UnitType.GagePressure));
                    list.AddRange(GetUnitsByType(UnitType.Rainfall));
                    list.AddRange(GetUnitsByType(UnitType.RainfallRate));
                    list.AddRange(GetUnitsByType(UnitType.WaterLevel));
                    list.AddRange(GetUnitsByType(UnitType.Flow));
                    list.AddRange(GetUnitsByType(UnitType.Velocity));
                    list.AddRange(GetUnitsByType(UnitType.Strain));
                    list.AddRange(GetUnitsByType(UnitType.Mass));
                    list.AddRange(GetUnitsByType(UnitType.Force));
                    list.AddRange(GetUnitsByType(UnitType.Energy));
                    list.AddRange(GetUnitsByType(UnitType.Power));
                    list.AddRange(GetUnitsByType(UnitType.Torque));
                    list.AddRange(GetUnitsByType(UnitType.CO2));
                    list.AddRange(GetUnitsByType(UnitType.pH));
                    break;
                case UnitType.AbsolutePressure:
                    list.AddRange(GetUnitsByType(UnitType.GagePressure));
                    break;
                case UnitType.Pulses:
                    list.AddRange(GetUnitsByType(UnitType.Rainfall));
                    list.AddRange(GetUnitsByType(UnitType.Volume));
                    list.AddRange(GetUnitsByType(UnitType.Length));
                    list.AddRange(GetUnitsByType(UnitType.Energy));
                    list.AddRange(GetUnitsByType(UnitType.Angle));
                    break;
                case UnitType.State:
                    list.AddRange(GetUnitsByType(UnitType.Energy));
                    list.AddRange(GetUnitsByType(UnitType.Power));
                    break;
            }

            return list;
        }

        /// <inheritdoc />
        public override double Convert(double value, Unit to, params object[] args)
        {
            // Derived units can only be reached through the destination unit. Without one, this
            // throws.
            if (to is DerivedUnit)
            {
                if (_destinationUnit is not null)
                    return _destinationUnit.Convert(value, to);

                throw new NotSupportedException(ExceptionsRes.EngUnitConversionNotSupported);
            }

            // Undo this unit's linear scaling to get a reference-unit value, then let the
            // reference unit convert it.
            if (ReferenceUnit.Type == to.Type)
            {
                double val = Unit.ConvertLinear(value, this, ReferenceUnit);
                return ReferenceUnit.Convert(val, to);
            }
            return base.Convert(value, to);
        }

        /// <summary>
        /// Converts a custom unit's reference unit to given <see cref="Unit"/>.
        /// </summary>
        /// <param name="to">The <see cref="Unit"/> to convert to.</param>
        internal void ConvertReferenceUnit(Unit to)
        {
            // Captured before the field is replaced, because the old unit converts the scale
            // endpoints.
            Unit from = _referenceUnit;
            _referenceUnit = to;
            // Example: a reference scale of 0..100 in Celsius becomes 32..212 in Fahrenheit. The
            // initializer runs before subscribing, so gain and offset are not recomputed.
            _referenceUnitScale = new Scale()
            {
                Low = from.Convert(_referenceUnitScale.Low, _referenceUnit),
                High = from.Convert(_referenceUnitScale.High, _referenceUnit)
            };
            _referenceUnitScale.PropertyChanged += UnitScale_PropertyChanged;
        }

        #region GetObjectData / Serialization

        /// <summary>
        /// Gets the object data using the given <see cref="SerializationInfo"/> and <see cref="StreamingContext"/>.
        /// </summary>
        /// <param name="info">The <see cref="SerializationInfo"/>.</param>
        /// <param name="context">The <see cref="StreamingContext"/>.</param>
        /// <exception cref="ArgumentNullException">Thrown when <paramref name="info"/> is null.</exception>
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            if (info == null)
                throw new ArgumentNullException(nameof(info));

            info.AddValue(nameof(Name), Name);
            // Only an EngineeringUnit reference is stored whole. Standard units are restored from
            // BaseReferenceUnit.
            if (ReferenceUnit is EngineeringUnit)
                info.AddValue(nameof(ReferenceUnit), _referenceUnit);
            // Requires a non-null reference unit.
            info.AddValue("BaseReferenceUnit", _referenceUnit.Base);

            if (_destinationUnit is not null)
                info.AddValue(nameof(Base), _destinationUnit.Base);
            else
            {
                info.AddValue(nameof(Type), Type);
                info.AddValue(nameof(Description), Description);
                info.AddValue(nameof(Label), Label);
            }

            info.AddValue(nameof(Gain), Gain);
            info.AddValue(nameof(Offset), Offset);
            info.AddValue(nameof(ReferenceUnitScale), _referenceUnitScale);
            info.AddValue(nameof(EngineeringUnitScale), _engineeringUnitScale);
        }

        #endregion

        #region Overrides

        /// <summary>
        /// Returns a <see cref="string" /> that represents this instance.
        /// </summary>
        /// <returns>A <see cref="string" /> that represents this instance.</returns>
        public override string ToString()
        {
            return string.Format("{0} ({1})", Name, this.Label);
        }

        #endregion

        #region ICloneable

        /// <inheritdoc />
        public object Clone()
        {
            EngineeringUnit clone;

            if (_destinationUnit != null)
                clone = new EngineeringUnit(ReferenceUnit, _destinationUnit);
            else
            {
                clone = new EngineeringUnit(ReferenceUnit);
                // Copied only without a destination unit, because a destination unit makes these
                // setters ineffective.
                clone.Description = Description;
                clone.Label = Label;
            }

            clone.Type = Type;
            clone.Name = Name;
            clone.Gain = Gain;
            clone.Offset = Offset;

            // New Scale instances, so editing one unit's scale never rescales the other.
            clone.ReferenceUnitScale = new Scale(ReferenceUnitScale.Low, ReferenceUnitScale.High);
            clone.EngineeringUnitScale = new Scale(EngineeringUnitScale.Low, EngineeringUnitScale.High);

            return clone;
        }

        #endregion

        /// <summary>
        /// Calculates the <see cref="Unit.Gain"/> and <see cref="Unit.Offset"/> for this instance.
        /// </summary>
        private void CalculateGainOffset()
        {
            // Two-point line. Example: reference 4..20 and engineering 0..100 give DisplayGain
            // 100/16 = 6.25. Equal reference Low and High divide by zero.
            _DisplayGain = ((EngineeringUnitScale.High - EngineeringUnitScale.Low) / (ReferenceUnitScale.High - ReferenceUnitScale.Low)).Round(12);
            // false writes the stored gain without the Gain setter, which would call
            // CalculateScale and overwrite the scales being read.
            UpdateGainFromDisplayGain(false);
            // Same example: -6.25 * 4 + 0 = -25, so reference 4 maps to 0 and 20 maps to 100.
            base.Offset = (-_DisplayGain * ReferenceUnitScale.Low + EngineeringUnitScale.Low).Round(12);
            OnPropertyChanged(nameof(DisplayGain));
            OnPropertyChanged(nameof(Gain));
            OnPropertyChanged(nameof(Offset));
        }

        /// <summary>
        /// Calculates the <see cref="Scale"/> based on the <see cref="Unit.Gain"/> and <see cref="Unit.Offset"/>.
        /// </summary>
        private void CalculateScale()
        {
            // Unsubscribed while writing Low and High, so the writes do not trigger
            // CalculateGainOffset in a feedback loop.
            _engineeringUnitScale.PropertyChanged -= UnitScale_PropertyChanged;
            // Example: DisplayGain 6.25, Offset -25 and reference 4..20 give engineering 0..100.
            _engineeringUnitScale.Low = DisplayGain * _referenceUnitScale.Low + Offset;
            _engineeringUnitScale.High = DisplayGain * _referenceUnitScale.High + Offset;
            _engineeringUnitScale.PropertyChanged += UnitScale_PropertyChanged;
        }

        #region IEquatable
        /// <inheritdoc />
        public bool Equals(EngineeringUnit other)
        {
            if (other is not null)
            {
                // Scales and DisplayGain are not compared. Two units with equal gain and offset
                // match even if their scales differ.
                if (this.ReferenceUnit == other.ReferenceUnit && this.Type == other.Type && this.Name == other.Name && this.Gain == other.Gain && this.Offset == other.Offset
                    && this.Description.Equals(other.Description) && this.Label.Equals(other.Label))
                    return true;

                return false;
            }
            else
                return false;
        }

        /// <inheritdoc />
        public override bool Equals(object obj)
        {
            return this.Equals(obj as EngineeringUnit);
        }
        #endregion
    }
}
