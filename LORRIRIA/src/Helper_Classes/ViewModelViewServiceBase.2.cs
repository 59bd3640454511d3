using MTCommon;
using ObdaLio.Helpers;

namespace LORRIRIA.Helper_Classes
{
    /// <summary>
    /// Class that functions like the ViewModelBase class, but also allows the 
    /// reference of a ViewService, which is useful for showing dialogs and managing
    /// owners.
    /// </summary>
    public abstract class ViewModelViewServiceBase : NotifyPropertyChangedBase
    {
        public ViewService ViewService { get; private set; }

        public RelayCommand CloseCommand { get; private set; }
        /// <summary>
        /// Any parameter other than a bool is treated as a true dialog result.
        /// </summary>
        private void DoClose(object dialogResult)
        {
            if (dialogResult is bool)
            {
                // OnClosing runs before the window is closed, so derived classes can act while the
                // view is still open.
                this.OnClosing((bool)dialogResult);
                ViewService.Close((bool)dialogResult);
            }
            else
            {
                OnClosing(true);
                ViewService.Close(true);
            }
        }

        protected virtual void OnClosing(bool dialogResult) { }
    }
}
