/*
 * Wraps a WPF window so view models can open dialogs it owns, show message boxes and close it.
 * Each method runs its work on the parent's dispatcher with a synchronous Invoke. Callers on other
 * threads therefore block until the UI thread has done the work, and they get results such as the
 * dialog or message box outcome back directly.
 */
using System;
using System.Windows;
using System.Windows.Interop;

namespace LORRIRIA.Helper_Classes
{
    public sealed class ViewService : IViewService
    {
        #region Fields
        private Window _parent;
        private readonly IntPtr _handle;
        #endregion

        #region Properties
        public Window Parent { get { return _parent; } }
        public IntPtr Handle { get { return _handle; } }
        #endregion

        #region Constructor
        public ViewService(Window parent)
        {
            if (parent == null)
                throw new ArgumentNullException(Letters.CCA);

            _parent = parent;
            // The handle is read once; WindowInteropHelper gives IntPtr.Zero if the window has no
            // native handle yet, and this value is never refreshed.
            _handle = new WindowInteropHelper(parent).Handle;
        }
        #endregion

        #region Methods
        public bool? ShowDialog(Window dialog)
        {
            bool? result = null;
            _parent.Dispatcher.Invoke(new Action(() =>
            {
                // Setting Owner ties the dialog to the parent window, so it stays in front of the
                // parent.
                dialog.Owner = _parent;
                result = dialog.ShowDialog();
            }));
            return result;
        }

        public void Show(Window dialog, EventHandler closeHandler)
        {
            _parent.Dispatcher.Invoke(new Action(() =>
            {
                dialog.Owner = _parent;
                // Show returns at once, so this handler is how the caller learns that the window
                // has closed.
                dialog.Closed += closeHandler;
                dialog.Show();
            }));
        }

        public MessageBoxResult ShowMessage(string text, string caption)
        {
            return ShowMessage(text, caption, MessageBoxButton.OK);
        }

        public MessageBoxResult ShowMessage(string text, string caption, MessageBoxButton button)
        {
            MessageBoxResult result = MessageBoxResult.None;
            _parent.Dispatcher.Invoke(new Action(() => 
            {
                result = MessageBox.Show(text, caption, button);
            }));
            return result;
        }

        public void Close(bool dialogResult = true)
        {
            _parent.Dispatcher.Invoke(new Action(() => 
            {
                // When IsModal reports true, setting DialogResult closes the window and ends its
                // ShowDialog call with that value. Otherwise the window is closed directly and
                // dialogResult is ignored.
                if (_parent.IsModal())
                {
                    _parent.DialogResult = dialogResult;
                }
                else
                {
                    _parent.Close();
                }
            }));
        }
        #endregion
    }
}
