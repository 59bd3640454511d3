/*
 * Lets callers show dialogs and message boxes and close a window, all tied to one parent window.
 * Every UI call runs through the parent's Dispatcher with Invoke, which is synchronous. A call can
 * therefore come from a worker thread, and any result set inside the delegate is ready when Invoke
 * returns.
 */
using System;
using System.Windows;
using System.Windows.Interop;

namespace LORRIRIA.Helper_Classes
{
    public sealed class ViewService : IViewService
    {
        private Window _parent;
        private readonly IntPtr _handle;

        public ViewService(Window parent)
        {
            if (parent == null)
            {
                throw new ArgumentNullException("parent");
            }

            this._parent = parent;
            // The handle is read once here. WPF reports zero if the parent's native window has not
            // been created yet, and the value is not refreshed later.
            this._handle = new WindowInteropHelper(parent).Handle;
        }

        public Window Parent
        {
            get { return _parent; }
        }

        public IntPtr Handle
        {
            get { return _handle; }
        }

        /// <summary>
        /// Shows a dialog in a modal context.
        /// </summary>
        public Nullable<bool> ShowDialog(Window dialog)
        {
            Nullable<bool> result = null;
            _parent.Dispatcher.Invoke((Action)
                delegate
                {
                    // Setting Owner on the dispatcher thread keeps the dialog above the parent and
                    // ties it to the parent's lifetime.
                    dialog.Owner = _parent;
                    result = dialog.ShowDialog();
                }
            );
            return result;
        }

        /// <summary>
        /// Show a dialog in a modeless context.
        /// </summary>
        public void Show(Window dialog, EventHandler closeHandler)
        {
            _parent.Dispatcher.Invoke((Action)
                delegate
                {
                    dialog.Owner = _parent;
                    // The close handler is attached before Show, so it fires when this window
                    // closes. The call returns without waiting for the dialog to close.
                    dialog.Closed += closeHandler;
                    dialog.Show();
                }
            );
        }

        /// <summary>
        /// Shows a message box.
        /// </summary>
        public MessageBoxResult ShowMessage(string text, string caption)
        {
            return ShowMessage(text, caption, MessageBoxButton.OK);
        }

        /// <summary>
        /// Shows a message box.
        /// </summary>
        public MessageBoxResult ShowMessage(string text, string caption, MessageBoxButton button)
        {
            MessageBoxResult result = MessageBoxResult.None;

            _parent.Dispatcher.Invoke((Action)
                delegate
                {
                    result = MessageBox.Show(text, caption, button);
                }
            );

            return result;
        }

        /// <summary>
        /// Closes the active dialog.
        /// </summary>
        public void Close(bool dialogResult = true)
        {
            // Acts on the parent window itself. If the parent was opened with ShowDialog, setting
            // DialogResult closes it and passes the value back to that caller. Otherwise the
            // parent is simply closed and dialogResult is dropped.
            _parent.Dispatcher.Invoke((Action)
                delegate
                {
                    if (_parent.IsModal())
                    {
                        _parent.DialogResult = dialogResult;
                    }
                    else
                    {
                        _parent.Close();
                    }
                }
            );
        }
    }

}
