using ActiproSoftware.Windows.Controls.Ribbon.Input;
using System.Windows.Input;

namespace LORRIRIA
{
    /// <summary>
    /// The program's own file, export, print and tool commands. Open, Save, SaveAs, Print, PrintPreview,
    /// Close, Help, Copy and Delete are the WPF built-ins, so code in this namespace naming them through
    /// this class binds the same commands as System.Windows.Input.ApplicationCommands.
    /// </summary>
    public static class ApplicationCommands
    {
        /// <summary>
        /// These return the WPF built-in instances themselves, so a CommandBinding made through
        /// either class matches both.
        /// </summary>
        public static RoutedUICommand Open => System.Windows.Input.ApplicationCommands.Open;
        public static RoutedUICommand Save => System.Windows.Input.ApplicationCommands.Save;
        public static RoutedUICommand SaveAs => System.Windows.Input.ApplicationCommands.SaveAs;
        public static RoutedUICommand Print => System.Windows.Input.ApplicationCommands.Print;
        public static RoutedUICommand PrintPreview => System.Windows.Input.ApplicationCommands.PrintPreview;
        public static RoutedUICommand Close => System.Windows.Input.ApplicationCommands.Close;
        public static RoutedUICommand Help => System.Windows.Input.ApplicationCommands.Help;
        public static RoutedUICommand Copy => System.Windows.Input.ApplicationCommands.Copy;
        public static RoutedUICommand Delete => System.Windows.Input.ApplicationCommands.Delete;

        /// <summary>
        /// Each command's name string equals its field name. Its text comes from the Commands
        /// member named after the owner plus the field, here Application_SaveAsMTFF. Keep both
        /// pairings when adding a command. The three trailing strings are passed empty for every
        /// command in this class.
        /// </summary>
        public static readonly RibbonCommand SaveAsMTFF = new RibbonCommand("SaveAsMTFF", typeof(ApplicationCommands), Commands.Application_SaveAsMTFF, string.Empty, string.Empty, string.Empty);
        public static readonly RibbonCommand SaveAsDB = new RibbonCommand("SaveAsDB", typeof(ApplicationCommands), Commands.Application_SaveAsDB, string.Empty, string.Empty, string.Empty);
        public static readonly RibbonCommand ImportFiles = new RibbonCommand("ImportFiles", typeof(ApplicationCommands), Commands.Application_ImportFiles, string.Empty, string.Empty, string.Empty);
        public static readonly RibbonCommand ImportFolders = new RibbonCommand("ImportFolders", typeof(ApplicationCommands), Commands.Application_ImportFolders, string.Empty, string.Empty, string.Empty);
        public static readonly RibbonCommand Export = new RibbonCommand("Export", typeof(ApplicationCommands), Commands.Application_Export, string.Empty, string.Empty, string.Empty);
        public static readonly RibbonCommand ExportToPDF = new RibbonCommand("ExportToPDF", typeof(ApplicationCommands), Commands.Application_ExportToPDF, string.Empty, string.Empty, string.Empty);
        public static readonly RibbonCommand ExportToCSV = new RibbonCommand("ExportToCSV", typeof(ApplicationCommands), Commands.Application_ExportToCSV, string.Empty, string.Empty, string.Empty);
        public static readonly RibbonCommand QuickPrint = new RibbonCommand("QuickPrint", typeof(ApplicationCommands), Commands.Application_QuickPrint, string.Empty, string.Empty, string.Empty);
        /// <summary>
        /// static readonly, so each command is created once and shared by every ribbon control and
        /// binding that names it.
        /// </summary>
        public static readonly RibbonCommand Options = new RibbonCommand("Options", typeof(ApplicationCommands), Commands.Application_Options, string.Empty, string.Empty, string.Empty);
        /// <summary>
        /// Exit is a ribbon command of its own, not a WPF built-in, so handlers for Close do not
        /// receive it.
        /// </summary>
        public static readonly RibbonCommand Exit = new RibbonCommand("Exit", typeof(ApplicationCommands), Commands.Application_Exit, string.Empty, string.Empty, string.Empty);
        public static readonly RibbonCommand Workflows = new RibbonCommand("Workflows", typeof(ApplicationCommands), Commands.Application_Workflows, string.Empty, string.Empty, string.Empty);
        public static readonly RibbonCommand AlarmRules = new RibbonCommand("AlarmRules", typeof(ApplicationCommands), Commands.Application_AlarmRules, string.Empty, string.Empty, string.Empty);
        public static readonly RibbonCommand AlarmLog = new RibbonCommand("AlarmLog", typeof(ApplicationCommands), Commands.Application_AlarmLog, string.Empty, string.Empty, string.Empty);
        public static readonly RibbonCommand EngineeringUnits = new RibbonCommand("EngineeringUnits", typeof(ApplicationCommands), Commands.Application_EngineeringUnits, string.Empty, string.Empty, string.Empty);
        public static readonly RibbonCommand ShowCommunicationsMonitor = new RibbonCommand("ShowCommunicationsMonitor", typeof(ApplicationCommands), Commands.Application_ShowCommunicationsMonitor, string.Empty, string.Empty, string.Empty);
    }
}
