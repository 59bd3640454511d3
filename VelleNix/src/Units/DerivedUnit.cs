/*
 * Defines a unit that copies type, base, description, label, gain, offset, rounding and color from
 * one unit but takes its name from an engineering base unit of the same type. Serialization stores
 * the base unit and only the source unit's base identifier, and deserialization resolves the
 * source unit again from that identifier and reapplies its properties.
 */
using System;
using System.Runtime.Serialization;

namespace VelleNix.Units
{
    [Serializable]
    class DerivedUnit : Unit, ISerializable, IEquatable<DerivedUnit>
    {
        public DerivedUnit(Unit unitTo, EngineeringUnit baseUnit)
            : base(unitTo.Type, unitTo.Base, baseUnit.Name, unitTo.Description, unitTo.Label, unitTo.Gain, unitTo.Offset, unitTo.RoundDigits, unitTo.Color)
        {            
            // Only units of the same type may be linked, so a mismatch throws before either
            // property is assigned.
            if(unitTo.Type != baseUnit.Type) throw new ArgumentException(string.Format(VelleNix.Properties.ExceptionsRes.CannotConvertUnitFormat, baseUnit.Description, unitTo.Description));

            BaseUnit = baseUnit;
            CopyFromUnit = unitTo;
        }

        /// <summary>
        /// Deserialization constructor: starts from an empty unit of type None, collects both
        /// entries by name in whatever order they arrive, then copies the source unit's properties
        /// under the base unit's name, as the public constructor does.
        /// </summary>
        internal DerivedUnit(SerializationInfo info, StreamingContext context)
            : base(UnitType.None, true)
        {
            EngineeringUnit tempBase = null;
            Unit unitFrom = null;

            var enumerator = info.GetEnumerator();
            while (enumerator.MoveNext())
            {
                var entry = enumerator.Current;

                switch (entry.Name)
                {
                    case nameof(BaseUnit):
                        tempBase = (EngineeringUnit)info.GetValue(entry.Name, typeof(EngineeringUnit));
                        break;

                    case nameof(CopyFromUnit):
                        // Only the base identifier was written, so the source unit is looked up
                        // again from it rather than read back as an object.
                        unitFrom = GetUnitFromBase((UnitBase)info.GetValue(entry.Name, typeof(UnitBase)));
                        break;
                }
            }

            BaseUnit = tempBase;
            CopyFromUnit = unitFrom;
            UpdatePropertiesFromUnit(unitFrom, tempBase.Name);
        }

        internal EngineeringUnit BaseUnit { get; private set; }
        internal Unit CopyFromUnit { get; private set; }

        #region ISerializable

        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            if (info == null) throw new ArgumentNullException(nameof(info));

            info.AddValue(nameof(BaseUnit), BaseUnit);
            // Stores CopyFromUnit.Base instead of the unit itself, and the deserialization
            // constructor turns it back into a unit.
            info.AddValue(nameof(CopyFromUnit), CopyFromUnit.Base);
        }

        #endregion ISerializable

        #region Object Overrides

        public static bool operator ==(DerivedUnit d1, DerivedUnit d2)
        {
            if ((object)d1 == null && (object)d2 == null) return true;
            if ((object)d1 == null || (object)d2 == null) return false;

            // Base units compare by Equals but source units by reference, so two derived units
            // match only when they wrap the same Unit instance.
            return d1.BaseUnit.Equals(d2.BaseUnit) && (object)d1.CopyFromUnit == (object)d2.CopyFromUnit;
        }
        public static bool operator !=(DerivedUnit d1, DerivedUnit d2) => !(d1 == d2);
        public override bool Equals(object obj) => this.Equals(obj as DerivedUnit);
        public override int GetHashCode() => BaseUnit.GetHashCode() ^ CopyFromUnit.GetHashCode();

        #endregion Object Overrides

        #region IEquatable<DerivedUnit>

        /// <summary>
        /// Delegates to the == operator, which returns false when other is null because this is
        /// never null here.
        /// </summary>
        public bool Equals(DerivedUnit other) => this == other;
        
        #endregion IEquatable<DerivedUnit>
    }
}
