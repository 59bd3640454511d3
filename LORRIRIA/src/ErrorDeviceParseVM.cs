/*
 * View model for a report text box and an OK command. OK closes the view with true and is enabled
 * only while ReportText holds non-whitespace text.
 */
using ObdaLio.Helpers;
using LORRIRIA.Helper_Classes;
using System;
using System.Security.Cryptography;

namespace LORRIRIA
{
    public class ErrorDeviceParseVM : ViewModelViewServiceBase
    {
        #region Private Fields

        private string _reportText;
        private readonly RelayCommand _okCommand;

        #endregion Private Fields

        #region Public Constructors

        public ErrorDeviceParseVM(ViewService service) : base(service)
        {
            _okCommand = new RelayCommand(_ => ViewService.Close(true), _ => !string.IsNullOrWhiteSpace(ReportText));
        }

        #endregion Public Constructors

        #region Public Properties

        public string ReportText
        {
            get => _reportText;
            set
            {
                // Assigning an equal value raises no PropertyChanged.
                if (object.Equals(_reportText, value))
                    return;

                _reportText = value;
                OnPropertyChanged(nameof(ReportText));
            }
        }

        public RelayCommand OkCommand => _okCommand;

        #endregion Public Properties
    }
}
