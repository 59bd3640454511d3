using ActiproSoftware.Windows.Controls.Ribbon.Input;

namespace LORRIRIA
{
    /// <summary>
    /// Commands for reports: new and generated graphs, grids and statistics, channels and exports.
    /// </summary>
    public static class ReportCommands
    {
        /// <summary>
        /// The name string equals the field name, and the text comes from the Report_ member of the
        /// same name. The owner is ReportCommands, so NewGraph here is a different command from any
        /// same-named one elsewhere.
        /// </summary>
        public static readonly RibbonCommand NewGraph = new RibbonCommand("NewGraph", typeof(ReportCommands), Commands.Report_NewGraph, string.Empty, string.Empty, string.Empty);
        public static readonly RibbonCommand NewGrid = new RibbonCommand("NewGrid", typeof(ReportCommands), Commands.Report_NewGrid, string.Empty, string.Empty, string.Empty);
        public static readonly RibbonCommand NewStatistics = new RibbonCommand("NewStatistics", typeof(ReportCommands), Commands.Report_NewStatistics, string.Empty, string.Empty, string.Empty);
        /// <summary>
        /// The New and Generate commands are separate for each of graph, grid and statistics.
        /// </summary>
        public static readonly RibbonCommand GenerateGraph = new RibbonCommand("GenerateGraph", typeof(ReportCommands), Commands.Report_GenerateGraph, string.Empty, string.Empty, string.Empty);
        public static readonly RibbonCommand GenerateGrid = new RibbonCommand("GenerateGrid", typeof(ReportCommands), Commands.Report_GenerateGrid, string.Empty, string.Empty, string.Empty);
        public static readonly RibbonCommand GenerateStatistics = new RibbonCommand("GenerateStatistics", typeof(ReportCommands), Commands.Report_GenerateStatistics, string.Empty, string.Empty, string.Empty);
        public static readonly RibbonCommand ManageStatistics = new RibbonCommand("ManageStatistics", typeof(ReportCommands), Commands.Report_ManageStatistics, string.Empty, string.Empty, string.Empty);
        public static readonly RibbonCommand ManageMathChannels = new RibbonCommand("ManageMathChannels", typeof(ReportCommands), Commands.Report_ManageMathChannels, string.Empty, string.Empty, string.Empty);
        public static readonly RibbonCommand SelectLikeChannels = new RibbonCommand("SelectLikeChannels", typeof(ReportCommands), Commands.Report_SelectLikeChannels, string.Empty, string.Empty, string.Empty);
        public static readonly RibbonCommand ReportProperties = new RibbonCommand("ReportProperties", typeof(ReportCommands), Commands.Report_ReportProperties, string.Empty, string.Empty, string.Empty);
        /// <summary>
        /// Exporting everything and exporting the selection are separate commands, so each can be
        /// enabled on its own.
        /// </summary>
        public static readonly RibbonCommand ExportToExcel = new RibbonCommand("ExportToExcel", typeof(ReportCommands), Commands.Report_ExportToExcel, string.Empty, string.Empty, string.Empty);
        public static readonly RibbonCommand ExportSelectedToExcel = new RibbonCommand("ExportSelectedToExcel", typeof(ReportCommands), Commands.Report_ExportSelectedToExcel, string.Empty, string.Empty, string.Empty);
        public static readonly RibbonCommand SetCoolingFlags = new RibbonCommand("SetCoolingFlags", typeof(ReportCommands), Commands.Report_SetCoolingFlags, string.Empty, string.Empty, string.Empty);
        public static readonly RibbonCommand ReportDeviceProperties = new RibbonCommand("ReportDeviceProperties", typeof(ReportCommands), Commands.Report_ReportDeviceProperties, string.Empty, string.Empty, string.Empty);
        public static readonly RibbonCommand AddPointAnnotation = new RibbonCommand("AddPointAnnotation", typeof(ReportCommands), Commands.Report_AddPointAnnotation, string.Empty, string.Empty, string.Empty);
        public static readonly RibbonCommand RemoveChannel = new RibbonCommand("RemoveChannel", typeof(ReportCommands), Commands.Report_RemoveChannel, string.Empty, string.Empty, string.Empty);
        public static readonly RibbonCommand ToggleChannelVisibility = new RibbonCommand("ToggleChannelVisibility", typeof(ReportCommands), Commands.Report_ToggleChannelVisibility, string.Empty, string.Empty, string.Empty);
    }
}
