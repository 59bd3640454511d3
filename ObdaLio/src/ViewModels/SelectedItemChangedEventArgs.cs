using System;

namespace ObdaLio.ViewModels
{
    /// <summary>
    /// Names the container whose selection changed; its IsSelected is the new state.
    /// </summary>
    public class SelectedItemChangedEventArgs<T> : EventArgs
    {
        public SelectedItemChangedEventArgs(T item)
        {
            Item = item;
        }

        public T Item { get; private set; }
    }
}
