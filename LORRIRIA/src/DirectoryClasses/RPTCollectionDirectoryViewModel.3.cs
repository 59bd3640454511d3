/*
 * Shows a report collection as a folder node whose visible children are reports, while one report
 * of type 4 serves as the collection's header and holds its name. The constructor loads the
 * reports, then fetches the header or, when none exists, creates and saves one, logs it to the
 * audit trail and opens it for renaming. Renames change the header title and are written back when
 * edit mode ends. Additions and removals of reports in the directory are mirrored into the visible
 * list on the UI dispatcher, and collections accept no subfolders or copied folders.
 */
using System;
using System.Collections.ObjectModel; //For: ObservableCollection
using System.Linq; //For: Concat
using System.Windows;
using System.Windows.Input; //For: ICommand
using LORRIRIA.Database;
using LORRIRIA.Properties;
using LORRIRIA.Reports;
using LORRIRIA.Security;

namespace LORRIRIA.DirectoryClasses
{
	
	[System.Diagnostics.DebuggerDisplay("RPTCollectionDirectoryViewModel: {Name}")]
	public class RPTCollectionDirectoryViewModel : RPTDirectoryViewModel, LORRIRIA.DirectoryClasses.ICollectionViewModel
	{
		private MTReportCollection _collection;
		private PhantomReport _header;
		#region ctor
		public RPTCollectionDirectoryViewModel(LORRIRIA.Database.RPTCollectionDirectory directory, RPTDirectoryViewModel parent)
			:base(directory, parent)
		{
			//Force the reports to load.
			int tempCount = this.Reports.Count();
			RPTDirectory typedDirectory = directory as RPTDirectory;
			// Type 4 marks the header report; the Reports list filters it out, so it never appears
			// as a child.
			Report existingHeader = typedDirectory.Reports.FirstOrDefault(a => a.Type == 4);
			if (existingHeader != null)
			{
				this._header = RepositoryHub.Report.Fetch(existingHeader.ReportID) as PhantomReport;
			}
			else
			{
				//Create the header if it doesn't exist.
				this._header = new PhantomReport(Resources.NewCollection);
				DatabaseManager.ImportReport(this._header, typedDirectory);
				Secure.WriteToAuditTrail(string.Format(AuditTrailRes.SavedReportToDBFormat, this._header.Title));
				// A new collection starts in edit mode so the user can name it at once; leaving
				// edit mode later saves the header through CompleteNameEdit.
				this.IsInEditMode = true;
				this.IsSelected = true; //For addressing somewhat awkward UI.
			}
			//Finally assign the collection
			this._collection = new MTReportCollection(directory as RPTCollectionDirectory);
		}
		#endregion
		#region Name Property
		public override string Name
		{
			get
			{
				// The name lives on the header, so the header must be assigned in the constructor
				// before any read.
				return this._header.Title;
			}
			set
			{
				if (this._header.Title != value)
				{
					this._header.Title = value;
					this.OnPropertyChanged("Name");
				}
			}
		}
		protected override void CompleteNameEdit()
		{
			// Persists the header, including a changed title, when renaming ends.
			RepositoryHub.Report.Put(this._header);
		}
		#endregion
		
		#region Reports Property
		public override ReadOnlyObservableCollection<ReportDBPreviewViewModel> Reports
		{
			get
			{
				// Built once, and the AssociationChanged subscription is made in the same step, so
				// the handler is attached only once.
				if (this._sets == null)
				{
					if (DatabaseExtensions.CanLoadReports(this.Directory))
						this.Directory.Reports.Load();
					this._sets = new ObservableCollection<ReportDBPreviewViewModel>(DatabaseManager.GetReportsFromDirectory(this.Directory).Where(a => a.Type != 4).Select(val => new ReportDBPreviewViewModel(val, this._childCommands)).ToList());
					//Events.
					this.Directory.Reports.AssociationChanged += this.Reports_AssociationChanged;
				}
				return new ReadOnlyObservableCollection<ReportDBPreviewViewModel>(this._sets);
			}
		}
		void Reports_AssociationChanged(object sender, System.ComponentModel.CollectionChangeEventArgs e)
		{
			// Only non-header reports are mirrored. The list change is queued on the UI
			// dispatcher, but expansion and the header's RemoveSign call run at once, before the
			// new item shows.
			if (e.Element is Report)
				if ((e.Element as Report).Type != 4)
					switch (e.Action)
					{
						case System.ComponentModel.CollectionChangeAction.Add:
							ReportDBPreviewViewModel newDS = new ReportDBPreviewViewModel(e.Element as Report, this._childCommands);
							System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() =>
							                                                                     {
							                                                                     	this._sets.Add(newDS);
							                                                                     	this.OnPropertyChanged("Reports");
							                                                                     }));
							this.IsExpanded = true;
							this._header.RemoveSign();
							
							break;
						case System.ComponentModel.CollectionChangeAction.Remove:
							// Matched by reference to the removed Report; if no view model wraps
							// it, nothing is queued and the header is left as is.
							ReportDBPreviewViewModel model = Enumerable.FirstOrDefault(this._sets, a => a.Report == e.Element as Report);
							if (model != null)
							{
								Application.Current.Dispatcher.BeginInvoke(new Action(() =>
								                                                       {
								                                                       	this._sets.Remove(model);
								                                                       	this.OnPropertyChanged("Reports");
								                                                       }));
								this._header.RemoveSign();
							} break;
						default:
							break;
					}
		}
		#endregion
		#region CreateViewModelChild
		protected override DBDirectoryViewModel CreateViewModelChild(LORRIRIA.Database.Directory child)
		{
			// Collections hold only reports, so building a child folder node fails with an
			// exception.
			throw new NotSupportedException(ExceptionsRes.ReportCollectionCannotHaveChildren);
		}
		#endregion
		#region CanAddFolder
		public override bool CanAddFolder
		{
			get { return false; }
		}
		#endregion
		#region IconURI
		protected override Uri IconURI
		{
			get { return new Uri("pack://application:,,,/Images/ExplorerTreeIcons/Image05.ico", UriKind.Absolute); }
		}
		#endregion
		#region PreviewText
		public override string PreviewText
		{
			get
			{
				return string.Format(Resources.AddToCollectionPreviewTextFormat, this.Name);
			}
		}
		#endregion
		#region Directory
		public LORRIRIA.Database.RPTDirectory Directory
		{
			get { return this._directory as RPTDirectory; }
		}
		#endregion
		private void SaveCollection()
		{
			DialogHelpers.UISave(this._collection);
		}
		#region Copy
		public override bool CanCopyHere(DirectoryViewModel folder)
		{
			return false; //Cannot copy collections into collections.
		}
		#endregion
		#region Collection
		public MTReportCollection Collection
		{
			get { return this._collection; }
		}
		#endregion
		#region Commands
		private sealed class SaveCollectionCommand : ICommand
		{
			private readonly RPTCollectionDirectoryViewModel _owner;
			public SaveCollectionCommand(RPTCollectionDirectoryViewModel owner)
			{
				this._owner = owner;
			}
			/// <summary>
			/// CanExecute never changes, so the event keeps no handlers.
			/// </summary>
			public event EventHandler CanExecuteChanged { add { } remove { } }
			public bool CanExecute(object parameter)
			{
				return true;
			}
			public void Execute(object parameter)
			{
				this._owner.SaveCollection();
			}
		}
		private sealed class PropertiesCommand : ICommand
		{
			private readonly PhantomReport _report;
			public PropertiesCommand(PhantomReport report)
			{
				this._report = report;
			}
			public event EventHandler CanExecuteChanged { add { } remove { } }
			public bool CanExecute(object parameter)
			{
				return true;
			}
			public void Execute(object parameter)
			{
				// Opens the properties window modally with the header report as its data context.
				ReportPropertiesWindow window = new ReportPropertiesWindow();
				window.DataContext = this._report;
				window.ShowDialog();
			}
		}
		private sealed class SignCommand : ICommand
		{
			private readonly PhantomReport _report;
			public SignCommand(PhantomReport report)
			{
				this._report = report;
			}
			public event EventHandler CanExecuteChanged { add { } remove { } }
			public bool CanExecute(object parameter)
			{
				return true;
			}
			public void Execute(object parameter)
			{
				ElectronicSignatureDialog dialog = new ElectronicSignatureDialog();
				// The header is signed only when the dialog returns true; cancelling leaves it
				// unsigned.
				if (dialog.ShowDialog().Value)
					this._report.Sign(dialog.Signature);
			}
		}
		#endregion
	}
}
