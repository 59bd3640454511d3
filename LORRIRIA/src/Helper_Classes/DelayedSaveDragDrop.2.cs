using System.Windows;

namespace LORRIRIA.Helper_Classes
{
    public partial class DelayedSaveDragDrop : IDataObject
    {
    }
}
