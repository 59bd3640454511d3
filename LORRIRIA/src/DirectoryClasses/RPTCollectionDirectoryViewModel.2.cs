/*
 * Presents a database folder as a report collection node in the tree. The constructor loads the
 * folder's reports when allowed, then takes the first CollectionHeader-type report as the header
 * or, if none exists, creates one, imports it into the folder, writes an audit entry and starts
 * the node selected and in edit mode. The header supplies the displayed name and signature, and
 * the save, properties and sign menu commands act on it or on the MTReportCollection built over
 * the same folder. Reports builds the member list once, skipping the header, and then follows the
 * folder's AssociationChanged events. List updates are queued onto the UI dispatcher, and every
 * membership change clears the header's signature.
 */
using LORRIRIA.Database;
using LORRIRIA.Helper_Classes;
using LORRIRIA.Properties;
using LORRIRIA.Reports;
using LORRIRIA.Security;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;

namespace LORRIRIA.DirectoryClasses
{
    /// <summary>
    /// Tree node for a report collection stored as a database folder. The folder's CollectionHeader-type
    /// report acts as the header that holds the name and signature, and the other reports are the
    /// members.
    /// </summary>
    public class RPTCollectionDirectoryViewModel : RPTDirectoryViewModel, ICollectionViewModel
    {
        /// <summary>
        /// Collection object built over the same folder; the save command passes it to the save
        /// dialog, and the Collection property exposes it.
        /// </summary>
        readonly MTReportCollection _collection;
        /// <summary>
        /// Header report holding the collection's title and signature; Name reads and writes its
        /// title, the properties and sign commands act on it, and membership changes remove its
        /// signature.
        /// </summary>
        readonly PhantomReport _header;
        public RPTCollectionDirectoryViewModel(RPTCollectionDirectory directory, RPTDirectoryViewModel parent)
            : base(directory, parent)
        {
            // The folder's reports are loaded so the header is found; the member list is built
            // when Reports is read, after the child commands exist.
            if (Directory.CanLoadReports())
            {
                DatabaseManager.PopulateFolder(_directory);
            }
            // Directory casts _directory to RPTDirectory, so this is the folder itself, whose
            // loaded reports are searched for the header.
            var header = Directory as RPTDirectory;
            // Only the first CollectionHeader-type report in the folder is used as the header.
            Report rpt = header.Reports.FirstOrDefault(a => a.Type == (long)ReportType.CollectionHeader);

            if (rpt != null)
            {
                // The header is fetched in full from the repository by its ID rather than used as
                // the folder's list entry.
                _header = RepositoryHub.Report.Fetch(rpt.ReportID) as PhantomReport;
            }
            else
            {
                // With no header in the folder, a new one titled with the default new-collection
                // text is imported so that later loads find it, and the import is logged to the
                // audit trail.
                _header = new PhantomReport(Resources.NewCollection);
                DatabaseManager.ImportReport(_header, header);
                Secure.WriteToAuditTrail(string.Format(AuditTrailRes.SavedReportToDBFormat, _header.Title));
                // The newly created collection starts selected and in edit mode, so its name can
                // be changed straight away and then saved through CompleteNameEdit.
                IsInEditMode = true;
                IsSelected = true;
            }
            // Built after the header is settled, so the collection object is created over a folder
            // that already holds its header report.
            _collection = new MTReportCollection(Directory as RPTCollectionDirectory);

        }
        protected override void InitializeCommandsInternal()
        {
            base.InitializeCommandsInternal();
            // A null entry goes in after the base commands, ahead of the three collection
            // commands.
            _menuItems.Add(null);
            // Save targets this view model so it can reach _collection, while properties and sign
            // are handed the header report directly; each name is bound to its localized resource
            // so it follows the current language.
            CommandViewModel save = new CommandViewModel(new SaveCollectionCommand(this), Resources.SaveToFile);
            LocalizationHelpers.BindLocalizedStringToObject(save, nameof(Resources.SaveToFile), nameof(save.Name));
            _menuItems.Add(save);
            CommandViewModel properties = new CommandViewModel(new ShowPropertiesCommand(_header), Resources.ViewProperties);
            LocalizationHelpers.BindLocalizedStringToObject(properties, nameof(Resources.ViewProperties), nameof(properties.Name));
            _menuItems.Add(properties);
            CommandViewModel sign = new CommandViewModel(new SignCommand(_header), Resources.Sign);
            LocalizationHelpers.BindLocalizedStringToObject(sign, nameof(Resources.Sign), nameof(sign.Name));
            _menuItems.Add(sign);
        }
        /// <summary>
        /// The node's name is the header's title; a change notification is raised only when the
        /// value differs, and the new title is stored only when CompleteNameEdit runs.
        /// </summary>
        public override string Name
        {
            get { return _header.Title; }
            set
            {
                if (_header.Title != value)
                {
                    _header.Title = value;
                    OnPropertyChanged(nameof(Name));
                }
            }
        }
        protected override void CompleteNameEdit()
        {
            // Writes the header, with its possibly renamed title, back through the report
            // repository.
            RepositoryHub.Report.Put(_header);
        }
        ObservableCollection<ReportDBPreviewViewModel> _sets;
        /// <summary>
        /// The list is built only on the first read; later reads wrap the same _sets in a new
        /// read-only view, so the AssociationChanged handler is attached once.
        /// </summary>
        public override ReadOnlyObservableCollection<ReportDBPreviewViewModel> Reports
        {
            get
            {
                if (_sets == null)
                {
                    // The association is loaded only when CanLoadReports allows it; otherwise
                    // the list is built from whatever is already loaded.
                    if (Directory.CanLoadReports())
                    {
                        DatabaseManager.PopulateFolder(_directory);
                    }
                    _sets = new ObservableCollection<ReportDBPreviewViewModel>(
                        DatabaseManager.GetReportsFromDirectory(Directory).Where(a => a.Type != (long)ReportType.CollectionHeader).Select(val =>
                        {
                            // Each member report gets a preview view model sharing this node's
                            // child commands, so members offer the same commands.
                            var copy = val;
                            return new ReportDBPreviewViewModel(copy,_childCommands);
                        }).ToList());
                    // Attached only after _sets exists, so the handler below always has a list to
                    // update.
                    Directory.Reports.AssociationChanged += Reports_AssociationChanged;
                }
                return new ReadOnlyObservableCollection<ReportDBPreviewViewModel>(_sets);
            }
        }

        /// <summary>
        /// Ignores non-Report elements and the header. On Add, a preview view model is created
        /// here, the insertion is queued on the dispatcher, the node expands and the header's
        /// signature is removed. On Remove, the preview is matched by report reference; if one is
        /// found, its removal is queued and the signature removed, and if none is found nothing
        /// changes. Other actions are ignored.
        /// </summary>
        void Reports_AssociationChanged(object sender, CollectionChangeEventArgs e)
        {
            if (e.Element is Report )
            {
                if ((e.Element as Report).Type!= (byte) ReportType.CollectionHeader)
                {
                    switch (e.Action)
                    {
                        case CollectionChangeAction.Add:
                            var newDS = new ReportDBPreviewViewModel(e.Element as Report, this._childCommands);
                            // The list change and the Reports notification run later on the UI
                            // thread, and the preview view model has already been built on the
                            // thread that raised the event.
                            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                            {
                                _sets.Add(newDS);
                                OnPropertyChanged(nameof(Reports));
                            }));
                            IsExpanded = true;
                            _header.RemoveSign();
                            break;
                        case CollectionChangeAction.Remove:
                            var model = _sets.FirstOrDefault(a => a.Report == e.Element as Report);
                            if (model != null)
                            {
                                Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                                {
                                    _sets.Remove(model);
                                    OnPropertyChanged(nameof(Reports));
                                }));
                                _header.RemoveSign();
                            }
                            break;
                    }
                }
            }
        }
        /// <summary>
        /// A collection holds only reports, so creating any child folder view model fails with this
        /// exception.
        /// </summary>
        protected override DBDirectoryViewModel CreateViewModelChild(Directory child)
        {
            throw new NotSupportedException(ExceptionsRes.ReportCollectionCannotHaveChildren);
        }
        /// <summary>
        /// Matches CreateViewModelChild: a collection never offers to add a subfolder.
        /// </summary>
        public override bool CanAddFolder
        {
            get
            {
                return false;
            }
        }
        protected override Uri IconURI
        {
            get { return new Uri("pack://application:,,,/Images/ReportCollection.ico", UriKind.Absolute); }
        }
        #region IReportPreview
        public override string PreviewText
        {
            get
            {
                // Fills the collection's preview format with the header title, through Name.
                return string.Format(Resources.AddToCollectionPreviewTextFormat, Name);
            }
        }
        #endregion
        public RPTDirectory Directory
        {
            get
            {
                return _directory as RPTDirectory;
            }
        }
        void SaveCollection()
        {
            // Opens the save dialog for the collection object built in the constructor.
            var result = DialogHelpers.UISave(_collection);
        }
        public override bool CanCopyHere(DirectoryViewModel folder)
        {
            // Nothing can be copied into a collection node.
            return false;
        }
        public MTReportCollection Collection { get { return _collection; } }

        /// <summary>
        /// Menu command that saves the collection to a file; it is enabled only when the current
        /// user has the SavePrintDatasets permission.
        /// </summary>
        class SaveCollectionCommand : ICommand
        {
            readonly RPTCollectionDirectoryViewModel _owner;
            public SaveCollectionCommand(RPTCollectionDirectoryViewModel owner)
            {
                _owner = owner;
            }
            public bool CanExecute(object parameter)
            {
                return Secure.CurrentUserHasPermission(UserPermissions.SavePrintDatasets);
            }
            /// <summary>
            /// Relies on WPF's CommandManager requery instead of raising its own events, so
            /// availability is rechecked whenever WPF asks the commands to re-evaluate.
            /// </summary>
            public event EventHandler CanExecuteChanged { add { CommandManager.RequerySuggested += value; } remove { CommandManager.RequerySuggested -= value; } }
            public void Execute(object parameter)
            {
                _owner.SaveCollection();
            }
        }

        class ShowPropertiesCommand : ICommand
        {
            readonly PhantomReport _report;
            public ShowPropertiesCommand(PhantomReport report)
            {
                _report = report;
            }
            public bool CanExecute(object parameter)
            {
                // Viewing properties is blocked only once the trial has expired.
                return !Secure.IsTrialExpired;
            }
            public event EventHandler CanExecuteChanged { add { CommandManager.RequerySuggested += value; } remove { CommandManager.RequerySuggested -= value; } }
            public void Execute(object parameter)
            {
                // Shows a modal properties window whose data context is the header report.
                var window = new ReportPropertiesWindow();
                window.DataContext = _report;
                window.ShowDialog();
            }
        }

        class SignCommand : ICommand
        {
            readonly PhantomReport _report;
            public SignCommand(PhantomReport report)
            {
                _report = report;
            }
            public bool CanExecute(object parameter)
            {
                // All five must hold: security is enabled, the header is neither signed nor
                // locked, the user has SignReports permission and the trial has not expired.
                return Secure.IsEnabled && !_report.IsSigned && !_report.IsLocked && Secure.CurrentUserHasPermission(UserPermissions.SignReports) && !Secure.IsTrialExpired;
            }
            public event EventHandler CanExecuteChanged { add { CommandManager.RequerySuggested += value; } remove { CommandManager.RequerySuggested -= value; } }
            public void Execute(object parameter)
            {
                var dialog = new ElectronicSignatureDialog();
                // The header is signed only when the signature dialog closes with a true result.
                if (dialog.ShowDialog().Value)
                {
                    _report.Sign(dialog.Signature);
                }
            }
        }
    }
}
