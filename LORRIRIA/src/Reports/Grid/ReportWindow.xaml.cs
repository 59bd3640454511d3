/*
 * Shows a report's content in a docking document window and lets dataset previews be dragged onto
 * that content to add them to the report. The constructor binds the window to the report, mirrors
 * its title and attaches the drag handlers to the content element. DragOver accepts a drag only
 * when its first item is outside the recycle directory, and it moves the drag adorner. Drop
 * fetches each dataset, adds it to the report and writes an audit entry. For graphs, Drop then
 * zooms out and autoscales the axes for unit types the drop introduced. The adorner is removed on
 * drag leave and after any drop that carries dataset previews.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using ActiproSoftware.Windows.Controls.Docking;
using VelleNix;
using VelleNix.Channels;
using VelleNix.Units;
using LORRIRIA.Database;
using Dataset = VelleNix.Dataset;
using LORRIRIA.DirectoryClasses;
using LORRIRIA.Helper_Classes;
using LORRIRIA.Reports.DSViewStates;
using LORRIRIA.Reports.Graph;
using LORRIRIA.Security;
using LORRIRIA.Properties;

namespace LORRIRIA.Reports.Grid
{
    public partial class ReportWindow : DocumentWindow
    {
        public static readonly DependencyProperty ReportItemProperty =
            DependencyProperty.Register("ReportItem",
            typeof(MTReport),
            typeof(ReportWindow),
            new UIPropertyMetadata(null));

        public MTReport ReportItem
        {
            get => (MTReport)GetValue(ReportItemProperty);
            set => SetValue(ReportItemProperty, value);
        }

        public ReportWindow(DockSite site, MTReport content)
            : base(site)
        {
            InitializeComponent();
            ReportItem = content;
            DataContext = ReportItem;
            // The window shows the report's own view (chart, grid or statistics) under the
            // report's title, which follows a rename.
            Content = ReportItem.Content;
            Title = ReportItem.Title;
            // Only a change to Title is mirrored to the window; other report property changes
            // leave the window as it is.
            ReportItem.PropertyChanged += (s, e) => { if (e.PropertyName == "Title") Title = ReportItem.Title; };
            AllowDrop = true;

            // The report's content must be a UIElement, because the drag handlers attach to it
            // rather than to the window.
            var UIReportContent = ReportItem.Content as UIElement;
            UIReportContent.DragOver += UIReportContent_DragOver;
            UIReportContent.DragLeave += UIReportContent_DragLeave;
            UIReportContent.Drop += UIReportContent_Drop;
        }

        private void UIReportContent_Drop(object sender, DragEventArgs e)
        {
            // Drop acts only on dataset preview payloads; any other payload passes through without
            // its effects being set.
            if (e.Data.GetDataPresent(typeof(DatasetPreviewViewModel)))
            {
                var dataList = e.Data.GetData(typeof(DatasetPreviewViewModel)) as IList;

                List<UnitType> types = new List<UnitType>();

                try
                {
                    foreach (DatasetPreviewViewModel item in dataList)
                    {
                        Dataset dataset = RepositoryHub.Dataset.Fetch(item.Dataset.DatasetID);
                        // This deferred query is enumerated by Any and AddRange before AddDataset
                        // runs, so it sees only the children that existed before this dataset was
                        // added. Example: if the report already has a temperature view and the
                        // dataset has temperature and humidity channels, only the humidity type is
                        // collected.
                        var datasetUnits = dataset.Device.Channels.Select(a => a.SensorUnit).Where(u => !ReportItem.Children.Any(a => a.ViewBaseUnit.Type == u.Type));
                        if (datasetUnits.Any())
                        {
                            types.AddRange(datasetUnits.Select(a => a.Type));
                        }

                        ReportItem.AddDataset(dataset.PrepareForDisplay());

                        Secure.WriteToAuditTrail(string.Format(AuditTrailRes.AddedDatasetToReportFormat, dataset.GetFullString(),
                            ReportItem.Title));
                    }

                    // Zooming to all data comes first, and then only the axes of the newly
                    // collected unit types are autoscaled; a type appears once for each channel
                    // that introduced it.
                    if (ReportItem is Graph.MTGraph graph)
                    {
                        graph.ZoomAll();
                        foreach (UnitType type in types)
                        {
                            graph.AutoscaleAxisOfType(type);
                        }
                    }
                    // Clearing and restoring DataContext forces every binding to re-evaluate
                    // against the report, which now holds the added datasets.
                    DataContext = null;
                    DataContext = ReportItem;
                    e.Effects = DragDropEffects.Move;
                    e.Handled = true;
                }
                finally { DragAdornerManager.DestroyAdorner(); }
            }
        }

        private void UIReportContent_DragLeave(object sender, DragEventArgs e) => DragAdornerManager.DestroyAdorner();

        private void UIReportContent_DragOver(object sender, DragEventArgs e)
        {
            if (e.Data.GetDataPresent(typeof(DatasetPreviewViewModel)))
            {
                var dataList = e.Data.GetData(typeof(DatasetPreviewViewModel)) as IList;
                // Only the first dragged item is checked. A null list or an empty one leaves first
                // null, and the drag is refused.
                var first = dataList?.Cast<DatasetPreviewViewModel>().FirstOrDefault();
                if (first != null && !(first.Dataset.Directory is DSRecycleDirectory))
                {
                    e.Effects = DragDropEffects.Move;
                    // The adorner is positioned relative to the shared view layer and shows the
                    // dragged list against this report.
                    DragAdornerManager.Update(e.GetPosition(DragAdornerManager.ViewLayer), dataList, ReportItem);
                    e.Handled = true;
                }
                else
                {
                    e.Effects = DragDropEffects.None;
                }
            }
            else
            {
                e.Effects = DragDropEffects.None;
            }
        }
    }
}
