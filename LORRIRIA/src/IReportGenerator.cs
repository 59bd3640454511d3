using System;
using System.Collections.Generic;
using VelleNix;

namespace LORRIRIA
{
    /// <summary>
    /// Builds one workbook from several logs, a worksheet (or more) for each.
    /// </summary>
    public interface IReportGenerator : IDisposable
    {
        /// <summary>
        /// Adds the rows as a worksheet named after the report. Rows past maxRows go on further
        /// worksheets; a row longer than maxColumns stops the export.
        /// </summary>
        void CreateWorkSheet(List<string[]> data, LogImportReport report, int maxRows, int maxColumns, bool freezeFirstRow, bool autofitColumns);

        /// <summary>
        /// Saves the workbook.
        /// </summary>
        void Save();
    }
}
