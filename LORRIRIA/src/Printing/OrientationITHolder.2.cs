/*
 * Adds a PageOrientation value to the inherited IconAndTextHolder; the Orientation setter stores
 * the value without raising any change notification.
 */
using System.Printing;

namespace LORRIRIA.Printing
{
    public class OrientationITHolder : IconAndTextHolder
    {
        private PageOrientation _orientation;
        public PageOrientation Orientation
        {
            get
            {
                return _orientation;
            }
            set
            {
                _orientation = value;
            }
        }
    }
}
