/*
 * Orders enum values alphabetically by the names ToString returns, and exposes one shared static
 * instance.
 */
namespace LORRIRIA 
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Windows;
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
            // Uses culture-sensitive string CompareTo, so Blue sorts before Red; a null argument
            // throws.
            return x.ToString().CompareTo(y.ToString());
        }
    }
}
