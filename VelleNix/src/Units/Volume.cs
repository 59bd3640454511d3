using System;
using System.Collections.Generic;

namespace VelleNix.Units
{
    /// <summary>
    /// This is the base for volume units. Each unit is named as its <see cref="UnitBase"/> member and
    /// takes its description, label and gain from the table below. The gains are per cubic metre, so CubicMeters
    /// has gain 1.
    /// </summary>
    public abstract class Volume : Unit
    {
        static readonly Dictionary<UnitBase, (double Gain, string Description, string Label)> units = new Dictionary<UnitBase, (double, string, string)>
        {
            { UnitBase.CubicMeters, (1, "Cubic meters", "m³") },
            { UnitBase.CubicInches, (1 / 0.000016387064, "Cubic inches", "in³") },
            { UnitBase.CubicFeet, (1 / 0.028316846592, "Cubic feet", "ft³") },
            { UnitBase.Gallons, (1 / 0.003785411784, "Gallons", "gal") },
            { UnitBase.Liters, (1000, "Liters", "L") },
        };

        protected Volume()
            : base(UnitType.Volume, false)
        {
            string name = GetType().Name;
            Base = (UnitBase)Enum.Parse(typeof(UnitBase), name);
            Description = units[Base].Description;
            Label = units[Base].Label;
            Gain = units[Base].Gain;
        }
    }
}
