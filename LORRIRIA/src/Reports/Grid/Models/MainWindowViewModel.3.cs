/*
 * View model exposing the collection of report view models, raising ReportVMs change notification
 * when a different collection instance is assigned.
 */
using System.Windows;
using System.Windows.Controls;

namespace LORRIRIA.Reports.Grid.Models
{
    public class MainWindowViewModel : MTCommon.NotifyPropertyChangedBase
    {
        private AddManyObservableCollection<ReportViewModel> _ReportVMs = null;
        public AddManyObservableCollection<ReportViewModel> ReportVMs
        {
            get { return this._ReportVMs; }
            set
            {
                // Reference comparison: assigning the same instance raises nothing.
                if (value == _ReportVMs) return;
                _ReportVMs = value;
                OnPropertyChanged("ReportVMs");
            }
        }
    }
}
