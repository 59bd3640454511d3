/*
 * Wraps an MTReportCollection as a directory node. The node's name comes from the collection's
 * header report, and its contents are the other report previews. The constructor loads the header
 * preview as a PhantomReport; renaming edits its Title, and CompleteNameEdit saves it. Reports
 * builds its preview list on the first read and then keeps it in step with the collection by
 * handling add and remove events. Report previews dropped on the node are added to the collection,
 * and the node exposes no child directories.
 */
using System.Collections.Specialized;
using System.Diagnostics;
using System.Linq;
using LORRIRIA.Database;
using LORRIRIA.Reports;
using LORRIRIA.Database.Reports;
using LORRIRIA.Security;
using LORRIRIA.Helper_Classes;
using LORRIRIA.Properties;
using LORRIRIA.Reports.Setup;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data.SQLite;
using System.Windows;
using System.Xml.Serialization;
using ObdaLio;
using LORRIRIA.UserControls;
using LORRIRIA.Database.ReportSetupDB;
using LORRIRIA.Units;
using LORRIRIA.UserControls.BiomedicalSetupControls.Model3700;
using LORRIRIA.UserControls.NMSetupControls.Model3600;
using LORRIRIA.UserControls.NMSetupControls.Model3601;
using LORRIRIA.UserControls.NMSetupControls.SD_x51;

namespace LORRIRIA.DirectoryClasses
{
    public class ReportCollectionViewModel : DirectoryViewModel, ICollectionViewModel
    {
        #region Fields

        private MTReportCollection _collection;
        private PhantomReport _header;
        /// <summary>
        /// Holds the preview view models for every non-header report; it stays null until Reports
        /// is first read.
        /// </summary>
        private ObservableCollection<ReportFilePreviewViewModel> _sets; 

        #endregion
        #region Constructors

        public ReportCollectionViewModel(MTReportCollection collection, RPTCollectionFileDirectoryViewModel parent)
            :base(parent)
        {
            _collection = collection;
            // First throws InvalidOperationException if the collection has no preview of type
            // CollectionHeader.
            var report =
                collection.Previews.First(a => a.Type == ReportType.CollectionHeader).GetReport() as
                PhantomReport;

            // If the header report is not a PhantomReport, _header is left null.
            if(report == null)
                return;

            _header = report;
        }

        #endregion

        #region Public Properties
        

        public virtual ReadOnlyObservableCollection<ReportFilePreviewViewModel> Reports
        {
            get
            {
                // The handler is attached only when the list is first built, so it is subscribed
                // once; changes made before that point are already in the snapshot taken here.
                if (_sets == null)
                {
                    _sets = 
                        new ObservableCollection<ReportFilePreviewViewModel>(
                        _collection.Previews.Where(a=> a.Type != ReportType.CollectionHeader).
                        Select(a =>new ReportFilePreviewViewModel(a)));

                    _collection.Previews.CollectionChanged += Previews_CollectionChanged;
                }

                // Each read returns a new read-only wrapper, but every wrapper shares the same
                // _sets, so all of them see later additions and removals.
                return new ReadOnlyObservableCollection<ReportFilePreviewViewModel>(_sets);
            }
        }

        private void Previews_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            switch (e.Action)
            {
                // Header reports are filtered out here too, so a header never appears among the
                // previews.
                case NotifyCollectionChangedAction.Add:
                    // Add the preview to the local collection.
                    foreach (var report in e.NewItems.Cast<ReportFileDB>().Where(a=> a.Type != ReportType.CollectionHeader))
                    {
                        _sets.Add(new ReportFilePreviewViewModel(report));
                    }
                    break;
                case NotifyCollectionChangedAction.Remove:
                    // remove the preview from the local collection.
                    foreach (var report in e.OldItems.Cast<ReportFileDB>().Where(a=> a.Type != ReportType.CollectionHeader))
                    {
                        // Matches by reference; First throws if a removed report has no preview in
                        // the list.
                        var preview = _sets.First(a=> (object)a.Report == (object)report);
                        _sets.Remove(preview);
                    }
                    break;

                // Reset, Replace and Move actions are not mirrored into _sets; with a debugger
                // attached, execution pauses here.
                default:
                    if (Debugger.IsAttached)
                        Debugger.Break();
                    break;
            }


        }

        public MTReportCollection Collection
        {
            get
            {
                return _collection;
            }
        }

        public override string Name
        {
            get
            {
                return _header.Title;
            }
            set
            {
                // Setting the same title again neither changes the header nor raises a
                // notification; the new title is persisted only when CompleteNameEdit saves the
                // header.
                if (value == _header.Title)
                    return;

                _header.Title = value;
                OnPropertyChanged("Name");
            }
        }
        #endregion

        #region Overrides

        protected override void CompleteNameEdit()
        {
            _header.Save();
        }

        public override int Offset
        {
            get
            {
                return 6;
            }
        }
        #endregion

        #region Meat and Potatoes

        public override bool CanCopyHere(DirectoryViewModel folder)
        {
            return false;
        }

        public override void CopyFoldersHere(IEnumerable<DirectoryViewModel> folder)
        {
            throw new System.NotImplementedException();
        }

        public override void CopyObjectsHere(IEnumerable<object> o)
        {
            foreach (var pvm in o)
            {
                // Objects of any other type are skipped without notice.
                if (!(pvm is ReportDBPreviewViewModel))
                    continue;

                _collection.AddReport(pvm as ReportDBPreviewViewModel);
            }
        }
        #endregion

        protected override System.Uri IconURI
        {
            get { return new System.Uri("pack://application:,,,/WPFVistaUI;component/Assets/Icons/Report_247.png", System.UriKind.Absolute); }
        }

        public override string PreviewText
        {
            get
            {
                // Example: with a header titled Q1, the format resource receives Q1 as its only
                // argument.
                return string.Format(Resources.AddToCollectionPreviewTextFormat, Name);
            }
        }

        public override System.Collections.ObjectModel.ReadOnlyObservableCollection<DirectoryViewModel> Children
        {
            get
            {
                // Returns null rather than an empty collection, so a collection node has no child
                // directories.
                return null;
            }
        }
    }
}
