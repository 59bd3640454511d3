namespace LORRIRIA
{
    /// <summary>
    /// Which ribbon tab MainWindow.UpdateRibbonMenu brings forward for the view that has focus.
    /// </summary>
    public enum RibbonGroupVisibility
    {
        Home,
        Tree,
        MultipleTree,
        Report,
        Worksheet,
        Modal
    }
}
