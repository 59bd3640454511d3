/*
 * Builds a Unit that copies every value of one unit but takes its Name from an EngineeringUnit of
 * the same Type. Two derived units are equal only when they share the same base and source
 * instances.
 */
using System;

namespace VelleNix
{
    internal class DerivedUnit : Unit, IEquatable<DerivedUnit>
    {
        internal EngineeringUnit BaseUnit { get; private set; }

        internal Unit CopyFromUnit { get; private set; }

        /// <summary>
        /// The base constructor copies unitTo before the type check runs, so a mismatched pair
        /// still throws ArgumentException.
        /// </summary>
        public DerivedUnit(Unit unitTo, EngineeringUnit baseUnit)
            : base(unitTo.Type, unitTo.Base, unitTo.Description, unitTo.Label, unitTo.Gain, unitTo.Offset, unitTo.Color)
        {
            if (unitTo.Type != baseUnit.Type)
                throw new ArgumentException("Units must have same type");

            BaseUnit = baseUnit;
            CopyFromUnit = unitTo;
            // Set after base construction, so the result shows the base unit's name with the
            // copied unit's label, gain and offset.
            Name = baseUnit.Name;
        }

        #region ======================================================== OVERRIDES ==========================================================
        public static bool operator== (DerivedUnit d1, DerivedUnit d2)
        {
            // The casts to object keep these null checks from calling this operator again.
            if (((object)d1 == null) && ((object)d2 == null)) return true;
            if (((object)d1 == null) || ((object)d2 == null)) return false;

            // Compares by reference, so sources that are equal but distinct make the derived units
            // unequal.
            return (object)d1.BaseUnit == (object)d2.BaseUnit && (object)d1.CopyFromUnit == (object)d2.CopyFromUnit;
        }

        public static bool operator!= (DerivedUnit d1, DerivedUnit d2)
        {
            return !(d1 == d2);
        }

        public override bool Equals(object obj)
        {
            DerivedUnit derived = obj as DerivedUnit;
            // The overloaded operator is true here only when obj is null or not a DerivedUnit.
            if (derived == null) return false;
            return this == derived;
        }

        public override int GetHashCode()
        {
            return BaseUnit.GetHashCode() ^ CopyFromUnit.GetHashCode();
        }

        public bool Equals(DerivedUnit other)
        {
            return this == other;
        }
        #endregion =================================================== END OVERRIDES ==========================================================
    }
}
