using ActiproSoftware.Windows.Controls.Ribbon.Input;

namespace LORRIRIA
{
    /// <summary>
    /// Commands for the graph report: zooming, colors, units, scales and annotations.
    /// </summary>
    public static class GraphCommands
    {
        /// <summary>
        /// The name string equals the field name, and the text comes from the Graph_ member of the
        /// same name. The owner type is GraphCommands, so a name reused in another command class
        /// stays a different command.
        /// </summary>
        public static readonly RibbonCommand CursorSelect = new RibbonCommand("CursorSelect", typeof(GraphCommands), Commands.Graph_CursorSelect, string.Empty, string.Empty, string.Empty);
        public static readonly RibbonCommand BoxZoom = new RibbonCommand("BoxZoom", typeof(GraphCommands), Commands.Graph_BoxZoom, string.Empty, string.Empty, string.Empty);
        public static readonly RibbonCommand HorizontalZoom = new RibbonCommand("HorizontalZoom", typeof(GraphCommands), Commands.Graph_HorizontalZoom, string.Empty, string.Empty, string.Empty);
        public static readonly RibbonCommand VerticalZoom = new RibbonCommand("VerticalZoom", typeof(GraphCommands), Commands.Graph_VerticalZoom, string.Empty, string.Empty, string.Empty);
        public static readonly RibbonCommand ZoomAll = new RibbonCommand("ZoomAll", typeof(GraphCommands), Commands.Graph_ZoomAll, string.Empty, string.Empty, string.Empty);
        /// <summary>
        /// The default and custom color commands come in pairs, for background and for line, and
        /// each is a separate command.
        /// </summary>
        public static readonly RibbonCommand ApplyDefaultBackgroundColor = new RibbonCommand("ApplyDefaultBackgroundColor", typeof(GraphCommands), Commands.Graph_ApplyDefaultBackgroundColor, string.Empty, string.Empty, string.Empty);
        public static readonly RibbonCommand ApplyBackgroundColor = new RibbonCommand("ApplyBackgroundColor", typeof(GraphCommands), Commands.Graph_ApplyBackgroundColor, string.Empty, string.Empty, string.Empty);
        public static readonly RibbonCommand ApplyUnit = new RibbonCommand("ApplyUnit", typeof(GraphCommands), Commands.Graph_ApplyUnit, string.Empty, string.Empty, string.Empty);
        public static readonly RibbonCommand ApplyDefaultLineColor = new RibbonCommand("ApplyDefaultLineColor", typeof(GraphCommands), Commands.Graph_ApplyDefaultLineColor, string.Empty, string.Empty, string.Empty);
        public static readonly RibbonCommand ApplyLineColor = new RibbonCommand("ApplyLineColor", typeof(GraphCommands), Commands.Graph_ApplyLineColor, string.Empty, string.Empty, string.Empty);
        /// <summary>
        /// Timeslice and TimesliceSelectTimeScale are separate commands, each with its own text
        /// entry.
        /// </summary>
        public static readonly RibbonCommand Timeslice = new RibbonCommand("Timeslice", typeof(GraphCommands), Commands.Graph_Timeslice, string.Empty, string.Empty, string.Empty);
        public static readonly RibbonCommand TimesliceSelectTimeScale = new RibbonCommand("TimesliceSelectTimeScale", typeof(GraphCommands), Commands.Graph_TimesliceSelectTimeScale, string.Empty, string.Empty, string.Empty);
        public static readonly RibbonCommand SetScale = new RibbonCommand("SetScale", typeof(GraphCommands), Commands.Graph_SetScale, string.Empty, string.Empty, string.Empty);
        public static readonly RibbonCommand LockVertical = new RibbonCommand("LockVertical", typeof(GraphCommands), Commands.Graph_LockVertical, string.Empty, string.Empty, string.Empty);
        public static readonly RibbonCommand HorizontalAutoscroll = new RibbonCommand("HorizontalAutoscroll", typeof(GraphCommands), Commands.Graph_HorizontalAutoscroll, string.Empty, string.Empty, string.Empty);
        public static readonly RibbonCommand ManageAxes = new RibbonCommand("ManageAxes", typeof(GraphCommands), Commands.Graph_ManageAxes, string.Empty, string.Empty, string.Empty);
        public static readonly RibbonCommand ApplyChannelGrouping = new RibbonCommand("ApplyChannelGrouping", typeof(GraphCommands), Commands.Graph_ApplyChannelGrouping, string.Empty, string.Empty, string.Empty);
        public static readonly RibbonCommand ManageValueLines = new RibbonCommand("ManageValueLines", typeof(GraphCommands), Commands.Graph_ManageValueLines, string.Empty, string.Empty, string.Empty);
        public static readonly RibbonCommand ManageTimeMarkers = new RibbonCommand("ManageTimeMarkers", typeof(GraphCommands), Commands.Graph_ManageTimeMarkers, string.Empty, string.Empty, string.Empty);
        public static readonly RibbonCommand AddGraphAnnotation = new RibbonCommand("AddGraphAnnotation", typeof(GraphCommands), Commands.Graph_AddGraphAnnotation, string.Empty, string.Empty, string.Empty);
    }
}
