/*
 * Code-behind for a control that edits a channel's standard alarm settings. A two-way bound
 * AlarmFeatures value drives two derived dependency properties: the maximum allowed alarm delay
 * and the delay number format. Both are recomputed from HasCumulativeAlarmDelay whenever
 * AlarmFeatures changes. Two button handlers clear the active alarm flag or the active warning
 * flag on the Channel held in the DataContext.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using VelleNix;
using VelleNix.Channels;
using VelleNix.Device;
using ActiproSoftware.Windows.Controls.Editors;

namespace LORRIRIA
{
    /// <summary>
    /// Interaction logic for DevicePropertiesAlarmStandard.xaml
    /// </summary>
    public partial class DevicePropertiesAlarmStandard : UserControl, INotifyPropertyChanged
    {
        /// <summary>
        /// Binds two-way by default, so edits flow back to the bound source; the change callback
        /// keeps the derived delay limit and format in step with the features.
        /// </summary>
        public static readonly DependencyProperty AlarmFeaturesProperty = DependencyProperty.Register(ch.A(-1007735738),
                typeof(AlarmFeatures), typeof(DevicePropertiesAlarmStandard),
                new FrameworkPropertyMetadata { BindsTwoWayByDefault = true, PropertyChangedCallback = OnAlarmFeaturesChanged } );
        public AlarmFeatures AlarmFeatures
        {
            get { return (AlarmFeatures)GetValue(AlarmFeaturesProperty); }
            set { SetValue(AlarmFeaturesProperty, value); UpdateAlarmDelaySettings(this); }
        }
        public static readonly DependencyProperty MaxDelayValueProperty = DependencyProperty.Register(ch.A(-1007735702),
                typeof(TimeSpan), typeof(DevicePropertiesAlarmStandard), new PropertyMetadata(TimeSpan.Zero));
        /// <summary>
        /// Has only a getter here; its value is set from AlarmFeatures and stays at zero until
        /// features are assigned.
        /// </summary>
        public TimeSpan MaxDelayValue
        {
            get { return (TimeSpan)GetValue(MaxDelayValueProperty); }
        }

        /// <summary>
        /// Starts with the short format, which matches the non-cumulative case until features say
        /// otherwise.
        /// </summary>
        public static readonly DependencyProperty DelayValueFormatProperty = DependencyProperty.Register(ch.A(-1007734882),
                typeof(string), typeof(DevicePropertiesAlarmStandard), new PropertyMetadata(Properties.DevicePropertiesAlarmRes.AlarmDelayNumShortFormat));
        public string DelayValueFormat
        {
            get { return (string)GetValue(DelayValueFormatProperty); }
        }

        private static void OnAlarmFeaturesChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            UpdateAlarmDelaySettings(d as DevicePropertiesAlarmStandard);
        }

        static void UpdateAlarmDelaySettings(DevicePropertiesAlarmStandard props)
        {
            // A null control or null features leaves both derived values unchanged, at their
            // defaults or last computed values.
            AlarmFeatures af = (props != null) ? props.AlarmFeatures : null;
            if (af != null)
            {
                props.SetValue(MaxDelayValueProperty, (props.AlarmFeatures.HasCumulativeAlarmDelay) ? TimeSpan.FromDays(1825) : TimeSpan.FromHours(12)); // 5 years or 12 hours
                // Picks the longer format together with the wider range set above, so the
                // displayed format follows the allowed delay span.
                props.SetValue(DelayValueFormatProperty, props.AlarmFeatures.HasCumulativeAlarmDelay ? Properties.DevicePropertiesAlarmRes.AlarmDelayNumFormat : Properties.DevicePropertiesAlarmRes.AlarmDelayNumShortFormat);
            }
        }

        private void btnClearAlarm_Click(object sender, RoutedEventArgs e)
        {
            // The alarm status is reached through the DataContext, so the click does nothing
            // unless the control sits under a Channel context.
            Channel ch = this.DataContext as Channel;
            if (ch != null)
                ch.AlarmSettings.Status.IsActive = false;
        }

        private void btnClearWarning_Click(object sender, RoutedEventArgs e)
        {
            Channel ch = this.DataContext as Channel;
            if (ch != null)
                ch.AlarmSettings.Status.IsWarnActive = false;
        }

        #region INotifyPropertyChanged Implementation
        /// <summary>Event to notify that a property value has changed</summary>
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>Called when a property value has changed</summary>
        /// <param name="s">Name of the property</param>
        protected void OnPropertyChanged(string s)
        {
            // Skips raising when no handler is subscribed.
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(s));
        }
        #endregion

    }
}
