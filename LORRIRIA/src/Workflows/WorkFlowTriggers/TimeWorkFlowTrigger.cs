/*
 * Models a scheduled trigger that fires at a stored hour and minute on a one-off, daily, weekly,
 * monthly or yearly schedule, with monthly and yearly schedules given either by a day number or by
 * a weekday-and-week-of-month pattern (ByPattern). The schedule fields are change-notifying
 * properties, and each accepted change rebuilds the localized Description through
 * UpdateDescription. Evaluation starts from GetFirstTriggerTime, which moves the stored Time
 * forward to the first instant that fits the schedule. TestDate (reached through Test with the
 * current clock) and GetNextTriggerTime both measure intervals from that point. The same key
 * strings serve as property-change names and as serialization keys, written by GetObjectData and
 * read back by the private serialization constructor.
 */
using System;
using System.Collections.Generic;
using MTCommon.Extensions;

namespace LORRIRIA.Workflows.WorkFlowTriggers
{
    /// <summary>
    /// Base class for Time Triggers that contains general data and methods
    /// for all Time Triggers.
    /// </summary>
    [Serializable]
    public class TimeWorkFlowTrigger : SyncWorkFlowTrigger
    {
        #region Private Constants

        /// <summary>
        /// Each key is used both as the PropertyChanged name and as the serialization entry name.
        /// GetObjectData writes these exact strings and the serialization constructor matches on
        /// them, so renaming one stops stored triggers from restoring that value.
        /// </summary>
        private const String RecurrencePropertyString = "Recurrence";
        private const String DayIntervalPropertyString = "DayInterval";
        private const String WeekIntervalPropertyString = "WeekInterval";
        private const String MonthIntervalPropertyString = "MonthInterval";
        private const String YearIntervalPropertyString = "YearInterval";
        private const String DayOfWeekFlaggedPropertyString = "DayOfWeekFlagged";
        private const String DayOfWeekPropertyString = "DayOfWeek";
        private const String WeekOfMonthPropertyString = "WeekOfMonth";
        private const String MonthOfYearPropertyString = "MonthOfYear";
        private const String ByPatternPropertyString = "ByPattern";
        private const String TimePropertyString = "Time";

        #endregion Private Constants

        #region Private Members

        private Recurrence _Recurrence;
        /// <summary>
        /// Daily uses this as the step in days. Monthly and Yearly without ByPattern reuse it as
        /// the day of the month.
        /// </summary>
        private int _DayInterval;
        private int _WeekInterval;
        private int _MonthInterval;
        private int _YearInterval;
        /// <summary>
        /// Set of day flags read by the Weekly paths (MatchWeeklyTrigger, GetFirstTriggerTime,
        /// IsValid and the weekly description); the pattern modes use _DayOfWeek instead.
        /// </summary>
        private RecurrenceDayOfWeek _DayOfWeekF;
        /// <summary>
        /// Single weekday used by the ByPattern modes, paired with _WeekOfMonth to select an nth
        /// weekday of a month.
        /// </summary>
        private DayOfWeek _DayOfWeek;
        private RecurrenceWeekOfMonth _WeekOfMonth;
        /// <summary>
        /// Month for Yearly schedules; its numeric value is compared directly with DateTime.Month
        /// and passed to DateTime.DaysInMonth, which accepts only 1 to 12.
        /// </summary>
        private RecurrenceMonthOfYear _MonthOfYear;
        private bool _ByPattern;
        /// <summary>
        /// Start of the schedule: its date is where interval counting begins, and its hour and
        /// minute are the firing time, since MatchTime ignores seconds.
        /// </summary>
        private DateTime _Time;

        //The current date format for the system
        private string _timeFormat;

        #endregion Private Members

        #region Public Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="TimeWorkFlowTrigger" /> class.
        /// </summary>
        public TimeWorkFlowTrigger()
            : base()
        {
            //Set the start time to now, minus any seconds and milliseconds
            var startTime = DateTime.Now;
            // Truncating to whole minutes and adding an hour gives a minute-aligned default start
            // in the future; for example, a clock of 14:37:52 gives 15:37:00. The clock's Kind is
            // kept.
            Time = new DateTime(startTime.Year, startTime.Month, startTime.Day, startTime.Hour, startTime.Minute, 0, startTime.Kind).AddHours(1);

            // Each assignment goes through its property setter, so each one raises PropertyChanged
            // and rebuilds Description, because every field starts at its default and differs from
            // the new value.
            DayInterval = 1;
            WeekInterval = 1;
            MonthInterval = 1;
            YearInterval = 1;
            // DayOfWeek numbers Sunday as 0, so subtracting one and wrapping -1 to 6 renumbers
            // Monday as 0 through Sunday as 6. The flag is 2 to that power; for example, a
            // Wednesday start gives 2^2 = 4.
            var dow = ((int)Time.DayOfWeek) - 1;
            if (dow < 0) dow += 7;
            DayOfWeekFlagged = (RecurrenceDayOfWeek)Math.Pow(2, dow);
            // The pattern fields get fixed defaults, Monday and the first week, while the month
            // follows the start time; for example, a start in March gives month value 3.
            DayOfWeek = DayOfWeek.Monday;
            MonthOfYear = (RecurrenceMonthOfYear)Time.Month;
            WeekOfMonth = RecurrenceWeekOfMonth.First;

            // Fills TimeFormat from the current system short date and time patterns.
            UpdateDateTimeFormat();
        }

        #endregion Public Constructors

        #region Protected Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="TimeWorkFlowTrigger" /> class.
        /// </summary>
        /// <param name="trigger">Trigger to be cloned.</param>
        protected TimeWorkFlowTrigger(TimeWorkFlowTrigger trigger)
            : base(trigger)
        {
            // Values are copied through the setters, so the clone raises its own change
            // notifications and rebuilds its Description after each one. By the last assignment,
            // Description matches the full copied state.
            Time = trigger.Time;
            DayInterval = trigger.DayInterval;
            DayOfWeekFlagged = trigger.DayOfWeekFlagged;
            DayOfWeek = trigger.DayOfWeek;
            WeekOfMonth = trigger.WeekOfMonth;
            MonthInterval = trigger.MonthInterval;
            MonthOfYear = trigger.MonthOfYear;
            YearInterval = trigger.YearInterval;
            WeekInterval = trigger.WeekInterval;
            Recurrence = trigger.Recurrence;
            ByPattern = trigger.ByPattern;

            // TimeFormat is not copied but recomputed from the system formats at the time of
            // cloning.
            UpdateDateTimeFormat();
        }

        #endregion Protected Constructors

        #region Private Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="TimeWorkFlowTrigger" /> class.
        /// </summary>
        /// <param name="info">SerializationInfo.</param>
        /// <param name="context">StreamingContext.</param>
        private TimeWorkFlowTrigger(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
            : base(info, context)
        {
            // Entries are matched by name rather than read in a fixed order. A key that is absent
            // leaves its field at the type's default value, and any other name falls to the
            // default case and is ignored.
            foreach (System.Runtime.Serialization.SerializationEntry item in info)
            {
                switch (item.Name)
                {
                    // Each value is assigned through its setter, so it raises PropertyChanged and
                    // rebuilds Description as it is read.
                    case RecurrencePropertyString: Recurrence = (Recurrence)info.GetValue(item.Name, typeof(Recurrence)); break;
                    case DayIntervalPropertyString: DayInterval = info.GetInt32(item.Name); break;
                    case WeekIntervalPropertyString: WeekInterval = info.GetInt32(item.Name); break;
                    case MonthIntervalPropertyString: MonthInterval = info.GetInt32(item.Name); break;
                    case YearIntervalPropertyString: YearInterval = info.GetInt32(item.Name); break;
                    case DayOfWeekFlaggedPropertyString: DayOfWeekFlagged = (RecurrenceDayOfWeek)info.GetValue(item.Name, typeof(RecurrenceDayOfWeek)); break;
                    case DayOfWeekPropertyString: DayOfWeek = (DayOfWeek)info.GetValue(item.Name, typeof(DayOfWeek)); break;
                    case WeekOfMonthPropertyString: WeekOfMonth = (RecurrenceWeekOfMonth)info.GetValue(item.Name, typeof(RecurrenceWeekOfMonth)); break;
                    case MonthOfYearPropertyString: MonthOfYear = (RecurrenceMonthOfYear)info.GetValue(item.Name, typeof(RecurrenceMonthOfYear)); break;
                    case ByPatternPropertyString: ByPattern = info.GetBoolean(item.Name); break;
                    case TimePropertyString: Time = info.GetDateTime(item.Name); break;
                    default: break;
                }
            }
        }

        #endregion Private Constructors

        #region Public Properties

        /// <summary>
        /// Gets the display text to represent this Time WorkFlow Trigger.
        /// </summary>
        /// <remarks>Used in Trigger selection lists.</remarks>
        /// <value>Time</value>
        public override string Name
        {
            // The name comes from the localized resources and does not depend on any setting of
            // this trigger.
            get { return LORRIRIA.Properties.WorkflowsRes.TimeTriggerName; }
        }

        /// <summary>
        /// Gets or sets Recurrence.
        /// </summary>
        /// <value>Me._Recurrence.</value>
        public Recurrence Recurrence
        {
            get
            {
                return _Recurrence;
            }

            set
            {
                // Assigning the current value returns early, so no notification is raised and
                // Description is not rebuilt. The other setters below follow the same pattern.
                if (value == this._Recurrence)
                {
                    return;
                }

                this._Recurrence = value;
                OnPropertyChanged(RecurrencePropertyString);
                UpdateDescription();
            }
        }

        /// <summary>
        /// Gets or sets DayInterval.
        /// </summary>
        /// <value>DayInterval.</value>
        public int DayInterval
        {
            get
            {
                return _DayInterval;
            }

            set
            {
                if (value == this._DayInterval)
                {
                    return;
                }

                this._DayInterval = value;
                OnPropertyChanged(DayIntervalPropertyString);
                UpdateDescription();
            }
        }

        /// <summary>
        /// Gets or sets WeekInterval.
        /// </summary>
        /// <value>WeekInterval.</value>
        public int WeekInterval
        {
            get
            {
                return _WeekInterval;
            }

            set
            {
                if (value == this._WeekInterval)
                {
                    return;
                }

                this._WeekInterval = value;
                OnPropertyChanged(WeekIntervalPropertyString);
                UpdateDescription();
            }
        }

        /// <summary>
        /// Gets or sets MonthInterval.
        /// </summary>
        /// <value>MonthInterval.</value>
        public int MonthInterval
        {
            get
            {
                return _MonthInterval;
            }

            set
            {
                if (value == this._MonthInterval)
                {
                    return;
                }

                this._MonthInterval = value;
                OnPropertyChanged(MonthIntervalPropertyString);
                UpdateDescription();
            }
        }

        /// <summary>
        /// Gets or sets YearInterval.
        /// </summary>
        /// <value>YearInterval.</value>
        public int YearInterval
        {
            get
            {
                return _YearInterval;
            }

            set
            {
                if (value == this._YearInterval)
                {
                    return;
                }

                this._YearInterval = value;
                OnPropertyChanged(YearIntervalPropertyString);
                UpdateDescription();
            }
        }

        /// <summary>
        /// Gets or sets DayOfWeekFlagged.
        /// </summary>
        /// <value>DayOfWeekFlagged.</value>
        public RecurrenceDayOfWeek DayOfWeekFlagged
        {
            get
            {
                return _DayOfWeekF;
            }

            set
            {
                if (value == this._DayOfWeekF)
                {
                    return;
                }

                this._DayOfWeekF = value;
                OnPropertyChanged(DayOfWeekFlaggedPropertyString);
                UpdateDescription();
            }
        }

        /// <summary>
        /// Gets or sets DayOfWeek.
        /// </summary>
        /// <value>DayOfWeek.</value>
        public DayOfWeek DayOfWeek
        {
            get
            {
                return _DayOfWeek;
            }

            set
            {
                if (value == this._DayOfWeek)
                {
                    return;
                }

                this._DayOfWeek = value;
                OnPropertyChanged(DayOfWeekPropertyString);
                UpdateDescription();
            }
        }

        /// <summary>
        /// Gets or sets WeekOfMonth.
        /// </summary>
        /// <value>WeekOfMonth.</value>
        public RecurrenceWeekOfMonth WeekOfMonth
        {
            get
            {
                return _WeekOfMonth;
            }

            set
            {
                if (value == this._WeekOfMonth)
                {
                    return;
                }

                this._WeekOfMonth = value;
                OnPropertyChanged(WeekOfMonthPropertyString);
                UpdateDescription();
            }
        }

        /// <summary>
        /// Gets or sets MonthOfYear.
        /// </summary>
        /// <value>MonthOfYear.</value>
        public RecurrenceMonthOfYear MonthOfYear
        {
            get
            {
                return _MonthOfYear;
            }

            set
            {
                if (value == this._MonthOfYear)
                {
                    return;
                }

                this._MonthOfYear = value;
                OnPropertyChanged(MonthOfYearPropertyString);
                UpdateDescription();
            }
        }

        /// <summary>
        /// Gets or sets ByPattern.
        /// </summary>
        /// <value>ByPattern.</value>
        public bool ByPattern
        {
            get
            {
                return _ByPattern;
            }

            set
            {
                if (value == this._ByPattern)
                {
                    return;
                }

                this._ByPattern = value;
                OnPropertyChanged(ByPatternPropertyString);
                UpdateDescription();
            }
        }

        /// <summary>
        /// Gets or sets Time.
        /// </summary>
        /// <value>Time.</value>
        public DateTime Time
        {
            get
            {
                return _Time;
            }

            set
            {
                // DateTime equality compares ticks only, so a value that differs only in Kind
                // counts as unchanged here.
                if (value == this._Time)
                {
                    return;
                }

                this._Time = value;
                OnPropertyChanged(TimePropertyString);
                UpdateDescription();
            }
        }

        /// <summary>
        /// Gets or sets TimeFormat.
        /// </summary>
        /// <value>TimeFormat.</value>
        public string TimeFormat
        {
            get
            {
                return _timeFormat;
            }

            set
            {
                // Object.Equals handles a null current or new format without throwing.
                if (Object.Equals(_timeFormat, value))
                {
                    return;
                }

                _timeFormat = value;
                // TimeFormat is not used by UpdateDescription, so changing it does not rebuild
                // Description.
                OnPropertyChanged("TimeFormat");
            }
        }

        #endregion Public Properties

        #region Public Methods

        /// <summary>
        /// Test to see if correct trigger conditions are active
        /// </summary>
        /// <param name="d">VelleNix.Device To Check</param>
        /// <returns>True if valid trigger</returns>
        protected override bool Test(VelleNix.Device d)
        {
            // Uses the local clock at the moment of the call. Because MatchTime compares only hour
            // and minute, any call within the trigger's minute on a qualifying day returns true.
            var now = DateTime.Now;
            return TestDate(now);
        }

        /// <summary>
        /// Test to see if provided datetime is within any trigger time
        /// </summary>
        /// <param name="now">DateTime To Check</param>
        /// <returns>True if valid trigger time</returns>
        private bool TestDate(DateTime now)
        {
            // Intervals are counted from the first qualifying occurrence, not from the raw Time,
            // so a Weekly or Monthly start that falls on a non-matching day is first moved
            // forward.
            var firstTriggerTime = GetFirstTriggerTime();
            // Rejects any moment whose hour or minute differs from the first trigger, and any day
            // before the first trigger's date. That date itself is allowed, so the first
            // occurrence passes.
            if (!MatchTime(now, firstTriggerTime) || now.Date < firstTriggerTime.Date)
            {
                return false;
            }

            switch (Recurrence)
            {
                case Recurrence.OneOff:
                    // A one-off fires only on the first trigger's date.
                    return now.Date == firstTriggerTime.Date;
                case Recurrence.Daily:
                    // Daily spacing is decided by the IsMultipleOfDays extension, given the first
                    // trigger and DayInterval.
                    return now.IsMultipleOfDays(firstTriggerTime, DayInterval);
                case Recurrence.Monthly:
                    {
                        if (ByPattern)
                        {
                            // In pattern mode, three conditions must hold: the month count from
                            // the first trigger is a multiple of MonthInterval, the weekday is
                            // DayOfWeek, and MatchWeekOfMonth accepts the day.
                            return
                                ((now.MonthDiff(firstTriggerTime)).Mod(MonthInterval) == 0) &&
                                now.DayOfWeek == DayOfWeek &&
                                MatchWeekOfMonth(now, WeekOfMonth);
                        }
                        else
                        {
                            // Day-number mode clamps DayInterval to the month's length. A schedule
                            // for day 31 therefore fires on the 30th in a 30-day month and on the
                            // 28th or 29th in February.
                            return
                                ((now.MonthDiff(firstTriggerTime)).Mod(MonthInterval) == 0) &&
                                Math.Min(DayInterval, DateTime.DaysInMonth(now.Year, now.Month)) == now.Day;
                        }
                    }
                case Recurrence.Weekly:
                    // The Weekly case combines week spacing and day flags through
                    // MatchWeeklyTrigger.
                    return MatchWeeklyTrigger(now, firstTriggerTime);
                case Recurrence.Yearly:
                    {
                        if (ByPattern)
                        {
                            // The Yearly pattern adds a month check against MonthOfYear to the
                            // same weekday and week-of-month tests used by Monthly.
                            return (now.Year - firstTriggerTime.Year).Mod(YearInterval) == 0 && (int)MonthOfYear == now.Month &&
                                now.DayOfWeek == DayOfWeek &&
                                MatchWeekOfMonth(now, WeekOfMonth);
                        }
                        else
                        {
                            // The day is compared unclamped here, so day 29 with February as
                            // MonthOfYear matches only in leap years.
                            return (now.Year - firstTriggerTime.Year).Mod(YearInterval) == 0 && (int)MonthOfYear == now.Month &&
                                DayInterval == now.Day;
                        }
                    }
                default:
                    // Recurrence values without a case never fire.
                    return false;
            }
        }

        //Calculate the next trigger time from now, based on the first trigger time.
        /// <summary>
        /// Calculates the next "trigger time" based on what the time is now
        /// </summary>
        /// <returns>Date/Time of next trigger time</returns>
        public DateTime GetNextTriggerTime()
        {
            var now = DateTime.Now;
            var firstTriggerTime = GetFirstTriggerTime();
            // Before the first occurrence, the answer is the first occurrence itself, for every
            // recurrence including OneOff.
            if (now < firstTriggerTime)
            {
                return firstTriggerTime;
            }

            switch (Recurrence)
            {
                case Recurrence.OneOff:
                    // Once a one-off has passed there is no next time, and default(DateTime),
                    // which equals DateTime.MinValue, is returned; callers can detect this by
                    // comparing with default.
                    return default;
                case Recurrence.Daily:
                {
                    // Counts days from Time's date, which for Daily equals the first trigger,
                    // since GetFirstTriggerTime has no Daily case and returns Time unchanged.
                    var span = (now.Date - (Time).Date).TotalDays;
                    // Rounds the elapsed days down to a whole number of intervals. For example, 5
                    // days with DayInterval 2 gives 4, so nextTime lands 4 days after Time at
                    // Time's time of day.
                    var daysSinceTrigger = Math.Floor(span / DayInterval) * DayInterval;
                    var nextTime = Time.AddDays(daysSinceTrigger);
                    //needed if the current time is outside of the trigger time
                    while (nextTime < now)
                    {
                        // Continuing the example: if that point is earlier than now, one step of 2
                        // days moves to 6 days after Time. The loop advances only when DayInterval
                        // is positive, which IsValid checks for Daily.
                        nextTime = nextTime.AddDays(DayInterval);
                    }

                    return nextTime;
                }

                case Recurrence.Weekly:
                {
                    // The StartOfWeek extension aligns both instants to the start of their weeks,
                    // so whole weeks can be counted between them.
                    var firstSunday = firstTriggerTime.StartOfWeek();
                    var endSunday = now.StartOfWeek();

                    var betweenSundays = endSunday.Date - firstSunday.Date;
                    // For example, 35 days between the two week starts gives 5 weeks.
                    var weeksInBetween = (int)Math.Floor(betweenSundays.TotalDays / 7);

                    // Rounds the week count down to a multiple of WeekInterval and restores the
                    // trigger's time of day. With 5 weeks and WeekInterval 2, this lands 4 weeks
                    // after the first week's start.
                    firstSunday = firstSunday.AddDays(((weeksInBetween - weeksInBetween % WeekInterval) * 7)) + firstTriggerTime.TimeOfDay;

                    // Steps one day at a time to the first flagged day in an active week that is
                    // not earlier than now. This needs at least one day flag set, as IsValid
                    // requires for Weekly; otherwise no day ever matches.
                    while (!MatchWeeklyTrigger(firstSunday, firstTriggerTime) || firstSunday < now)
                    {
                        firstSunday = firstSunday.AddDays(1);
                    }

                    return firstSunday;
                }

                case Recurrence.Monthly:
                {
                    // Integer division rounds the month count down to a multiple of MonthInterval;
                    // for example, 7 months with MonthInterval 3 gives 6.
                    var monthsSinceTrigger = (now.MonthDiff(firstTriggerTime) / MonthInterval) * MonthInterval;
                    // AddMonths clamps to the target month's last day, so the day is re-derived in
                    // each branch below.
                    var nextTime = firstTriggerTime.AddMonths(monthsSinceTrigger);
                    if (ByPattern)
                    {
                        // GetNthWeekdayOfMonth uses only the year and month of nextTime and
                        // returns midnight, so the time of day is added back from Time.
                        nextTime = GetNthWeekdayOfMonth(nextTime, DayOfWeek, WeekOfMonth) + Time.TimeOfDay;

                        while (nextTime < now)
                        {
                            // Advancing by MonthInterval and then recomputing keeps the nth
                            // weekday correct in each new month.
                            nextTime = nextTime.AddMonths(MonthInterval);
                            nextTime = GetNthWeekdayOfMonth(nextTime, DayOfWeek, WeekOfMonth) + Time.TimeOfDay;
                        }
                    }
                    else
                    {
                        // Clamps the day number to this month, then shifts by the difference; for
                        // example, DayInterval 31 in a 30-day month moves the date to the 30th.
                        var newDay = Math.Min(DayInterval, DateTime.DaysInMonth(nextTime.Year, nextTime.Month));
                        nextTime = nextTime.AddDays(newDay - nextTime.Day);

                        while (nextTime < now)
                        {
                            nextTime = nextTime.AddMonths(MonthInterval);
                            // Re-deriving the day after each AddMonths undoes an earlier clamp.
                            // For example, the 28th of February advanced one month gives the 28th
                            // of March, which is then moved up to the 31st when DayInterval is 31.
                            newDay = Math.Min(DayInterval, DateTime.DaysInMonth(nextTime.Year, nextTime.Month));
                            nextTime = nextTime.AddDays(newDay - nextTime.Day);
                        }
                    }

                    return nextTime;
                }

                case Recurrence.Yearly:
                {
                    if (ByPattern)
                    {
                        // Works in months, rounded down to a multiple of YearInterval × 12. Adding
                        // whole years of months keeps the first trigger's month, which
                        // GetFirstTriggerTime set to MonthOfYear.
                        var yearsSinceTrigger = (now.MonthDiff(firstTriggerTime) / (YearInterval * 12)) * (YearInterval * 12);
                        var nextTime = firstTriggerTime.AddMonths(yearsSinceTrigger);
                        nextTime = GetNthWeekdayOfMonth(nextTime, DayOfWeek, WeekOfMonth) + Time.TimeOfDay;
                        while (nextTime < now)
                        {
                            nextTime = nextTime.AddYears(YearInterval);
                            nextTime = GetNthWeekdayOfMonth(nextTime, DayOfWeek, WeekOfMonth) + Time.TimeOfDay;
                        }

                        return nextTime;
                    }
                    else
                    {
                        // Starts from the first trigger and adds whole year intervals, also
                        // skipping years whose month is shorter than DayInterval.
                        var nextTime = firstTriggerTime;
                        while (nextTime < now || DayInterval > DateTime.DaysInMonth(nextTime.Year, nextTime.Month))
                        {
                            // AddYears moves the 29th of February to the 28th in non-leap years,
                            // which is why the day is reset after the loop.
                            nextTime = nextTime.AddYears(YearInterval);
                        }

                        // Example: DayInterval 29 in February with YearInterval 1 passes over
                        // non-leap years, where the date sits on the 28th. In the next leap year,
                        // the date shifts by one day to the 29th.
                        var newDay = Math.Min(DayInterval, DateTime.DaysInMonth(nextTime.Year, nextTime.Month));
                        nextTime = nextTime.AddDays(newDay - nextTime.Day);

                        return nextTime;
                    }
                }

                default:
                    // Recurrence values without a case have no next time and return
                    // default(DateTime).
                    return default;
            }
        }

        /// <summary>
        /// For testing purposes, will test to see if provided datetime is within any trigger time
        /// </summary>
        public void TestTimes()
        {
            // Overwrites this trigger's Time, Recurrence and interval settings and prints TestDate
            // results to the console. Nothing is asserted, and the trigger keeps the changed
            // settings afterwards.
            Time = new DateTime(2014, 7, 11, 16, 45, 5);
            DayInterval = 2;
            Recurrence = Recurrence.Daily;
            // In Daily mode the first trigger equals Time, so these probes count whole days from
            // it.
            var firstTriggerTime = Time;
            Console.WriteLine(TestDate(firstTriggerTime.AddDays(6)));

            Time = new DateTime(2014, 7, 11, 16, 45, 5);
            Recurrence = Recurrence.Daily;
            firstTriggerTime = Time;
            firstTriggerTime = firstTriggerTime.AddDays(6);
            // Time carries 5 seconds, so shifts of 50 ms stay within the same hour and minute;
            // only the date part of the test can differ.
            Console.WriteLine(TestDate(firstTriggerTime.AddMilliseconds(-50)));
            firstTriggerTime = Time;
            firstTriggerTime = firstTriggerTime.AddDays(6);
            Console.WriteLine(TestDate(firstTriggerTime.AddMilliseconds(50)));

            // Weekly schedule on Tuesday, Thursday and Friday every second week; the probes lie 12
            // to 28 days after Time.
            Recurrence = Recurrence.Weekly;
            WeekInterval = 2;
            DayOfWeekFlagged = RecurrenceDayOfWeek.Tuesday | RecurrenceDayOfWeek.Thursday | RecurrenceDayOfWeek.Friday;

            firstTriggerTime = Time;
            Console.WriteLine(TestDate(firstTriggerTime.AddDays(14)));
            firstTriggerTime = Time;
            Console.WriteLine(TestDate(firstTriggerTime.AddDays(21)));
            firstTriggerTime = Time;
            Console.WriteLine(TestDate(firstTriggerTime.AddDays(28)));
            firstTriggerTime = Time;
            Console.WriteLine(TestDate(firstTriggerTime.AddDays(13)));
            firstTriggerTime = Time;
            Console.WriteLine(TestDate(firstTriggerTime.AddDays(12)));
            firstTriggerTime = Time;
            firstTriggerTime = firstTriggerTime.AddDays(14);
            Console.WriteLine(TestDate(firstTriggerTime.AddMilliseconds(-100)));

            // Monthly by day number: day 11 with two-month and then five-month spacing.
            Recurrence = Recurrence.Monthly;
            ByPattern = false;
            DayInterval = 11;
            MonthInterval = 2;
            Console.WriteLine(TestDate(new DateTime(2015, 6, 11, 16, 45, 5)));
            Console.WriteLine(TestDate(new DateTime(2015, 5, 11, 16, 45, 5)));
            MonthInterval = 5;
            Console.WriteLine(TestDate(new DateTime(2015, 10, 11, 16, 45, 5)));
            Console.WriteLine(TestDate(new DateTime(2015, 9, 11, 16, 45, 5)));

            // Monthly pattern mode with the second week and the day flags set to Friday.
            Recurrence = Recurrence.Monthly;
            ByPattern = true;
            MonthInterval = 1;
            WeekOfMonth = RecurrenceWeekOfMonth.Second;
            DayOfWeekFlagged = RecurrenceDayOfWeek.Friday;

            Console.WriteLine(TestDate(new DateTime(2014, 8, 8, 16, 45, 5)));//2nd friday
            Console.WriteLine(TestDate(new DateTime(2014, 8, 9, 16, 45, 5)));//1st saturday
        }

        /// <summary>
        /// Test to see whether this trigger has been defined validly.
        /// </summary>
        /// <returns> true if the trigger is defined correctly, false if not </returns>
        public override bool IsValid()
        {
            // Validity depends only on the fields the chosen Recurrence uses; OneOff and any value
            // without a case return true.
            switch (Recurrence)
            {
                case Recurrence.Daily: return DayInterval > 0;
                // Weekly needs a positive interval and at least one day flag, which
                // GetFirstTriggerTime and GetNextTriggerTime need to find a matching day.
                case Recurrence.Weekly: return WeekInterval > 0 && ((int)DayOfWeekFlagged) > 0;
                case Recurrence.Monthly:
                    if (ByPattern) return MonthInterval > 0;
                    // Day numbers up to 31 are accepted for every month, because Monthly
                    // evaluation clamps them to the month's length.
                    return DayInterval > 0 && DayInterval < 32 && MonthInterval > 0;
                case Recurrence.Yearly:
                    var val = YearInterval > 0;
                    if (ByPattern) return val;
                    // DateTime.DaysInMonth for the leap year 2000 gives the longest length the
                    // month can have, so day 29 in February passes this check.
                    if (val && DayInterval > 0 && DayInterval <= DateTime.DaysInMonth(2000, (int)MonthOfYear))
                    {
                        var day = DayInterval;
                        // Then checks the month in the year of the next occurrence. This calls
                        // GetNextTriggerTime, so the result depends on the current clock.
                        var nextTime = GetNextTriggerTime();
                        return day <= DateTime.DaysInMonth(nextTime.Year, (int)MonthOfYear);
                    }

                    return false;
                default: return true;
            }
        }

        /// <summary>
        /// Updates the DateTime format to match computer settings
        /// </summary>
        public void UpdateDateTimeFormat()
        {
            // Joins the system short date and short time patterns with a space. It runs only from
            // the constructors that call it, so it must be called again to pick up later changes
            // to regional settings.
            TimeFormat = Helpers.GetShortDateFormat() + " " + Helpers.GetShortTimeFormat();
        }

        #endregion Public Methods

        #region Private Methods

        /// <summary>
        /// Determines whether [is weekly trigger] [the specified current time].
        /// </summary>
        /// <param name="time">DateTime to check</param>
        /// <param name="firstTriggerTime">First trigger time</param>
        /// <returns>True if matched</returns>
        private bool MatchWeeklyTrigger(DateTime time, DateTime firstTriggerTime)
        {
            // Weeks are counted from the start of the week that contains the first trigger, so
            // that partial first week is week 0.
            var firstSunday = firstTriggerTime.StartOfWeek();

            // Uses the full time difference; for example, 15 days after that week start gives
            // Math.Floor(15 / 7) = 2.
            var weeksInBetween = Math.Floor((time - firstSunday).TotalDays / 7);

            // With WeekInterval 2, weeks 0, 2, 4 and so on are active.
            var matchesRecurrence = weeksInBetween % WeekInterval == 0;
            var matchesDay = MatchDoW(time.DayOfWeek, DayOfWeekFlagged);

            return matchesRecurrence && matchesDay;
        }

        /// <summary>
        /// Matches the dow for all recurrences
        /// </summary>
        /// <param name="day">Day of week</param>
        /// <param name="rDay">RecurrenceDayOfWeek</param>
        /// <returns>True if matched</returns>
        private bool MatchDoW(DayOfWeek day, RecurrenceDayOfWeek rDay)
        {
            // Maps each DayOfWeek to its flag and tests that bit in rDay; a value outside the
            // seven named days returns false.
            switch (day)
            {
                case DayOfWeek.Monday: return ((rDay & RecurrenceDayOfWeek.Monday) == RecurrenceDayOfWeek.Monday);
                case DayOfWeek.Tuesday: return ((rDay & RecurrenceDayOfWeek.Tuesday) == RecurrenceDayOfWeek.Tuesday);
                case DayOfWeek.Wednesday: return ((rDay & RecurrenceDayOfWeek.Wednesday) == RecurrenceDayOfWeek.Wednesday);
                case DayOfWeek.Thursday: return ((rDay & RecurrenceDayOfWeek.Thursday) == RecurrenceDayOfWeek.Thursday);
                case DayOfWeek.Friday: return ((rDay & RecurrenceDayOfWeek.Friday) == RecurrenceDayOfWeek.Friday);
                case DayOfWeek.Saturday: return ((rDay & RecurrenceDayOfWeek.Saturday) == RecurrenceDayOfWeek.Saturday);
                case DayOfWeek.Sunday: return ((rDay & RecurrenceDayOfWeek.Sunday) == RecurrenceDayOfWeek.Sunday);
            }

            return false;
        }

        /// <summary>
        /// Matches the week of month.
        /// </summary>
        /// <param name="time">DateTime to check</param>
        /// <param name="weekOfMonth">Week of month</param>
        /// <returns>True if matched</returns>
        private bool MatchWeekOfMonth(DateTime time, RecurrenceWeekOfMonth weekOfMonth)
        {
            // Last compares the DayOfMonth() extension with TotalDaysInMonth(); every other value
            // compares DayOfMonth() with the enum's numeric value.
            if (weekOfMonth == RecurrenceWeekOfMonth.Last)
            {
                return time.DayOfMonth() == time.TotalDaysInMonth();
            }
            else
            {
                return time.DayOfMonth() == (int)weekOfMonth;
            }
        }

        internal DateTime GetFirstTriggerTime()
        {
            // Starts at Time; OneOff, Daily and values without a case return it unchanged.
            DateTime? firstTriggerTime = Time;

            switch (Recurrence)
            {
                case Recurrence.Weekly:
                    {
                        //Find first dayofweek that is matched
                        while (!MatchDoW(firstTriggerTime.Value.DayOfWeek, DayOfWeekFlagged))
                        {
                            // Moves forward at most six days when at least one flag is set. With
                            // no flag set, the loop does not end, so this path depends on the
                            // Weekly rule in IsValid.
                            firstTriggerTime = firstTriggerTime.Value.AddDays(1);
                        }

                        break;
                    }
                case Recurrence.Monthly:
                    {
                        if (ByPattern)
                        {
                            // Looks first for the nth weekday within Time's own month.
                            var patternTime = GetNthWeekdayOfMonth(Time, DayOfWeek, WeekOfMonth) + Time.TimeOfDay;

                            // If the pattern day is Time's own date, Time itself is kept.
                            // Otherwise a later pattern day in the same month is used, and an
                            // earlier one defers to the same pattern in the following month.
                            if (patternTime.Date != Time.Date)
                            {
                                //go to next cycle
                                firstTriggerTime = patternTime > Time ? patternTime : GetNthWeekdayOfMonth(Time.AddMonths(1), DayOfWeek, WeekOfMonth) + Time.TimeOfDay;
                            }
                        }
                        else
                        {
                            // Builds the clamped day in Time's month with the seconds dropped;
                            // this constructor gives the result an Unspecified Kind.
                            firstTriggerTime = new DateTime(Time.Year, Time.Month, Math.Min(DayInterval, DateTime.DaysInMonth(Time.Year, Time.Month)), Time.Hour, Time.Minute, 0);
                            // A day number already passed this month moves to the next month; for
                            // example, DayInterval 5 with Time on the 20th gives the 5th of the
                            // next month.
                            if (firstTriggerTime < Time)
                            {
                                firstTriggerTime = firstTriggerTime.Value.AddMonths(1);
                                // Re-clamps for the new month; for example, when DayInterval is
                                // 31, the 30th of a 30-day month returns to the 31st in a
                                // following 31-day month.
                                var newDay = Math.Min(DayInterval, DateTime.DaysInMonth(firstTriggerTime.Value.Year, firstTriggerTime.Value.Month));
                                firstTriggerTime = firstTriggerTime.Value.AddDays(newDay - firstTriggerTime.Value.Day);
                            }
                        }

                        break;
                    }
                case Recurrence.Yearly:
                    {
                        // Moves to MonthOfYear within Time's year, possibly backwards. AddMonths
                        // clamps the day, so the 31st moved to a 30-day month becomes the 30th.
                        firstTriggerTime = firstTriggerTime.Value.AddMonths((int)MonthOfYear - firstTriggerTime.Value.Month);
                        if (ByPattern)
                        {
                            firstTriggerTime = GetNthWeekdayOfMonth(firstTriggerTime.Value, DayOfWeek, WeekOfMonth) + Time.TimeOfDay;
                            // A pattern day already before Time in that year moves to the same
                            // pattern one year later.
                            if (firstTriggerTime < Time)
                            {
                                firstTriggerTime = firstTriggerTime.Value.AddYears(1);
                                firstTriggerTime = GetNthWeekdayOfMonth(firstTriggerTime.Value, DayOfWeek, WeekOfMonth) + Time.TimeOfDay;
                            }
                        }
                        else
                        {
                            // Skips years until the date is not before Time and the month has room
                            // for DayInterval; for example, day 29 in February waits for a leap
                            // year.
                            while (firstTriggerTime < Time || DayInterval > DateTime.DaysInMonth(firstTriggerTime.Value.Year, firstTriggerTime.Value.Month))
                            {
                                firstTriggerTime = firstTriggerTime.Value.AddYears(1);
                            }

                            // Only now is the day set to DayInterval, which the loop has made fit
                            // the month, so Math.Min leaves it unchanged.
                            var newDay = Math.Min(DayInterval, DateTime.DaysInMonth(firstTriggerTime.Value.Year, firstTriggerTime.Value.Month));
                            firstTriggerTime = firstTriggerTime.Value.AddDays(newDay - firstTriggerTime.Value.Day);
                        }

                        break;
                    }
            }

            return firstTriggerTime.Value;
        }

        /// <summary>
        /// Gets the nth weekday of the month.
        /// </summary>
        /// <param name="time">Time to start to look into</param>
        /// <param name="dayOfWeek">Day of the week to get</param>
        /// <param name="weekOfMonth">Nth week of the month to get</param>
        /// <returns>The Date/Time of the given date/time's Nth Week Day of the Month.</returns>
        private DateTime GetNthWeekdayOfMonth(DateTime time, DayOfWeek dayOfWeek, RecurrenceWeekOfMonth weekOfMonth)
        {
            // Starts at midnight on the 1st of time's month; the result carries no time of day,
            // which callers add from Time.
            DateTime retVal = new DateTime(time.Year, time.Month, 1);
            // At most six steps reach the wanted weekday; for example, a month that starts on
            // Wednesday reaches Friday on the 3rd.
            while (retVal.DayOfWeek != dayOfWeek)
            {
                retVal = retVal.AddDays(1);
            }

            //Get last 'WeekOfMonth' if 'last' is specified
            var weekNumber = weekOfMonth == RecurrenceWeekOfMonth.Last ? (RecurrenceWeekOfMonth)retVal.TotalDaysInMonth() : weekOfMonth;

            // Adds whole weeks for the nth occurrence; continuing the example, a week number of 2
            // gives Friday the 10th.
            retVal = retVal.AddDays((((int)weekNumber) - 1) * 7);

            return retVal;
        }

        /// <summary>
        /// Determines whether two dates are the same
        /// </summary>
        /// <param name="t1">First datetime</param>
        /// <param name="t2">Second datetime</param>
        /// <returns>True if hours and minutes are the same</returns>
        private bool MatchTime(DateTime t1, DateTime t2)
        {
            // Seconds and smaller parts are ignored, so any moment within the trigger's minute
            // matches.
            return t1.Hour == t2.Hour &&
                t1.Minute == t2.Minute;
        }

        #endregion Private Methods

        #region ICloneable

        /// <summary>
        /// Create a clone of this object.
        /// </summary>
        /// <returns>Clone of this object</returns>
        public override WorkFlowTrigger Clone()
        {
            // Uses the protected copy constructor, which copies each schedule field and recomputes
            // TimeFormat.
            return new TimeWorkFlowTrigger(this);
        }

        #endregion ICloneable

        #region Protected Methods

        /// <summary>
        /// Update description for this trigger
        /// </summary>
        protected override void UpdateDescription()
        {
            // Time and date are formatted with the system short patterns read on each call, not
            // with the stored TimeFormat.
            var timeFormat = Helpers.GetShortTimeFormat();
            var displayTime = Time.ToString(timeFormat);
            var displayDate = Time.ToString(Helpers.GetShortDateFormat());
            var converter = DayOfWeekToDescriptionConverter.Instance;

            // Each case chooses a localized format string and passes arguments in the order that
            // resource's placeholders expect, so reordering them changes the text.
            switch (Recurrence)
            {
                case Recurrence.OneOff:
                    Description = string.Format(Properties.WorkflowsRes.TimeTriggerDescOneTimeFormat, displayTime, displayDate);
                    break;
                case Recurrence.Daily:
                    Description = string.Format(Properties.WorkflowsRes.TimeTriggerDescDailyFormat, displayTime, DayInterval, displayDate);
                    break;
                case Recurrence.Weekly:
                    var days = string.Empty;
                    // With no day flags set, the days placeholder receives an empty string.
                    if ((int)DayOfWeekFlagged > 0)
                    {
                        days = GetDaysOfWeekList(DayOfWeekFlagged);
                    }

                    Description = string.Format(Properties.WorkflowsRes.TimeTriggerDescWeeklyFormat, displayTime, WeekInterval, days, displayDate);
                    break;
                case Recurrence.Monthly:
                    if (ByPattern)
                    {
                        // WeekOfMonth's description is inserted in lower case, and the weekday
                        // comes from the GetDayOfWeekDescription extension.
                        Description = string.Format(Properties.WorkflowsRes.TimeTriggerDescMonthlyPatternFormat, displayTime, WeekOfMonth.GetDescription().ToLower(), DayOfWeek.GetDayOfWeekDescription(), MonthInterval, displayDate);
                    }
                    else
                    {
                        Description = string.Format(Properties.WorkflowsRes.TimeTriggerDescMonthlyFormat, displayTime, DayInterval, MonthInterval, displayDate);
                    }

                    break;
                case Recurrence.Yearly:
                    if (ByPattern)
                    {
                        Description = string.Format(Properties.WorkflowsRes.TimeTriggerDescYearlyPatternFormat, displayTime, YearInterval, WeekOfMonth.GetDescription().ToLower(), DayOfWeek.GetDayOfWeekDescription(), MonthOfYear.GetDescription(), displayDate);
                    }
                    else
                    {
                        Description = string.Format(Properties.WorkflowsRes.TimeTriggerDescYearlyFormat, displayTime, YearInterval, MonthOfYear.GetDescription(), DayInterval, displayDate);
                    }

                    break;
                // Recurrence values without a case leave Description as it was.
                default:
                    break;
            }
        }

        /// <summary>
        /// Retrieves a list of Recurrence Types
        /// </summary>
        /// <param name="weekdays">Week Days</param>
        /// <returns>List of Recurrence Types</returns>
        private string GetDaysOfWeekList(RecurrenceDayOfWeek weekdays)
        {
            RecurrenceDayOfWeek day = RecurrenceDayOfWeek.None;
            var weekRecOffdescs = new List<String>();
            // Enum.GetValues lists values in ascending numeric order, so the day names follow the
            // enum's numeric order.
            foreach (RecurrenceDayOfWeek weekRecOff in Enum.GetValues(typeof(RecurrenceDayOfWeek)))
            {
                day = weekRecOff;
                // None (no bit) is in every set of days and names no day.
                if (day != RecurrenceDayOfWeek.None && (weekdays & day) == day)
                {
                    weekRecOffdescs.Add(day.GetDescription());
                }
            }

            // The separator comes from TextInfo.ListSeparator of the localization engine's current
            // culture.
            return string.Join(string.Format("{0}", WPFLocalizeExtension.Engine.LocalizeDictionary.Instance.Culture.TextInfo.ListSeparator), weekRecOffdescs);
        }

        #endregion Protected Methods

        #region Public and Overriden

        /// <summary>
        /// Wrapper for a human readable string representation of this object.
        /// </summary>
        /// <returns>Description</returns>
        public override string ToString()
        {
            // Returns the stored Description, which the setters rebuild on each accepted change.
            return Description;
        }

        #endregion Public and Overriden

        #region ISerializable

        /// <summary>
        /// Sets the SerializationInfo with information about this Time trigger.
        /// </summary>
        /// <param name="info">serialization information</param>
        /// <param name="context">streaming context</param>
        override public void GetObjectData(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
        {
            // Base values are written first; the serialization constructor hands info to the base
            // and ignores names it does not recognise.
            base.GetObjectData(info, context);

            // Keys match the serialization constructor's switch; TimeFormat is not stored, and
            // after deserialization it holds no value until UpdateDateTimeFormat runs.
            info.AddValue(RecurrencePropertyString, Recurrence);
            info.AddValue(DayIntervalPropertyString, DayInterval);
            info.AddValue(WeekIntervalPropertyString, WeekInterval);
            info.AddValue(MonthIntervalPropertyString, MonthInterval);
            info.AddValue(YearIntervalPropertyString, YearInterval);
            info.AddValue(DayOfWeekFlaggedPropertyString, DayOfWeekFlagged);
            info.AddValue(DayOfWeekPropertyString, DayOfWeek);
            info.AddValue(WeekOfMonthPropertyString, WeekOfMonth);
            info.AddValue(MonthOfYearPropertyString, MonthOfYear);
            info.AddValue(ByPatternPropertyString, ByPattern);
            info.AddValue(TimePropertyString, Time);
        }

        #endregion ISerializable
    }
}
