/*
 * Builds the rows and column definitions for printing the dataset grid of a statistics report. The
 * constructor reads the grid's items through their default collection view, keeps only the visible
 * summaries and copies them into a list. It then defines two sets of property descriptions. Each
 * description pairs a property path, a localized header and a getter, and date columns also carry
 * a format and a converter. The three read-only properties just return what the constructor built,
 * so later changes to the grid do not show up here.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using LORRIRIA;
using LORRIRIA.Reports;
using LORRIRIA.Reports.Grid;
using System.Windows.Data;
using VelleNix;
using System.Windows;

namespace LORRIRIA.Printing
{
    public class DatasetGridPrintSource : IGridPrintSource<DatasetSummaryVM>
    {
        private Reports.Statistics.MTStatisticsView _source;
        private IList<DatasetSummaryVM> _dataObject;
        private ReadOnlyCollection<PropertyDescription> _properties;
        private ReadOnlyCollection<PropertyDescription> _reoccurringProperties;

        public DatasetGridPrintSource(Reports.Statistics.MTStatisticsView report)
        {
            _source = report;

            // The report's content is cast to StatisticsWindow. The default view is shared with
            // any control bound to the same ItemsSource, so the filter set below also stays
            // applied there.
            ICollectionView datasetView = CollectionViewSource.GetDefaultView((_source.Content as StatisticsWindow).DatasetGrid.ItemsSource);
            datasetView.Filter = obj => ((DatasetSummaryVM)obj).Visibility == Visibility.Visible;
            datasetView.Refresh();

            // OfType walks the filtered view, so hidden summaries are dropped, and ToList makes a
            // fixed copy of what remains.
            _dataObject = datasetView.OfType<DatasetSummaryVM>().ToList();

            List<PropertyDescription> prop = new List<PropertyDescription>();

            // Serial number and device ID go into the list exposed as ReoccurringProperties, while
            // every later description goes into Properties.
            prop.Add(new PropertyDescription("Dataset.Device.SerialNumber", LORRIRIA.Properties.Resources.SerialNo, x => ((DatasetSummaryVM)x).Dataset.Device.SerialNumber));
            prop.Add(new PropertyDescription("Dataset.Device.ID", LORRIRIA.Properties.Resources.DeviceID, x => ((DatasetSummaryVM)x).Dataset.Device.ID));


            List<PropertyDescription> rep = new List<PropertyDescription>();
            rep.Add(new PropertyDescription("Dataset.Device.Name", LORRIRIA.Properties.Resources.Model, x => ((DatasetSummaryVM)x).Dataset.Device.Name));
            rep.Add(new PropertyDescription("StartTime", LORRIRIA.Properties.StatisticsRes.StartTimeName, x => ((DatasetSummaryVM)x).StartTime, Helpers.GetDateTimeFormat(), DateTimeToStringConverter.Instance));
            rep.Add(new PropertyDescription("EndTime", LORRIRIA.Properties.StatisticsRes.EndTimeName, x => ((DatasetSummaryVM)x).EndTime, Helpers.GetDateTimeFormat(), DateTimeToStringConverter.Instance));
            rep.Add(new PropertyDescription("Duration", LORRIRIA.Properties.StatisticsRes.DurationName, x => ((DatasetSummaryVM)x).Duration));
            rep.Add(new PropertyDescription("Dataset.ReadingRate", LORRIRIA.Properties.Resources.ReadingInterval, x => ((DatasetSummaryVM)x).Dataset.ReadingRate));
            rep.Add(new PropertyDescription("Readings", LORRIRIA.Properties.Resources.Readings, x => ((DatasetSummaryVM)x).Readings));
            // The calibration date is formatted as month/day/year. When CalIntervalEnabled is set,
            // the same path is added again below with a due-date converter, which gives two
            // columns over one property.
            rep.Add(new PropertyDescription("Dataset.Device.CalibrationDate", LORRIRIA.Properties.Resources.LastCalibration, x => ((DatasetSummaryVM)x).Dataset.Device.CalibrationDate, "MM/dd/yyyy", CalDateToStringConverter.Instance));

            if (LORRIRIA.Properties.Settings.Default.CalIntervalEnabled)
            {
                rep.Add(new PropertyDescription("Dataset.Device.CalibrationDate", LORRIRIA.Properties.Resources.NextCalibrationDue, x => ((DatasetSummaryVM)x).Dataset.Device.CalibrationDate, "MM/dd/yyyy", CalDueDateToStringConverter.Instance));
            }

            _properties = new ReadOnlyCollection<PropertyDescription>(rep);
            _reoccurringProperties = new ReadOnlyCollection<PropertyDescription>(prop);
        }

        public ReadOnlyCollection<PropertyDescription> Properties
        {
            get { return _properties; }
        }

        public ReadOnlyCollection<PropertyDescription> ReoccurringProperties
        {
            get { return _reoccurringProperties; }
        }

        public IList<DatasetSummaryVM> DataObject
        {
            get { return _dataObject; }
        }

    }
}
