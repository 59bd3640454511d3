/*
 * Represents a report collection as a tree node. The collection's name and signature live on a
 * header record of Type 4 stored inside the directory, and its other reports are listed as preview
 * view models. The constructor reuses an existing header or creates and imports a new one, then
 * opens the node for renaming. The Reports list is built lazily from the database and is kept in
 * step with the directory's report association events, with list changes dispatched to the UI
 * thread. The node cannot take sub-folders or dropped folders.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using LORRIRIA.Database;
using LORRIRIA.Helper_Classes;
using LORRIRIA.Properties;
using LORRIRIA.Reports;
using LORRIRIA.Security;

namespace LORRIRIA.DirectoryClasses;

public class RPTCollectionDirectoryViewModel : RPTDirectoryViewModel, ICollectionViewModel
{
    private MTReportCollection _collection;

    private PhantomReport _header;

    /// <summary>
    /// The displayed name is the header report's title, not a separately stored field.
    /// </summary>
    public override string Name
    {
        get
        {
            return _header.Title;
        }
        set
        {
            if (_header.Title != value)
            {
                _header.Title = value;
                OnPropertyChanged("Name");
            }
        }
    }

    protected override void CompleteNameEdit()
    {
        // Leaving edit mode writes the renamed header back to the database.
        DB.Report.Put(_header);
    }

    public override ReadOnlyObservableCollection<ReportDBPreviewViewModel> Reports
    {
        get
        {
            if (_sets == null)
            {
                // Builds the list only once. It loads the directory's reports when the database
                // allows it, and leaves out the Type 4 header so that only real reports appear.
                if (DB.CanLoadReports(Directory))
                {
                    Directory.Reports.Load();
                }
                _sets = new ObservableCollection<ReportDBPreviewViewModel>(DB.GetReportsFromDirectory(Directory).Where((report) => report.Type != 4).Select((Report val) => new ReportDBPreviewViewModel(val, _childCommands)).ToList());
                // The event is subscribed inside the null check, so it is attached only once.
                Directory.Reports.AssociationChanged += Reports_AssociationChanged;
            }
            return new ReadOnlyObservableCollection<ReportDBPreviewViewModel>(_sets);
        }
    }

    private void Reports_AssociationChanged(object sender, CollectionChangeEventArgs e)
    {
        // Ignores anything that is not a Report, and ignores the Type 4 header itself.
        if (!(e.Element is Report) || (e.Element as Report).Type == 4L)
        {
            return;
        }
        switch (e.Action)
        {
        case CollectionChangeAction.Add:
        {
            ReportDBPreviewViewModel newDS = new ReportDBPreviewViewModel(e.Element as Report, _childCommands);
            // The view model is created right away, but the list is changed on the UI dispatcher.
            // Because of this, Reports consumers see the change only after the dispatcher runs it.
            Application.Current.Dispatcher.BeginInvoke((Action)delegate
            {
                _sets.Add(newDS);
                OnPropertyChanged("Reports");
            });
            IsExpanded = true;
            // Any change to the collection's contents calls RemoveSign on the header.
            _header.RemoveSign();
            break;
        }
        case CollectionChangeAction.Remove:
        {
            ReportDBPreviewViewModel model = _sets.FirstOrDefault((ReportDBPreviewViewModel val) => val.Report == e.Element as Report);
            // Only a report that is actually in the list causes a removal and a RemoveSign call.
            if (model != null)
            {
                Application.Current.Dispatcher.BeginInvoke((Action)delegate
                {
                    _sets.Remove(model);
                    OnPropertyChanged("Reports");
                });
                _header.RemoveSign();
            }
            break;
        }
        }
    }

    public RPTCollectionDirectoryViewModel(RPTCollectionDirectory directory, RPTDirectoryViewModel parent)
        : base(directory, parent)
    {
        // Reading Reports forces the lazy list to be built and the association handler to be
        // attached before the header is created below. If the import raises an association change,
        // the Type 4 check in the handler ignores it.
        Reports.Count();
        RPTDirectory rptDirectory = _directory as RPTDirectory;
        // An existing Type 4 report in the directory is treated as the header and fetched by its
        // ID.
        if (rptDirectory.Reports.FirstOrDefault((Report a) => (int)a.Type == 4) is Report report)
        {
            _header = DB.Report.Fetch(report.ReportID) as PhantomReport;
        }
        else
        {
            // When no header exists, a new one titled with the default collection name is
            // imported, audited, selected and put straight into edit mode so the user can name it.
            _header = new PhantomReport(LORRIRIA.Properties.Resources.NewCollection);
            DB.ImportReport(_header, rptDirectory);
            Secure.WriteToAuditTrail(string.Format(AuditTrailRes.SavedReportToDBFormat, _header.Title));
            IsInEditMode = true;
            IsSelected = true;
        }
        _collection = new MTReportCollection(_directory as RPTCollectionDirectory);
    }

    public override bool CanAddFolder => false;

    protected override Uri IconURI => new Uri("/MT;component/Resources/Images/WindowCollection.ico", UriKind.Absolute);

    public override string PreviewText => string.Format(LORRIRIA.Properties.Resources.AddToCollectionPreviewTextFormat, Name);

    /// <summary>
    /// A collection has no sub-folders, so building a child node always throws.
    /// </summary>
    protected override DBDirectoryViewModel CreateViewModelChild(LORRIRIA.Database.Directory child)
    {
        throw new NotSupportedException(LORRIRIA.Properties.ExceptionsRes.ReportCollectionCannotHaveChildren);
    }

    public RPTDirectory Directory => _directory as RPTDirectory;

    private void SaveCollection()
    {
        DB.UISave(_collection);
    }

    /// <summary>
    /// No folder can ever be dropped onto a collection.
    /// </summary>
    public override bool CanCopyHere(DirectoryViewModel folder)
    {
        return false;
    }

    public MTReportCollection Collection => _collection;

    /// <summary>
    /// This command always runs, so its CanExecuteChanged accessors ignore subscribers and never
    /// raise the event.
    /// </summary>
    private sealed class SaveCollectionCommand : ICommand
    {
        private readonly RPTCollectionDirectoryViewModel _owner;

        public SaveCollectionCommand(RPTCollectionDirectoryViewModel owner)
        {
            _owner = owner;
        }

        public event EventHandler CanExecuteChanged
        {
            add
            {
            }
            remove
            {
            }
        }

        public bool CanExecute(object parameter)
        {
            return true;
        }

        public void Execute(object parameter)
        {
            // Delegates to the owner's private save, which passes the collection to DB.UISave.
            _owner.SaveCollection();
        }
    }

    private sealed class ShowReportPropertiesCommand : ICommand
    {
        private readonly PhantomReport _report;

        public ShowReportPropertiesCommand(PhantomReport report)
        {
            _report = report;
        }

        public event EventHandler CanExecuteChanged
        {
            add
            {
            }
            remove
            {
            }
        }

        public bool CanExecute(object parameter)
        {
            return true;
        }

        public void Execute(object parameter)
        {
            // Opens a modal properties window bound to the given report.
            ReportPropertiesWindow reportPropertiesWindow = new ReportPropertiesWindow();
            reportPropertiesWindow.DataContext = _report;
            reportPropertiesWindow.ShowDialog();
        }
    }

    private sealed class SignReportCommand : ICommand
    {
        private readonly PhantomReport _report;

        public SignReportCommand(PhantomReport report)
        {
            _report = report;
        }

        public event EventHandler CanExecuteChanged
        {
            add
            {
            }
            remove
            {
            }
        }

        public bool CanExecute(object parameter)
        {
            return true;
        }

        public void Execute(object parameter)
        {
            ElectronicSignatureDialog electronicSignatureDialog = new ElectronicSignatureDialog();
            // The report is signed with the entered signature only when the dialog returns true.
            if (electronicSignatureDialog.ShowDialog().Value)
            {
                _report.Sign(electronicSignatureDialog.Signature);
            }
        }
    }
}
