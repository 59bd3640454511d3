/*
 * Builds the tree node that lists report collections opened from files. Children wraps each entry
 * of ServiceAgent.OpenCollections in a ReportCollectionViewModel on its first read, then keeps
 * that list in step through the CollectionChanged event. The node is read-only, has a fixed
 * localized name, no reports of its own and refuses copies.
 */
using LORRIRIA.Database;
using LORRIRIA.Reports;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Diagnostics;
using System.Linq;
using LORRIRIA.Properties;
using System.Collections;

namespace LORRIRIA.DirectoryClasses
{
    public class RPTCollectionFileDirectoryViewModel : DirectoryViewModel
    {
        ObservableCollection<ReportCollectionViewModel> _sets;
        public ReadOnlyObservableCollection<ReportCollectionViewModel> Children
        {
            get
            {
                if (_sets == null)
                {
                    // Built once on first read; the subscription comes after the list is filled,
                    // so adds and removes made later are mirrored.
                    _sets = new ObservableCollection<ReportCollectionViewModel>(ServiceAgent.OpenCollections.Select(val => { var copy = val; return new ReportCollectionViewModel(copy,this); }).ToList());
                    ServiceAgent.OpenCollections.CollectionChanged += OpenCollections_CollectionChanged;
                }
                return new ReadOnlyObservableCollection<ReportCollectionViewModel>(_sets);
            }
        }

        void OpenCollections_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    // Each newly opened collection is appended and selected as it arrives, and the
                    // node expands to show it.
                    foreach (MTReportCollection coll in e.NewItems)
                    {
                        _sets.Add(new ReportCollectionViewModel(coll, this));
                        _sets.Last().IsSelected = true;

                    }
                    IsExpanded = true;
                    break;
                case NotifyCollectionChangedAction.Remove:
                    foreach(MTReportCollection coll in e.OldItems)
                    {
                        // The view model is matched by collection reference; First requires a
                        // match to exist.
                        var model = _sets.First(a => a.Collection== coll);
                        _sets.Remove(model);

                    }
                    break;
                default:
                    // Replace, Move and Reset are not mirrored; they only break into an attached
                    // debugger.
                    if (Debugger.IsAttached) Debugger.Break();
                    break;
            }
        }

        public object Reports
        {
            // Always null: this node has no report list of its own.
            get { return null; }
        }
        public override string Name
        {
            get { return Resources.FileReportCollections; }
            // Assignments are ignored, so the name always comes from the localized resource.
            set { }
        }
        protected override Uri IconURI
        {
            get { return new Uri("TextFileCollection.ico", UriKind.Absolute); }
        }

        public override bool IsReadOnly
        {
            get
            {
                return true ;
            }
        }


        public override int Offset
        {
            get { return 0; }
        }

        public override bool CanCopyHere(DirectoryViewModel folder)
        {
            return false;
        }

        public override void CopyFoldersHere(IEnumerable<DirectoryViewModel> folder)
        {
            if (Debugger.IsAttached) Debugger.Break();
        }

        public override void CopyObjectsHere(IEnumerable<object> o)
        {
            if (Debugger.IsAttached) Debugger.Break();
        }
    }
}
