/*
 * Holds application-wide shared stores as static properties: a dataset cache, view state, children
 * collections, a report store and observable lists of open report collections and open file
 * reports.
 */
using System.Collections.ObjectModel;
using LORRIRIA;
using LORRIRIA.Database;
using LORRIRIA.Reports;

static class RepositoryHub
{
    /// <summary>
    /// Static initializers run before this body, so all six properties are set before any first
    /// access.
    /// </summary>
    static RepositoryHub()
    {
        OpenFileReports = new ObservableCollection<MTReport>();
    }

    public static DatasetCache Dataset { get; private set; } = new DatasetCache();
    public static ViewStateRepository DataView { get; private set; } = new ViewStateRepository();
    public static ChildrenCollectionRepository ChildrenCollection { get; private set; } = new ChildrenCollectionRepository();
    public static ReportDatabaseStore Report { get; private set; } = new ReportDatabaseStore();
    public static ObservableCollection<MTReportCollection> OpenCollections { get; private set; } = new ObservableCollection<MTReportCollection>();

    public static ObservableCollection<MTReport> OpenFileReports { get; private set; }
}
