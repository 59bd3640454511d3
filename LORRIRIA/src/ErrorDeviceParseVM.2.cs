/*
 * View model for a dialog that collects report text. Its OK command closes the view through the
 * service passed in from the base class, with a true result. The command can run only while
 * ReportText holds at least one non-whitespace character.
 */
using System;

using ch = LORRIRIA.Helper_Classes.UserText;
using LORRIRIA.Helper_Classes;
using LORRIRIA.Properties;
using VelleNix;
using VelleNix.Devices.Base;
using System.ServiceModel;
using System.Windows;
using System.Windows.Controls;
using ObdaLio;
using Xceed.Wpf.Toolkit;
using ObdaLio.Helpers;


namespace LORRIRIA
{
    public class ErrorDeviceParseVM : ViewModelViewServiceBase
    {
        public ErrorDeviceParseVM(ViewService service) : base(service)
        {
            _okCommand = new RelayCommand(_ => ViewService.Close(true), _ => !String.IsNullOrWhiteSpace(ReportText));
        }

        #region ErrorDeviceParseVM properties

        private string _reportText;
        public string ReportText
        {
            get { return _reportText; }
            set
            {
                // An equal value returns early, so setting the same text raises no change
                // notification.
                if (Equals(_reportText, value)) return;
                _reportText = value;
                OnPropertyChanged("ReportText");
            }
        }

        private readonly RelayCommand _okCommand;
        public RelayCommand OkCommand { get { return _okCommand; } }
        
        #endregion

    }
}
