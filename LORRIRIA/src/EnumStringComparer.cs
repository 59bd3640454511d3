/*
 * Orders enum values by comparing their ToString text, so they sort by name rather than by
 * underlying number, and exposes one shared static instance to use.
 */
using System;
using System.Collections.Generic;

namespace LORRIRIA
{
    public sealed class EnumStringComparer : IComparer<Enum>
    {
        private static readonly EnumStringComparer instance = new EnumStringComparer();
        public static EnumStringComparer Instance
        {
            get
            {
                return instance;
            }
        }

        public int Compare(Enum x, Enum y)
        {
            return x.ToString().CompareTo(y.ToString());
        }
    }
}
