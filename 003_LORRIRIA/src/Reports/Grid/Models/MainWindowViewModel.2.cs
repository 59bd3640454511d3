using System.Data.Entity;
using LORRIRIA.Common;
using LORRIRIA.Reports.DSBuilders;
using LORRIRIA.Reports.DSExporter;
using LORRIRIA.Reports.DSModels;
using LORRIRIA.Reports.DSViewStates;
using LORRIRIA.Reports.Enums;
using LORRIRIA.Reports.Graph;
using LORRIRIA.Reports.Grid.EventArguments;
using LORRIRIA.Reports.Grid.Models.Visitors;
using LORRIRIA.Reports.Views;
using ObdaLio;
using ObdaLio.Helpers;
using ObdaLio.TreeGrid.ViewModels;
using ObdaLio.ViewModels;
using Xceed.Wpf.AvalonDock.Layout;
using LORRIRIA.Reports.ReportSettings;
using ObdaLio.ViewModels.Dockables;
using ObdaLio.Dialogs.MessageBoxButtons;
using ObdaLio.Dialogs;
using ObdaLio.Enums;
using LORRIRIA.Common.Models.Metering;
using LORRIRIA.Reports.Grid.Views;
using LORRIRIA.Reports.Grid.Views.Dockables;
using MTCommon;
using Logger;
using ObdaLio.ViewModels.Menu;

namespace LORRIRIA.Reports.Grid.Models
{
    /// <summary>
    /// Holds the list of open reports.
    /// </summary>
    public class MainWindowViewModel : NotifyPropertyChangedBase
    {
        #region Properties

        AddManyObservableCollection<ReportViewModel> _ReportVMs;

        /// <summary>
        /// Replacing the collection raises a change for ReportVMs. Assigning the same collection
        /// again raises nothing.
        /// </summary>
        public AddManyObservableCollection<ReportViewModel> ReportVMs
        {
            get
            {
                return _ReportVMs;
            }
            set
            {
                if (_ReportVMs == value)
                    return;

                _ReportVMs = value;
                OnPropertyChanged("ReportVMs");
            }
        }
        #endregion

    }
}
