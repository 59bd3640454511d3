using System;
using System.Collections.Generic;

namespace VelleNix.Units
{
    /// <summary>
    /// This is the base for angle units. Each unit is named as its <see cref="UnitBase"/> member and
    /// takes its description, label and gain from the table below. The gains are per radian, so Radians
    /// has gain 1.
    /// </summary>
    public abstract class Angle : Unit
    {
        static readonly Dictionary<UnitBase, (double Gain, string Description, string Label)> units = new Dictionary<UnitBase, (double, string, string)>
        {
            { UnitBase.Radians, (1, "Radians", "rad") },
            { UnitBase.Degrees, (180 / Math.PI, "Degrees", "°") },
            { UnitBase.Gradians, (200 / Math.PI, "Gradians", "grad") },
            { UnitBase.Revolutions, (1 / (2 * Math.PI), "Revolutions", "rev") },
        };

        protected Angle()
            : base(UnitType.Angle, false)
        {
            string name = GetType().Name;
            Base = (UnitBase)Enum.Parse(typeof(UnitBase), name);
            Description = units[Base].Description;
            Label = units[Base].Label;
            Gain = units[Base].Gain;
        }
    }
}
