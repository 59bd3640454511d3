using System;
using System.Collections.Generic;
using System.Linq;

namespace LORRIRIA
{
    public static class UnitExtensions
    {
        /// <summary>
        /// Returns all conversions of unit that conflict with the base Unit.
        /// Additionally, returns EUs that can be derived from one of the conflicting conversions 
        /// i.e Moisture is an EU derived from DP --> EU yields Moisture
        /// </summary>
        public static IEnumerable<VelleNix.Units.Unit> AllConversionsEU(this VelleNix.Units.Unit unit)
        {
            List<VelleNix.Units.Unit> retVal;
            // Direct conversions come first. They are followed by each preference engineering unit
            // whose reference type matches, together with the units derived from its conversions
            // to other bases. Duplicates are not removed.
            var directConversions = unit.AllConversions;
            var matchingUnits = Preferences.EngineeringUnits.Where(a => a.ReferenceUnit.Type == unit.Type).Cast<VelleNix.Units.Unit>().ToList();

            retVal = new List<VelleNix.Units.Unit>();
            if (matchingUnits.Count > 0)
            {
                foreach (VelleNix.Units.Unit tUnit in matchingUnits)
                {
                    retVal.Add(tUnit);
                    retVal.AddRange(tUnit.AllConversions.Where(a => a.Base != tUnit.Base).Select(a => a.GetDerivedUnit(tUnit as VelleNix.Units.EngineeringUnit)).ToArray());
                }
            }

            return directConversions.Concat(retVal);
        }

        /// <summary>
        /// Returns all conversions of unit that conflict with the base Unit and all conversions rate units.
        /// </summary>
        public static IEnumerable<VelleNix.Units.Unit> AllConversionsWithRateUnits(this VelleNix.Units.Unit unit)
        {
            // The unit itself comes first, then its rate units, then each matching engineering
            // unit followed by its own rate units.
            List<VelleNix.Units.Unit> retVal = new List<VelleNix.Units.Unit>();
            retVal.Add(unit);
            retVal.AddRange(VelleNix.Units.RateUnit.GetRateUnits(unit));

            var matchingUnits = Preferences.EngineeringUnits.Where(a => a.ReferenceUnit.Type == unit.Type).Cast<VelleNix.Units.Unit>().ToList();
            foreach (var tUnit in matchingUnits)
            {
                retVal.Add(tUnit);
                retVal.AddRange(VelleNix.Units.RateUnit.GetRateUnits(tUnit));
            }

            return retVal;
        }

        public static Boolean Matches(this VelleNix.Units.Unit unit, VelleNix.Units.Unit otherUnit)
        {
            // Reference equality covers two nulls. A null unit never matches a non-null one, while
            // a null otherUnit is left to Equals.
            if (unit == otherUnit)
                return true;
            else if (unit == null)
                return false;

            return unit.Equals(otherUnit);

        }
    }
}
