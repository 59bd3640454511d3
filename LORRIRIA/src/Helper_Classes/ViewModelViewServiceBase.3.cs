using MTCommon;
using ObdaLio.Helpers;

namespace LORRIRIA.Helper_Classes
{
    /// <summary>
    /// A base view model that fires events when properties are changed that
    /// the UI can bind to.
    /// </summary>
    public abstract class ViewModelViewServiceBase : NotifyPropertyChangedBase
    {
        #region Constructors

        protected ViewModelViewServiceBase(ViewService viewService)
        {
            this.ViewService = viewService;
            CloseCommand = new RelayCommand(this.DoClose);
        }

        #endregion

        #region Properties

        public ViewService ViewService { get; private set; }
        public RelayCommand CloseCommand { get; private set; }

        #endregion //Properties

        #region Methods
        /// <summary>
        /// Closes the window.
        /// </summary>
        /// <param name="dialogResult">The dialog result.</param>
        private void DoClose(object dialogResult)
        {
            // Only a boxed bool is passed through as the result. Null or any other parameter
            // closes with true. OnClosing always runs before the view service closes.
            if (dialogResult is bool)
            {
                OnClosing((bool)dialogResult);
                this.ViewService.Close((bool)dialogResult);
            }
            else
            {
                OnClosing(true);
                this.ViewService.Close(true);
            }
        }

        /// <summary>
        /// Hook called just before closing, with the same result that is passed to
        /// ViewService.Close.
        /// </summary>
        protected virtual void OnClosing(bool dialogResult) { }
        #endregion //Methods
    }
}
