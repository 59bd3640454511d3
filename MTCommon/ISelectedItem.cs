using System.Collections.ObjectModel;

namespace MTCommon
{
    /// <summary>
    /// A view model offering a list of items of which one is selected.
    /// </summary>
    public interface ISelectedItem<T>
    {
        /// <summary>
        /// Gets or sets the currently selected item
        /// </summary>
        T SelectedItem { get; set; }

        /// <summary>
        /// Gets the items to select from
        /// </summary>
        ObservableCollection<T> Items { get; }
    }
}
