/*
 * Serialization surrogate for DerivedUnit. It writes the unit's two parts and, on load, returns a
 * shared instance from a static two-level cache keyed by engineering unit, then unit. Equal pairs
 * therefore yield the same DerivedUnit object, whether they come from deserialization or from
 * direct calls to GetDerivedUnit.
 */
using VelleNix.Units;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace LORRIRIA
{
    internal sealed class DerivedUnitSurrogate : ISerializationSurrogate
    {
        /// <summary>
        /// Static, so the cache is shared by every caller for the life of the process.
        /// </summary>
        private static Dictionary<EngineeringUnit, Dictionary<Unit, DerivedUnit>> derivedUnits
            = new Dictionary<EngineeringUnit, Dictionary<Unit, DerivedUnit>>();

        public static DerivedUnit GetDerivedUnit(Unit unit, EngineeringUnit eu)
        {
            // Null parts produce null rather than a cached entry.
            if (unit == null || eu == null)
                return null;

            derivedUnits.TryGetValue(eu, out var unitDict);

            if (unitDict == null)
            {
                // The inner dictionary is created on the first request for each engineering unit.
                unitDict = new Dictionary<Unit, DerivedUnit>();
                derivedUnits.Add(eu, unitDict);
            }

            unitDict.TryGetValue(unit, out var derivedUnit);

            if (derivedUnit == null)
            {
                derivedUnit = new DerivedUnit(unit, eu);
                unitDict.Add(unit, derivedUnit);
            }

            return derivedUnit;
        }

        public void GetObjectData(object obj, SerializationInfo info, StreamingContext context)
        {
            DerivedUnit derivedUnit = obj as DerivedUnit;
            // SetObjectData reads these back under the same two resolved names, so the pairs must
            // stay matched.
            info.AddValue(StringResolver.GetString(1311462831), derivedUnit.BaseUnit);
            info.AddValue(StringResolver.GetString(1311462876), derivedUnit.CopyFromUnit);
        }

        public object SetObjectData(object obj, SerializationInfo info, StreamingContext context, ISurrogateSelector selector)
        {
            Unit copyFromUnit = info.GetValue(StringResolver.GetString(1311462876), typeof(Unit)) as Unit;
            EngineeringUnit baseUnit = info.GetValue(StringResolver.GetString(1311462831), typeof(EngineeringUnit)) as EngineeringUnit;
            // The obj passed in is ignored. The formatter uses the returned cached instance
            // instead.
            DerivedUnit result = GetDerivedUnit(copyFromUnit, baseUnit);

            return result;
        }
    }
}
