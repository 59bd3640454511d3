/*
 * Pairs a text value with an icon string in a class derived from NotifyPropertyChangedBase.
 */
using MTCommon;
using System.Drawing;

namespace LORRIRIA.Printing
{
    public class IconAndTextHolder:NotifyPropertyChangedBase
    {
        string text;
        string icon;

        public string Text { get => text; set => text = value; }
        public string Icon { get => icon; set => icon = value; }
    }
}
