/*
 * Shows the reports collections that are currently open as a top-level tree node. The first read
 * of Children builds one ReportCollectionViewModel per entry in RepositoryHub.OpenCollections and
 * then subscribes to that collection's changes, so later opens and closes are mirrored into the
 * same _sets instance. The node cannot be renamed, edited or used as a copy target.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Diagnostics;
using System.Linq;
using LORRIRIA.Database;
using LORRIRIA.Helper_Classes;
using LORRIRIA.Properties;
using System.Collections;

namespace LORRIRIA.DirectoryClasses
{
    public class RPTCollectionFileDirectoryViewModel : DirectoryViewModel
    {
        #region Fields
        /// <summary>
        /// Null until Children is first read. After that, OpenCollections_CollectionChanged keeps
        /// it in step with RepositoryHub.OpenCollections.
        /// </summary>
        ObservableCollection<ReportCollectionViewModel> _sets;
        #endregion

        #region Constructors
        public RPTCollectionFileDirectoryViewModel()
            : base(null)
        {
        }
        #endregion

        #region Public Properties
        public ReadOnlyObservableCollection<ReportCollectionViewModel> Children
        {
            get
            {
                // The snapshot is built and the handler attached only once, on the first read.
                // _sets is assigned before the subscription, so the handler never sees it null.
                // Each later read wraps the same _sets in a new read-only view.
                if (_sets == null)
                {
                    _sets = new ObservableCollection<ReportCollectionViewModel>(RepositoryHub.OpenCollections.Select(val => new ReportCollectionViewModel(val,this)));
                    RepositoryHub.OpenCollections.CollectionChanged+=new NotifyCollectionChangedEventHandler(OpenCollections_CollectionChanged);
                }
                return new ReadOnlyObservableCollection<ReportCollectionViewModel>(_sets);
            }
        }

        #endregion

        #region Event Handlers
        private void OpenCollections_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            switch (e.Action)
            {
                // Each added collection is marked selected as it is appended, and the node is
                // expanded so the new entries are visible.
                case NotifyCollectionChangedAction.Add:
                    foreach (LORRIRIA.Reports.MTReportCollection coll in e.NewItems)
                    {
                        _sets.Add(new ReportCollectionViewModel(coll, this));
                        _sets.Last().IsSelected = true;
                    }
                    IsExpanded = true;
                    break;
                case NotifyCollectionChangedAction.Remove:
                    foreach (LORRIRIA.Reports.MTReportCollection coll in e.OldItems)
                    {
                        // Matches on the wrapped collection reference, not on equality of names or
                        // contents.
                        var model = _sets.First(a => a.Collection == coll);
                        _sets.Remove(model);
                    }
                    break;
                // Replace, Move and Reset only break into an attached debugger and leave _sets
                // unchanged.
                default:
                    if (Debugger.IsAttached)
                    {
                        Debugger.Break();
                    }
                    break;
            }            
        }
        #endregion

        #region Overrides
        public object Reports
        {
            get
            {
                // Always null. This node holds collections rather than reports.
                return null;
            }
        }
        public override string Name
        {
            get
            {
                return Resources.FileReportCollections;
            }
            // Assignments are ignored, so the displayed name always comes from the resource
            // string.
            set
            {                
            }
        }
        protected override Uri IconURI
        {
            get
            {
                return new Uri(gb.A(1023684110), UriKind.Absolute);
            }
        }
        public override bool IsReadOnly
        {
            get
            {
                return true;
            }
        }
        public override int Offset
        {
            get
            {
                return 0;
            }
        }

        /// <summary>
        /// Returning false refuses every drop, and neither copy method below changes anything.
        /// </summary>
        public override bool CanCopyHere(DirectoryViewModel folder)
        {
            return false;
        }
        public override void CopyFoldersHere(IEnumerable<DirectoryViewModel> folder)
        {
            if (Debugger.IsAttached)
            {
                Debugger.Break();
            }
        }
        public override void CopyObjectsHere(IEnumerable<object> o)
        {
            if (Debugger.IsAttached)
            {
                Debugger.Break();
            }
        }
        #endregion
    }
}
