// Stand-in for the D3 rectangle helpers (RectExtensions): the centre of a rectangle, and a rectangle
// zoomed about a point.
using System.Windows;

namespace Microsoft.Research.DynamicDataDisplay
{
    public static class RectExtensions
    {
        public static Point GetCenter(this Rect rect)
        {
            return new Point(rect.Left + rect.Width / 2, rect.Top + rect.Height / 2);
        }

        /// <summary>The rectangle scaled by ratio about the point: a ratio above 1 takes in more.</summary>
        public static Rect Zoom(this Rect rect, Point to, double ratio)
        {
            return new Rect(
                to.X - (to.X - rect.Left) * ratio,
                to.Y - (to.Y - rect.Top) * ratio,
                rect.Width * ratio,
                rect.Height * ratio);
        }
    }
}
