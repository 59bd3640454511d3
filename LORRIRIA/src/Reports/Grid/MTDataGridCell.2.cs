/*
 * Data grid cell with a string Annotation dependency property that defaults to null, so cell
 * styles and bindings can attach a note to it.
 */
using System.Windows;
using System.Windows.Controls;
namespace LORRIRIA.Reports.Grid
{
    public class MTDataGridCell : DataGridCell
    {
        #region Annotation
        public static readonly DependencyProperty AnnotationProperty = DependencyProperty.Register("Annotation", typeof(string), typeof(MTDataGridCell), new PropertyMetadata(null));

        public string Annotation
        {
            get { return (string)GetValue(AnnotationProperty); }
            set { SetValue(AnnotationProperty, value); }
        }
        #endregion


    }
}
