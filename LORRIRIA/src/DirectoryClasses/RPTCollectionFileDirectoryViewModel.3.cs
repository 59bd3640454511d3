/*
 * Shows the report collections open in RepositoryHub as one read-only folder in the directory
 * tree. The first read of Children wraps each open collection in a ReportCollectionViewModel and
 * subscribes to RepositoryHub.OpenCollections. From then on, OpenCollections_CollectionChanged
 * copies every add and remove into _sets, so the tree follows the hub. The folder never accepts
 * dropped or copied folders or objects.
 */
using LORRIRIA.Reports;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Diagnostics;
using System.Windows;
using System.Linq;

namespace LORRIRIA.DirectoryClasses
{
    public class RPTCollectionFileDirectoryViewModel : DirectoryViewModel
    {
        /// <summary>
        /// Stays null until Children is first read; after that it holds one child view model per
        /// open collection, in hub order.
        /// </summary>
        ObservableCollection<ReportCollectionViewModel> _sets;

        public ReadOnlyObservableCollection<ReportCollectionViewModel> Children
        {
            get
            {
                // The CollectionChanged subscription happens only here, while _sets is still null,
                // so it is made once per instance however often Children is read.
                if (_sets == null)
                {
                    _sets = new ObservableCollection<ReportCollectionViewModel>(RepositoryHub.OpenCollections.Select(val => new ReportCollectionViewModel(val, this)));
                    RepositoryHub.OpenCollections.CollectionChanged += OpenCollections_CollectionChanged;
                }
                // Each read returns a new read-only wrapper, but all wrappers view the same _sets,
                // so changes made by the handler reach every one of them.
                return new ReadOnlyObservableCollection<ReportCollectionViewModel>(_sets);
            }
        }

        void OpenCollections_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    foreach (MTReportCollection coll in e.NewItems)
                    {
                        // Each added collection becomes the selected child. If two arrive in one
                        // event, the second is selected last and keeps the selection.
                        _sets.Add(new ReportCollectionViewModel(coll, this));
                        _sets.Last().IsSelected = true;
                    }
                    this.IsExpanded = true;
                    break;
                case NotifyCollectionChangedAction.Remove:
                    foreach (MTReportCollection coll in e.OldItems)
                    {
                        // The child is found by reference to its Collection. First throws
                        // InvalidOperationException when no child wraps the removed collection.
                        ReportCollectionViewModel child = _sets.First(a => a.Collection == coll);
                        _sets.Remove(child);
                    }
                    break;
                default:
                    // Replace, Move and Reset are not copied into _sets. Execution breaks here
                    // only while a debugger is attached; otherwise nothing happens.
                    if (Debugger.IsAttached) { Debugger.Break(); }
                    break;
            }
        }

        public object Reports
        {
            get
            {
                return null;
            }
        }
        public override string Name
        {
            get { return Properties.Resources.FileReportCollections; }
            // Assigned values are discarded. The name always comes from the localized resources.
            set { }
        }
        protected override Uri IconURI
        {
            get
            {
                return new Uri("pack://application:,,,/Omega/Resources/FolderFileReportCollection.xaml", UriKind.Absolute);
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

        public override bool CanCopyHere(DirectoryViewModel folder)
        {
            // Always refuses drops, so copies into this folder are never offered.
            return false;
        }

        public override void CopyFoldersHere(IEnumerable<DirectoryViewModel> folder)
        {
            if (Debugger.IsAttached) { Debugger.Break(); }
        }

        public override void CopyObjectsHere(IEnumerable<object> o)
        {
            if (Debugger.IsAttached) { Debugger.Break(); }
        }
    }
}
