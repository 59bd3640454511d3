namespace ObdaLio.ViewModels
{
    /// <summary>
    /// Wraps an item with a selection flag, for check lists.
    /// </summary>
    public class SelectedItemVM<T> : ViewModelBase<T>
    {
        private bool _isSelected;

        public SelectedItemVM()
        {
        }

        public bool IsSelected
        {
            get { return _isSelected; }
            set
            {
                if (_isSelected == value)
                    return;
                _isSelected = value;
                OnPropertyChanged("IsSelected");
            }
        }
    }
}
