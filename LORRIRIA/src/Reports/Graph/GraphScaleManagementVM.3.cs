/*
 * Checks the dialog's time range and every vertical axis range, then writes them all to the graph
 * and closes the window with a true result. If any range is invalid, a message box is shown and
 * the method returns before any change, so the graph is never partly updated.
 */
using System.Linq;
using System.Windows;
using MTCommon;
using MTCommon.Extensions;
using ObdaLio.Helpers;
using LORRIRIA.Properties;

namespace LORRIRIA.Reports.Graph
{
    public sealed partial class GraphScaleManagementVM : NotifyPropertyChangedBase
    {
        private readonly MTGraph _graph;
        private readonly RelayCommand _saveCommand;
        private readonly HorizontalScaleInfoVM _horizontalScaleVM;
        private readonly VerticalGraphScaleManagementVM _verticalVM;

        public RelayCommand SaveCommand
        {
            get { return _saveCommand; }
        }

        public HorizontalScaleInfoVM HorizontalScale
        {
            get { return _horizontalScaleVM; }
        }

        public VerticalGraphScaleManagementVM VerticalScale
        {
            get { return _verticalVM; }
        }

        private void ValidateAndClose(object parameter)
        {
            var w = parameter as Window;
            // An equal start and end is rejected too, e.g. 10:00 to 10:00.
            if (_horizontalScaleVM.End <= _horizontalScaleVM.Start)
            {
                MessageBox.Show(w, Resources.InvalidTimeRangeMessage, Resources.InvalidTimeRange);
                return;
            }
            foreach (var vm in _verticalVM.Items)
            {
                if (vm.Max <= vm.Min)
                {
                    // The message names the unit type of the first failing axis.
                    MessageBox.Show(w, string.Format(Resources.InvalidValueRangeMessageFormat, vm.UnitType.GetDescription()), Resources.InvalidValueRange);
                    return;
                }
            }

            // Reached only after every range has passed.
            _graph.ChangeHorizontalScale(_horizontalScaleVM.Start, _horizontalScaleVM.End);
            foreach (var vm in _verticalVM.Items)
            {
                _graph.ChangeVerticalScale(vm.Axis, vm.SelectedItem, vm.Min, vm.Max);
            }

            // If the parameter is null or not a Window, the scales are still applied but the
            // dialog stays open.
            if (w != null)
                w.DialogResult = true;
        }
    }
}
