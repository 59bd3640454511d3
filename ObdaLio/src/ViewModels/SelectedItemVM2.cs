namespace ObdaLio.ViewModels
{
    /// <summary>
    /// Wraps an item, given at construction, with a selection flag.
    /// </summary>
    public class SelectedItemVM2<T> : ViewModelBase<T>
    {
        private bool _isSelected;

        public SelectedItemVM2(T item)
            : this(item, false)
        {
        }

        public SelectedItemVM2(T item, bool isSelected)
            : base(item)
        {
            _isSelected = isSelected;
        }

        /// <summary>
        /// Notifies only on a real change, so setting the current value raises no
        /// SelectedItemChanged in the owning collection.
        /// </summary>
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
