/*
 * Adds a Thickness property to IconAndTextHolder that raises the base change notification only
 * when the assigned value differs from the current one.
 */
using System.Windows;
namespace LORRIRIA.Printing
{
    public class ThicknessITHolder : IconAndTextHolder
    {
        private Thickness _Thickness;
        public Thickness Thickness { get { return _Thickness; } 
            set {
                if (value == _Thickness)
                    return;
                _Thickness = value;
                base.OnPropertyChanged("Thickness");
            }
        }

    }
}
