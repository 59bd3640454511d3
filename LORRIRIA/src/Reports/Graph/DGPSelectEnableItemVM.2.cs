/*
 * Supplies selection items that also carry an enabled flag: the collection creates a
 * DGPSelectEnableItemVM for each DataGraphProvider item, and the item raises a property change for
 * IsEnabled only when the value actually changes.
 */
namespace LORRIRIA.Reports.Graph
{
	public class DGPSelectEnableItemCollectionVM : ObdaLio.ViewModels.SelectedItemCollectionVM2<DataGraphProvider>
	{
		#region Methods

		protected override ObdaLio.ViewModels.SelectedItemVM2<DataGraphProvider> GetItemContainer(DataGraphProvider item)
		{
			return new DGPSelectEnableItemVM(item);
		}

		#endregion
	}

	public partial class DGPSelectEnableItemVM : ObdaLio.ViewModels.SelectedItemVM2<DataGraphProvider>
	{
		private bool _IsEnabled;

		public bool IsEnabled
		{
			get { return _IsEnabled; }
			set
			{
				// Returning early on an unchanged value keeps bound views from receiving redundant
				// IsEnabled notifications.
				if (value == this._IsEnabled) return;
				this._IsEnabled = value;
				this.OnPropertyChanged("IsEnabled");
			}
		}

		public DGPSelectEnableItemVM(DataGraphProvider item, bool isSelected, bool isEnabled)
			: base(item, isSelected)
		{
			// The field is set directly, so constructing an item raises no IsEnabled change
			// notification.
			this._IsEnabled = isEnabled;
		}
	}
}
