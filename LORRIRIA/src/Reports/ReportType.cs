namespace LORRIRIA.Reports
{
    public enum ReportType
    {
        Report,
        Graph,
        Grid,
        Statistics,
        Collection,
        CollectionHeader
    }
}
