namespace ObdaLio.Helpers
{
    /// <summary>
    /// A view model whose list is edited through add and remove commands; with AddOnLoad set the
    /// view runs the add command once when it opens.
    /// </summary>
    public interface IAddRemove
    {
        bool AddOnLoad { get; }
        RelayCommand AddCommand { get; }
        RelayCommand RemoveCommand { get; }
    }
}
