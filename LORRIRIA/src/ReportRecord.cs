/*
 * Plain value record for a report, with a name, title, category, time range, counters, timestamps
 * and an entry list. Each field is read and written through a pair of same-named overloaded
 * methods.
 */
using System;
using System.Collections.Generic;

namespace LORRIRIA
{
    /// <summary>
    /// As a struct, it is copied on assignment. A setter called on a copy, such as one returned
    /// from a list indexer, changes only that copy. The entries list is a reference, so every copy
    /// shares the same list object. In a default instance, strings and entries are null, numbers
    /// are zero and dates are DateTime.MinValue.
    /// </summary>
    internal struct ReportRecord
    {
        private string name;

        private string title;

        private System.DateTime startTime;

        private System.DateTime endTime;

        private string category;

        private int sequence;

        private int channel;

        private int level;

        private int flags;

        private System.DateTime lastUpdated;

        private System.DateTime createdAt;

        private System.Collections.Generic.List<fw> entries;

        /// <summary>
        /// The overload with no argument reads the field, and the one-argument overload below
        /// writes it. The same pattern repeats for every field.
        /// </summary>
        internal string Name2()
        {
            return name;
        }

        internal void Name2(string value)
        {
            name = value;
        }

        internal string Title2()
        {
            return title;
        }

        internal void Title2(string value)
        {
            title = value;
        }

        internal System.DateTime StartTime2()
        {
            return startTime;
        }

        internal void StartTime2(System.DateTime value)
        {
            startTime = value;
        }

        internal System.DateTime EndTime2()
        {
            return endTime;
        }

        internal void EndTime2(System.DateTime value)
        {
            endTime = value;
        }

        internal string Category2()
        {
            return category;
        }

        internal void Category2(string value)
        {
            category = value;
        }

        internal int Sequence2()
        {
            return sequence;
        }

        internal void Sequence2(int value)
        {
            sequence = value;
        }

        internal int Channel2()
        {
            return channel;
        }

        internal void Channel2(int value)
        {
            channel = value;
        }

        internal int Level2()
        {
            return level;
        }

        internal void Level2(int value)
        {
            level = value;
        }

        internal int Flags2()
        {
            return flags;
        }

        internal void Flags2(int value)
        {
            flags = value;
        }

        internal System.DateTime LastUpdated2()
        {
            return lastUpdated;
        }

        internal void LastUpdated2(System.DateTime value)
        {
            lastUpdated = value;
        }

        internal System.DateTime CreatedAt2()
        {
            return createdAt;
        }

        internal void CreatedAt2(System.DateTime value)
        {
            createdAt = value;
        }

        internal System.Collections.Generic.List<fw> Entries2()
        {
            return entries;
        }

        /// <summary>
        /// Stores the list reference itself, so later changes to the caller's list show through
        /// this record.
        /// </summary>
        internal void Entries2(System.Collections.Generic.List<fw> value)
        {
            entries = value;
        }
    }
}
