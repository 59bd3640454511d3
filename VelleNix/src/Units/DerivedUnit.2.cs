using System;
using System.Runtime.Serialization;
using VelleNix.Properties;

namespace VelleNix.Units
{
    /// <summary>
    /// Represents a derived unit.
    /// </summary>
    [Serializable]
    internal class DerivedUnit : Unit, ISerializable, IEquatable<DerivedUnit>
    {
        #region Fields (2) 

        /// <summary>
        /// The derived unit takes its name from baseUnit and its other base-constructor values from
        /// copyFromUnit. Both are kept for serialization and equality.
        /// </summary>
        private EngineeringUnit baseUnit;
        private Unit copyFromUnit;

        #endregion Fields 

        /// <summary>
        /// Initializes a new instance of the <see cref="DerivedUnit"/> class.
        /// </summary>
        /// <param name="unitTo">The type of the unit to.</param>
        /// <param name="baseUnit">The base unit.</param>
        public DerivedUnit(Unit unitTo, EngineeringUnit baseUnit)
            : base(unitTo.Type, unitTo.Base, baseUnit.Name, unitTo.Description, unitTo.Label, unitTo.Gain, unitTo.Offset, unitTo.RoundDigits, unitTo.Color)
        {
            // Both units must share a Type. This check runs after the base constructor has already
            // copied unitTo's values.
            if (unitTo.Type != baseUnit.Type)
            {
                throw new ArgumentException(string.Format(ExceptionsRes.CannotConvertUnitFormat, baseUnit.Description, unitTo.Description), h.A(379453625));
            }

            BaseUnit = baseUnit;
            CopyFromUnit = unitTo;
        }

        internal DerivedUnit(SerializationInfo info, StreamingContext context) : base(UnitType.None, true)
        {
            EngineeringUnit baseUnit = null;
            Unit copyFromUnit = null;

            // Entries are matched by name in any order, and unknown names are ignored. Both
            // entries must be present, since baseUnit.Name is read below.
            SerializationInfoEnumerator enumerator = info.GetEnumerator();
            while (enumerator.MoveNext())
            {
                SerializationEntry entry = enumerator.Current;

                if (entry.Name == h.A(379453644))
                    baseUnit = (EngineeringUnit)info.GetValue(entry.Name, typeof(EngineeringUnit));
                else if (entry.Name == h.A(379453663))
                    copyFromUnit = GetUnitFromBase((UnitBase)info.GetValue(entry.Name, typeof(UnitBase)));
            }

            BaseUnit = baseUnit;
            CopyFromUnit = copyFromUnit;
            UpdatePropertiesFromUnit(copyFromUnit, baseUnit.Name);
        }

        #region Properties (2) 

        /// <summary>
        /// Gets the base unit.
        /// </summary>
        /// <value>The base unit.</value>
        internal EngineeringUnit BaseUnit
        {
            get { return baseUnit; }
            private set { baseUnit = value; }
        }

        /// <summary>
        /// Gets the copy from unit.
        /// </summary>
        /// <value>The copy from unit.</value>
        internal Unit CopyFromUnit
        {
            get { return copyFromUnit; }
            private set { copyFromUnit = value; }
        }

        #endregion Properties 

        #region Methods (3) 

        /// <summary>
        /// When implemented in a derived class, sets the <see cref="T:System.Runtime.Serialization.SerializationInfo"/> 
        /// with information about the object.
        /// </summary>
        /// <param name="info">
        /// The <see cref="T:System.Runtime.Serialization.SerializationInfo"/> to 
        /// populate with data.
        /// </param>
        /// <param name="context">
        /// The destination (see <see cref="T:System.Runtime.Serialization.StreamingContext"/>)
        /// for this serialization.
        /// </param>
        /// <exception cref="T:System.Security.SecurityException">
        /// The caller does not have the required permission.
        /// </exception>
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            if (info == null)
                throw new ArgumentNullException(h.A(379453670));

            // These entry names must match the ones read by the deserialization constructor.
            info.AddValue(h.A(379453644), BaseUnit);
            info.AddValue(h.A(379453663), CopyFromUnit.Base);
        }

        public static bool operator ==(DerivedUnit d1, DerivedUnit d2)
        {
            // The casts to object keep these null tests from calling this operator recursively.
            if ((object)d1 == null)
            {
                if ((object)d2 == null)
                    return true;
                else
                    return false;
            }

            if ((object)d2 == null)
                return false;

            // BaseUnit is compared with Equals but CopyFromUnit by reference, so two derived units
            // are equal only if they share the same Unit object.
            return d1.BaseUnit.Equals(d2.BaseUnit) && (object)d1.CopyFromUnit == (object)d2.CopyFromUnit;
        }

        public static bool operator !=(DerivedUnit d1, DerivedUnit d2) => !(d1 == d2);

        /// <summary>
        /// Determines whether the specified <see cref="object"/> is equal to the current <see cref="Unit"/>.
        /// </summary>
        /// <param name="obj">The object to compare with the current <see cref="Unit"/></param>
        /// <returns>
        /// true if the specified object is equal to the current <see cref="Unit"/>; otherwise, false.
        /// </returns>
        public override bool Equals(object obj)
        {
            DerivedUnit unit = obj as DerivedUnit;
            if (unit == null) return false;

            // This delegates to the == operator so that both Equals overloads and == agree.
            return this == unit;
        }

        /// <summary>
        /// Serves as a hash function for a particular type.
        /// </summary>
        /// <returns>
        /// A hash code for the current <see cref= "Unit"/>.
        /// </returns>
        public override int GetHashCode() => BaseUnit.GetHashCode() ^ CopyFromUnit.GetHashCode();

        public bool Equals(DerivedUnit other) => this == other;

        #endregion Methods 
    }
}
