/*
 * Builds the readings text shown for a device in a multi-binding, and shows nothing unless the
 * first bound value is a device that passes IsMine. The main text is either the reading count or
 * the trigger count. Further trigger and wrap counts may follow in parentheses.
 */
using System;
using System.Collections.Generic;
using System.Windows.Data;
using VelleNix;

namespace LORRIRIA
{
    internal sealed class DeviceReadingsDescriptionConverter : IMultiValueConverter
    {
        static readonly DeviceReadingsDescriptionConverter instance = new DeviceReadingsDescriptionConverter();

        public static DeviceReadingsDescriptionConverter Instance
        {
            get { return instance; }
        }

        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (values.Length == 0)
                return null;

            Device d = values[0] as Device;
            if (d == null || !d.IsMine())
                return null;

            bool showWraps;
            // The converter parameter switches wrap display: the string "False" hides wraps, while
            // a missing or unparsable parameter leaves them shown.
            if (!Boolean.TryParse((parameter != null) ? parameter.ToString() : null, out showWraps))
                showWraps = true;

            string description;
            List<string> additionalInfoList = new List<string>();

            int readings = d.Readings;
            int triggerCount = d.TriggerCount;
            int wrapCount = d.Wraps;
            string trigString = (triggerCount == 1) ? String.Format(Properties.Resources.TriggerNumFormat, triggerCount) : String.Format(Properties.Resources.TriggersNumFormat, triggerCount); //displayed trigger string
            string wrapString = (wrapCount == 1) ? Properties.Resources.WrapSingle : String.Format(Properties.Resources.WrapsMultiFormat, wrapCount);

            //if it has no trigger or it counts readings and not triggers
            if (!d.Features.TriggerFeatures.HasTrigger || !d.Features.TriggerFeatures.TriggerType.DisplaysTriggerCount())
            {
                // The reading count leads when the device has no trigger or its trigger type does
                // not count triggers, and any nonzero trigger count is then added as extra info;
                // for example, 120 readings and 2 triggers give "120" followed by the plural
                // trigger text in parentheses.
                description = readings.ToString();
                //append trigger string
                if (triggerCount > 0)
                    additionalInfoList.Add(trigString);
            }
            else
                description = trigString;

            if (showWraps && wrapCount > 0)
                additionalInfoList.Add(wrapString);

            if (additionalInfoList.ListAny())
            {
                // Items are separated by the list separator of the localization engine's current
                // culture plus a space, not by the culture argument passed to Convert.
                string delimiter = WPFLocalizeExtension.Engine.LocalizeDictionary.Instance.Culture.TextInfo.ListSeparator + " ";
                description += " (" + string.Join(delimiter, additionalInfoList) + ")";
            }

            return description;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
