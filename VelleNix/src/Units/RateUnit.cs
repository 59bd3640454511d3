using VelleNix.Properties;
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace VelleNix.Units
{
    /// <summary>
    /// Represents a composite unit of a unit and time
    /// </summary>
    /// <remarks>
    /// Examples of this include pressure per minute
    /// </remarks>
    [Serializable]
    internal class RateUnit : EngineeringUnit, ISerializable
    {
        #region Fields

        private Unit _unit;
        private string _rateString = string.Empty;
        private string _timeString = string.Empty;
        private double _timeUnitInSeconds = 1;

        #endregion

        #region Constructors

        /// <summary>
        /// Creates a new instance of the <see cref="RateUnit"/> class.
        /// </summary>
        /// <param name="unit">Unit.</param>
        /// <param name="timerUnitInSeconds">The time component (in seconds) of the rate.</param>
        /// <param name="rateString">Rate string.</param>
        /// <param name="timeString">Time string.</param>
        public RateUnit(Unit unit, double timerUnitInSeconds, string rateString, string timeString)
            : base(unit is EngineeringUnit ? (unit as EngineeringUnit).ReferenceUnit : unit, true)
        {
            // The original unit is kept for RateReferenceUnit and Clone. The base class is given
            // its reference unit instead, so conversions go through the underlying base unit.
            this._unit = unit;
            this._timeUnitInSeconds = timerUnitInSeconds;

            // Gain and Offset are scaled by the time span, so the unit's factor counts per span
            // rather than per second. For example, base gain 2 at 60 s gives gain 120.
            Gain = unit.Gain * timerUnitInSeconds;
            Offset = unit.Offset * timerUnitInSeconds;
            // Both strings must be set before Name is taken from Description below, because the
            // Description getter formats _rateString into the text.
            this._rateString = rateString;
            this._timeString = timeString;

            // These assign the base values. The overriding getters append the rate and time text
            // when read.
            Description = unit.Description;
            Label = unit.Label;

            // Typically, these are unnamed combinations
            Name = Description;

            // Assume none as it is just temporary information for viewing
            Type = UnitType.None;
        }

        #region ISerializable Implementation

        /// <summary>
        /// Special constructor used for deserialization
        /// </summary>
        internal RateUnit(SerializationInfo info, StreamingContext context)
            : base(false)
        {
            // Defaults hold for any entry absent from the stored data. The rate and time strings
            // are never stored, so they stay empty here.
            _rateString = string.Empty;
            _timeString = string.Empty;
            _timeUnitInSeconds = 1;

            if (info == null)
                throw new ArgumentNullException("info");

            // Matching by entry name makes order irrelevant and leaves unknown entries ignored.
            foreach (SerializationEntry entry in info)
            {
                switch (entry.Name)
                {
                    case "Name":
                        this.Name = info.GetString("Name");
                        break;
                    case "BaseReferenceUnit":
                        UnitBase unitbase = (UnitBase)info.GetValue("BaseReferenceUnit", typeof(UnitBase));
                        // Only the base enum is stored, so the reference unit is looked up again
                        // rather than restored as an object.
                        this.ReferenceUnit = Unit.GetUnitFromBase(unitbase);
                        break;
                    case "Description":
                        this.Description = info.GetString("Description");
                        break;
                    case "Label":
                        this.Label = info.GetString("Label");
                        break;
                    case "TimeUnitInSeconds":
                        this._timeUnitInSeconds = info.GetDouble("TimeUnitInSeconds");
                        break;
                    case "Gain":
                        this.Gain = info.GetDouble("Gain");
                        break;
                    case "Offset":
                        this.Offset = info.GetDouble("Offset");
                        break;
                    default:
                        break;
                }
            }
        }

        #endregion
        #endregion

        #region Static

        /// <summary>
        /// Returns a collection of all <see cref="RateUnit"/>.
        /// </summary>
        /// <param name="unit">Unit.</param>
        /// <returns>A collection of all <see cref="RateUnit"/>.</returns>
        public static IEnumerable<Unit> GetRateUnits(Unit unit)
        {
            // Fixed order: per second, per minute, per hour, per day.
            List<Unit> retList = new List<Unit>();
            retList.Add(GetRateUnitFromTime(unit, 1));
            retList.Add(GetRateUnitFromTime(unit, 60));
            retList.Add(GetRateUnitFromTime(unit, 3600));
            retList.Add(GetRateUnitFromTime(unit, 86400));
            return retList;
        }

        /// <summary>
        /// Gets a <see cref="RateUnit"/> with given <see cref="Unit"/> and time in seconds.
        /// </summary>
        /// <param name="unit">Unit.</param>
        /// <param name="timeInSeconds">The time component (in seconds) of the rate.</param>
        /// <returns>The unit.</returns>
        public static Unit GetRateUnitFromTime(Unit unit, double timeInSeconds)
        {
            string rateString;
            string timeFormat = "/{0}";
            string timeString;
            double timeval = 1;
            // The day form applies only to exact multiples of a day. Other values of a day or more
            // fall through to the hour test. For example, 90000 s becomes 25 hours.
            if (timeInSeconds >= 86400) // 60 * 60 * 24
            {   // Days or greater
                if (timeInSeconds % 86400 == 0)
                {
                    timeval = timeInSeconds / 86400;
                    if (timeval == 1)
                    {
                        rateString = Properties.Resources.PerDay;
                        timeString = String.Format(timeFormat, Properties.Resources.Day);
                    }
                    else
                    {
                        rateString = String.Format(Properties.Resources.PerDaysFormat, timeval);
                        timeString = String.Format(timeFormat, String.Format(Properties.Resources.DaysFormat, timeval));
                    }
                    return new RateUnit(unit, timeInSeconds, rateString, timeString);
                }
            }
            // The branches test the largest unit first. For example, 7200 s becomes 2 hours, not
            // 120 minutes.
            if (timeInSeconds >= 3600 && timeInSeconds % 3600 == 0) // 60 * 60
            {   // Hours or greater
                timeval = timeInSeconds / 3600;
                if (timeval == 1)
                {
                    rateString = Properties.Resources.PerHour;
                    timeString = String.Format(timeFormat, Properties.Resources.Hr);
                }
                else
                {
                    rateString = String.Format(Properties.Resources.PerHoursFormat, timeval);
                    timeString = String.Format(timeFormat, String.Format(Properties.Resources.HrAbbreviatedFormat, timeval));
                }
            }
            else if (timeInSeconds >= 60 && timeInSeconds % 60 == 0)
            {
                // Minutes or greater
                timeval = timeInSeconds / 60;
                if (timeval == 1)
                {
                    rateString = Properties.Resources.PerMinute;
                    timeString = String.Format(timeFormat, Properties.Resources.Min);
                }
                else
                {
                    rateString = String.Format(Properties.Resources.PerMinutesFormat, timeval);
                    timeString = String.Format(timeFormat, String.Format(Properties.Resources.MinAbbreviatedFormat, timeval));
                }
            }
            else
            {
                // Anything that is not a whole number of minutes lands here, including zero and
                // values below 60. For example, 90 s becomes a 90-second rate.
                timeval = timeInSeconds;
                if (timeval == 1)
                {
                    rateString = Properties.Resources.PerSecond;
                    timeString = String.Format(timeFormat, Properties.Resources.Sec);
                }
                else
                {
                    rateString = String.Format(Properties.Resources.PerSecondsFormat, timeval);
                    timeString = String.Format(timeFormat, String.Format(Properties.Resources.SecAbbreviatedFormat, timeval));
                }
            }

            return new RateUnit(unit, timeInSeconds, rateString, timeString);
        }

        #endregion

        #region Overrides

        /// <summary>
        /// Gets the description of this EngineeringUnit.  Overrides the base description by
        /// adding the rate time.
        /// </summary>
        /// <value>The description of this <see cref="RateUnit"/>.</value>
        public override string Description => string.Format(VelleNix.Properties.Resources.DescriptionFormat2, base.Description, _rateString);

        /// <summary>
        /// Gets the label of this EngineeringUnit.  Overrides the base label by
        /// adding the rate time.
        /// </summary>
        /// <value>The label of this <see cref="RateUnit"/>.</value>
        public override string Label => string.Format(VelleNix.Properties.Resources.LabelFormat2, base.Label, _timeString);

        /// <summary>
        /// Returns the <see cref="Unit"/> used to create this rate unit.
        /// </summary>
        internal Unit RateReferenceUnit
        {
            get
            {
                return _unit;
            }
        }

        /// <summary>
        /// Handles the special cases of conversion to or from this <see cref="EngineeringUnit"/>.
        /// </summary>
        /// <param name="value">The value to be converted.</param>
        /// <param name="to">A <see cref="EngineeringUnit"/> representing the unit to convert the value to.</param>
        /// <param name="args">An optional array of arguments to be passed to the extended ConvertSpecial method.</param>
        /// <returns>The converted value.</returns>
        protected override double ConvertSpecial(double value, Unit to, params object[] args)
        {
            double interval = 1;
            // The optional first argument is the reading interval in seconds. It defaults to 1
            // when absent or not numeric.
            if (args.Length > 0 && args[0].IsNumeric())
                interval = System.Convert.ToDouble(args[0]);

            // The value is divided by the interval before the target's gain and offset are
            // applied. For example, 120 over an interval of 60 with gain 1 and offset 0 gives 2.
            if (to is EngineeringUnit)
                return value / interval * to.Gain + to.Offset;

            // Targets that are not EngineeringUnit fall back to the base handling.
            return base.ConvertSpecial(value, to, args);
        }

        /// <summary>
        /// Creates a new object that is a copy of the current instance.
        /// </summary>
        /// <returns>A copy of this instance.</returns>
        public RateUnit Clone()
        {
            // The copy is rebuilt from the original unit, so Gain and Offset are derived again
            // rather than copied. A deserialized unit has no original unit, so its restored
            // values are copied.
            if (_unit == null)
            {
                RateUnit copy = new RateUnit(ReferenceUnit, _timeUnitInSeconds, this._rateString, _timeString);
                copy.Description = base.Description;
                copy.Label = base.Label;
                copy.Name = Name;
                copy.Gain = Gain;
                copy.Offset = Offset;
                return copy;
            }
            return new RateUnit(_unit, _timeUnitInSeconds, this._rateString, _timeString);
        }

        #endregion
        #region ISerializable Implementation
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            if (info == null)
            {
                throw new ArgumentNullException(nameof(info));
            }

            info.AddValue("Name", Name);
            info.AddValue("BaseReferenceUnit", ReferenceUnit.Base);
            // The stored Description and Label come from the overriding getters, so they already
            // include the rate and time text.
            info.AddValue("Description", Description);
            info.AddValue("Label", Label);
            info.AddValue("Gain", Gain);
            info.AddValue("Offset", Offset);
            // The time span is stored separately from Gain. Gain alone cannot tell the base factor
            // from the span.
            info.AddValue("TimeUnitInSeconds", _timeUnitInSeconds);
        }
        #endregion
    }
}
