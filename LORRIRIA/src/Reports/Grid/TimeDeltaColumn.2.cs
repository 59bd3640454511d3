/*
 * A text column for data grids that carries a TimeDeltaSyncObject as a bindable property and lets
 * callers force its cells to refresh.
 */
namespace LORRIRIA.Reports.Grid {
    using System.Windows.Controls;
    using System.Windows;
    using LORRIRIA.Controls;

    public class TimeDeltaColumn : DataGridTextColumn {
        public static readonly DependencyProperty TimeSyncProperty = DependencyProperty.Register("TimeSync", typeof(TimeDeltaSyncObject), typeof(TimeDeltaColumn), new PropertyMetadata(null));

        public TimeDeltaSyncObject TimeSync {
            get {
                return (TimeDeltaSyncObject)this.GetValue(TimeDeltaColumn.TimeSyncProperty);
            }
            set {
                this.SetValue(TimeDeltaColumn.TimeSyncProperty, value);
            }
        }

        public void Refresh() {
            // Signals a Binding change so the grid re-applies this column's binding to its
            // existing cells.
            this.NotifyPropertyChanged("Binding");
        }
    }
}
