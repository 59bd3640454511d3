/*
 * Base view model bound to a ViewService. Its CloseCommand first gives subclasses the OnClosing
 * hook, then closes the view through the service.
 */
using ObdaLio.Helpers;
using MTCommon;
using VelleNix.Helpers;

namespace LORRIRIA.Helper_Classes
{
    public abstract class ViewModelViewServiceBase : NotifyPropertyChangedBase
    {
        #region Properties
        public ViewService ViewService { get; private set; }
        public RelayCommand CloseCommand { get; private set; }
        #endregion

        #region Constructors
        protected ViewModelViewServiceBase(ViewService viewService)
        {
            ViewService = viewService;
            CloseCommand = new RelayCommand(DoClose);
        }
        #endregion

        #region Methods
        private void DoClose(object dialogResult) 
        {
            // A bool command parameter becomes the dialog result. Any other parameter, including
            // null, closes with true.
            if (dialogResult is bool)
            {
                OnClosing((bool)dialogResult);
                ViewService.Close((bool)dialogResult);
            }
            else
            {
                OnClosing(true);
                ViewService.Close();
            }
        }

        /// <summary>
        /// Runs before the view is closed and receives the same result that is passed to Close.
        /// </summary>
        protected virtual void OnClosing(bool dialogResult) { }
        #endregion

    }
}
