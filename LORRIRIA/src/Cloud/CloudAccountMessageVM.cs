/*
 * View model for a message dialog. It exposes a title, a message and optional link text for
 * binding, plus two commands. One command opens a URL in a browser; the other closes the dialog
 * through the view service with a true result.
 */
using ObdaLio.Helpers;

namespace LORRIRIA.Cloud
{
    public class CloudAccountMessageVM : LORRIRIA.Helper_Classes.ViewModelViewServiceBase
    {
        private readonly string _title;
        private readonly string _message;
        private readonly string _urlText;

        private readonly RelayCommand _urlCommand;
        private readonly RelayCommand _okCommand;

        public CloudAccountMessageVM(Helper_Classes.ViewService service, string title, string message, string url = null, string urlText = null)
            : base(service)
        {
            _title = title;
            _message = message;
            _urlText = urlText;

            // The lambda captures the url parameter rather than a field, so the link is fixed at
            // construction. With the default null, the null is passed to OpenBrowser as is.
            _urlCommand = new RelayCommand(a =>
            {
                Helpers.OpenBrowser(url);
            });
            _okCommand = new RelayCommand(a =>
            {
                // Closes through the ViewService given to the base constructor and passes true as
                // the dialog result.
                ViewService.Close(true);
            });
        }

        public string Title
        {
            get { return _title; }
        }

        public string Message
        {
            get { return _message; }
        }

        public string UrlText
        {
            get { return _urlText; }
        }
        
        public RelayCommand UrlCommand
        {
            get { return _urlCommand; }
        }

        public RelayCommand OkCommand
        {
            get { return _okCommand; }
        }
    }
}
