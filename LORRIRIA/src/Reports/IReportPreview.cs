using LORRIRIA.Security;

namespace LORRIRIA.Reports
{
    /// <summary>
    /// A report as the directory tree lists it (from the database or a report file): opening,
    /// moving, renaming and saving go through the report it loads; renaming is refused while its
    /// signature locks it.
    /// </summary>
    public interface IReportPreview
    {
        Signature SignedUser { get; }

        MTReport GetReport();
    }
}
