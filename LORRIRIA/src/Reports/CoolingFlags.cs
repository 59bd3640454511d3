/*
 * Models cooling flags, which are named temperature thresholds kept in one unit, together with the
 * dialog that edits them and a control that lists where a dataset's readings hit them.
 * CoolingFlagCollection holds the flags, converts every threshold when its unit changes, and
 * serializes itself as DisplayFlags, the unit's base and the flag list. The dialog wraps a
 * collection in CoolingFlagsViewModel, closes only after ValidateFlags passes, and can save a deep
 * copy as the preference default. The summary control reads a DatasetViewState and the enclosing
 * MTReport's flag collection, and builds one CoolingFlagSummary row per recorded flag hit.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Runtime.Serialization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

using VelleNix.Units;

namespace LORRIRIA.Reports
{
    [Serializable]
    public sealed class CoolingFlag : VelleNix.Helpers.NotifyPropertyChangedBase
    {
        string _name;
        double _threshold;

        /// <summary>
        /// The constructor stores the threshold exactly as given; only the Threshold setter rounds.
        /// </summary>
        public CoolingFlag(string name, double threshold)
        {
            _name = name;
            _threshold = threshold;
        }

        public string Name
        {
            get => _name;
            set
            {
                // Calls Equals on the current name, so the name must be non-null when this setter
                // runs.
                if (_name.Equals(value))
                    return;

                _name = value;
                OnPropertyChanged(nameof(Name));
            }
        }

        public double Threshold
        {
            get => _threshold;
            set
            {
                if (_threshold == value)
                    return;

                // The value is kept to two decimals, which also applies to thresholds converted
                // between units; for example 12.3456 is stored as 12.35.
                _threshold = Math.Round(value, 2);
                OnPropertyChanged(nameof(Threshold));
            }
        }
    }

    [Serializable]
    public sealed class CoolingFlagCollection : VelleNix.Helpers.NotifyPropertyChangedBase, ISerializable
    {
        Unit _unit;
        bool _displayFlags;
        ObservableCollection<CoolingFlag> _flags;

        public CoolingFlagCollection(Temperature unit)
        {
            _displayFlags = true;
            _unit = unit;
        }

        /// <summary>
        /// What Preferences makes when no cooling flags are saved yet: no flags, thresholds in °C.
        /// </summary>
        public CoolingFlagCollection() : this(TemperatureC.Instance)
        {
        }

        /// <summary>
        /// Copy constructor behind DeepCopy. Unit is assigned while Flags is still empty, so the
        /// setter's conversion loop has nothing to convert. Each flag is then copied as a new
        /// CoolingFlag with the same name and threshold, so edits to the copy's flags never reach
        /// the source.
        /// </summary>
        CoolingFlagCollection(CoolingFlagCollection collection)
        {
            Unit = collection.Unit;
            DisplayFlags = collection.DisplayFlags;
            foreach (CoolingFlag flag in collection.Flags)
                Flags.Add(new CoolingFlag(flag.Name, flag.Threshold));
        }

        /// <summary>
        /// Deserialization constructor. Entries are matched by name and unknown names are skipped.
        /// A missing entry leaves its field at the default: DisplayFlags false, the unit null, and
        /// Flags created empty on first read. The unit is stored as its base and turned back into a
        /// Unit through Unit.GetUnitFromBase.
        /// </summary>
        private CoolingFlagCollection(SerializationInfo info, StreamingContext context)
        {
            var enumerator = info.GetEnumerator();
            while (enumerator.MoveNext())
            {
                var entry = enumerator.Current;
                switch (entry.Name)
                {
                    case nameof(DisplayFlags):
                        _displayFlags = info.GetBoolean(entry.Name);
                        break;
                    case nameof(Unit):
                        UnitBase ub = (UnitBase)info.GetValue(entry.Name, typeof(UnitBase));
                        _unit = Unit.GetUnitFromBase(ub);
                        break;
                    case nameof(Flags):
                        _flags = (ObservableCollection<CoolingFlag>)info.GetValue(entry.Name, typeof(ObservableCollection<CoolingFlag>));
                        break;
                }
            }
        }

        public Unit Unit
        {
            get => _unit;
            set
            {
                if (_unit == value)
                    return;

                // Conversion must run before _unit is replaced, because ConvertValues treats _unit
                // as the source unit and its argument as the target. Flags is also announced so
                // views showing thresholds refresh.
                ConvertValues(value);
                _unit = value;
                OnPropertyChanged(nameof(Unit));
                OnPropertyChanged(nameof(Flags));
            }
        }

        public bool DisplayFlags
        {
            get => _displayFlags;
            set
            {
                if (_displayFlags == value)
                    return;

                _displayFlags = value;
                OnPropertyChanged(nameof(DisplayFlags));
            }
        }

        public ObservableCollection<CoolingFlag> Flags
        {
            get {
                // Created lazily, so a collection from the default constructor, or one
                // deserialized without a Flags entry, returns an empty list rather than null.
                if (_flags == null)
                {
                    _flags = new ObservableCollection<CoolingFlag>();
                }
                return _flags;
            }
            set
            {
                if (_flags == value)
                    return;

                _flags = value;
                OnPropertyChanged(nameof(Flags));
            }
        }

        void ConvertValues(Unit unit)
        {
            foreach (CoolingFlag flag in Flags)
            {
                // Each threshold is reassigned through its property, so the converted value is
                // rounded to two decimals and raises one change notice per flag.
                flag.Threshold = _unit.Convert(flag.Threshold, unit);
            }
        }

        #region Methods

        public CoolingFlagCollection DeepCopy()
        {
            // The copy gets new CoolingFlag objects but the same Unit instance.
            return new CoolingFlagCollection(this);
        }

        #region ISerializable

        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            if (info == null)
            {
                throw new ArgumentNullException(nameof(info));
            }
            info.AddValue(nameof(DisplayFlags), _displayFlags);
            // Only the unit's base is written, and the deserialization constructor maps it back to
            // a Unit. Flags is read through the property, so a list never touched is written as
            // empty.
            info.AddValue(nameof(Unit), _unit.Base);
            info.AddValue(nameof(Flags), Flags);
        }

        #endregion

        #endregion
    }

    /// <summary>
    /// Read-only table row for one flag hit. ReadingNumber is 1-based, and Elapsed and Rate are
    /// measured from the previous row.
    /// </summary>
    public sealed class CoolingFlagSummary
    {
        public CoolingFlagSummary(string flagName, int reading, DateTime time, double temp, TimeSpan timeSinceLast, double degRate)
        {
            name = flagName;
            readingNumber = reading;
            timestamp = time;
            temperature = temp;
            elapsed = timeSinceLast;
            rate = degRate;
        }

        public TimeSpan Elapsed => elapsed;
        public string Name => name;
        public double Rate => rate;
        public int ReadingNumber => readingNumber;
        public double Temperature => temperature;
        public DateTime Timestamp => timestamp;

        TimeSpan elapsed;
        string name;
        double rate;
        int readingNumber;
        double temperature;
        DateTime timestamp;
        
    }

    /// <summary>
    /// Interaction logic for CoolingFlagsDialog.xaml
    /// </summary>
    public partial class CoolingFlagsDialog : ObdaLio.IconlessWindow
    {
        #region Fields

        public static readonly DependencyProperty FlagsVMProperty =
            DependencyProperty.Register(nameof(FlagsVM), typeof(CoolingFlagsViewModel),
            typeof(ObdaLio.IconlessWindow), new UIPropertyMetadata(null));

        bool editingDefault;

        #endregion

        #region Constructors

        public CoolingFlagsDialog(CoolingFlagCollection flags)
        {
            InitializeComponent();
            FlagsVM = new CoolingFlagsViewModel(flags);
            // The unit choices are every temperature unit that Unit.GetUnitsByType returns.
            comboUnit.ItemsSource = Unit.GetUnitsByType(UnitType.Temperature);
        }

        #endregion

        #region Properties

        public bool EditingDefault
        {
            get => editingDefault;
            set => editingDefault = value;
        }

        public CoolingFlagsViewModel FlagsVM
        {
            get => (CoolingFlagsViewModel)GetValue(FlagsVMProperty);
            set => SetValue(FlagsVMProperty, value);
        }

        #endregion

        #region Event Handlers

        private void btnOK_Click(object sender, RoutedEventArgs e)
        {
            // On invalid flags the dialog stays open, because ValidateFlags has already shown the
            // reason.
            if (FlagsVM.ValidateFlags())
                DialogResult = true;
        }

        private void btnSetDefault_Click(object sender, RoutedEventArgs e)
        {
            if (MessageBox.Show(Properties.CoolingFlagsRes.ConfirmChangeDefaultCoolingFlags, Properties.CoolingFlagsRes.ChangeDefaultCoolingFlagsTitle, MessageBoxButton.YesNo) == MessageBoxResult.Yes)
                Preferences.CoolingFlags = FlagsVM.FlagCollection.DeepCopy();
        }

        private void TextBox_GotFocus(object sender, RoutedEventArgs e)
        {
            // Select-all happens only when the left button is up, as with focus by Tab. During a
            // click the button is still down, and the click places the caret itself.
            if (Mouse.LeftButton == MouseButtonState.Released)
            {
                if (sender is TextBox)
                    (sender as TextBox).SelectAll();
            }
        }

        #endregion
    }

    public partial class CoolingFlagsSummaryDisplay : UserControl
    {
        #region Constructors

        public CoolingFlagsSummaryDisplay()
        {
            InitializeComponent();
        }

        #endregion

        #region Methods

        void UserControl_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            DatasetViewState state = this.DataContext as DatasetViewState;
            // The table is built only for temperature data in a non-engineering unit with at least
            // one flag hit, and not for Minion devices (their table needed a date axis unit, which
            // VelleNix's units don't have). Otherwise the control collapses.
            if (state != null && state.CoolingFlags != null && state.CoolingFlags.Count > 0 &&
                state.Unit.Type == UnitType.Temperature && !(state.Unit is EngineeringUnit) &&
                state.Dataset.Device.Features.DeviceType != VelleNix.Device.SpecialDeviceType.Minion)
            {
                // The flag names, thresholds and their unit come from the report whose
                // ItemsControl hosts this control, not from the dataset state.
                var o = Helpers.FindParent<ItemsControl>(this);
                if (o == null)
                {
                    // Without a hosting ItemsControl or an MTReport context, the method returns
                    // without collapsing and leaves the grid unfilled.
                    return;
                }
                MTReport r = o.DataContext as MTReport;
                if (r == null)
                {
                    return;
                }
                List<CoolingFlagSummary> items = new List<CoolingFlagSummary>();
                double temp = double.MinValue;
                int currentIndex = -1;
                int prevIndex = -1;
                int currentFlag = 0;
                for (int i = 0; i < state.CoolingFlags.Count; i++)
                {
                    try
                    {
                        // Skip(i).First() takes the i-th hit in enumeration order, and its Index
                        // points into both state.Values and state.Time.
                        currentIndex = state.CoolingFlags.Values.Skip(i).First().Index;
                        temp = state.Values[currentIndex].Value;
                        // Determine which flag we are at
                        if (currentFlag + 1 < r.CoolingFlags.Flags.Count)
                        {
                            // The next flag's threshold is converted into the dataset's unit
                            // before comparing. With thresholds 60, 21 and 5, hits at 25, 20 and 4
                            // give flags 0 (25 > 21), 1 (20 ≤ 21) and 2 (4 ≤ 5).
                            double yThreshold = r.CoolingFlags.Unit.Convert(r.CoolingFlags.Flags[currentFlag+1].Threshold, state.Unit);
                            if (temp > yThreshold)
                                currentFlag = 0;
                            else
                                ++currentFlag;
                        }
                        else
                        {
                            // When no flag follows the current one, the sequence restarts at the
                            // first flag, so a fourth hit in the example above is labelled flag 0.
                            currentFlag = 0;
                        }
                        // Calculate data
                        string flagName = r.CoolingFlags.Flags[currentFlag].Name;
                        int readingNumber = currentIndex + 1;
                        DateTime time = state.Time[currentIndex];
                        TimeSpan elapsed;
                        double rate;
                        // Elapsed time and rate are measured only from an earlier row and only for
                        // flags after the first, so each cycle's first row shows zero. For
                        // example, a previous row of 20 at 10:00 and this one at 4 at 10:40 give
                        // 40 minutes and a rate of (20 − 4) / 40 = 0.4 degrees per minute,
                        // positive while cooling.
                        if (prevIndex > -1 && currentFlag > 0)
                        {
                            // Both times are converted to UTC before subtracting, so a local clock
                            // change between the readings doesn't distort the interval.
                            elapsed = time.ToUniversalTime() - state.Time[prevIndex].ToUniversalTime();
                            rate = (state.Values[prevIndex].Value - temp) / elapsed.TotalMinutes;
                        }
                        else
                        {
                            elapsed = TimeSpan.Zero;
                            rate = 0;
                        }
                        items.Add(new CoolingFlagSummary(flagName, readingNumber, time, temp, elapsed, rate));
                        // prevIndex moves only after a row is added, so the next row measures from
                        // the last row that succeeded and not from a hit that threw.
                        prevIndex = currentIndex;
                    }
                    catch
                    {
                        // An exception occurs if something in the above block fails.
                        // However, we still want to display the grid, just with data that can be calculated.
                    }
                }
                // The grid shows only the rows that were built; hits that threw leave no row.
                grid.ItemsSource = items;
                return;
            }
            Visibility = Visibility.Collapsed;
            return;
        }

        #endregion
    }
}
