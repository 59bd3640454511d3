using System.Windows.Media;

namespace LORRIRIA
{
    /// <summary>
    /// Something that can be dragged, shown under the mouse by its image and name.
    /// </summary>
    public interface IDragPreviewImage
    {
        ImageSource PreviewImage { get; }

        string PreviewName { get; }
    }

    /// <summary>
    /// A drop target; PreviewText is a format whose {0} takes the dragged item's PreviewName.
    /// </summary>
    public interface IAcceptDragPreviews
    {
        string PreviewText { get; }
    }
}
