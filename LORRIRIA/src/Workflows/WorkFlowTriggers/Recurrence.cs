using System;

namespace LORRIRIA.Workflows.WorkFlowTriggers
{
    /// <summary>
    /// How often a <see cref="TimeWorkFlowTrigger"/> fires.
    /// </summary>
    public enum Recurrence
    {
        OneOff,
        Daily,
        Weekly,
        Monthly,
        Yearly
    }

    /// <summary>
    /// The weekdays a weekly <see cref="TimeWorkFlowTrigger"/> fires on: Monday is 2^0 up to Sunday 2^6.
    /// </summary>
    [Flags]
    public enum RecurrenceDayOfWeek
    {
        None = 0,
        Monday = 1,
        Tuesday = 2,
        Wednesday = 4,
        Thursday = 8,
        Friday = 16,
        Saturday = 32,
        Sunday = 64
    }

    /// <summary>
    /// The week of the month a monthly or yearly pattern fires in (First is 1).
    /// </summary>
    public enum RecurrenceWeekOfMonth
    {
        First = 1,
        Second = 2,
        Third = 3,
        Fourth = 4,
        Last = 5
    }

    /// <summary>
    /// The month a yearly <see cref="TimeWorkFlowTrigger"/> fires in (January is 1, as <see cref="DateTime.Month"/>).
    /// </summary>
    public enum RecurrenceMonthOfYear
    {
        January = 1,
        February,
        March,
        April,
        May,
        June,
        July,
        August,
        September,
        October,
        November,
        December
    }
}
