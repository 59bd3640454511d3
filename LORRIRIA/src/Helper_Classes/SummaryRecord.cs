/*
 * A mutable value type holding one summary record: three texts, four integers, two start and end
 * time pairs, and a list of summary items.
 */
using System;
using System.Collections.Generic;

namespace LORRIRIA.Helper_Classes
{
    /// <summary>
    /// Holds the values of a summary record.
    /// </summary>
    internal struct SummaryRecord
    {
        internal string FirstText { get; set; }

        internal string SecondText { get; set; }

        internal DateTime FirstStart { get; set; }

        internal DateTime FirstEnd { get; set; }

        internal string ThirdText { get; set; }

        internal int FirstValue { get; set; }

        internal int SecondValue { get; set; }

        internal int ThirdValue { get; set; }

        internal int FourthValue { get; set; }

        internal DateTime SecondStart { get; set; }

        internal DateTime SecondEnd { get; set; }

        /// <summary>
        /// Because this is a struct, copies share the same list reference, and a default instance
        /// leaves the list null.
        /// </summary>
        internal List<SummaryItem> Items { get; set; }
    }
}
