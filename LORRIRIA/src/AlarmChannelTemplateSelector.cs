/*
 * Picks the data template for a channel in an alarm list. Enabled channels with a
 * BoardWAlarmSettingsParameter get BoardWTemplate, other enabled channels with alarm settings get
 * StandardTemplate, and anything else gets an empty template.
 */
using System.Windows.Controls;
using VelleNix.Channels;
using System.Windows;
using VelleNix;

namespace LORRIRIA
{
    public class AlarmChannelTemplateSelector : DataTemplateSelector
    {

        private DataTemplate _boardWTemplate, _standardTemplate;

        private static DataTemplate sTemplate;

        public DataTemplate BoardWTemplate
        {
            get { return _boardWTemplate; }
            set { _boardWTemplate = value; }
        }

        public DataTemplate StandardTemplate
        {
            get { return _standardTemplate; }
            set { _standardTemplate = value; }
        }


        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            Channel c = item as Channel;

            if (c != null && c.Enabled)
            {
                // Checked before the plain null test, since a BoardW parameter is also non-null.
                if (c.AlarmSettingsConfigParameter is BoardWAlarmSettingsParameter)
                    return BoardWTemplate;
                if (c.AlarmSettingsConfigParameter != null)
                    return StandardTemplate;
            }

            // The field is static, so one empty template is created lazily and shared by every
            // instance.
            if (sTemplate == null)
                sTemplate = new DataTemplate();
            return sTemplate;
        }
    }

}
