using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using System.Text;
using VelleNix.Properties;

namespace VelleNix.Units
{
    /// <summary>
    /// IF A UNIT LIKE THIS ONE DOES NOT ALREADY EXIST, THIS CLASS CAN BE USED FOR DYNAMIC CONVERSION TO AND FROM RATES IN A REFERENCE TIME MEASUREMENT
    /// </summary>
    [Serializable]
    internal class RateUnit : EngineeringUnit, ISerializable
    {
        ///<summary> Holds the reference unit of the unit causing the rate complication</summary>
        private Unit _ReferenceRateUnit;

        ///<summary>Holds the string used alerts and tooltips for this unit</summary>
        private string _RateDescription = String.Empty;

        ///<summary>Holds the string used for labels for this unit</summary>
        private string _RateLabel = String.Empty;

        ///<summary>Holds the constant time to be used in the calculations</summary>
        private double _ReferenceTime = 1;

        /// <summary> 
        /// Constructor
        /// </summary>
        /// <param name="rateReferenceUnit">The reference unit of the unit causing the rate complication</param>
        /// <param name="referenceTime">The constant time to be used in the calculations</param>
        /// <param name="rateDescription">String used in descriptions for this unit</param>
        /// <param name="rateLabel">String used in labels for this unit</param>
        public RateUnit(Unit rateReferenceUnit, double referenceTime, String rateDescription, string rateLabel)
            : base(rateReferenceUnit is EngineeringUnit ? (rateReferenceUnit as EngineeringUnit).ReferenceUnit : rateReferenceUnit, true)
        {
            // The reference unit is kept as given, while the base receives its root reference
            // unit, so an engineering unit passed in is unwrapped one level for the base but kept
            // whole here.
            _ReferenceRateUnit = rateReferenceUnit;
            _ReferenceTime = referenceTime;
            // Gain and offset are scaled by the full time in seconds, not by the reduced count
            // used in labels. For a per-hour rate built from a unit with gain 2, the gain becomes
            // 2 * 3600 = 7200.
            Gain = rateReferenceUnit.Gain * referenceTime;
            Offset = rateReferenceUnit.Offset * referenceTime;
            _RateDescription = rateDescription;
            _RateLabel = rateLabel;
            // These assign the base description and label. The overrides below read them back and
            // wrap them with the rate text.
            base.Description = rateReferenceUnit.Description;
            base.Label = rateReferenceUnit.Label;
            // This reads the overridden Description, so the rate description must be assigned
            // before this line or the name loses its rate part.
            Name = Description;
            Type = UnitType.None;
        }

        /// <summary>
        /// Constructor used during deserialization
        /// </summary>
        /// <param name="info">Serialization info to deserialize</param>
        /// <param name="context">Serialization context, not used</param>
        internal RateUnit(SerializationInfo info, StreamingContext context)
            : base(false)
        {
            if (info == null)
            {
                throw new ArgumentNullException("info");
            }

            // Entries are matched by name in whatever order they arrive, so a missing entry leaves
            // its field at the value set by the base constructor. The rate description, rate label
            // and rate reference unit are never stored, so they stay empty or null after
            // deserialization.
            foreach (var siEntry in info)
            {
                switch (siEntry.Name)
                {
                    case "_Name":
                        Name = info.GetString("_Name");
                        break;

                    case "_ReferenceUnit":
                        // The stored value is the reference unit's Base, written by GetObjectData,
                        // and it is resolved back into a unit here.
                        UnitBase unitBase = (UnitBase)info.GetValue("_ReferenceUnit", typeof(UnitBase));
                        this.ReferenceUnit = Unit.GetUnitFromBase(unitBase);
                        break;

                    case "_Description":
                        Description = info.GetString("_Description");
                        break;

                    case "_Label":
                        Label = info.GetString("_Label");
                        break;

                    case "_ReferenceTime":
                        _ReferenceTime = info.GetDouble("_ReferenceTime");
                        break;

                    case "_Gain":
                        Gain = info.GetDouble("_Gain");
                        break;

                    case "_Offset":
                        Offset = info.GetDouble("_Offset");
                        break;
                }
            }
        }

        /// <summary>
        /// Returns a list of rate based units based on an existing unit
        /// </summary>
        /// <param name="unit">The unit to created rate units from</param>
        /// <returns>A list of rate units</returns>
        public static IEnumerable<Unit> GetRateUnits(Unit unit)
        {
            ///If this was more complicated, and we knew exactly which type
            ///of unit was passed in, we could use reflection to automatically
            ///create the rate units.  Or just add them if needed here.
            List<Unit> rateUnits = new List<Unit>();

            // Builds one rate each per second, per minute, per hour and per day, always in this
            // order.
            rateUnits.Add(GetRateUnitFromTime(unit, 1));
            rateUnits.Add(GetRateUnitFromTime(unit, 60));
            rateUnits.Add(GetRateUnitFromTime(unit, 3600));
            rateUnits.Add(GetRateUnitFromTime(unit, 86400));

            return rateUnits;
        }

        internal Unit RateReferenceUnit => _ReferenceRateUnit;

        /// <summary>
        /// Uses the duration in seconds to generate the correct labels and descriptions
        /// </summary>
        /// <param name="unit">The unit the rate will be base on (ex: Celcius)</param>
        /// <param name="referenceTimeInSeconds">The duration in seconds that the rate should be divided by (ex: 3600 for one hour)</param>
        /// <returns>The correct unit to use, and throws an exception if something is wrong</returns>
        public static Unit GetRateUnitFromTime(Unit unit, double referenceTimeInSeconds)
        {
            string rateDescription;
            string rateLabel = Resources.RateUnitLabel;
            double referenceTime = 1;

            // The largest unit that divides the time evenly wins, so 7200 seconds gives "2 hours"
            // and 90 seconds stays as 90 seconds. Zero seconds fails every larger test and falls
            // through to seconds.
            if (referenceTimeInSeconds >= 86400 && referenceTimeInSeconds % 86400 == 0)
            {
                referenceTime = referenceTimeInSeconds / 86400;
                if (referenceTime == 1)
                {
                    rateDescription = Resources.PerDay;
                    // Resources.RateUnitLabel is used as a format string, and its placeholder
                    // receives the time text.
                    rateLabel = string.Format(rateLabel, Resources.Day);
                }
                else
                {
                    rateDescription = string.Format(Resources.PerDaysFormat, referenceTime); ;
                    rateLabel = string.Format(rateLabel, string.Format(Resources.DaysFormat, referenceTime));
                }
            }
            else if (referenceTimeInSeconds >= 3600 && referenceTimeInSeconds % 3600 == 0)
            {
                referenceTime = referenceTimeInSeconds / 3600;
                if (referenceTime == 1)
                {
                    rateDescription = Resources.PerHour;
                    rateLabel = string.Format(rateLabel, Resources.Hr);
                }
                else
                {
                    rateDescription = string.Format(Resources.PerHoursFormat, referenceTime); ;
                    rateLabel = string.Format(rateLabel, string.Format(Resources.HrAbbreviatedFormat, referenceTime));
                }
            }
            else if (referenceTimeInSeconds >= 60 && referenceTimeInSeconds % 60 == 0)
            {
                referenceTime = referenceTimeInSeconds / 60;
                if (referenceTime == 1)
                {
                    rateDescription = Resources.PerMinute;
                    rateLabel = string.Format(rateLabel, Resources.Min);
                }
                else
                {
                    rateDescription = string.Format(Resources.PerMinutesFormat, referenceTime); ;
                    rateLabel = string.Format(rateLabel, string.Format(Resources.MinAbbreviatedFormat, referenceTime));
                }
            }
            else
            {
                referenceTime = referenceTimeInSeconds;
                if (referenceTime == 1)
                {
                    rateDescription = Resources.PerSecond;
                    rateLabel = string.Format(rateLabel, Resources.Sec);
                }
                else
                {
                    rateDescription = string.Format(Resources.PerSecondsFormat, referenceTime); ;
                    rateLabel = string.Format(rateLabel, string.Format(Resources.SecAbbreviatedFormat, referenceTime));
                }
            }

            // The raw seconds are passed on, not the reduced count, so conversion works in seconds
            // whatever the label shows.
            return new RateUnit(unit, referenceTimeInSeconds, rateDescription, rateLabel);
        }

        /// <summary>
        ///     Gets  the description from the incoming unit
        /// </summary>
        public override string Description => string.Format(Resources.RateUnitDescriptionFormat, base.Description, _RateDescription);

        /// <summary>
        /// Gets the label from the incoming unit
        /// </summary>
        public override string Label => string.Format(Resources.RateUnitLabelFormat, base.Label, _RateLabel);

        /// <summary>
        /// An optional first argument overrides the divisor when it is numeric. Anything else, or
        /// no argument, leaves it at 1.
        /// </summary>
        protected override double ConvertSpecial(double fromValue, Unit otherUnit, params object[] args)
        {
            double rateTime = 1;

            if (args.Length > 0)
            {
                if (args[0].IsNumeric())
                {
                    rateTime = Convert.ToDouble(args[0]);
                }
            }

            if (otherUnit is EngineeringUnit)
            {
                // This divides by the rate time first, then applies the other unit's gain and
                // offset. Example: 120 with a rate time of 60, gain 2 and offset 1 gives 120 / 60
                // * 2 + 1 = 5.
                return fromValue / rateTime * otherUnit.Gain + otherUnit.Offset; ;
                
            }

            ///This is just a fall back to whatever convert the base uses.
            return base.ConvertSpecial(fromValue, otherUnit, args);
        }

        /// <summary>
        /// Returns a clone of this units
        /// </summary>
        /// <returns>This unit as a clone.</returns>
        public RateUnit Clone()
        {
            // The constructor recomputes gain and offset from the rate reference unit, so values
            // changed on this instance after construction are not carried over.
            if (_ReferenceRateUnit == null)
            {
                // A deserialized unit has no rate reference unit, so its restored values are copied.
                RateUnit copy = new RateUnit(ReferenceUnit, _ReferenceTime, _RateDescription, _RateLabel);
                copy.Description = base.Description;
                copy.Label = base.Label;
                copy.Name = Name;
                copy.Gain = Gain;
                copy.Offset = Offset;
                return copy;
            }

            return new RateUnit(_ReferenceRateUnit, _ReferenceTime, _RateDescription, _RateLabel);
        }

        #region ISerailizable Members

        /// <summary>
        /// ISerializable override used during serialization
        /// </summary>
        /// <param name="info">Element to serialie too</param>
        /// <param name="context">Not used</param>
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            if (info == null)
            {
                throw new ArgumentNullException("info");
            }

            info.AddValue("_Name", Name);
            // Only the reference unit's Base is written. The deserialization constructor rebuilds
            // the unit from it with Unit.GetUnitFromBase.
            info.AddValue("_ReferenceUnit", ReferenceUnit.Base);
            // These write the overridden, already formatted Description and Label, which include
            // the rate text. On reading they are assigned back as the base values.
            info.AddValue("_Description", Description);
            info.AddValue("_Label", Label);
            info.AddValue("_Gain", Gain);
            info.AddValue("_Offset", Offset);
            info.AddValue("_ReferenceTime", _ReferenceTime);
        }

        #endregion
    }
}
