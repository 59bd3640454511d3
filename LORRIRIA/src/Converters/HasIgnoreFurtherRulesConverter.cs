/*
 * Reports whether any alarm action in a bound list has the action
 * AlarmRuleAction.IgnoreFurtherRules, returning a boxed Boolean for the view.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows.Data;

using LORRIRIA.Alarming;

namespace Converters
{
    /// <summary>
    /// A converter to get a boolean indicating if any of the alarm actions in a collection are <see cref="AlarmRuleAction.IgnoreFurtherRules"/>.
    /// </summary>
    internal sealed class HasIgnoreFurtherRulesConverter : IValueConverter
    {
        private static readonly HasIgnoreFurtherRulesConverter instance
            = new HasIgnoreFurtherRulesConverter();

        public static HasIgnoreFurtherRulesConverter Instance
        {
            get
            {
                return instance;
            }
        }

        public Object Convert(Object value, Type targetType, Object parameter, CultureInfo culture)
        {
            // The as cast gives null for any value that is not an IList of AlarmAction.
            IList<AlarmAction> actions = value as IList<AlarmAction>;

            // Any stops at the first matching action, and an empty list yields false.
            return actions.Any(action => action.Action ==
                         AlarmRuleAction.IgnoreFurtherRules);
        }

        public Object ConvertBack(Object value, Type targetType, Object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
