/*
 * Chooses a data template for a channel: enabled channels with BoardWAlarmSettingsParameter
 * settings get BoardWTemplate, other enabled channels with any alarm settings get
 * StandardTemplate, and every other channel gets one shared empty template.
 */
using VelleNix.Channels;
using System.Windows;
using System.Windows.Controls;

namespace LORRIRIA
{
    public class AlarmChannelTemplateSelector : DataTemplateSelector
    {
        public DataTemplate BoardWTemplate { get; set; }
        public DataTemplate StandardTemplate { get; set; }

        /// <summary>
        /// Created on first use and shared by all instances, so rows that match neither case
        /// display nothing.
        /// </summary>
        private static DataTemplate sTemplate;

        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            Channel channel = item as Channel;

            if (channel.Enabled)
            {
                if (channel.AlarmSettingsConfigParameter is VelleNix.BoardWAlarmSettingsParameter)
                    return BoardWTemplate;

                else if (channel.AlarmSettingsConfigParameter != null)
                    return StandardTemplate;
            }

            if (sTemplate == null)
                sTemplate = new DataTemplate();

            return sTemplate;
        }
    }
}
