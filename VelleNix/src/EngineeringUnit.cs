/*
 * Maps a reference unit's range onto an engineering range with a linear Gain and Offset, and keeps
 * both sides in step. Editing either Scale recomputes Gain and Offset through CalculateGainOffset.
 * Setting Gain or Offset rewrites the engineering Scale through CalculateScale. An optional
 * destination unit, once set, supplies Type, Base, Description and Label and enables Convert.
 * Custom serialization stores unit bases, names, Gain, Offset and both scales.
 */
using VelleNix.Helpers;
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Runtime.Serialization;
using System.Text;
using System.Xml.Serialization;

namespace VelleNix
{
    [Serializable]
    internal sealed class EngineeringUnit : Unit, ISerializable
    {
        #region Fields

        /// <summary>
        /// Must be non-null before GetObjectData or ConvertReferenceUnit runs, since both
        /// dereference it.
        /// </summary>
        Unit _referenceUnit = null;
        /// <summary>
        /// When set, Type, Description and Label are read from this unit and their setters are
        /// ignored.
        /// </summary>
        Unit _destinationUnit = null;

        /// <summary>
        /// Starts as the internal default range 0 to 1. The constructor subscribes to both default
        /// scales.
        /// </summary>
        Scale _referenceUnitScale = new Scale();
        Scale _engineeringUnitScale = new Scale();
        
        #endregion

        #region Properties

        public Unit ReferenceUnit
        {
            get { return _referenceUnit; }
            set
            {
                _referenceUnit = value;
                OnPropertyChanged(nameof(ReferenceUnit));
            }
        }
        /// <summary>
        /// Assigning a new Scale here moves the PropertyChanged subscription to the new object and
        /// recomputes Gain and Offset from it.
        /// </summary>
        public Scale ReferenceUnitScale
        {
            get { return _referenceUnitScale; }
            set
            {
                // Unhooking the old Scale stops edits on the detached object from changing this
                // unit's Gain and Offset.
                _referenceUnitScale.PropertyChanged -= UnitScale_PropertyChanged;
                _referenceUnitScale = value;
                _referenceUnitScale.PropertyChanged += UnitScale_PropertyChanged;
                CalculateGainOffset();
                OnPropertyChanged(nameof(ReferenceUnitScale));
            }
        }
        public Scale EngineeringUnitScale
        {
            get { return _engineeringUnitScale; }
            set
            {
                _engineeringUnitScale.PropertyChanged -= UnitScale_PropertyChanged;
                _engineeringUnitScale = value;
                _engineeringUnitScale.PropertyChanged += UnitScale_PropertyChanged;
                CalculateGainOffset();
                OnPropertyChanged(nameof(EngineeringUnitScale));
            }
        }

        public override UnitType Type
        {
            get { return _destinationUnit != null ? _destinationUnit.Type : base.Type; }
            set
            {
                // While a destination unit exists the assignment is dropped silently and raises no
                // notification.
                if (_destinationUnit == null)
                {
                    base.Type = value;
                    OnPropertyChanged(nameof(Type));
                }
            }
        }

        public override UnitBase Base
        {
            // Returns None whenever there is no destination, even after base.Base has been
            // written.
            get { return _destinationUnit != null ? _destinationUnit.Base : UnitBase.None; }
            set
            {
                base.Base = value;

                // None clears the destination, so Type, Description and Label fall back to their
                // base values. That is why all four notifications follow.
                if (value != UnitBase.None)
                {
                    _destinationUnit = Unit.GetUnitFromBase(value);
                }
                else
                    _destinationUnit = null;

                OnPropertyChanged(nameof(Base));
                OnPropertyChanged(nameof(Type));
                OnPropertyChanged(nameof(Description));
                OnPropertyChanged(nameof(Label));
            }
        }

        public override string Description
        {
            get { return _destinationUnit != null ? _destinationUnit.Description : base.Description; }
            set { if (_destinationUnit == null) base.Description = value; }
        }

        public override string Label
        {
            get { return _destinationUnit != null ? _destinationUnit.Label : base.Label; }
            set { if (_destinationUnit == null) base.Label = value; }
        }

        public override double Gain
        {
            get { return base.Gain; }
            set
            {
                // Zero is rejected too: it would collapse the engineering scale to a single point.
                if (value <= 0)
                    throw new ArgumentOutOfRangeException(nameof(value), "Gain must be positive.");

                base.Gain = value;
                // With a reference scale of 4 to 20, Gain 2 and Offset -8, the engineering scale
                // becomes 0 to 32.
                CalculateScale();
            }
        }
        public override double Offset
        {
            get { return base.Offset; }
            set 
            { 
                base.Offset = value;
                CalculateScale();
            }
        }
        #endregion

        #region Constructors
        /// <summary>
        /// Every other constructor chains here, so each instance starts with both default scales
        /// subscribed.
        /// </summary>
        public EngineeringUnit() : base(UnitType.None, false) 
        {
            Name = "Unit";

            _referenceUnitScale.PropertyChanged += UnitScale_PropertyChanged;
            _engineeringUnitScale.PropertyChanged += UnitScale_PropertyChanged;
        }
        /// <summary>
        /// These base values show only while no destination unit is set.
        /// </summary>
        public EngineeringUnit(Unit refUnit) : this()
        {
            _referenceUnit = refUnit;

            base.Description = "Unit";
            base.Label = "U";
        }
        public EngineeringUnit(Unit refUnit, UnitType type) : this(refUnit)
        {
            base.Type = type;
        }
        public EngineeringUnit(Unit refUnit, Unit destUnit) : this(refUnit)
        {
            _destinationUnit = destUnit;
            // Registers the destination's type as a conversion target.
            ConversionTypes.Add(_destinationUnit.Type);
        }
        public EngineeringUnit(UnitBase referenceUnitBase) : this() 
        {
            _referenceUnit = Unit.GetUnitFromBase(referenceUnitBase);
        }
        public EngineeringUnit(UnitBase referenceUnitBase, UnitType type) : this(referenceUnitBase) 
        {
            base.Type = type;
        }
        public EngineeringUnit(UnitBase referenceUnitBase, Unit destUnit) : this(referenceUnitBase) 
        {
            _destinationUnit = destUnit;
            ConversionTypes.Add(_destinationUnit.Type);
        }
        #endregion


        #region Serialization

        /// <summary>
        /// The Base key is written only when a destination existed. If reading Name or Base, or
        /// resolving the unit, throws SerializationException or InvalidEnumArgumentException, the
        /// stored Type, Description and Label are used instead. Any other SystemException is
        /// rethrown.
        /// </summary>
        EngineeringUnit(SerializationInfo info, StreamingContext context) : this()
        {
            if (info == null)
                throw new ArgumentNullException(nameof(info));

            try
            {
                Name = info.GetString("Name");
                UnitBase ubase = (UnitBase)info.GetValue("Base", typeof(UnitBase));

                _destinationUnit = GetUnitFromBase(ubase);
                ConversionTypes.Add(_destinationUnit.Type);
            }
            catch (SystemException e)
            {
                if (e is SerializationException || e is InvalidEnumArgumentException)
                {
                    // These setters take effect here because _destinationUnit is still null.
                    Type = (UnitType)info.GetValue("Type", typeof(UnitType));

                    Description = info.GetString("Description");
                    Label = info.GetString("Label");
                }
                else
                    throw;
            }

            UnitBase refUBase = (UnitBase)info.GetValue("RefBase", typeof(UnitBase));
            _referenceUnit = Unit.GetUnitFromBase(refUBase);
            // Gain is written to the base directly, since a stored gain may be negative. The Offset
            // setter calls CalculateScale against the default scales. The stored scales read just
            // below then replace those results.
            base.Gain = info.GetDouble("Gain");
            Offset = info.GetDouble("Offset");

            // The stored scales replace the defaults. They are subscribed below so that later
            // edits keep recomputing Gain and Offset.
            _referenceUnitScale = (Scale)info.GetValue("ReferenceScale", typeof(Scale));
            _engineeringUnitScale = (Scale)info.GetValue("EngineeringScale", typeof(Scale));

            _referenceUnitScale.PropertyChanged += UnitScale_PropertyChanged;
            _engineeringUnitScale.PropertyChanged += UnitScale_PropertyChanged;
        }

        #endregion

        /// <summary>
        /// Converts the specified value to another specified unit.
        /// </summary>
        public double Convert(double value, Unit unitTo)
        {
            // Conversion is delegated to the destination unit. Without one this always throws.
            if (_destinationUnit != null)
                return _destinationUnit.Convert(value, unitTo);
            else
                throw new NotSupportedException("This engineering unit does not support conversion");
        }

        #region Private Members
        /// <summary>
        /// Any property change on either scale, Low or High, triggers a full recompute of Gain and
        /// Offset.
        /// </summary>
        private void UnitScale_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            CalculateGainOffset();
        }

        /// <summary>
        /// Converts the this instances reference unit and scale, into a different reference unit and scale.
        /// </summary>
        /// <param name="newRefUnit">The new ref unit.</param>
        internal void ConvertReferenceUnit(Unit newRefUnit)
        {
            // Maps the scale end points into the new reference unit, so the same physical range is
            // kept. Example: a reference range of 0 to 100 in one unit becomes 32 to 212 in the
            // other, if the old unit converts that way. The new Scale is subscribed to, and Gain
            // and Offset are recomputed.
            Unit oldReferenceUnit = _referenceUnit;
            _referenceUnit = newRefUnit;

            // Low and High are filled in the object initializer before the handler is attached, so
            // no recompute runs against a half-updated range.
            _referenceUnitScale.PropertyChanged -= UnitScale_PropertyChanged;
            _referenceUnitScale = new Scale()
            {
                Low = oldReferenceUnit.Convert(_referenceUnitScale.Low, _referenceUnit),
                High = oldReferenceUnit.Convert(_referenceUnitScale.High, _referenceUnit)
            };
            _referenceUnitScale.PropertyChanged += UnitScale_PropertyChanged;
            CalculateGainOffset();
        }

        /// <summary>
        /// Calculates the gain and offset based on the engineering unit scale.
        /// </summary>
        private void CalculateGainOffset()
        {
            // Written to base.Gain to skip the positivity check and CalculateScale. Going through
            // the property would rewrite the scale being read. Example: reference 4 to 20 and
            // engineering 0 to 100 give Gain 100/16 = 6.25. An inverted engineering range yields a
            // negative gain. Equal reference ends produce Infinity or NaN, because this is double
            // division.
            base.Gain = Extensions.Round((EngineeringUnitScale.High - EngineeringUnitScale.Low) / (ReferenceUnitScale.High - ReferenceUnitScale.Low), 12);
            // Uses the Gain just rounded. Continuing the example: -6.25 × 4 + 0 = -25, and 20 ×
            // 6.25 - 25 = 100 checks out.
            base.Offset = Extensions.Round(-Gain * ReferenceUnitScale.Low + EngineeringUnitScale.Low, 12);

            OnPropertyChanged(nameof(Gain));
            OnPropertyChanged(nameof(Offset));
        }

        /// <summary>
        /// Calculates the scale based on the gain and offset.
        /// </summary>
        private void CalculateScale()
        {
            // Unhooking prevents writing Low from triggering CalculateGainOffset against a scale
            // whose High is still old. The Scale still raises its own notifications for other
            // listeners.
            _engineeringUnitScale.PropertyChanged -= UnitScale_PropertyChanged;

            _engineeringUnitScale.Low = Gain * _referenceUnitScale.Low + Offset;
            _engineeringUnitScale.High = Gain * _referenceUnitScale.High + Offset;

            _engineeringUnitScale.PropertyChanged += UnitScale_PropertyChanged;
        }
        #endregion

        #region ISerializable Members

        /// <summary>
        /// Populates a <see cref="T:System.Runtime.Serialization.SerializationInfo"/> with the data needed to serialize the target object.
        /// </summary>
        /// <param name="info">The <see cref="T:System.Runtime.Serialization.SerializationInfo"/> to populate with data.</param>
        /// <param name="context">The destination (see <see cref="T:System.Runtime.Serialization.StreamingContext"/>) for this serialization.</param>
        /// <exception cref="T:System.Security.SecurityException">The caller does not have the required permission. </exception>
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            if (info == null)
                throw new ArgumentNullException(nameof(info));

            // Base is added only when a destination exists. The deserialization constructor relies
            // on that missing key to take its fallback path.
            info.AddValue("RefBase", _referenceUnit.Base);

            if (_destinationUnit != null)
                info.AddValue("Base", _destinationUnit.Base);

            // Type, Description and Label are always stored, though reading them back happens only
            // on the no-destination path.
            info.AddValue("Type", Type);
            info.AddValue("Name", Name);
            info.AddValue("Description", Description);
            info.AddValue("Label", Label);
            info.AddValue("Gain", Gain);
            info.AddValue("Offset", Offset);

            info.AddValue("ReferenceScale", _referenceUnitScale);
            info.AddValue("EngineeringScale", _engineeringUnitScale);
        }

        #endregion

        #region Overrides
        public override string ToString()
        {
            // With the defaults from the refUnit constructor this gives "Unit (U)".
            return Name + " (" + Label + ")";
        }
        #endregion    
    }

    /// <summary>
    /// A plain Low/High pair that raises PropertyChanged on every set. No ordering is enforced, so
    /// Low may exceed High.
    /// </summary>
    [Serializable]
    public class Scale : NotifyPropertyChangedBase
    {
        #region Field
        double _low;
        double _high;
        #endregion

        #region Properties

        public double Low
        {
            get { return _low; }
            set
            {
                // The notification fires even when the value is unchanged, so EngineeringUnit
                // recomputes on every assignment.
                _low = value;
                OnPropertyChanged(nameof(Low));
            }
        }
        public double High
        {
            get { return _high; }
            set 
            {
                _high = value;
                OnPropertyChanged(nameof(High));
            }
        }
        #endregion

        /// <summary>
        /// The default range 0 to 1 makes the span 1, so Gain computes as finite.
        /// </summary>
        internal Scale()
        {
            _low = 0;
            _high = 1;
        }
        public Scale(double low, double high)
        {
            // Fields are written directly, so construction raises no notifications.
            _low = low;
            _high = high;
        }

        Scale(SerializationInfo info, StreamingContext context) : this()
        {
            if (info == null)
                throw new ArgumentNullException(nameof(info));

            // Overwrites the 0 and 1 set by this(), with no notifications raised.
            _low = info.GetDouble("Low");
            _high = info.GetDouble("High");
        }
    }
}
