/*
 * A directory view model that shows search results. Its report list comes from a collection
 * assigned from outside, not from a stored folder. It cannot have child folders, folders cannot be
 * added, nothing can be copied into it, and Directory always returns null.
 */
using PRIRONOR;
using LORRIRIA.Database;
using LORRIRIA.Helper_Classes;
using LORRIRIA.Security;
using LORRIRIA.DirectoryClasses;
using System.Collections.ObjectModel;
using System;

namespace LORRIRIA.DirectoryClasses
{
  public class RPTSearchResultsViewModel : RPTDirectoryViewModel
  {
    #region Public

    public CommandsViewModel ChildCommands
    {
      get { return _childCommands; }
    }

    public override string Name
    {
      get { return _Name; }
      set
      {
        // Assigning the same string raises no change notification.
        if (value == _Name) return;
        _Name = value;
        OnPropertyChanged("Name");
      }
    }


    #endregion // Public

    #region Private

    #region Create ViewModel

    protected override DBDirectoryViewModel CreateViewModelChild(Directory child)
    {
      throw new NotImplementedException(Properties.ExceptionsRes.CannotHaveChildren);
    }

    #endregion

    public override bool CanAddFolder
    {
      get
      {
        return false;
      }
    }

    public DSDirectory Directory
    {
      get { return null; }
    }

    public ObservableCollection<ReportDBPreviewViewModel> SearchReports 
    { 
      get { return _SearchReports; } 
      set
      {
        // This compares references, so assigning the same collection instance again does nothing.
        // A new instance raises change notifications for both SearchReports and Reports, so
        // bindings to Reports fetch the new wrapper.
        if (value == _SearchReports) return;
        _SearchReports = value;
        OnPropertyChanged("SearchReports");
        OnPropertyChanged("Reports");
      }
    }

    public override ReadOnlyObservableCollection<ReportDBPreviewViewModel> Reports
    { 
      // Each read returns a new read-only wrapper over the current collection. It throws
      // ArgumentNullException if SearchReports has not been assigned yet.
      get { return new ReadOnlyObservableCollection<ReportDBPreviewViewModel>(_SearchReports); }
    }

    public override bool CanCopyHere(DirectoryViewModel folder)
    {
      return false;
    }

    string _Name;
    ObservableCollection<ReportDBPreviewViewModel> _SearchReports;

    #endregion // Private
  }
}
