/*
 * Holds a media size with a width and a height, and formats them in the display unit as a text
 * label. The label is re-announced whenever either dimension changes.
 */
using System.IO.Packaging;
using System.Printing;

namespace LORRIRIA.Printing
{
    public class PageSizeITHolder : IconAndTextHolder
    {
        public string FriendlySize
        {
            get
            {
                // Each dimension goes through DisplayUnitConverter.Convert and is formatted to two
                // decimals, giving text like "8.50 x 11.00".
                var widthStr = DisplayUnitConverter.Convert(this.Width).ToString("0.00");
                var heightStr = DisplayUnitConverter.Convert(this.Height).ToString("0.00");

                return widthStr + " x " + heightStr;
            }
        }

        public PageMediaSize Size { get; set; }
        private double _Width;
        public double Width
        {
            get { return this._Width; }
            set
            {
                if (value == this._Width) return;
                this._Width = value;
                // FriendlySize has no backing field, so it has to be announced alongside each
                // dimension for bound labels to refresh.
                OnPropertyChanged(nameof(Width));
                OnPropertyChanged(nameof(FriendlySize));
            }
        }
        private double _Height;
        public double Height
        {
            get { return this._Height; }
            set
            {
                if (value == this._Height) return;
                this._Height = value;
                OnPropertyChanged(nameof(Height));
                OnPropertyChanged(nameof(FriendlySize));
            }
        }
    }
}
