/*
 * Serializes a DerivedUnit as its base engineering unit and the unit it copies from. On reading,
 * it returns a DerivedUnit from a static two-level cache keyed first by engineering unit and then
 * by unit, so equal pairs resolve to one shared instance.
 */
using VelleNix.Units;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace LORRIRIA.Serializer
{
    internal sealed class UnitSerializerSurrogate : ISerializationSurrogate
    {
        /// <summary>
        /// Nothing in this class removes entries, so each pair cached here stays alive for the life
        /// of the process.
        /// </summary>
        private static Dictionary<EngineeringUnit, Dictionary<Unit, DerivedUnit>> _cache = new Dictionary<EngineeringUnit, Dictionary<Unit, DerivedUnit>>();

        public static DerivedUnit GetDerivedUnit(Unit unit, EngineeringUnit engunit)
        {
            // If either part is missing the result is null, so a record lacking a unit
            // deserializes to null.
            if (unit == null || engunit == null)
            {
                return null;
            }

            Dictionary<Unit, DerivedUnit> byUnit;
            _cache.TryGetValue(engunit, out byUnit);

            if (byUnit == null)
            {
                byUnit = new Dictionary<Unit, DerivedUnit>();
                _cache.Add(engunit, byUnit);
            }

            DerivedUnit du;
            byUnit.TryGetValue(unit, out du);

            // A new DerivedUnit is built and cached only on the first request for a pair. Later
            // requests return that same object.
            if (du == null)
            {
                du = new DerivedUnit(unit, engunit);
                byUnit.Add(unit, du);
            }

            return du;
        }

        #region ISerializationSurrogate Members

        public void GetObjectData(object obj, SerializationInfo info, StreamingContext context)
        {
            DerivedUnit d = obj as DerivedUnit;
            info.AddValue("BaseUnit", d.BaseUnit);
            info.AddValue("CopyFromUnit", d.CopyFromUnit);
        }

        public object SetObjectData(object obj, SerializationInfo info, StreamingContext context, ISurrogateSelector selector)
        {
            var copyFromUnit = info.GetValue("CopyFromUnit", typeof(Unit)) as Unit;
            var baseUnit = info.GetValue("BaseUnit", typeof(EngineeringUnit)) as EngineeringUnit;

            var derivedUnit = GetDerivedUnit(copyFromUnit, baseUnit);

            return derivedUnit;
        }

        #endregion
    }
}
