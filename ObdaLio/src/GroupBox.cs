namespace ObdaLio
{
    /// <summary>
    /// The library's group box; it is WPF's group box under this library's name.
    /// </summary>
    public class GroupBox : System.Windows.Controls.GroupBox
    {
    }
}
