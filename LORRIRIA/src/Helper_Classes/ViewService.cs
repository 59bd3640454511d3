using ObdaLio.Windows;
using ObdaLio.ViewModels;
using System;
using System.Windows;
using System.Windows.Interop;

namespace LORRIRIA.Helper_Classes
{
    /// <summary>
    /// Provides access to services that are available in context of a specific view.
    /// </summary>
    public sealed class ViewService : IViewService
    {
        private readonly nint _handle;
        private Window _parent;

        /// <summary>
        /// Initializes a new instance of the <see cref="ViewService"/> class.
        /// </summary>
        /// <param name="parent">The view.</param>
        /// <exception cref="ArgumentNullException"><paramref name="parent"/> is null.</exception>
        public ViewService(Window parent)
        {
            if (parent == null)
                throw new ArgumentNullException("parent");
            _parent = parent;
            _handle = new WindowInteropHelper(parent).Handle;
        }

        /// <summary>
        /// Gets a view.
        /// </summary>
        public Window Parent
        {
            get { return _parent; }
        }

        /// <summary>
        /// Gets the handle.
        /// </summary>
        /// <value>The handle.</value>
        public nint Handle
        {
            get { return _handle; }
        }

        /// <summary>
        /// Shows the dialog.
        /// </summary>
        /// <param name="dialog">The window.</param>
        /// <returns>A nullable Boolean value. The value of the property that was set before the dialog window was closed.</returns>
        public bool? ShowDialog(Window dialog)
        {
            bool? result = null;
            _parent.Dispatcher.Invoke(() =>
            {
                dialog.Owner = _parent;
                result = dialog.ShowDialog();
            });
            return result;
        }

        /// <summary>
        /// Opens an instance of the specified window type and sets the owner of the window.
        /// </summary>
        /// <param name="dialog"></param>
        /// <param name="closeHandler"></param>
        public void Show(Window dialog, EventHandler closeHandler)
        {
            _parent.Dispatcher.Invoke(() =>
            {
                dialog.Owner = _parent;
                dialog.Closed += closeHandler;
                dialog.Show();
            });
        }

        /// <summary>
        /// Shows a message.
        /// </summary>
        /// <param name="text">Message.</param>
        /// <param name="caption">Caption.</param>
        /// <returns>Dialog result.</returns>
        public MessageBoxResult ShowMessage(string text, string caption)
        {
            return this.ShowMessage(text, caption, MessageBoxButton.OK);
        }

        /// <summary>
        /// Shows a message.
        /// </summary>
        /// <param name="text">Message.</param>
        /// <param name="caption">Caption.</param>
        /// <param name="button">One of the System.Windows.MessageBoxButton  values that specifies which buttons to display.</param>
        /// <returns>Dialog result.</returns>
        public MessageBoxResult ShowMessage(string text, string caption, MessageBoxButton button)
        {
            var result = MessageBoxResult.None;

            _parent.Dispatcher.Invoke(() =>
            {
                result = MessageBox.Show(text, caption, button);
            });

            return result;
        }

        /// <summary>
        /// Closes a dialog.
        /// </summary>
        public void Close(bool dialogResult = true)
        {
            _parent.Dispatcher.Invoke(() =>
            {
                if (_parent.IsModal())
                {
                    _parent.DialogResult = dialogResult;
                }
                else
                {
                    _parent.Close();
                }
            });
        }
    }
}
