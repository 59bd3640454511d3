/*
 * Builds a multi-line text report of the running environment and the versions of the components it
 * loads. GetDiagnosticsString writes the environment lines first and then the assembly versions.
 * It then writes file version blocks, which it gets by passing each assembly's location through
 * GetFileVersionInfo and GetFileVersionString. Last come the USB driver and DLL version strings.
 * All of this runs inside one try with an empty catch, so any exception ends the report early and
 * returns the text built so far instead of throwing.
 */
using System;
using System.Diagnostics;
using System.Reflection;
using System.Text;

namespace LORRIRIA
{
    public static class LORRIRIADiagnostics
    {
        public static string GetDiagnosticsString()
        {
            StringBuilder sb = new StringBuilder();

            try
            {
                // The long date and time formats follow the current culture, so the layout of this
                // line differs between machines.
                sb.AppendLine("Time: " + DateTime.Now.ToLongDateString() + " " + DateTime.Now.ToLongTimeString());
                sb.AppendLine("------------------------------------------------------------------------------------------");
                sb.AppendLine("\t.Net Runtime version: " + Environment.Version);
                sb.AppendLine("\tOperating System: " + Environment.OSVersion);
                sb.AppendLine("\tProcessor Count: " + Environment.ProcessorCount);
                // WorkingSet is a byte count of physical memory mapped to the process, printed as
                // a raw number.
                sb.AppendLine("\tMemory Used: " + Environment.WorkingSet);
                sb.AppendLine("\tCultureInfo: " + System.Globalization.CultureInfo.CurrentCulture);
                sb.AppendLine("\tUICultureInfo: " + System.Globalization.CultureInfo.CurrentUICulture);
                sb.AppendLine("\tInstalledUICulture: " + System.Globalization.CultureInfo.InstalledUICulture);

                //------------------------------------------------------------------------
                sb.AppendLine("------------------------------------------------------------------------------------------");

                // Each assembly is found from a type it defines or, for this program, from the
                // code currently executing.
                Assembly mt4Assy = typeof(VelleNix.Device).Assembly;
                Assembly lorririaAssy = Assembly.GetExecutingAssembly();
                // A DataRect is created only so that GetType can name the assembly that defines
                // it.
                Assembly ddAssy = new Microsoft.Research.DynamicDataDisplay.DataRect().GetType().Assembly;

                sb.AppendLine("LORRIRIA version: " + lorririaAssy.GetName().Version);
                sb.AppendLine("MT4 version: " + mt4Assy.GetName().Version);
                sb.AppendLine("DynamicDataDisplay version: " + ddAssy.GetName().Version);
                // GetFileVersionString's text starts with a tab and ends with a newline, and
                // AppendLine adds another. For example, this gives "LORRIRIA File Version:
                // \t<InternalName>", then the indented fields, then a blank line.
                sb.AppendLine("LORRIRIA File Version: " + GetFileVersionString(GetFileVersionInfo(lorririaAssy.Location)));
                sb.AppendLine("MT4 File Version: " + GetFileVersionString(GetFileVersionInfo(mt4Assy.Location)));
                sb.AppendLine("DynamicDataDisplay File Version: " + GetFileVersionString(GetFileVersionInfo(ddAssy.Location)));

                // These values come from the VelleNix communications classes. An exception from
                // them drops the remaining lines.
                sb.AppendLine("CP2102 USB Driver version: " + VelleNix.Communications.CP2102_USB.DriverVersionString);
                sb.AppendLine("CP2102 USB DLL version: " + VelleNix.Communications.CP2102_USB.DLLVersionString);
                sb.AppendLine("CP2110 USB Driver version: " + VelleNix.Communications.CP2110.DriverVersionString);
                sb.AppendLine("CP2110 USB DLL version: " + VelleNix.Communications.CP2110.DLLVersionString);

                sb.AppendLine("------------------------------------------------------------------------------------------");
            }
            catch
            {
            } //catch in case of issue with MT4 API

            // Never null; after an exception it holds only the lines appended before the failure.
            return sb.ToString();
        }

        private static FileVersionInfo GetFileVersionInfo(string fileName)
        {
            // If the file cannot be read this throws, and GetDiagnosticsString's catch then drops
            // every later line.
            return FileVersionInfo.GetVersionInfo(fileName);
        }

        /// <summary>
        /// Writes one tab-indented line per field; a null string field yields a line holding only
        /// the tab.
        /// </summary>
        private static string GetFileVersionString(FileVersionInfo vers)
        {
            // 128 is only the starting capacity; the builder grows as needed.
            var sb = new StringBuilder(128);
            sb.Append("\t");
            sb.AppendLine(vers.InternalName);
            sb.Append("\t");
            sb.AppendLine(vers.OriginalFilename);
            sb.Append("\t");
            sb.AppendLine(vers.FileVersion);
            sb.Append("\t");
            sb.AppendLine(vers.FileDescription);
            sb.Append("\t");
            sb.AppendLine(vers.ProductName);
            sb.Append("\t");
            sb.AppendLine(vers.ProductVersion);
            sb.Append("\t");
            sb.Append("Isdebug :");
            sb.AppendLine(vers.IsDebug.ToString());
            sb.Append("\t");
            sb.Append("IsPatched :");
            sb.AppendLine(vers.IsPatched.ToString());
            sb.Append("\t");
            sb.Append("IsPreRelease :");
            sb.AppendLine(vers.IsPreRelease.ToString());
            sb.Append("\t");
            sb.Append("IsPrivateBuild :");
            sb.AppendLine(vers.IsPrivateBuild.ToString());
            sb.Append("\t");
            sb.Append("IsSpecialBuild :");
            sb.AppendLine(vers.IsSpecialBuild.ToString());
            sb.Append("\t");
            sb.Append("Language :");
            sb.AppendLine(vers.Language);

            return sb.ToString();
        }
    }
}
