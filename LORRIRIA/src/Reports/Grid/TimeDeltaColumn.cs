/*
 * A grid text column that carries a TimeDeltaSyncObject as a dependency property. Refresh raises a
 * "CellValues" change notification through the column's base class so that the column's cells can
 * update.
 */
using System.Windows;
using System.Windows.Controls;

namespace LORRIRIA.Reports.Grid
{
    public class TimeDeltaColumn : DataGridTextColumn
    {
        public static readonly DependencyProperty TimeSyncProperty =
            DependencyProperty.Register("TimeSync",typeof(TimeDeltaSyncObject),typeof(TimeDeltaColumn),new PropertyMetadata (null));
        
        public TimeDeltaSyncObject TimeSync
        {
            get => (TimeDeltaSyncObject)GetValue(TimeSyncProperty);
            set => SetValue(TimeSyncProperty, value);
        }

        public void Refresh()
        {
            NotifyPropertyChanged("CellValues");
        }
    }
}
