/*
 * A WPF user control for a device channel's standard alarm settings. Whenever AlarmFeatures
 * changes, UpdateAlarmDelaySettings derives the maximum alarm delay and the delay display format
 * from whether the features support a cumulative alarm delay. The two clear buttons act on the
 * Channel found in DataContext, resetting its active alarm or warning flag. A PropertyChanged
 * event is exposed and raised through OnPropertyChanged.
 */
using System;
using VelleNix.Channels;
using static VelleNix.Device;
using ActiproSoftware.Windows.Controls.Editors;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.ComponentModel;
using LORRIRIA.Properties;
using ObdaLio;

namespace LORRIRIA
{
    /// <summary>
    /// Interaction logic for DevicePropertiesAlarmStandard.xaml
    /// </summary>
    public partial class DevicePropertiesAlarmStandard : UserControl, INotifyPropertyChanged
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the DevicePropertiesAlarmStandard class.
        /// </summary>
        public DevicePropertiesAlarmStandard()
        {
            this.InitializeComponent(); 
        }

        #endregion Constructors

        #region Dependency Properties

        /// <summary>
        /// AlarmFeatures Dependency Property
        /// </summary>
        public static readonly DependencyProperty AlarmFeaturesProperty =
                DependencyProperty.Register("AlarmFeatures", typeof(AlarmFeatures), typeof(DevicePropertiesAlarmStandard),
                        new FrameworkPropertyMetadata(null, OnAlarmFeaturesChanged) { BindsTwoWayByDefault = true });

        /// <summary>
        /// Gets or sets the AlarmFeatures property.  This dependency property indicates the alarm features of the device.
        /// </summary>
        public AlarmFeatures AlarmFeatures
        {
            get { return (AlarmFeatures)GetValue(AlarmFeaturesProperty); }
            set
            {
                // A changed value already triggers OnAlarmFeaturesChanged inside SetValue, so
                // assigning through this setter runs the update twice, while bindings reach only
                // the callback.
                SetValue(AlarmFeaturesProperty, value);
                UpdateAlarmDelaySettings(this);
            }
        }

        /// <summary>
        /// MaxDelayValue Dependency Property
        /// </summary>
        public static readonly DependencyProperty MaxDelayValueProperty =
                DependencyProperty.Register("MaxDelayValue", typeof(TimeSpan), typeof(DevicePropertiesAlarmStandard),
                        new PropertyMetadata(TimeSpan.Zero));

        /// <summary>
        /// MaxDelayValue Dependency Property
        /// </summary>
        public TimeSpan MaxDelayValue
        {
            // There is no public setter; only UpdateAlarmDelaySettings writes this value, and it
            // stays TimeSpan.Zero until non-null features arrive.
            get { return (TimeSpan)GetValue(MaxDelayValueProperty); }
        }

        /// <summary>
        /// DelayValueFormat Dependency Property
        /// </summary>
        public static readonly DependencyProperty DelayValueFormatProperty =
                DependencyProperty.Register("DelayValueFormat", typeof(string), typeof(DevicePropertiesAlarmStandard),
                        new PropertyMetadata(DevicePropertiesAlarmRes.AlarmDelayNumShortFormat));

        /// <summary>
        /// DelayValueFormat Dependency Property
        /// </summary>
        public string DelayValueFormat
        {
            // Starts as the short format, the same one chosen when cumulative delay is
            // unsupported.
            get { return (string)GetValue(DelayValueFormatProperty); }
        }

        private static void OnAlarmFeaturesChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // The cast yields null for any other DependencyObject, which the helper tolerates
            // through its null-conditional read.
            DevicePropertiesAlarmStandard o = d as DevicePropertiesAlarmStandard;
            UpdateAlarmDelaySettings(o);
        }

        private static void UpdateAlarmDelaySettings(DevicePropertiesAlarmStandard props)
        {
            var features = props?.AlarmFeatures;
            // With null features both derived values keep their previous settings rather than
            // being reset.
            if (features != null)
            {
                // With cumulative delay the cap is 1825 hours, which is 76 days and 1 hour;
                // otherwise it is 12 hours.
                props.SetValue(MaxDelayValueProperty, props.AlarmFeatures.HasCumulativeAlarmDelay ? TimeSpan.FromHours(1825) : TimeSpan.FromHours(12));
                props.SetValue(DelayValueFormatProperty, props.AlarmFeatures.HasCumulativeAlarmDelay ? DevicePropertiesAlarmRes.AlarmDelayNumFormat : DevicePropertiesAlarmRes.AlarmDelayNumShortFormat);
            }
        }

        #endregion Dependency Properties

        #region Event Handlers

        private void btnClearAlarm_Click(object sender, RoutedEventArgs e)
        {
            // A click does nothing when DataContext is not a Channel.
            Channel c = this.DataContext as Channel;
            if (c != null)
            {
                c.AlarmSettings.Status.IsActive = false;
            }
        }

        private void btnClearWarning_Click(object sender, RoutedEventArgs e)
        {
            Channel c = this.DataContext as Channel;
            if (c != null)
            {
                c.AlarmSettings.Status.IsWarnActive = false;
            }
        }

        #endregion Event Handlers

        #region INotifyPropertyChanged Members

        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged(string s)
        {
            // Copying the delegate to a local first means an unsubscribe between the null check
            // and the call cannot leave a null handler to invoke.
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(s));
            }
        }

        #endregion INotifyPropertyChanged Members
    }
}
