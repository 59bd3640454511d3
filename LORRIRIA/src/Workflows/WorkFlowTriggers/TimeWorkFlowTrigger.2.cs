/*
 * Defines a time-based workflow trigger that describes a one-off, daily, weekly, monthly or yearly
 * schedule at a time of day. Every recurrence setter raises a change notification and rebuilds the
 * localized Description, so the object can be bound to a UI and described at any moment.
 * GetFirstTriggerTime turns Time plus the recurrence settings into the first real firing moment.
 * Test and TestDate check the current minute against that anchor, while GetNextTriggerTime walks
 * forward from it to the next firing at or after now. State is saved and restored through
 * GetObjectData and the SerializationInfo constructor, with the property-name constants as keys.
 */
#region Imports
using System;
using System.Collections.Generic;

using MTCommon.Extensions;
using VelleNix;
using LORRIRIA.Properties;
using WPFLocalizeExtension.Engine;
using DescriptionAttribute = MTCommon.Extensions.DescriptionAttribute;
using System.Runtime.Serialization;
#endregion

namespace LORRIRIA.Workflows.WorkFlowTriggers
{
    /// <summary>
    /// Recurrence options for time based workflow
    /// </summary>
    [Serializable]
    public partial class TimeWorkFlowTrigger : SyncWorkFlowTrigger
    {
        /// <summary>
        /// Property Strings
        /// </summary>
        private const string RecurrencePropertyString = "Recurrence";
        /// <summary>
        /// Each name serves both as the PropertyChanged name and as the serialization key, so
        /// renaming one changes which stored entry the deserializing constructor picks up.
        /// </summary>
        private const string DayIntervalPropertyString = "DayInterval";
        private const string WeekIntervalPropertyString = "WeekInterval";
        private const string MonthIntervalPropertyString = "MonthInterval";
        private const string YearIntervalPropertyString = "YearInterval";
        private const string DayOfWeekFlaggedPropertyString = "DayOfWeekFlagged";
        private const string DayOfWeekPropertyString = "DayOfWeek";
        private const string WeekOfMonthPropertyString = "WeekOfMonth";
        private const string MonthOfYearPropertyString = "MonthOfYear";
        private const string ByPatternPropertyString = "ByPattern";
        private const string TimePropertyString = "Time";

        private Recurrence _Recurrence;
        /// <summary>
        /// _DayInterval is the step in days for Daily, but the day of the month for Monthly and
        /// Yearly when ByPattern is false.
        /// </summary>
        private int _DayInterval;
        private int _WeekInterval;
        private int _MonthInterval;
        private int _YearInterval;
        /// <summary>
        /// _DayOfWeekF holds a set of weekday flags read by Weekly; _DayOfWeek holds the single
        /// weekday read by the Monthly and Yearly patterns.
        /// </summary>
        private RecurrenceDayOfWeek _DayOfWeekF;
        private DayOfWeek _DayOfWeek;
        private RecurrenceWeekOfMonth _WeekOfMonth;
        private RecurrenceMonthOfYear _MonthOfYear;
        /// <summary>
        /// When true, Monthly and Yearly fire on an nth weekday of a month instead of a fixed day
        /// number.
        /// </summary>
        private bool _ByPattern;

        private DateTime _Time; //the time the workflow will start

        /// <summary>
        /// Holds the combined date and time format string exposed for binding; UpdateDateTimeFormat
        /// fills it, not the recurrence setters.
        /// </summary>
        private string _timeFormat;

        public TimeWorkFlowTrigger()
        {
            // Seconds and smaller units are dropped before an hour is added, so a new trigger
            // starts at a whole minute one hour ahead, e.g. 10:37:42 becomes 11:37:00.
            DateTime now = DateTime.Now;
            now = new DateTime(now.Year, now.Month, now.Day, now.Hour, now.Minute, 0, now.Kind);
            Time = now.AddHours(1);
            DayInterval = 1;
            WeekInterval = 1;
            MonthInterval = 1;
            YearInterval = 1;

            // DayOfWeek counts Sunday as 0, so subtracting 1 and wrapping negatives makes Monday 0
            // and Sunday 6. Raising 2 to that power then gives one flag bit, from Monday 1 through
            // Sunday 64.
            int day = (int)Time.DayOfWeek - 1;
            if (day < 0)
            {
                day = day + 7;
            }
            DayOfWeekFlagged = (RecurrenceDayOfWeek)Math.Pow(2, day);

            // Pattern defaults: Monday in the first week, and the month of the default Time cast
            // straight from its 1 to 12 month number.
            DayOfWeek = DayOfWeek.Monday;
            MonthOfYear = (RecurrenceMonthOfYear)Time.Month;
            WeekOfMonth = RecurrenceWeekOfMonth.First;

            // Sets TimeFormat from the current helper formats.
            UpdateDateTimeFormat();
        }

        /// <summary>
        /// Restores each field from stored entries by name. Entries with unknown names are ignored,
        /// and absent ones leave the field at its default, such as 0 for an interval. Assigning
        /// through the properties means each restored value also raises PropertyChanged and
        /// rebuilds Description.
        /// </summary>
        private TimeWorkFlowTrigger(SerializationInfo info, StreamingContext context) : base(info, context)
        {
            // Reset the property value using the GetValue method.
            foreach (SerializationEntry entry in info)
            {
                switch (entry.Name)
                {
                    case RecurrencePropertyString:
                        Recurrence = (Recurrence)info.GetValue(entry.Name, typeof(Recurrence));
                        break;
                    case DayIntervalPropertyString:
                        DayInterval = info.GetInt32(entry.Name);
                        break;
                    case WeekIntervalPropertyString:
                        WeekInterval = info.GetInt32(entry.Name);
                        break;
                    case MonthIntervalPropertyString:
                        MonthInterval = info.GetInt32(entry.Name);
                        break;
                    case YearIntervalPropertyString:
                        YearInterval = info.GetInt32(entry.Name);
                        break;
                    case DayOfWeekFlaggedPropertyString:
                        DayOfWeekFlagged = (RecurrenceDayOfWeek)info.GetValue(entry.Name, typeof(RecurrenceDayOfWeek));
                        break;
                    case DayOfWeekPropertyString:
                        DayOfWeek = (DayOfWeek)info.GetValue(entry.Name, typeof(DayOfWeek));
                        break;
                    case WeekOfMonthPropertyString:
                        WeekOfMonth = (RecurrenceWeekOfMonth)info.GetValue(entry.Name, typeof(RecurrenceWeekOfMonth));
                        break;
                    case MonthOfYearPropertyString:
                        MonthOfYear = (RecurrenceMonthOfYear)info.GetValue(entry.Name, typeof(RecurrenceMonthOfYear));
                        break;
                    case ByPatternPropertyString:
                        ByPattern = info.GetBoolean(entry.Name);
                        break;
                    case TimePropertyString:
                        Time = info.GetDateTime(entry.Name);
                        break;
                }
            }
        }

        /// <summary>
        /// Returns the localized trigger name, whatever the settings are.
        /// </summary>
        public override string Name
        {
            get { return LORRIRIA.Properties.WorkflowsRes.TimeTriggerName; }
        }

        public Recurrence Recurrence
        {
            get { return _Recurrence; }
            set 
            { 
                // The early return on an equal value keeps PropertyChanged and UpdateDescription
                // from running for no-op assignments. Every recurrence setter below follows the
                // same order: store, notify, then rebuild the description.
                if (value == _Recurrence)
                    return;
                _Recurrence = value;
                OnPropertyChanged(RecurrencePropertyString);
                UpdateDescription();
            }
        }

        public int DayInterval
        {
            get { return _DayInterval; }
            set
            {
                if (value == _DayInterval)
                    return;
                _DayInterval = value;
                OnPropertyChanged(DayIntervalPropertyString);
                UpdateDescription();
            }
        }

        public int WeekInterval
        {
            get { return _WeekInterval; }
            set
            {
                if (value == _WeekInterval)
                    return;
                _WeekInterval = value;
                OnPropertyChanged(WeekIntervalPropertyString);
                UpdateDescription();
            }
        }

        public int MonthInterval
        {
            get { return _MonthInterval; }
            set
            {
                if (value == _MonthInterval)
                    return;
                _MonthInterval = value;
                OnPropertyChanged(MonthIntervalPropertyString);
                UpdateDescription();
            }
        }

        public int YearInterval
        {
            get { return _YearInterval; }
            set
            {
                if (value == _YearInterval)
                    return;
                _YearInterval = value;
                OnPropertyChanged(YearIntervalPropertyString);
                UpdateDescription();
            }
        }

        public RecurrenceDayOfWeek DayOfWeekFlagged
        {
            get { return _DayOfWeekF; }
            set
            {
                if (value == _DayOfWeekF)
                    return;
                _DayOfWeekF = value;
                OnPropertyChanged(DayOfWeekFlaggedPropertyString);
                UpdateDescription();
            }
        }

        public DayOfWeek DayOfWeek
        {
            get { return _DayOfWeek; }
            set
            {
                if (value == _DayOfWeek)
                    return;
                _DayOfWeek = value;
                OnPropertyChanged(DayOfWeekPropertyString);
                UpdateDescription();
            }
        }

        public RecurrenceWeekOfMonth WeekOfMonth
        {
            get { return _WeekOfMonth; }
            set
            {
                if (value == _WeekOfMonth)
                    return;
                _WeekOfMonth = value;
                OnPropertyChanged(WeekOfMonthPropertyString);
                UpdateDescription();
            }
        }

        public RecurrenceMonthOfYear MonthOfYear
        {
            get { return _MonthOfYear; }
            set
            {
                if (value == _MonthOfYear)
                    return;
                _MonthOfYear = value;
                OnPropertyChanged(MonthOfYearPropertyString);
                UpdateDescription();
            }
        }

        public bool ByPattern
        {
            get { return _ByPattern; }
            set
            {
                if (value == _ByPattern)
                    return;
                _ByPattern = value;
                OnPropertyChanged(ByPatternPropertyString);
                UpdateDescription();
            }
        }

        public DateTime Time
        {
            get { return _Time; }
            set
            {
                if (value == _Time)
                    return;
                _Time = value;
                OnPropertyChanged(TimePropertyString);
                UpdateDescription();
            }
        }

        public string TimeFormat
        {
            get { return _timeFormat; }
            set
            {
                // TimeFormat only notifies; it does not feed Description, so no UpdateDescription
                // call follows.
                if (Equals(_timeFormat, value))
                    return;
                _timeFormat = value;
                OnPropertyChanged("TimeFormat");
            }
        }

        /// <summary>
        /// Ignores the device and checks the local wall-clock time, so the result depends only on
        /// when the call is made.
        /// </summary>
        protected override bool Test(VelleNix.Device d)
        {
            DateTime now = DateTime.Now;
            return TestDate(now);
        }

        /// <summary>
        /// Decides whether the minute containing now is a firing minute. The time-of-day and
        /// earliest-date gate comes first, then the recurrence rule decides on the date alone.
        /// </summary>
        private bool TestDate(DateTime now)
        {
            // The anchor is the first real firing moment, not Time itself, since the weekly,
            // monthly and yearly rules can move it to a later date.
            DateTime firstTriggerDT = GetFirstTriggerTime();

            // Only hour and minute are compared, so every call during the matching minute returns
            // true, and the seconds of Time are ignored. Nothing fires before the date of the first run.
            if (!MatchTime(now, firstTriggerDT) || now.Date < firstTriggerDT.Date)
                return false;

            switch (Recurrence)
            {
                case Recurrence.OneOff:
                    // A one-off fires only on the anchor's date.
                    return now.Date == firstTriggerDT.Date;

                case Recurrence.Daily:
                    // Daily firing is decided by the IsMultipleOfDays extension, counting
                    // DayInterval days from the anchor.
                    return now.IsMultipleOfDays(firstTriggerDT, DayInterval);

                case Recurrence.Monthly:
                    if (ByPattern)
                    {
                        // The month count since the anchor must fall on a MonthInterval boundary,
                        // checked with the Mod extension, and now must be the chosen weekday and
                        // pass the week-of-month check.
                        return now.MonthDiff(firstTriggerDT).Mod(MonthInterval) == 0 &&
                               now.DayOfWeek == DayOfWeek &&
                               MatchWeekOfMonth(now, WeekOfMonth);
                    }
                    else
                    {
                        // The wanted day is clamped to the month's length, so DayInterval 31 fires
                        // on the 30th in a 30-day month and on the 28th or 29th in February.
                        return now.MonthDiff(firstTriggerDT).Mod(MonthInterval) == 0 && Math.Min(DayInterval, DateTime.DaysInMonth(now.Year, now.Month)) == now.Day;
                    } 

                case Recurrence.Weekly:
                    return MatchWeeklyTrigger(now, firstTriggerDT);

                case Recurrence.Yearly:
                    // Years between the anchor and now must fall on a YearInterval boundary before
                    // the month and day are checked.
                    if ((now.Year - firstTriggerDT.Year).Mod(YearInterval) != 0)
                        return false;
                    if (ByPattern)
                    {
                        return (int)MonthOfYear == now.Month && now.DayOfWeek == DayOfWeek && MatchWeekOfMonth(now, WeekOfMonth);
                    }
                    else
                    {
                        // A fixed yearly date needs an exact match of both month and day number.
                        return (int)MonthOfYear == now.Month && DayInterval == now.Day;
                    }
            }
            // A Recurrence value not handled above never fires.
            return false;
        }

        /// <summary>
        /// Returns the next firing moment at or after now. Before the anchor, that is the anchor
        /// itself. Otherwise each branch jumps close to now with whole-interval arithmetic, then
        /// steps forward by the interval until the moment is no longer in the past.
        /// </summary>
        public DateTime GetNextTriggerTime()
        {
            DateTime now = DateTime.Now;
            DateTime firstTriggerTime = GetFirstTriggerTime();
            if (now < firstTriggerTime)
                return firstTriggerTime;
            DateTime time;

            switch (Recurrence)
            {
                case Recurrence.OneOff: //meaningless, OneOff triggers are not supposed to be recurring, wf just needs something valid back
                    return default(DateTime);

                case Recurrence.Daily:
                    // Example: with DayInterval 2 and now five days after Time's date at an
                    // earlier hour, Floor(5 / 2) * 2 = 4 gives Time plus 4 days. That is still
                    // before now, so the loop adds 2 more and returns Time plus 6 days.
                    double days = Math.Floor((now.Date - Time.Date).TotalDays / DayInterval) * DayInterval;
                    time = Time.AddDays(days);
                    // The loop ends only because the step is positive; IsValid requires
                    // DayInterval above zero.
                    for (; time < now; time = time.AddDays(DayInterval)){}
                    return time;

                case Recurrence.Weekly:
                    const int daysPerWeek = 7;

                    // Both dates are moved to the start of their weeks, so the count is in whole
                    // weeks.
                    DateTime s = firstTriggerTime.StartOfWeek();
                    DateTime now2 = now.StartOfWeek();
                    int cycleCount = (int)Math.Floor((now2.Date - s.Date).TotalDays / daysPerWeek);

                    time = s.AddDays(((cycleCount + cycleCount % WeekInterval) * daysPerWeek));

                    // Stepping one day at a time finds the first flagged weekday in a firing week
                    // that is not before now. MatchWeeklyTrigger applies the same rule that
                    // TestDate uses.
                    while (!MatchWeeklyTrigger(time, firstTriggerTime) || time < now)
                        time = time.AddDays(1);

                    break;

                case Recurrence.Monthly:
                    // Integer division rounds down to a whole number of intervals. For example, a
                    // month difference of 7 with MonthInterval 3 gives 6, so the search starts six
                    // months after the anchor.
                    int months = now.MonthDiff(firstTriggerTime) / MonthInterval * MonthInterval;

                    time = firstTriggerTime.AddMonths(months);

                    if (ByPattern)
                    {
                        DateTime nthWeekdayOfCurrMonth = GetNthWeekdayOfMonth(time, DayOfWeek, WeekOfMonth);
                        // The weekday is recomputed for the month reached, because AddMonths keeps
                        // the day number, not the weekday. GetNthWeekdayOfMonth returns midnight,
                        // so Time's time of day is added back.
                        time = nthWeekdayOfCurrMonth + Time.TimeOfDay;
                        while (time < now)
                        {
                            time = time.AddMonths(MonthInterval);
                            DateTime nthWeekdayOfNextMonth = GetNthWeekdayOfMonth(time, DayOfWeek, WeekOfMonth); //This should be the nth dow of the nextMonth
                            time = nthWeekdayOfNextMonth + Time.TimeOfDay;
                        }
                    }
                    else
                    {
                        // tempDay never exceeds the month's length, so AddDays shifts to the
                        // clamped day inside the same month.
                        int tempDay = Math.Min(DayInterval, DateTime.DaysInMonth(time.Year, time.Month));
                        time = time.AddDays(tempDay - time.Day);
                        while (time < now)
                        {
                            // AddMonths itself clamps to shorter months, so the day is re-clamped
                            // on each step. With DayInterval 31, April 30 moves to May 30 and is
                            // then pushed to May 31.
                            time = time.AddMonths(MonthInterval);
                            tempDay = Math.Min(DayInterval, DateTime.DaysInMonth(time.Year, time.Month));
                            time = time.AddDays(tempDay - time.Day);
                        }
                    }

                    break;

                case Recurrence.Yearly:
                    if (ByPattern)
                    {
                        // Whole multiples of YearInterval are counted in months; YearInterval 2,
                        // for example, gives steps of 24 months.
                        int yearsWorthMonths = YearInterval * 12;
                        int months2 = now.MonthDiff(firstTriggerTime) / yearsWorthMonths * yearsWorthMonths;

                        time = firstTriggerTime.AddMonths(months2);

                        DateTime nthWeekdayOfCurrMonth = GetNthWeekdayOfMonth(time, DayOfWeek, WeekOfMonth);
                        time = nthWeekdayOfCurrMonth + Time.TimeOfDay;

                        while (time < now)
                        {
                            // AddYears keeps the month, so only the nth weekday has to be found
                            // again for the new year.
                            time = time.AddYears(YearInterval);
                            DateTime nthWeekdayOfNextMonth = GetNthWeekdayOfMonth(time, DayOfWeek, WeekOfMonth); //This should be the nth dow of the nextMonth
                            time = nthWeekdayOfNextMonth + Time.TimeOfDay;
                        }
                    }
                    else
                    {
                        time = firstTriggerTime;
                        // Years are passed over while the moment is before now or the chosen month
                        // is shorter than DayInterval; with DayInterval 29 and February, a year
                        // whose February has 28 days is skipped.
                        for (; time < now || DayInterval > DateTime.DaysInMonth(time.Year, time.Month); time = time.AddYears(YearInterval)){}

                        // Moves to the wanted day, clamped to the month's length, keeping the time
                        // of day.
                        int tempDay = Math.Min(DayInterval, DateTime.DaysInMonth(time.Year, time.Month));
                        time = time.AddDays(tempDay - time.Day);
                    }
                    break;

                default:
                    // A Recurrence value not handled above gets the same default value as OneOff.
                    return default(DateTime);
            }

            return time;
        }

        public void TestTimes()
        {
            DateTime now;
            Time = new DateTime(2014, 7, 11, 16, 45, 5);
            DayInterval = 2;
            Recurrence = LORRIRIA.Workflows.WorkFlowTriggers.Recurrence.Daily;

            now = Time;
            Console.WriteLine(TestDate(now.AddDays(6)));

            Time = new DateTime(2014, 7, 11, 16, 45, 5);
            Recurrence = LORRIRIA.Workflows.WorkFlowTriggers.Recurrence.Daily;
            now = Time;

            now = now.AddDays(6);
            Console.WriteLine(TestDate(now.AddMilliseconds(-50)));
            now = Time;
            now = now.AddDays(6);
            Console.WriteLine(TestDate(now.AddMilliseconds(50)));

            Recurrence = LORRIRIA.Workflows.WorkFlowTriggers.Recurrence.Weekly;
            WeekInterval = 2;
            DayOfWeekFlagged = RecurrenceDayOfWeek.Friday | RecurrenceDayOfWeek.Thursday | RecurrenceDayOfWeek.Tuesday;
            now = Time;
            
            Console.WriteLine(TestDate(now.AddDays(14)));
            now = Time;
            Console.WriteLine(TestDate(now.AddDays(21)));
            now = Time;
            Console.WriteLine(TestDate(now.AddDays(28)));
            now = Time;
            Console.WriteLine(TestDate(now.AddDays(13)));
            now = Time;
            Console.WriteLine(TestDate(now.AddDays(12)));
            now = Time;
            now = now.AddDays(14);
            Console.WriteLine(TestDate(now.AddMilliseconds(-100)));


            Recurrence = LORRIRIA.Workflows.WorkFlowTriggers.Recurrence.Monthly;
            ByPattern = false;
            DayInterval = 11;
            MonthInterval = 2;
            
            Console.WriteLine(TestDate(new DateTime(2015, 6, 11, 16, 45, 5)));
            Console.WriteLine(TestDate(new DateTime(2015, 5, 11, 16, 45, 5)));
            MonthInterval = 5;
            Console.WriteLine(TestDate(new DateTime(2015, 10, 11, 16, 45, 5)));
            Console.WriteLine(TestDate(new DateTime(2015, 9, 11, 16, 45, 5)));



            Recurrence = LORRIRIA.Workflows.WorkFlowTriggers.Recurrence.Monthly;
            ByPattern = true;
            MonthInterval = 1;
            WeekOfMonth = RecurrenceWeekOfMonth.Second;
            DayOfWeekFlagged = RecurrenceDayOfWeek.Friday;

            Console.WriteLine(TestDate(new DateTime(2014, 8, 8, 16, 45, 5)));
            Console.WriteLine(TestDate(new DateTime(2014, 8, 9, 16, 45, 5)));
            
        }

        /// <summary>
        /// Checks only the settings the current Recurrence reads; OneOff and unhandled values count
        /// as valid.
        /// </summary>
        public override bool IsValid()
        {
            switch (Recurrence)
            {
                case Recurrence.Daily:
                    return DayInterval > 0;
                case Recurrence.Weekly:
                    return WeekInterval > 0 && (int)DayOfWeekFlagged > 0;
                case Recurrence.Monthly:
                    if (ByPattern)
                        return MonthInterval > 0;
                    // A fixed monthly day may be 1 to 31; shorter months are handled by the
                    // clamping in TestDate and the trigger-time methods.
                    return DayInterval > 0 && DayInterval < 32 && MonthInterval > 0;
                case Recurrence.Yearly:
                    bool v = YearInterval > 0;
                    // The first month-length check uses 2000, a leap year, so February accepts 29.
                    // The second uses the year of the next firing, which runs GetNextTriggerTime
                    // and so GetFirstTriggerTime on the current settings.
                    if (!ByPattern)
                        return v && DayInterval > 0 && DayInterval <= DateTime.DaysInMonth(2000, (int) MonthOfYear) && (DayInterval <= DateTime.DaysInMonth(GetNextTriggerTime().Year,
                                                                                            (int) MonthOfYear));
                    return v;
                case Recurrence.OneOff:
                    return true;
            }

            return true;
        }

        /// <summary>
        /// Builds TimeFormat as the helpers' short date format, a space, then the short time
        /// format.
        /// </summary>
        public void UpdateDateTimeFormat()
        {
            string longDateFormat = Helpers.GetShortDateFormat();
            string longTimeFormat = Helpers.GetShortTimeFormat();
            TimeFormat = longDateFormat + " " + longTimeFormat;
        }

        /// <summary>
        /// Counts whole weeks from the start of the anchor's week; with WeekInterval 2, weeks 0, 2
        /// and 4 qualify while weeks 1 and 3 do not. The day must also be one of the flagged
        /// weekdays.
        /// </summary>
        private bool MatchWeeklyTrigger(DateTime time, DateTime firstTriggerTime)
        {
            DateTime firstWeekStart = firstTriggerTime.StartOfWeek();
            return Math.Floor((time - firstWeekStart).TotalDays / 7.0d)%WeekInterval == 0 && MatchDoW(time.DayOfWeek, DayOfWeekFlagged);
        }

        /// <summary>
        /// Tests the one flag bit that matches day, so a combined value such as Tuesday | Friday
        /// matches either day. Values outside the seven days return false.
        /// </summary>
        private bool MatchDoW(DayOfWeek day, RecurrenceDayOfWeek rDay)
        {
            switch (day)
            {
                case DayOfWeek.Monday:
                    return (rDay & RecurrenceDayOfWeek.Monday) == RecurrenceDayOfWeek.Monday;
                case DayOfWeek.Tuesday:
                    return (rDay & RecurrenceDayOfWeek.Tuesday) == RecurrenceDayOfWeek.Tuesday;
                case DayOfWeek.Wednesday:
                    return (rDay & RecurrenceDayOfWeek.Wednesday) == RecurrenceDayOfWeek.Wednesday;
                case DayOfWeek.Thursday:
                    return (rDay & RecurrenceDayOfWeek.Thursday) == RecurrenceDayOfWeek.Thursday;
                case DayOfWeek.Friday:
                    return (rDay & RecurrenceDayOfWeek.Friday) == RecurrenceDayOfWeek.Friday;
                case DayOfWeek.Saturday:
                    return (rDay & RecurrenceDayOfWeek.Saturday) == RecurrenceDayOfWeek.Saturday;
                case DayOfWeek.Sunday:
                    return (rDay & RecurrenceDayOfWeek.Sunday) == RecurrenceDayOfWeek.Sunday;
            }

            return false;
        }

        private bool MatchWeekOfMonth(DateTime time, RecurrenceWeekOfMonth weekOfMonth)
        {
            if (weekOfMonth == RecurrenceWeekOfMonth.Last)
            {
                return time.DayOfMonth() == time.TotalDaysInMonth();
            }
            return time.DayOfMonth() == (int)weekOfMonth;
        }

        /// <summary>
        /// Derives the first firing moment from Time and the recurrence settings; OneOff, Daily and
        /// unhandled values keep Time unchanged.
        /// </summary>
        internal DateTime GetFirstTriggerTime()
        {
            DateTime trigT = Time;

            switch (Recurrence)
            {
                case Recurrence.Weekly:
                    // Advances from Time to the first flagged weekday, keeping the time of day;
                    // Time on a Wednesday with only Friday flagged moves two days ahead.
                    while(!MatchDoW(trigT.DayOfWeek, DayOfWeekFlagged))
                        trigT = trigT.AddDays(1);

                    break;
                case Recurrence.Monthly: //Handles both DayInterval and ByPattern because GetNthWeekDayMonth accepts the firstDay to count from
                    if (ByPattern)
                    {
                        DateTime nthWeekdayOfCurrMonth = GetNthWeekdayOfMonth(Time, DayOfWeek, WeekOfMonth);
                        DateTime testTime = nthWeekdayOfCurrMonth + Time.TimeOfDay;
                        // When the computed date is Time's own date, Time is kept as is. Otherwise
                        // a pattern date not after Time is replaced by the pattern date in the
                        // following month.
                        if (!(testTime.Date != Time.Date)) break;
                        if (!(testTime > Time))
                        {
                            DateTime nthWeekdayOfOtherMonth = GetNthWeekdayOfMonth(Time.AddMonths(1), DayOfWeek, WeekOfMonth);
                            testTime = nthWeekdayOfOtherMonth + Time.TimeOfDay;
                        }
                        trigT = testTime;
                    }
                    else
                    {
                        // Builds the wanted day in Time's month, clamped to its length and with
                        // seconds dropped. If that falls before Time, e.g. DayInterval 11 with
                        // Time on the 20th, the next month's day is used instead and clamped
                        // again.
                        trigT = new DateTime(Time.Year, Time.Month, Math.Min(DayInterval, DateTime.DaysInMonth(Time.Year, Time.Month)), Time.Hour, Time.Minute, 0);
                        if (trigT < Time)
                        {
                            trigT = trigT.AddMonths(1);
                            var tempDay = Math.Min(DayInterval, DateTime.DaysInMonth(trigT.Year, trigT.Month));
                            trigT = trigT.AddDays(tempDay - trigT.Day);
                        }
                    }
                    break;

                case Recurrence.Yearly:
                    // Moves to MonthOfYear within Time's year; AddMonths keeps the day number,
                    // clamped if the target month is shorter.
                    trigT = trigT.AddMonths((int)MonthOfYear - trigT.Month);
                    if (ByPattern)
                    {
                        DateTime nthWeekdayOfCurrMonth = GetNthWeekdayOfMonth(trigT, DayOfWeek, WeekOfMonth);
                        trigT = nthWeekdayOfCurrMonth + Time.TimeOfDay;
                        // A pattern date already before Time is replaced by the same pattern one
                        // year later.
                        if (trigT < Time)
                        {
                            trigT = trigT.AddYears(1);
                            var testTime = GetNthWeekdayOfMonth(trigT, DayOfWeek, WeekOfMonth);
                            trigT = testTime + Time.TimeOfDay;
                        }
                    }
                    else
                    {
                        // Years are added until the moment is not before Time and the month is
                        // long enough for DayInterval; the day itself is set only after the loop.
                        while (trigT < Time || DayInterval > DateTime.DaysInMonth(trigT.Year, trigT.Month))
                            trigT = trigT.AddYears(1);

                        var tempDay1 = Math.Min(DayInterval, DateTime.DaysInMonth(trigT.Year, trigT.Month));
                        trigT = trigT.AddDays(tempDay1 - trigT.Day);
                    }
                    break;
                default:
                    break;
            }
            return trigT;
        }

        /// <summary>
        /// Gets the nth day of week in a month. (i.e. the 3rd Monday of Every August)
        /// </summary>
        /// <param name="time">The date to search for the nth day</param>
        /// <param name="dayOfWeek">The Day of the week the nth day of should be</param>
        /// <param name="weekOfMonth">The week the nth day should be in</param>
        /// <returns>The nth day of the week inside the month specified</returns>
        private DateTime GetNthWeekdayOfMonth(DateTime time, DayOfWeek dayOfWeek, RecurrenceWeekOfMonth weekOfMonth)
        {
            // Starts from the first of time's month, dropping its day and time of day, and walks
            // forward at most six days to the first wanted weekday.
            var firstDay = new DateTime(time.Year, time.Month, 1);

            while (firstDay.DayOfWeek != dayOfWeek)
                firstDay = firstDay.AddDays(1);

            var n = (int)(weekOfMonth == RecurrenceWeekOfMonth.Last ? firstDay.TotalDaysInMonth() : weekOfMonth);
            // Adds whole weeks for the nth occurrence: for the second Friday, a first Friday on
            // the 3rd becomes the 10th.
            firstDay = firstDay.AddDays((n - 1) * 7);

            return firstDay;
        }

        private bool MatchTime(DateTime t1, DateTime t2)
        {
            // Year, month, day and DateTimeKind play no part in the comparison.
            return (t1.Hour == t2.Hour && t1.Minute == t2.Minute);
        }


        public override WorkFlowTrigger Clone()
        {
            // Returns a new instance built by the constructor that takes this trigger.
            return new TimeWorkFlowTrigger(this);
        }

        /// <summary>
        /// Runs after every recurrence setting change. It picks the localized format resource for
        /// the current Recurrence and fills it with Time as short time and short date, plus the
        /// interval and day fields that recurrence reads.
        /// </summary>
        protected override void UpdateDescription()
        {
            string shortTimeFormat = Helpers.GetShortTimeFormat();
            string timeStr = Time.ToString(shortTimeFormat);
            string timeDateStr = Time.ToString(Helpers.GetShortDateFormat());
            DayOfWeekToDescriptionConverter acc = DayOfWeekToDescriptionConverter.Instance;
            switch (Recurrence)
            {
                case Recurrence.OneOff:
                    Description = String.Format(WorkflowsRes.TimeTriggerDescOneTimeFormat, timeStr, timeDateStr);
                    break;
                case Recurrence.Daily:
                    Description = String.Format(WorkflowsRes.TimeTriggerDescDailyFormat, timeStr, DayInterval, timeDateStr);
                    break;
                case Recurrence.Weekly:
                    string selectedDaysList = string.Empty;
                    // With no weekday flags set, the list stays empty instead of being built from
                    // zero.
                    if ((int)DayOfWeekFlagged > 0)
                    {
                        selectedDaysList = GetDaysOfWeekList(DayOfWeekFlagged);
                    }
                    Description = String.Format(WorkflowsRes.TimeTriggerDescWeeklyFormat, timeStr, WeekInterval, selectedDaysList, timeDateStr);
                    break;
                case Recurrence.Monthly:
                    // Pattern descriptions lowercase the week-of-month text so it reads inside the
                    // sentence.
                    if (ByPattern)
                        Description = String.Format(WorkflowsRes.TimeTriggerDescMonthlyPatternFormat, timeStr, WeekOfMonth.GetDescription().ToLower(), DayOfWeek.GetDayOfWeekDescription(), MonthInterval, timeDateStr);
                    else
                    {
                        Description = String.Format(WorkflowsRes.TimeTriggerDescMonthlyFormat, timeStr, DayInterval, MonthInterval, timeDateStr);
                    }
                    break;
                case Recurrence.Yearly:
                    if (ByPattern)
                        Description = String.Format(WorkflowsRes.TimeTriggerDescYearlyPatternFormat, timeStr, YearInterval, WeekOfMonth.GetDescription().ToLower(), DayOfWeek.GetDayOfWeekDescription(), MonthOfYear.GetDescription(), timeDateStr);
                    else
                    {
                        Description = String.Format(WorkflowsRes.TimeTriggerDescYearlyFormat, timeStr, YearInterval, MonthOfYear.GetDescription(), DayInterval, timeDateStr);
                    }
                    break;
            }
        }

        /// <summary>
        /// Collects the description of every enum value whose bits are all set in weekdays, in the
        /// order Enum.GetValues returns them, which is sorted by value.
        /// </summary>
        private string GetDaysOfWeekList(RecurrenceDayOfWeek weekdays)
        {
            List<string> descriptions = new List<string>();
            foreach (RecurrenceDayOfWeek day in (RecurrenceDayOfWeek[])Enum.GetValues(typeof(RecurrenceDayOfWeek)))
            {
                if ((weekdays & day) == day)
                {
                    descriptions.Add(day.GetDescription());
                }
            }
            // Joins with the current localization culture's list separator plus a space, e.g. ", "
            // for a comma separator.
            return String.Join(string.Format("{0} ", LocalizeDictionary.Instance.Culture.TextInfo.ListSeparator), descriptions);
        }

        public override string ToString()
        {
            // Uses the localized schedule description as the display text.
            return Description;
        }

        /// <summary>
        /// Writes the same keys that the deserializing constructor reads, so a key added here needs
        /// a matching case there. TimeFormat is not stored.
        /// </summary>
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // The base state is written first, matching the constructor, which passes info to the
            // base before reading its own entries.
            base.GetObjectData(info, context);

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
    }
}
