using System;
using System.Windows;

namespace LORRIRIA
{
    /// <summary>
    /// Allows string formatting in a binding in XAML.<para />
    /// The Result DependencyProperty must be the result of any binding.
    /// </summary>
    public class StringFormatProxy : FrameworkElement
    {
        #region Dependency Properties
        /// <summary>
        /// Changing StringFormat or Value recomputes Result. The callback does not run for default
        /// values, so Result stays null until one of them is set.
        /// </summary>
        public static readonly DependencyProperty StringFormatProperty = DependencyProperty.Register("StringFormat", typeof(string), typeof(StringFormatProxy), new PropertyMetadata("{0}", DataChanged));
        public static readonly DependencyProperty ValueProperty = DependencyProperty.Register("Value", typeof(object), typeof(StringFormatProxy), new PropertyMetadata("{0}", DataChanged));
        public static readonly DependencyProperty ResultProperty = DependencyProperty.Register("Result", typeof(string), typeof(StringFormatProxy), new PropertyMetadata(null));
        #endregion

        #region Properties
        public string StringFormat
        {
            get { return (string)GetValue(StringFormatProperty); }
            set { SetValue(StringFormatProperty, value); }
        }

        public object Value
        {
            get { return GetValue(ValueProperty); }
            set { SetValue(ValueProperty, value); }
        }
        #endregion

        #region Event Handlers
        private static void DataChanged(DependencyObject sender, DependencyPropertyChangedEventArgs args)
        {
            StringFormatProxy _sender = sender as StringFormatProxy;
            if (_sender == null) return;

            // Only Value is passed as an argument, so the format may refer to {0} alone. A null
            // format leaves the previous Result unchanged.
            if (_sender.StringFormat != null)
                _sender.Result = String.Format(_sender.StringFormat, _sender.Value);
        }
        #endregion
        public string Result
        {
            get { return (string)GetValue(ResultProperty); }
            set { SetValue(ResultProperty, value); }
        }
    }
}
