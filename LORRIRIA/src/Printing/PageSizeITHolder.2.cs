/*
 * Adds a page media size to the inherited IconAndTextHolder, along with width and height values
 * and a display string built from them after conversion by DisplayUnitConverter.
 */
using System.Printing;

namespace LORRIRIA.Printing
{
    public class PageSizeITHolder : IconAndTextHolder
    {
        public string FriendlySize
        {
            get
            {
                double width = DisplayUnitConverter.Convert(Width);
                double height = DisplayUnitConverter.Convert(Height);
                // N0 formats each converted value as a whole number with the current culture's
                // digit grouping, and the two values are joined by " x ".
                return width.ToString("N0") + " x " + height.ToString("N0");
            }
        }

        private PageMediaSize _size;
        public PageMediaSize Size
        {
            get
            {
                return _size;
            }
            set
            {
                // Size is stored without notification and is not tied to Width or Height, so
                // keeping them consistent is up to the caller.
                _size = value;
            }
        }

        private double _Width;
        public double Width
        {
            get
            {
                return _Width;
            }
            set
            {
                if (value == _Width)
                    return;
                _Width = value;
                OnPropertyChanged("Width");
                // FriendlySize is derived from Width and Height, so it is announced as changed
                // whenever either one changes.
                OnPropertyChanged("FriendlySize");
            }
        }

        private double _Height;
        public double Height
        {
            get
            {
                return _Height;
            }
            set
            {
                if (value == _Height)
                    return;
                _Height = value;
                OnPropertyChanged("Height");
                OnPropertyChanged("FriendlySize");
            }
        }
    }
}
