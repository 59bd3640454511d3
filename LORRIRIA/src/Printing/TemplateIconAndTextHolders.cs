/*
 * Adds print template values to the icon-and-text holder: a page orientation, and a media size
 * with a width and height. The width and height setters also notify FriendlySize, because that
 * text is computed from them on every read.
 */
using System.Printing;

namespace LORRIRIA.Printing
{
    public class OrientationITHolder: IconAndTextHolder
    {
        private System.Printing.PageOrientation _orientation;

        public PageOrientation Orientation
        {
            get { return _orientation; }
            // Orientation and Size are plain stores that raise no notification, so bound views see
            // changes to them only when they refresh for another reason.
            set { _orientation = value; }
        }
    }

    public class PageSizeITHolder: IconAndTextHolder
    {
        private System.Printing.PageMediaSize _size;
        public System.Printing.PageMediaSize Size
        {
            get { return _size; }
            set { _size = value; }
        }

        private double _Width;
        public double Width
        {
            get { return _Width; }
            set
            {
                if (value == _Width)
                    return;
                _Width = value;
                OnPropertyChanged(nameof(Width));
                // FriendlySize has no field of its own, so each dimension setter must raise its
                // notification too, or the displayed size text would go stale.
                OnPropertyChanged(nameof(FriendlySize));
            }
        }

        double _Height; 
        public double Height
        {
            get { return _Height; }
            set
            {
                if (value == _Height)
                    return;
                _Height = value;
                OnPropertyChanged(nameof(Height));
                OnPropertyChanged(nameof(FriendlySize));
            }
        }

        public string FriendlySize
        {
            get
            {
                // Each dimension goes through DisplayUnitConverter.Convert before formatting with
                // the shared number format, and the two results are joined by the multiply symbol,
                // width first.
                return DisplayUnitConverter.Convert(Width).ToString(Constants.NUMBERFORMAT) + Constants.MULTIPLY_SYMBOL + DisplayUnitConverter.Convert(Height).ToString(Constants.NUMBERFORMAT);
            }
        }
    }
}
