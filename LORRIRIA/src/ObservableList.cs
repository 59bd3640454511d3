using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;

namespace LORRIRIA
{
    /// <summary>
    /// A list that tells bound views when its items change.
    /// </summary>
    public interface IObservableList<T> : IList<T>, INotifyCollectionChanged, INotifyPropertyChanged
    {
    }

    public class ObservableList<T> : ObservableCollection<T>, IObservableList<T>
    {
        public ObservableList(IEnumerable<T> items) : base(items)
        {
        }
    }

    public static class ObservableListExtensions
    {
        /// <summary>
        /// A new observable list holding the items in their order.
        /// </summary>
        public static IObservableList<T> ToObservable<T>(this IEnumerable<T> items)
        {
            return new ObservableList<T>(items);
        }
    }
}
