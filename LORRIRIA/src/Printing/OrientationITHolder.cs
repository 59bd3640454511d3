/*
 * Adds a print page orientation to the icon-and-text holder, with no change notification.
 */
using System.Printing;

namespace LORRIRIA.Printing
{
    public class OrientationITHolder : IconAndTextHolder
    {
        public PageOrientation Orientation { get; set; }
    }
}
