using System.Collections.ObjectModel;

namespace ObdaLio.ViewModels
{
    /// <summary>
    /// A view model holding item view models and the one that is selected.
    /// </summary>
    public interface ISelectedVM<T>
    {
        ViewModelBase<T> SelectedItem { get; set; }
        ObservableCollection<ViewModelBase<T>> Items { get; }
    }
}
