/*
 * Provides a context-menu entry that adds items to a report that is already open in the main
 * window, with one submenu entry per open report. It subscribes to the main window's
 * document-window collection and raises a change notification for the submenu whenever documents
 * open or close, so the menu rebuilds itself. Every submenu entry shares the single
 * AddToReportCommand, which is enabled only when a report is open and the trial has not expired.
 */
using System;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using System.Windows;
using ActiproSoftware.Windows.Controls.Docking;
using ObdaLio.Helpers;
using LORRIRIA.Helper_Classes;
using LORRIRIA.Properties;
using LORRIRIA.Reports;
using LORRIRIA.Security;

namespace LORRIRIA.DirectoryClasses;

public class OpenReportsCommandViewModel : CommandViewModel
{
    public RelayCommand AddToReportCommand;

    private MainWindow _windowReference;

    public OpenReportsCommandViewModel(Action<object> execute)
        : base(null, LORRIRIA.Properties.Resources.AddToCurrentReport)
    {
        if (_windowReference == null)
        {
            // The main window may not exist yet, or may not be a MainWindow, when this is built.
            // In that case the ChildCommands getter retries the lookup and subscription later.
            _windowReference = Application.Current.MainWindow as MainWindow;
            if (_windowReference != null)
            {
                _windowReference.dockSite.DocumentWindows.CollectionChanged += DocumentWindows_CollectionChanged;
            }
        }
        AddToReportCommand = new RelayCommand(execute, CanExecute);
        // The base class is given a null command, so the real command is attached here once it has
        // been created.
        base.Command = AddToReportCommand;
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
            // Builds a fresh list on every read. Each open report becomes an entry that reuses
            // AddToReportCommand and takes the report as its third argument.
            return new ObservableCollection<CommandViewModel>(MainWindow.OpenReports.Select((MTReport val) => new CommandViewModel(AddToReportCommand, val.Title, val)));
        }
        set
        {
            base.ChildCommands = value;
        }
    }

    private void DocumentWindows_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
    {
        // The notification is queued on the window's dispatcher instead of being raised inline
        // from the collection-change handler.
        _windowReference.Dispatcher.BeginInvoke((Action)delegate
        {
            OnPropertyChanged("ChildCommands");
        });
    }

    private bool CanExecute(object nullObj)
    {
        if (_windowReference == null)
        {
            return false;
        }
        // The command is disabled when there is no window or no open report. Otherwise it is
        // enabled unless the trial has expired.
        if (MainWindow.OpenReports.FirstOrDefault() != null)
        {
            return !Secure.IsTrialExpired;
        }
        return false;
    }
}
