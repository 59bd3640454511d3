using LORRIRIA.Database;
using LORRIRIA.Helper_Classes;
using LORRIRIA.Properties;
using System;
using System.Collections.ObjectModel;

namespace LORRIRIA.DirectoryClasses
{
	public class RPTSearchResultsViewModel : RPTDirectoryViewModel
	{
		public CommandsViewModel ChildCommands
		{
			get
			{
				// The commands are built lazily on first read and then reused.
				if (_childCommands == null)
					InitializeCommands();
				return _childCommands;
			}
		}

		private string _Name;
		public override string Name
		{
			get { return _Name; }
			set
			{
				if (value == _Name)
					return;

				_Name = value;
				OnPropertyChanged("Name");
			}
		}

		protected override DBDirectoryViewModel CreateViewModelChild(Database.Directory child)
		{
			// A search results folder never has subfolders, so building a child view model is
			// refused.
			throw new NotImplementedException(ExceptionsRes.CannotHaveChildren);
		}

		public override bool CanAddFolder
		{
			get { return false; }
            }

		public DSDirectory Directory
		{
			get { return null; }
		}

        private ObservableCollection<ReportDBPreviewViewModel> _SearchReports;
        /// <summary>
        /// Gets or sets the reports found by the search.
        /// </summary>
        public ObservableCollection<ReportDBPreviewViewModel> SearchReports
        {
            get { return _SearchReports; }
            set
            {
                if (value == _SearchReports)
                    return;
                _SearchReports = value;
                // Setting SearchReports raises Reports and Warnings, because bindings read the
                // results through those two properties.
                OnPropertyChanged("Reports");
                OnPropertyChanged("Warnings");
            }

        }

        public override ReadOnlyObservableCollection<ReportDBPreviewViewModel> Reports
        {
            // A new read-only wrapper is built on every read, so callers cannot change the
            // results. This throws while SearchReports is still null.
            get { return new ReadOnlyObservableCollection<ReportDBPreviewViewModel>(_SearchReports); }
        }

        public override bool CanCopyHere(DirectoryViewModel folder)
        {
            return false;
        }
    }
}
