/*
 * Adds a string Annotation to the WPF data grid cell, stored as a dependency property so XAML can
 * bind or style it; when unset it reads as null.
 */
using System.Windows;
using System.Windows.Controls;

namespace LORRIRIA.Reports.Grid
{

    public class MTDataGridCell : DataGridCell
    {

        //Lets create dependancy property for Annotation 

        public static readonly DependencyProperty AnnotationProperty =
            DependencyProperty.Register("Annotation", typeof(string),
            typeof(MTDataGridCell), new PropertyMetadata(null));

        //Create get and set property with dependencyproperty

        public string Annotation
        {
            get
            {
                // Reading through GetValue returns bound and styled values too, not only ones set
                // through this setter.
                return (string)GetValue(AnnotationProperty);
            }
            set
            {
                SetValue(AnnotationProperty, value);
            }
        }

    }
}
