/*
 * Holds the collection of report view models for binding and raises a ReportVMs change whenever
 * another collection is assigned.
 */
using VelleNix.Helpers;
using System.Data.Entity;
using static LORRIRIA.Common;
using LORRIRIA.Reports.DSViewStates;
using LORRIRIA.Reports.Graph;
using ObdaLio;
using ObdaLio.Helpers;
using ObdaLio.ViewModels;
using LORRIRIA.Common.Models.Metering;
using MTCommon;

namespace LORRIRIA.Reports.Grid.Models
{
    public class MainWindowViewModel : NotifyPropertyChangedBase
    {
        #region Properties

        AddManyObservableCollection<ReportViewModel> _ReportVMs;

        public AddManyObservableCollection<ReportViewModel> ReportVMs
        {
            get
            {
                return _ReportVMs;
            }
            set
            {
                // The check compares references, so assigning the same instance again raises no
                // notification, even if its contents have changed.
                if (_ReportVMs == value)
                    return;

                _ReportVMs = value;
                OnPropertyChanged("ReportVMs");
            }
        }
        #endregion

    }
}
