using System.Windows;

namespace ObdaLio.Popups
{
    /// <summary>
    /// Each value here maps one to one onto a WPF MessageBoxButton value in ToButton.
    /// </summary>
    public enum MTMessageBoxButton
    {
        OK,
        OKCancel,
        YesNo,
        YesNoCancel
    }

    /// <summary>
    /// None also stands for any WPF result that Show cannot map.
    /// </summary>
    public enum MTMessageBoxResult
    {
        None,
        OK,
        Cancel,
        Yes,
        No
    }

    /// <summary>
    /// Message boxes owned by a window.
    /// </summary>
    public static class Message
    {
        /// <summary>
        /// A null owner shows an unowned box. Results other than OK, Cancel, Yes and No come back
        /// as None.
        /// </summary>
        public static MTMessageBoxResult Show(Window owner, string text, string caption, MTMessageBoxButton button, MessageBoxImage icon, MTMessageBoxResult defaultResult)
        {
            MessageBoxResult result = owner != null
                ? MessageBox.Show(owner, text, caption, ToButton(button), icon, ToResult(defaultResult))
                : MessageBox.Show(text, caption, ToButton(button), icon, ToResult(defaultResult));
            switch (result)
            {
                case MessageBoxResult.OK: return MTMessageBoxResult.OK;
                case MessageBoxResult.Cancel: return MTMessageBoxResult.Cancel;
                case MessageBoxResult.Yes: return MTMessageBoxResult.Yes;
                case MessageBoxResult.No: return MTMessageBoxResult.No;
                default: return MTMessageBoxResult.None;
            }
        }

        /// <summary>
        /// OK and any value not listed give a single OK button.
        /// </summary>
        private static MessageBoxButton ToButton(MTMessageBoxButton button)
        {
            switch (button)
            {
                case MTMessageBoxButton.OKCancel: return MessageBoxButton.OKCancel;
                case MTMessageBoxButton.YesNo: return MessageBoxButton.YesNo;
                case MTMessageBoxButton.YesNoCancel: return MessageBoxButton.YesNoCancel;
                default: return MessageBoxButton.OK;
            }
        }

        private static MessageBoxResult ToResult(MTMessageBoxResult result)
        {
            switch (result)
            {
                case MTMessageBoxResult.OK: return MessageBoxResult.OK;
                case MTMessageBoxResult.Cancel: return MessageBoxResult.Cancel;
                case MTMessageBoxResult.Yes: return MessageBoxResult.Yes;
                case MTMessageBoxResult.No: return MessageBoxResult.No;
                default: return MessageBoxResult.None;
            }
        }
    }
}
