/*
 * Builds the Readings column text for one device. The text starts with either the reading count or
 * the trigger count, then adds an optional detail list of triggers and wraps. Only values[0] is
 * used, and it must be a Device that passes ExtensionMethods.IsMine, or the result is null. The
 * converter parameter, parsed as a Boolean, decides whether wraps may be listed.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Windows.Data;

using VelleNix;

using LORRIRIA.Properties;

using WPFLocalizeExtension.Engine;

namespace Converters
{
    /// <summary>
    /// A converter to combine several device bits of data into a single string about readings.
    /// </summary>
    internal sealed class DeviceReadingsSummaryConverter : IMultiValueConverter
    {
        private static readonly DeviceReadingsSummaryConverter instance
            = new DeviceReadingsSummaryConverter();

        public static DeviceReadingsSummaryConverter Instance
        {
            get
            {
                return instance;
            }
        }
        /// <summary>
        /// Converts a variety of device bits of data into a string.
        /// </summary>
        /// <param name="values">Specific object[0] contains a VelleNix Device</param>
        /// <param name="parameter">Optional boolean representing whether or not wraps should be listed.</param>
        /// <returns>The string to display in the Readings column for a multi device print.</returns>
        public Object Convert(Object[] values, Type targetType, Object parameter, CultureInfo culture)
        {
            if (values.Length == 0) return null;

            Device device = values[0] as Device;

            if (device == null || !ExtensionMethods.IsMine(device)) return null;

            string result;
            List<String> details;
            Int32 triggerCount;
            Int32 wraps;
            String triggerText;
            String wrapText;
            Boolean showWraps;
            // A null parameter, or text that does not parse as true or false, fails the parse, so
            // wraps are listed by default.
            if (!Boolean.TryParse(parameter != null ? parameter.ToString() : null, out showWraps))
            {
                showWraps = true;
            }

            details = new List<String>();

            Int32 readings = device.Readings;
            triggerCount = device.TriggerCount;
            wraps = device.Wraps;        

            // Singular and plural formats are chosen by count. A count of 1 uses TriggerNumFormat,
            // while 0 or 3 use TriggersNumFormat. The same rule picks WrapSingle or
            // WrapsMultiFormat below.
            triggerText = triggerCount == 1 ?
                   String.Format(Resources.TriggerNumFormat, triggerCount) :
                   String.Format(Resources.TriggersNumFormat, triggerCount);

            wrapText = wraps == 1 ? Resources.WrapSingle :
                   String.Format(Resources.WrapsMultiFormat, wraps);

            // Devices without a trigger, or whose trigger type does not display a trigger count,
            // lead with the reading count and list triggers only as a detail when there are any.
            // Otherwise the trigger text replaces the reading count. Example: 120 readings, 2
            // triggers, 1 wrap and no trigger feature give 120 followed by details for 2 triggers
            // and the single wrap.
            if (!device.Features.TriggerFeatures.HasTrigger ||
                !Extensions.DisplaysTriggerCount(device.Features.TriggerFeatures.TriggerType))
            {
                result = readings.ToString();

                if (triggerCount > 0)
                {
                    details.Add(triggerText);
                }
            }
            else
            {
                result = triggerText;
            }

            if (showWraps && (wraps > 0))
            {
                details.Add(wrapText);
            }

            // Details are appended only when at least one exists, so a bare count gets no
            // surrounding text. The separator comes from the localization culture's list
            // separator, not from the culture argument.
            if (CollectionHelpers.ListAny(details))
            {
                String separator = LocalizeDictionary.Instance.Culture.TextInfo
                             .ListSeparator + StringResolver.GetString(1311471737);

                result += StringResolver.GetString(1311471571) + String.Join(separator, details) + StringResolver.GetString(1311471578);
            }

            return result;
        }

        public Object[] ConvertBack(Object value, Type[] targetTypes, Object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
