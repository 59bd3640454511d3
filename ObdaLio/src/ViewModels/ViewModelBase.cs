using System;
using System.ComponentModel;
using System.Linq.Expressions;

namespace ObdaLio.ViewModels
{
    /// <summary>
    /// Base of view models that wrap one item and notify of property changes.
    /// </summary>
    public abstract class ViewModelBase<T> : INotifyPropertyChanged
    {
        private T _item;

        protected ViewModelBase()
        {
        }

        protected ViewModelBase(T item)
        {
            _item = item;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// The wrapped item.
        /// </summary>
        public T Item
        {
            get { return _item; }
            set
            {
                if (Equals(_item, value))
                    return;
                _item = value;
                OnPropertyChanged("Item");
            }
        }

        protected virtual void OnPropertyChanged(string propertyName)
        {
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
                handler(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// The name of the property that the expression reads, e.g. () => IsEnabled gives "IsEnabled".
        /// </summary>
        protected static string GetPropName<TProp>(Expression<Func<TProp>> property)
        {
            MemberExpression member = property.Body as MemberExpression;
            if (member == null)
                throw new ArgumentException("The expression must read a property.", "property");
            return member.Member.Name;
        }
    }
}
