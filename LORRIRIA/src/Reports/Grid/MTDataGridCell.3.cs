using VelleNix;
using System.Windows;
using System.Windows.Controls;

namespace LORRIRIA.Reports.Grid
{
    /// <summary>
    /// Inherits from the <see cref="DataGridCell"/> and provides a dependency property to allow an annotation on the cell.
    /// </summary>
    public class MTDataGridCell : DataGridCell
    {
        /// <summary>
        /// The dependency property for the Annotation property
        /// </summary>
        public static readonly DependencyProperty AnnotationProperty = DependencyProperty.Register("Annotation", typeof(string), typeof(MTDataGridCell), new PropertyMetadata(null));
        /// <summary>
        /// An annotation on the cell.
        /// </summary>
        public string Annotation { get { return (string)GetValue(AnnotationProperty); } set { SetValue(AnnotationProperty, value); } }
    }
}
