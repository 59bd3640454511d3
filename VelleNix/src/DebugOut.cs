using System;
using System.Collections.Concurrent;
using System.Globalization;
using System.Text;

namespace VelleNix
{
    /// <summary>
    /// Debug output of the program: each message goes to the attached trace listeners and to
    /// <see cref="DebugStringOut"/> (the debug window), under the category (sender) it is written with.
    /// </summary>
    public static class DebugOut
    {
        /// <summary>
        /// Category of error messages.
        /// </summary>
        public const string ErrorKey = "Error";

        /// <summary>
        /// Category of the bytes sent to and received from devices.
        /// </summary>
        public const string ByteComKey = "ByteCom";

        /// <summary>
        /// General categories.
        /// </summary>
        public static class Category
        {
            public const string Info = "Info";
        }

        /// <summary>
        /// Categories by level of detail.
        /// </summary>
        public static class Severity
        {
            public const string Verbose = "Verbose";
        }

        /// <summary>
        /// Raised for each message with its category and text (WriteLine texts end with a newline).
        /// </summary>
        public static event Action<string, string> DebugStringOut;

        /// <summary>
        /// The categories written so far, by name.
        /// </summary>
        public static ConcurrentDictionary<string, string> EnabledDebugStrings { get; } = new ConcurrentDictionary<string, string>();

        public static void Write(string category, string message)
        {
            Output(category, message);
        }

        public static void WriteLine(string message)
        {
            Output(string.Empty, message + Environment.NewLine);
        }

        public static void WriteLine(string category, string message)
        {
            Output(category, message + Environment.NewLine);
        }

        public static void WriteLine(string category, string format, params object[] args)
        {
            Output(category, Format(format, args) + Environment.NewLine);
        }

        public static void WriteFormat(string category, string format, params object[] args)
        {
            Output(category, Format(format, args));
        }

        /// <summary>
        /// Writes the message followed by the bytes in hex, e.g. "Sending: 01 A0 FF".
        /// </summary>
        public static void WriteBytes(string category, string message, byte[] bytes)
        {
            var text = new StringBuilder(message).Append(':');
            if (bytes != null)
            {
                foreach (byte b in bytes)
                    text.Append(' ').Append(b.ToString("X2", CultureInfo.InvariantCulture));
            }
            Output(category, text.Append(Environment.NewLine).ToString());
        }

        private static string Format(string format, object[] args)
        {
            if (args == null || args.Length == 0)
                return format;
            try
            {
                return string.Format(CultureInfo.InvariantCulture, format, args);
            }
            catch (FormatException)
            {
                // A message with stray braces is still written, as given.
                return format;
            }
        }

        private static void Output(string category, string message)
        {
            category = category ?? string.Empty;
            if (category.Length > 0)
                EnabledDebugStrings.TryAdd(category, category);

            System.Diagnostics.Trace.Write(message, category);
            DebugStringOut?.Invoke(category, message);
        }
    }

    /// <summary>
    /// Debug categories of the program's parts.
    /// </summary>
    public static class DebugLevels
    {
        /// <summary>
        /// Category of the reports.
        /// </summary>
        public const string CommonReport = "CommonReport";
    }
}
