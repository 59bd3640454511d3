/*
 * Backs the graph scale dialog by exposing one time range for the horizontal axis and a set of
 * value ranges for the vertical axes, and ValidateAndClose writes them to the graph. Every range
 * is checked before any is applied, so a rejected save leaves the graph unchanged.
 */
using System.Windows;
using MTCommon;
using MTCommon.Extensions;
using ObdaLio.Helpers;
using LORRIRIA.Properties;

namespace LORRIRIA.Reports.Graph
{
	public sealed class GraphScaleManagementVM : NotifyPropertyChangedBase
	{
		private readonly MTGraph _graph;
		private readonly HorizontalScaleInfoVM _horizontalScaleVM;
		private readonly VerticalGraphScaleManagementVM _verticalVM;
		private readonly RelayCommand _saveCommand;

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

		/// <summary>
		/// The window arrives as the command parameter. Equal bounds count as invalid, so a range
		/// such as Min 5, Max 5 is rejected with a message naming its unit, and the dialog stays
		/// open. DialogResult is set only when the parameter is a Window.
		/// </summary>
		private void ValidateAndClose(object parameter)
		{
			Window dialog = parameter as Window;
			if (_horizontalScaleVM.End <= _horizontalScaleVM.Start)
			{
				MessageBox.Show(dialog, Resources.InvalidTimeRangeMessage, Resources.InvalidTimeRange);
				return;
			}

			foreach (var verticalScaleInfoVM in _verticalVM.Items)
			{
				if (verticalScaleInfoVM.Max <= verticalScaleInfoVM.Min)
				{
					MessageBox.Show(dialog, string.Format(Resources.InvalidValueRangeMessageFormat, verticalScaleInfoVM.UnitType.GetDescription()), Resources.InvalidValueRange);
					return;
				}
			}
			_graph.ChangeHorizontalScale(_horizontalScaleVM.Start, _horizontalScaleVM.End);
			foreach (var verticalScaleInfoVM in _verticalVM.Items)
			{
				_graph.ChangeVerticalScale(verticalScaleInfoVM.Axis, verticalScaleInfoVM.SelectedItem, verticalScaleInfoVM.Min, verticalScaleInfoVM.Max);
			}
			if (dialog != null)
				dialog.DialogResult = true;
		}
	}
}
