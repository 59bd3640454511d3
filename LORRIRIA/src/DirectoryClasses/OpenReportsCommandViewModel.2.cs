/*
 * Offers an Add to Current Report command whose submenu lists the reports open in the main window.
 * It listens to the main window's document collection. When documents open or close, it posts a
 * ChildCommands change notification through the window's dispatcher, so the submenu is rebuilt on
 * the UI thread. Each submenu entry reuses the same AddToReportCommand and carries its own report
 * object.
 */
using System.Collections.Specialized;
using System.Linq;
using LORRIRIA.Helper_Classes;
using LORRIRIA.Properties;
using System;
using System.Collections.ObjectModel;
using System.Windows;
using LORRIRIA.Reports;
using LORRIRIA.Security;

namespace LORRIRIA.DirectoryClasses
{
    public class OpenReportsCommandViewModel : CommandViewModel
    {
        public ObdaLio.Helpers.RelayCommand AddToReportCommand;
        private MainWindow _windowReference;

        public OpenReportsCommandViewModel(Action<object> execute)
            : base(null, Resources.AddToCurrentReport)
        {
            // The main window may not exist yet when this runs; the ChildCommands getter retries
            // the lookup and the subscription later.
            _windowReference = Application.Current.MainWindow as MainWindow;
            if (_windowReference != null)
            {
                _windowReference.dockSite.DocumentWindows.CollectionChanged += DocumentWindows_CollectionChanged;
            }
            AddToReportCommand = new ObdaLio.Helpers.RelayCommand(execute, CanExecute);
            this.Command = AddToReportCommand;
        }

        public override ObservableCollection<CommandViewModel> ChildCommands
        {
            get
            {
                if (_windowReference == null)
                {
                    _windowReference = Application.Current.MainWindow as MainWindow;
                    if (_windowReference != null)
                    {
                        _windowReference.dockSite.DocumentWindows.CollectionChanged += DocumentWindows_CollectionChanged;
                    }
                }

                // Rebuilt on each read from MainWindow.OpenReports, with each report's Title as
                // the entry name and the report itself passed as the third argument.
                return new ObservableCollection<CommandViewModel>(
                    MainWindow.OpenReports.Select(
                        val => new CommandViewModel(AddToReportCommand, val.Title, val)));
            }
            set
            {
                base.ChildCommands = value;
            }
        }

        void DocumentWindows_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // BeginInvoke queues the notification on the window's dispatcher instead of raising it
            // inside the collection change handler.
            _windowReference.Dispatcher.BeginInvoke(new Action(this.RaiseCommandManagerRequerySuggested));
        }

        /// <summary>
        /// Example: with the window found and two open reports, the result depends only on the
        /// trial state; with no open reports, it is false.
        /// </summary>
        private bool CanExecute(object nullObj)
        {
            if (_windowReference == null)
                return false;

            if (MainWindow.OpenReports.FirstOrDefault() == null)
                return false;

            return !Secure.IsTrialExpired;
        }

        private void RaiseCommandManagerRequerySuggested()
        {
            OnPropertyChanged("ChildCommands");
        }
    }
}
