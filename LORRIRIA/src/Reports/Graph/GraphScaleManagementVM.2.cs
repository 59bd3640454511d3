/*
 * View model for the graph scale dialog. At construction it copies the chart's visible time range
 * and vertical axis settings into child view models, so edits stay local until saved. SaveCommand
 * checks that every range ends above where it starts. Only when all ranges pass does it apply the
 * horizontal scale and then each vertical axis to the graph, and close the window.
 */
using VelleNix.Helpers;
using MTCommon;
using MTCommon.Extensions;
using ObdaLio.Helpers;
using System;
using System.Linq;
using System.Windows;

namespace LORRIRIA.Reports.Graph
{
    public sealed class GraphScaleManagementVM : NotifyPropertyChangedBase
    {
        private readonly MTGraph _graph;
        private readonly HorizontalScaleInfoVM _horizontalScaleVM;
        private readonly VerticalGraphScaleManagementVM _verticalVM;
        private readonly RelayCommand _saveCommand;

        public GraphScaleManagementVM(MTGraph graph)
        {
            _graph = graph;
            _verticalVM = new VerticalGraphScaleManagementVM(graph, !_graph.IsVerticalLocked);

            // The chart's X values are DateTime ticks. Clamping to the valid tick range keeps the
            // DateTime constructor from throwing when the view reaches past representable dates; a
            // negative XMin becomes 0.
            var minDate = DateTime.MinValue.Ticks;
            var maxDate = DateTime.MaxValue.Ticks;
            long startDate = (long)graph.Chart.Visible.XMin.Clamp(minDate, maxDate);
            var endDate = (long)graph.Chart.Visible.XMax.Clamp(minDate, maxDate);

            // Ticks give a DateTime of Unspecified kind, which ToLocalTime treats as UTC, so the
            // dialog shows local times.
            var start = new DateTime(startDate).ToLocalTime();
            var end = new DateTime(endDate).ToLocalTime();

            var i = new HorizontalScaleInfo(start, end);
            // The flag passed is true only when the graph is not autoscrolling horizontally.
            _horizontalScaleVM = new HorizontalScaleInfoVM(i, !_graph.IsHorizontalAutoscrolling);
            _saveCommand = new RelayCommand(ValidateAndClose);
        }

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
            // The command parameter is expected to be the dialog window. If it is not, messages
            // appear without an owner and the window stays open.
            var window = parameter as Window;

            if (_horizontalScaleVM.End <= _horizontalScaleVM.Start)
            {
                MessageBox.Show(window, LORRIRIA.Properties.Resources.InvalidTimeRangeMessage, LORRIRIA.Properties.Resources.InvalidTimeRange);
                return;
            }
            // Every range is checked before any change, so invalid input leaves the graph
            // untouched. Only the first bad axis is reported, named by its unit type.
            foreach (var item in _verticalVM.Items)
            {
                if (item.Max <= item.Min)
                {
                    MessageBox.Show(window, string.Format(LORRIRIA.Properties.Resources.InvalidValueRangeMessageFormat, item.UnitType.GetDescription()), LORRIRIA.Properties.Resources.InvalidValueRange);
                    return;
                }
            }

            _graph.ChangeHorizontalScale(_horizontalScaleVM.Start, _horizontalScaleVM.End);
            foreach (var item in _verticalVM.Items)
            {
                _graph.ChangeVerticalScale(item.Axis, item.SelectedItem, item.Min, item.Max);
            }

            if (window != null)
                window.DialogResult = true;
        }
    }
}
