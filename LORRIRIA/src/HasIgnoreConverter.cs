/*
 * Turns a list of alarm actions into a boolean that is true when any action is IgnoreFurtherRules.
 * One shared instance is exposed through Instance.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows.Data;

using LORRIRIA.Alarming;

namespace LORRIRIA
{
    internal sealed partial class HasIgnoreConverter : IValueConverter
    {
        private static readonly HasIgnoreConverter _instance = new HasIgnoreConverter();

        public static HasIgnoreConverter Instance
        {
            get { return _instance; }
        }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The value must be an IList<AlarmAction>, and an empty list yields false.
            return (value as IList<AlarmAction>).Any(m => m.Action == AlarmRuleAction.IgnoreFurtherRules);
        }
    }
}
