/*
 * View model for a message dialog that shows a title, a message and link text. It offers one
 * command that opens a link in a browser and one that closes the dialog through the view service
 * passed to the base class.
 */
using ObdaLio.Helpers;
using LORRIRIA.Helper_Classes;

namespace LORRIRIA.Cloud
{
    public class CloudAccountMessageVM : ViewModelViewServiceBase
    {
        #region Public Properties

        public string Title { get { return _title; } }
        private readonly string _title;

        public string Message { get { return _message; } }
        private readonly string _message;

        public string UrlText { get { return _urlText; } }
        private readonly string _urlText;

        public RelayCommand UrlCommand { get { return _urlCommand; } }
        private readonly RelayCommand _urlCommand;

        public RelayCommand OkCommand { get { return _okCommand; } }
        private readonly RelayCommand _okCommand;

        #endregion Public Properties

        #region Constructor

        /// <summary>
        /// The url is not kept in a field; only the UrlCommand lambda captures it, so the link
        /// cannot change after construction.
        /// </summary>
        public CloudAccountMessageVM(ViewService service, string title, string message, string url, string urlText)
            : base(service)
        {
            //Store the local variables
            _title = title;
            _message = message;
            _urlText = urlText;

            //Create the commands
            _urlCommand = new RelayCommand(o => Helpers.OpenBrowser(url));
            // Closing with true reports a positive result through the view service; this is the
            // only command here that closes the view.
            _okCommand = new RelayCommand(o => ViewService.Close(true));
        }

        #endregion
    }
}
