/*
 * Wraps one report for a view, offering undo and redo commands that only this class can assign.
 */
using LORRIRIA.Reports;
using MTCommon;
using System.Windows.Input;

namespace LORRIRIA.Undo
{
    public class UndoReportViewModel : NotifyPropertyChangedBase
    {
        private MTReport _report;

        public UndoReportViewModel(MTReport report)
        {
            _report = report;
        }

        public ICommand Undo { get; private set; }
        public ICommand Redo { get; private set; }
    }
}
