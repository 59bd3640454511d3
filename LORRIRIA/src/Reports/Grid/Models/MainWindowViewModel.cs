/*
 * Holds the main window's collection of report view models. A notification is raised only when the
 * collection reference itself is replaced; changes inside the collection raise nothing here.
 */
using MTCommon;
using ObdaLio.Helpers;

namespace LORRIRIA.Reports.Grid.Models
{
    public class MainWindowViewModel : NotifyPropertyChangedBase
    {
        private AddManyObservableCollection<ReportViewModel> _ReportVMs;

        public AddManyObservableCollection<ReportViewModel> ReportVMs
        {
            get { return _ReportVMs; }
            set
            {
                // The comparison is by reference, so assigning the same instance again is a no-op.
                if (value == _ReportVMs)
                {
                    return;
                }

                _ReportVMs = value;
                OnPropertyChanged(gb.A(1023782011));
            }
        }
    }
}
