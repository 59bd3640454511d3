using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using OfficeOpenXml;
using VelleNix;

namespace LORRIRIA
{
    /// <summary>
    /// Writes logs to an Open XML workbook, the format the OpenXmlExporter writes.
    /// </summary>
    public sealed class ExcelReportGenerator : IReportGenerator
    {
        /// <summary>
        /// Worksheet names are limited to 31 characters.
        /// </summary>
        private const int MAX_SHEET_NAME = 31;

        /// <summary>
        /// Name of the file Save writes in the temp folder; {0} takes the current ticks.
        /// </summary>
        private const string TEMP_NAME = "{0}.xlsx";

        private ExcelPackage pkg = new ExcelPackage();

        /// <summary>
        /// Raised by Save when the file can't be written because another program holds it.
        /// </summary>
        public event EventHandler<FileLockedEventArgs> FileLocked;

        public void CreateWorkSheet(List<string[]> data, LogImportReport report, int maxRows, int maxColumns, bool freezeFirstRow, bool autofitColumns)
        {
            if (data.Any(row => row.Length > maxColumns))
            {
                throw new InvalidOperationException(string.Format(Properties.Resources.UnableToExportToExcelTooManyColumns, maxColumns));
            }

            // A log with no rows still gets its (empty) worksheet.
            int sheetCount = Math.Max(1, (data.Count + maxRows - 1) / maxRows);
            for (int sheet = 0; sheet < sheetCount; sheet++)
            {
                ExcelWorksheet worksheet = pkg.Workbook.Worksheets.Add(GetSheetName(report.ReportName));

                List<string[]> rows = data.Skip(sheet * maxRows).Take(maxRows).ToList();
                for (int row = 0; row < rows.Count; row++)
                {
                    for (int col = 0; col < rows[row].Length; col++)
                    {
                        worksheet.Cells[row + 1, col + 1].Value = rows[row][col];
                    }
                }

                if (freezeFirstRow)
                {
                    worksheet.View.FreezePanes(2, 1);
                }

                if (autofitColumns && worksheet.Dimension != null)
                {
                    worksheet.Cells[worksheet.Dimension.Address].AutoFitColumns();
                }
            }
        }

        /// <summary>
        /// Saves the workbook to a new file in the temp folder and opens it with the program the
        /// shell associates with .xlsx. When the file is held by another program, FileLocked is
        /// raised and nothing is opened.
        /// </summary>
        public void Save()
        {
            string filePath = Path.Combine(Path.GetTempPath(), string.Format(TEMP_NAME, DateTime.Now.Ticks));
            byte[] bytes = pkg.GetAsByteArray();

            try
            {
                File.WriteAllBytes(filePath, bytes);
            }
            catch (IOException ex) when (IsLocked(ex) && FileLocked != null)
            {
                FileLocked(this, new FileLockedEventArgs(filePath, ex));
                return;
            }

            Process.Start(filePath);
        }

        public void Dispose()
        {
            pkg?.Dispose();
            pkg = null;
        }

        /// <summary>
        /// Sharing (32) and lock (33) violations are the errors of a file another program holds.
        /// </summary>
        private static bool IsLocked(IOException ex)
        {
            int error = ex.HResult & 0xFFFF;
            return error == 32 || error == 33;
        }

        /// <summary>
        /// The name without the characters a worksheet name may not hold, cut to 31 characters, and
        /// numbered " (2)", " (3)"... when the workbook already has a worksheet of that name.
        /// </summary>
        private string GetSheetName(string name)
        {
            string clean = new string((name ?? string.Empty).Where(c => "[]\\/?*:".IndexOf(c) < 0).ToArray()).Trim();
            string result = clean.Length > MAX_SHEET_NAME ? clean.Substring(0, MAX_SHEET_NAME) : clean;

            for (int number = 2; pkg.Workbook.Worksheets.Any(w => string.Equals(w.Name, result, StringComparison.OrdinalIgnoreCase)); number++)
            {
                string suffix = string.Format(" ({0})", number);
                result = (clean.Length > MAX_SHEET_NAME - suffix.Length ? clean.Substring(0, MAX_SHEET_NAME - suffix.Length) : clean) + suffix;
            }
            return result;
        }
    }

    public class FileLockedEventArgs : EventArgs
    {
        public FileLockedEventArgs(string filePath, IOException error)
        {
            FilePath = filePath;
            Error = error;
        }

        public string FilePath { get; }

        public IOException Error { get; }
    }
}
