using VelleNix.Properties;
using MTCommon.Extensions;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.Serialization;

namespace VelleNix.Units
{
    /// <summary>
    /// Engineering units represent physical units of measurements.
    /// Engineering units can be converted to other engineering units of compatible UnitTypes.
    /// </summary>
    [Serializable]
    internal class EngineeringUnit : Unit, ISerializable, ICloneable, IEquatable<EngineeringUnit>
    {
        #region Fields

        /// <summary>
        /// Unit in which Gain and Offset are expressed. Conversions to a unit of the same type pass
        /// through it.
        /// </summary>
        private Unit _referenceUnit;

        /// <summary>
        /// When set, Type, Base, Description and Label are read from this unit, and the setters for
        /// Type, Description and Label are ignored.
        /// </summary>
        private Unit _destinationUnit;

        private Scale _referenceUnitScale = new Scale();

        private Scale _engineeringUnitScale = new Scale();

        /// <summary>
        /// Display Gain for the Engineering Unit. Ex, when DisplayGain = 2.3, 2.3 Fahrenheit is displayed with Gain = 1.28 Celsius
        /// </summary>
        private double _DisplayGain = 1;

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="EngineeringUnit"/> class.
        /// </summary>
        public EngineeringUnit(bool readOnly = false) :
            base(UnitType.None, readOnly)
        {
            Name = Strings.UserDefinedName;

            // Editing either scale recomputes gain and offset from both scales.
            _referenceUnitScale.PropertyChanged += new PropertyChangedEventHandler(UnitScale_PropertyChanged);
            _engineeringUnitScale.PropertyChanged += new PropertyChangedEventHandler(UnitScale_PropertyChanged);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="EngineeringUnit"/> class.
        /// </summary>
        /// <param name="referenceUnit">Current reference unit</param>
        public EngineeringUnit(Unit referenceUnit, bool flag = false) :
            this(false)
        {
            _referenceUnit = referenceUnit;
            // In the constructors that take a destination unit, this runs before the destination
            // is assigned. These values go into the base and are read again only if Base is later
            // set to None.
            Description = Strings.UserDefinedName;
            Label = Strings.UserDefinedLabel;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="EngineeringUnit"/> class.
        /// </summary>
        /// <param name="referenceUnit">Current reference unit</param>
        /// <param name="destinationType">Intended destination unit type</param>
        public EngineeringUnit(Unit referenceUnit, UnitType destinationType) :
            this(referenceUnit, false)
        {
            base.Type = destinationType;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="EngineeringUnit"/> class.
        /// </summary>
        /// <param name="referenceUnit">Current reference unit</param>
        /// <param name="destinationUnit">Intended destination unit</param>
        public EngineeringUnit(Unit referenceUnit, Unit destinationUnit) :
            this(referenceUnit, false)
        {
            _destinationUnit = destinationUnit;
            // destinationUnit must not be null here.
            ConversionTypes.Add(_destinationUnit.Type);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="EngineeringUnit"/> class.
        /// </summary>
        /// <param name="referenceBase">Current reference unit</param>
        public EngineeringUnit(UnitBase referenceBase) :
            this(false)
        {
            _referenceUnit = Unit.GetUnitFromBase(referenceBase);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="EngineeringUnit"/> class.
        /// </summary>
        /// <param name="referenceBase">Current reference unit</param>
        /// <param name="destinationType">Intended destination unit type</param>
        public EngineeringUnit(UnitBase referenceBase, UnitType destinationType) :
            this(referenceBase)
        {
            base.Type = destinationType;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="EngineeringUnit"/> class.
        /// </summary>
        /// <param name="referenceBase">Current reference unit</param>
        /// <param name="destinationUnit">Intended destination unit</param>
        public EngineeringUnit(UnitBase referenceBase, Unit destinationUnit) :
            this(referenceBase)
        {
            _destinationUnit = destinationUnit;
            ConversionTypes.Add(_destinationUnit.Type);
        }

        /// <summary>
        /// Inherited deserialization constructor for the <see cref="EngineeringUnit"/> class.
        /// </summary>
        internal EngineeringUnit(SerializationInfo info, StreamingContext context) :
            this(false)
        {
            if (info == null) throw new ArgumentNullException(Constants.Info);

            Unit refUnit = null;
            UnitBase refUnitBase = UnitBase.None;

            // Entries are applied as they are found, so any that are absent keep their constructor
            // defaults.
            foreach (SerializationEntry entry in info)
            {
                switch (entry.Name)
                {
                    case Constants.Name: Name = info.GetString(Constants.Name); break;
                    // RefUnit is written only when the reference is itself an EngineeringUnit.
                    // Otherwise the reference is rebuilt from RefUnitBase after the loop.
                    case Constants.RefUnitBase: refUnitBase = (UnitBase)info.GetValue(Constants.RefUnitBase, typeof(UnitBase)); break;
                    case Constants.RefUnit: refUnit = (Unit)info.GetValue(Constants.RefUnit, typeof(Unit)); break;
                    case Constants.DestBase:
                        var destUnitBase = (UnitBase)info.GetValue(Constants.DestBase, typeof(UnitBase));
                        // Type, Description and Label are not stored alongside DestBase. They come
                        // from the rebuilt destination.
                        _destinationUnit = Unit.GetUnitFromBase(destUnitBase);
                        ConversionTypes.Add(_destinationUnit.Type);
                        break;
                    case Constants.Type: Type = (UnitType)info.GetValue(Constants.Type, typeof(UnitType)); break;
                    case Constants.Description: Description = info.GetString(Constants.Description); break;
                    case Constants.Label: Label = info.GetString(Constants.Label); break;
                    // ReferenceUnit is still null during the loop. Setting Gain or Offset here
                    // recomputes the engineering scale but leaves DisplayGain unchanged.
                    case Constants.Gain: Gain = info.GetDouble(Constants.Gain); break;
                    case Constants.Offset: Offset = info.GetDouble(Constants.Offset); break;
                    // GetObjectData writes the scales after Gain and Offset, so these replace the
                    // scales that those setters recomputed. The setters hook the restored scales so
                    // that editing their points recomputes gain and offset.
                    case Constants.RefUnitScale: ReferenceUnitScale = (Scale)info.GetValue(Constants.RefUnitScale, typeof(Scale)); break;
                    case Constants.EngUnitScale: EngineeringUnitScale = (Scale)info.GetValue(Constants.EngUnitScale, typeof(Scale)); break;
                }
            }

            // A stored reference unit takes precedence over its base.
            _referenceUnit = refUnit ?? Unit.GetUnitFromBase(refUnitBase);
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets the <see cref="Unit"/> on which all calculations
        /// are performed. All engineering units must be derived from an
        /// <see cref="Unit"/>.
        /// </summary>
        public Unit ReferenceUnit
        {
            get
            {
                return _referenceUnit;
            }
            set
            {
                _referenceUnit = value;
                OnPropertyChanged("ReferenceUnit");
            }
        }

        public Scale ReferenceUnitScale
        {
            get
            {
                return _referenceUnitScale;
            }
            set
            {
                // The old scale is unhooked so its later edits no longer drive this unit's gain.
                // The new value must not be null.
                if (_referenceUnitScale != null)
                {
                    _referenceUnitScale.PropertyChanged -= UnitScale_PropertyChanged;
                }

                _referenceUnitScale = value;
                _referenceUnitScale.PropertyChanged += UnitScale_PropertyChanged;

                OnPropertyChanged("ReferenceUnitScale");
            }
        }

        public Scale EngineeringUnitScale
        {
            get
            {
                return _engineeringUnitScale;
            }
            set
            {
                if (_engineeringUnitScale != null)
                {
                    _engineeringUnitScale.PropertyChanged -= UnitScale_PropertyChanged;
                }

                _engineeringUnitScale = value;
                _engineeringUnitScale.PropertyChanged += UnitScale_PropertyChanged;

                OnPropertyChanged("EngineeringUnitScale");
            }
        }

        /// <summary>
        /// Gets or sets the type of the <see cref="EngineeringUnit"/>.
        /// </summary>
        public override UnitType Type
        {
            get
            {
                // Without a destination the unit keeps its own type.
                if (null == _destinationUnit)
                {
                    return base.Type;
                }
                else
                {
                    return _destinationUnit.Type;
                }
            }
            set
            {
                // With a destination the value is dropped and no change is raised.
                if (null == _destinationUnit)
                {
                    base.Type = value;
                    OnPropertyChanged("Type");
                }
            }
        }

        /// <summary>
        /// Gets or sets the <see cref="UnitBase"/> of the <see cref="EngineeringUnit"/>.
        /// </summary>
        public override UnitBase Base
        {
            get
            {
                // Returns None without a destination, even if base.Base was set.
                if (null == _destinationUnit)
                    return UnitBase.None;
                else
                    return _destinationUnit.Base;
            }
            set
            {
                // Conversion types are rebuilt from scratch on every set.
                ConversionTypes.Clear();
                base.Base = value;

                // None detaches the destination, so Type, Description and Label revert to the
                // values held in the base.
                if (value == UnitBase.None)
                {
                    _destinationUnit = null;
                }
                else
                {
                    _destinationUnit = Unit.GetUnitFromBase(value);
                    ConversionTypes.Add(_destinationUnit.Type);
                }

                RepopulateConversions();

                // Type, Description and Label derive from the destination, so their changes are
                // raised as well.
                OnPropertyChanged("Base");
                OnPropertyChanged("Type");
                OnPropertyChanged("Description");
                OnPropertyChanged("Label");
            }
        }

        /// <summary>
        /// Gets or sets the description of the <see cref="EngineeringUnit"/>.
        /// </summary>
        public override string Description
        {
            get
            {
                if (null == _destinationUnit)
                    return base.Description;
                else
                    return _destinationUnit.Description;
            }
            set
            {
                if (null == _destinationUnit)
                    base.Description = value;
            }
        }

        /// <summary>
        /// Gets or sets the label of the <see cref="EngineeringUnit"/>.
        /// </summary>
        public override string Label
        {
            get
            {
                if (null == _destinationUnit)
                    return base.Label;
                else
                    return _destinationUnit.Label;
            }
            set
            {
                if (null == _destinationUnit)
                    base.Label = value;
            }
        }

        /// <summary>
        /// Gets or sets the gain of the <see cref="EngineeringUnit"/>.
        /// </summary>
        public override double Gain
        {
            get
            {
                return base.Gain;
            }
            set
            {
                // Zero is rejected here, whereas the DisplayGain setter ignores it without an
                // error.
                if (value == 0)
                {
                    throw new ArgumentOutOfRangeException("Gain", ExceptionsRes.GainCannotBeZero);
                }

                // The scale is first computed with the old DisplayGain. If DisplayGain then
                // changes, its setter sets Gain again, which recomputes the scale. The loop stops
                // once DisplayGain comes back unchanged. Example: Gain 2.56 over a reference gain
                // of 1.28 gives DisplayGain 2, and 2 × 1.28 sets Gain to 2.56 again.
                base.Gain = value;
                CalculateScale();
                UpdateDisplayGainFromGain();
            }
        }

        /// <summary>
        /// Gets or sets the offset of the <see cref="EngineeringUnit"/>.
        /// </summary>
        public override double Offset
        {
            get
            {
                return base.Offset;
            }
            set
            {
                // An unchanged offset skips the scale recalculation.
                if (value == base.Offset)
                    return;

                base.Offset = value;
                CalculateScale();
                UpdateDisplayGainFromGain();
            }
        }

        private void UpdateDisplayGainFromGain()
        {
            // Without a reference unit, or with a zero reference gain, DisplayGain keeps its
            // previous value.
            if ((null != this.ReferenceUnit) && (this.ReferenceUnit.Gain != 0))
            {
                // update DisplayGain, which will in turn updateGain
                var NewDisplayGain = this.Gain / this.ReferenceUnit.Gain;

                this.DisplayGain = NewDisplayGain;
            }
        }

        private void UpdateGainFromDisplayGain(bool AutoUpdateScales = true)
        {
            // ReferenceUnit is not checked here and must be set. Example: DisplayGain 2 with a
            // reference gain of 1.28 gives Gain 2.56.
            var NewGain = this.DisplayGain * this.ReferenceUnit.Gain;

            // update Gain
            if (AutoUpdateScales)
            {
                this.Gain = NewGain;
            }
            else
            {
                base.Gain = NewGain;
            }
        }

        /// <summary>
        /// Gets or sets the display gain (sensitivity for display purposes) for the engineering unit.  
        /// Ex. a display gain of 2 with Fahrenheit units means a value of 2 in Fahrenheit. Gain and offset 
        /// are still in the reference unit of Celsius
        /// </summary>
        public double DisplayGain
        {
            get
            {
                return this._DisplayGain;
            }
            set
            {
                // no need for gain of 0 or gain unchanged (Equals, so a NaN gain read from an
                // erased block also counts as unchanged and ends the Gain/DisplayGain round trip)
                if (value.Equals(this._DisplayGain) || (0 == value))
                {
                    return;
                }

                this._DisplayGain = value;
                OnPropertyChanged("DisplayGain");

                // change gain
                this.UpdateGainFromDisplayGain();
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Lists the units a value of the given type may be converted to. Types without a case get
        /// an empty list, never null.
        /// </summary>
        internal static IEnumerable<Unit> GetCompatibleUnits(UnitType type)
        {
            List<Unit> compatableUnits = new List<Unit>();

            switch (type)
            {
                case UnitType.Temperature:
                    compatableUnits.AddRange(Unit.GetUnitsByType(UnitType.Temperature));
                    compatableUnits.AddRange(Unit.GetUnitsByType(UnitType.AbsolutePressure));
                    compatableUnits.AddRange(Unit.GetUnitsByType(UnitType.GagePressure));
                    compatableUnits.AddRange(Unit.GetUnitsByType(UnitType.Rainfall));
                    compatableUnits.AddRange(Unit.GetUnitsByType(UnitType.RainfallRate));
                    compatableUnits.AddRange(Unit.GetUnitsByType(UnitType.WaterLevel));
                    compatableUnits.AddRange(Unit.GetUnitsByType(UnitType.Flow));
                    compatableUnits.AddRange(Unit.GetUnitsByType(UnitType.Velocity));
                    compatableUnits.AddRange(Unit.GetUnitsByType(UnitType.Strain));
                    compatableUnits.AddRange(Unit.GetUnitsByType(UnitType.Mass));
                    compatableUnits.AddRange(Unit.GetUnitsByType(UnitType.Force));
                    compatableUnits.AddRange(Unit.GetUnitsByType(UnitType.Energy));
                    compatableUnits.AddRange(Unit.GetUnitsByType(UnitType.Power));
                    compatableUnits.AddRange(Unit.GetUnitsByType(UnitType.Torque));
                    compatableUnits.AddRange(Unit.GetUnitsByType(UnitType.CO2));
                    compatableUnits.AddRange(Unit.GetUnitsByType(UnitType.pH));
                    break;
                case UnitType.AbsolutePressure:
                    compatableUnits.AddRange(Unit.GetUnitsByType(UnitType.GagePressure));
                    break;
                case UnitType.Pulses:
                    compatableUnits.AddRange(Unit.GetUnitsByType(UnitType.Rainfall));
                    compatableUnits.AddRange(Unit.GetUnitsByType(UnitType.Volume));
                    compatableUnits.AddRange(Unit.GetUnitsByType(UnitType.Length));
                    compatableUnits.AddRange(Unit.GetUnitsByType(UnitType.Energy));
                    compatableUnits.AddRange(Unit.GetUnitsByType(UnitType.Angle));
                    break;
                case UnitType.State:
                    compatableUnits.AddRange(Unit.GetUnitsByType(UnitType.Energy));
                    compatableUnits.AddRange(Unit.GetUnitsByType(UnitType.Power));
                    break;
            }

            return compatableUnits;
        }

        /// <summary>
        /// Converts a value between two units of the same type.
        /// </summary>
        /// <param name="value">The value to convert to another type of <see cref="Unit"/>.</param>
        /// <param name="to">The <see cref="Unit"/> to convert to.</param>
        public override double Convert(double value, Unit to, params object[] args)
        {
            // Derived target units are reached only through the destination unit. Without one, the
            // conversion is refused.
            if (to is DerivedUnit)
            {
                if (null != _destinationUnit)
                {
                    return _destinationUnit.Convert(value, to);
                }
                else
                {
                    throw new NotSupportedException(ExceptionsRes.EngUnitConversionNotSupported);
                }
            }

            // ReferenceUnit must be set. ConvertLinear first maps the value into ReferenceUnit,
            // and then ReferenceUnit converts it to the target.
            if (ReferenceUnit.Type == to.Type)
            {
                var convertedFromLinear = Unit.ConvertLinear(value, this, ReferenceUnit);
                return ReferenceUnit.Convert(convertedFromLinear, to);
            }

            return base.Convert(value, to);
        }

        private void UnitScale_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            CalculateGainOffset();
        }

        internal void ConvertReferenceUnit(Unit convertTo)
        {
            // The previous reference unit converts the old endpoints, so the new scale marks the
            // same physical points in the new unit. Gain and offset are then recomputed from it.
            Unit previousReferenceUnit = _referenceUnit;

            _referenceUnit = convertTo;

            _referenceUnitScale = new Scale()
            {
                Low = previousReferenceUnit.Convert(_referenceUnitScale.Low, _referenceUnit),
                High = previousReferenceUnit.Convert(_referenceUnitScale.High, _referenceUnit)
            };

            // The fresh scale needs its own subscription. Its initializer ran before this line, so
            // setting Low and High did not trigger a recalculation.
            _referenceUnitScale.PropertyChanged += new PropertyChangedEventHandler(UnitScale_PropertyChanged);
            CalculateGainOffset();
        }

        private void CalculateGainOffset()
        {
            // DisplayGain is the slope of the engineering scale over the reference scale, rounded
            // to 12 decimals. The reference scale must span a nonzero range. Example: reference 4
            // to 20 and engineering 0 to 100 give 100 / 16 = 6.25, and an offset of -6.25 × 4 + 0
            // = -25.
            _DisplayGain = MathExtensions.Round((this.EngineeringUnitScale.High - this.EngineeringUnitScale.Low) / (this.ReferenceUnitScale.High - this.ReferenceUnitScale.Low), 12);

            // The field is set directly and the gain is written without recomputing the scales.
            // The scales are the source here, and rewriting them would fire this handler again.
            this.UpdateGainFromDisplayGain(false);

            // base.Offset bypasses the Offset setter, which would recompute the engineering scale.
            base.Offset = MathExtensions.Round((-1 * _DisplayGain * this.ReferenceUnitScale.Low) + (this.EngineeringUnitScale.Low), 12);

            OnPropertyChanged("DisplayGain");
            OnPropertyChanged("Gain");
            OnPropertyChanged("Offset");
        }

        private void CalculateScale()
        {
            // The handler is detached while writing, so setting Low does not recompute gain and
            // offset from a half-updated scale. Example: DisplayGain 6.25, offset -25 and
            // reference 4 to 20 give an engineering scale of 0 to 100.
            this._engineeringUnitScale.PropertyChanged -= this.UnitScale_PropertyChanged;

            this._engineeringUnitScale.Low = (this.DisplayGain * this._referenceUnitScale.Low) + this.Offset;
            this._engineeringUnitScale.High = (this.DisplayGain * this._referenceUnitScale.High) + this.Offset;

            this._engineeringUnitScale.PropertyChanged += this.UnitScale_PropertyChanged;
        }

        /// <summary>
        /// Sets the specified <see cref="SerializationInfo"/> with information about this <see cref="Unit"/>.
        /// </summary>
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            if (info == null) throw new ArgumentNullException(Constants.Info);

            info.AddValue(Constants.Name, Name);

            // Only an EngineeringUnit reference is saved whole, because the constructor rebuilds
            // any other reference from its base.
            if (ReferenceUnit is EngineeringUnit)
                info.AddValue(Constants.RefUnit, _referenceUnit);

            info.AddValue(Constants.RefUnitBase, _referenceUnit.Base);

            // With a destination, only its base is saved. Type, Description and Label are taken
            // from it on restore.
            if (null != _destinationUnit)
            {
                info.AddValue(Constants.DestBase, _destinationUnit.Base);
            }
            else
            {
                info.AddValue(Constants.Type, Type);
                info.AddValue(Constants.Description, Description);
                info.AddValue(Constants.Label, Label);
            }

            info.AddValue(Constants.Gain, Gain);
            info.AddValue(Constants.Offset, Offset);
            info.AddValue(Constants.RefUnitScale, _referenceUnitScale);
            info.AddValue(Constants.EngUnitScale, _engineeringUnitScale);
        }


        /// <summary>
        /// Returns a string that represents the current object.
        /// </summary>
        /// <returns>A string that represents the current object.</returns>
        public override string ToString()
        {
            string format = Strings.EngUnitToStringFormat;

            return string.Format(format, Name, this.Label);
        }

        /// <summary>
        /// Creates a new <see cref="Object"/> that is a copy of the current instance.
        /// </summary>
        /// <returns>
        /// A new object that is a copy of this instance.
        /// </returns>
        public object Clone()
        {
            EngineeringUnit cloned;

            if (null != _destinationUnit)
            {
                // The reference unit is shared with the original, not copied. With a destination,
                // Type, Description and Label follow it.
                cloned = new EngineeringUnit(this.ReferenceUnit, _destinationUnit);
            }
            else
            {
                cloned = new EngineeringUnit(this.ReferenceUnit);
                cloned.Description = this.Description;
                cloned.Label = this.Label;
            }

            // This is ignored when the clone has a destination.
            cloned.Type = this.Type;
            cloned.Name = this.Name;
            // Both setters recompute the engineering scale, and the copied scales below then
            // replace it.
            cloned.Gain = this.Gain;
            cloned.Offset = this.Offset;

            // Fresh scales keep edits to the clone from reaching the original. The property
            // setters subscribe them so that later edits recompute gain and offset.
            cloned.ReferenceUnitScale = new Scale(this.ReferenceUnitScale.Low, this.ReferenceUnitScale.High);
            cloned.EngineeringUnitScale = new Scale(this.EngineeringUnitScale.Low, this.EngineeringUnitScale.High);

            return cloned;
        }

        public bool Equals(EngineeringUnit other)
        {
            if (other == null) return false;

            // Scales and DisplayGain are not part of the comparison.
            if (ReferenceUnit == other.ReferenceUnit &&
                Type == other.Type &&
                Name == other.Name &&
                Gain == other.Gain &&
                Offset == other.Offset &&
                Description.Equals(other.Description) &&
                Label.Equals(other.Label)) return true;

            return false;
        }

        /// <summary>
        /// Determines whether the specified <see cref="Object"/> is equal to this instance.
        /// </summary>
        /// <param name="obj">The <see cref="Object"/> to compare with this instance.</param>
        /// <returns>
        ///   <c>true</c> if the specified <see cref="Object"/> is equal to this instance; otherwise, <c>false</c>.
        /// </returns>
        public override bool Equals(object obj)
        {
            return Equals(obj as EngineeringUnit);
        }
        #endregion

        /// <summary>
        /// Gets the description as a device stores it beside the label.
        /// </summary>
        public string ShortDescription
        {
            get { return Description; }
        }

        /// <summary>
        /// Makes description and label ready to be written to a device: when only one of the two
        /// texts is present it fills both, as a device's bytes are read back.
        /// </summary>
        internal void DetermineLabelDescription()
        {
            if (string.IsNullOrWhiteSpace(Label))
                Label = Description;
            else if (string.IsNullOrWhiteSpace(Description))
                Description = Label;
        }

        /// <summary>
        /// Names of the serialized values, the same names the other copy of this class writes.
        /// </summary>
        private static class Constants
        {
            internal const string Info = "info";
            internal const string Name = "Name";
            internal const string RefUnit = "ReferenceUnit";
            internal const string RefUnitBase = "BaseReferenceUnit";
            internal const string DestBase = "Base";
            internal const string Type = "Type";
            internal const string Description = "Description";
            internal const string Label = "Label";
            internal const string Gain = "Gain";
            internal const string Offset = "Offset";
            internal const string RefUnitScale = "ReferenceUnitScale";
            internal const string EngUnitScale = "EngineeringUnitScale";
        }
    }
}
