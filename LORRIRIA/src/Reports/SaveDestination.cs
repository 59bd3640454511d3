namespace LORRIRIA.Reports
{
    /// <summary>
    /// Where a report is kept.
    /// </summary>
    public enum SaveDestination
    {
        None,
        File,
        Database,
        Collection
    }
}
