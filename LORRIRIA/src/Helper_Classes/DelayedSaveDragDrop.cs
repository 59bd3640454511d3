using System.Windows;

namespace LORRIRIA.Helper_Classes
{
    /// <summary>
    /// WPF IDataObject used to allow a DelayedSave of a System.IO.MemoryStream.
    /// System.Windows only serializes the stream immediately after the end of System.Windows.DragDrop.DoDragDrop(...),
    /// this sometimes causes unexpected results.
    /// </summary>
    public partial class DelayedSaveDragDrop : IDataObject
    {
    }
}
