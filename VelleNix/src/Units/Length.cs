using System;
using System.Collections.Generic;

namespace VelleNix.Units
{
    /// <summary>
    /// This is the base for length units. Each unit is named as its <see cref="UnitBase"/> member and
    /// takes its description, label and gain from the table below. The gains are per metre, so Meters
    /// has gain 1.
    /// </summary>
    public abstract class Length : Unit
    {
        static readonly Dictionary<UnitBase, (double Gain, string Description, string Label)> units = new Dictionary<UnitBase, (double, string, string)>
        {
            { UnitBase.Meters, (1, "Meters", "m") },
            { UnitBase.Kilometers, (0.001, "Kilometers", "km") },
            { UnitBase.Centimeters, (100, "Centimeters", "cm") },
            { UnitBase.Millimeters, (1000, "Millimeters", "mm") },
            { UnitBase.Inches, (1 / 0.0254, "Inches", "in") },
            { UnitBase.Feet, (1 / 0.3048, "Feet", "ft") },
            { UnitBase.Yards, (1 / 0.9144, "Yards", "yd") },
            { UnitBase.Miles, (1 / 1609.344, "Miles", "mi") },
            { UnitBase.NauticalMiles, (1 / 1852.0, "Nautical miles", "NM") },
        };

        protected Length()
            : base(UnitType.Length, false)
        {
            string name = GetType().Name;
            Base = (UnitBase)Enum.Parse(typeof(UnitBase), name);
            Description = units[Base].Description;
            Label = units[Base].Label;
            Gain = units[Base].Gain;
        }
    }
}
