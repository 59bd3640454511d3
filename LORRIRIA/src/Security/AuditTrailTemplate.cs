/*
 * Supplies the data for printing the audit trail grid. The constructor builds three fixed column
 * descriptions (timestamp, username and description) and an empty set of reoccurring columns. The
 * rows are read from a WPF DataGrid's ItemsSource only when DataObject is requested. Every column
 * accessor and the row read cast items to AuditTrailEntry, so the grid must be bound to those
 * entries. The AuditTrailTemplate control itself only loads its XAML.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Controls;
using MTCommon;
using MTCommon.Extensions;
using LORRIRIA.Reports.Grid;
using System.Windows;
using LORRIRIA.Security.Audit;

namespace LORRIRIA.Security
{
    /// <summary>
    /// Interaction logic for AuditTrailTemplate.xaml
    /// </summary>
    public partial class AuditTrailTemplate : UserControl
    {
        public AuditTrailTemplate()
        {
            InitializeComponent();
        }
    }

    public class AuditTrailPrintSource : IGridPrintSource<AuditTrailEntry>
    {
        private DataGrid _sourceGrid;
        private ReadOnlyCollection<PropertyDescription> _properties;
        private ReadOnlyCollection<PropertyDescription> _reoccurringProperties;

        /// <summary>
        /// Only the grid reference is kept here; its items are not touched until DataObject is
        /// read.
        /// </summary>
        public AuditTrailPrintSource(DataGrid sourceGrid)
        {
            _sourceGrid = sourceGrid;
            // An empty collection, rather than null, lets callers enumerate the reoccurring
            // columns without a null check.
            _reoccurringProperties = new ReadOnlyCollection<PropertyDescription>(new List<PropertyDescription>());

            var p = new List<PropertyDescription>();

            // The stored timestamp goes through FromUTCBinary before display and is formatted as
            // day, abbreviated month name, four-digit year and 24-hour time.
            p.Add(new PropertyDescription("Timestamp",
                         LORRIRIA.Properties.Resources.Timestamp,
                         a => (a as AuditTrailEntry).Timestamp.FromUTCBinary(),
                            "dd-MMM-yyyy HH:mm:ss",
                            LongDateConverter.Instance));
            
            p.Add(new PropertyDescription("Username",
                            LORRIRIA.Properties.SecurityRes.Username,
                            a => (a as AuditTrailEntry).Username));

            p.Add(new PropertyDescription("Description",
                            LORRIRIA.Properties.Resources.Description,
                            a => (a as AuditTrailEntry).Description));             

            // The columns appear in the order they were added: Timestamp, Username, Description.
            _properties = new ReadOnlyCollection<PropertyDescription>(p);
        }

        #region IReportDataSource<AuditTrailEntry> Members
        public ReadOnlyCollection<PropertyDescription> Properties
        {
            get
            {
                return _properties;
            }
        }

        public ReadOnlyCollection<PropertyDescription> ReoccurringProperties
        {
            get
            {
                return _reoccurringProperties;
            }
        }

        #endregion

        #region IGridPrintSource Members
        public IList<AuditTrailEntry> DataObject
        {
            get
            {
                // Each read builds a new list. Later changes to the grid do not alter a list
                // already returned. A null ItemsSource or an item of another type makes this
                // throw.
                return _sourceGrid.ItemsSource.Cast<AuditTrailEntry>().ToList();
            }
        }

        #endregion
    }
}
