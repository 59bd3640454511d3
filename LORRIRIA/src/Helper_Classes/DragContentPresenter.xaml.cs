/*
 * Code-behind for the drag preview control: it runs InitializeComponent and exposes Caption and
 * ImageURI through dependency properties that DragAdorner fills in.
 */
using System.Windows;
using System.Windows.Controls;

namespace LORRIRIA.Helper_Classes 
{
    /// <summary>
    /// Interaction logic for DragContentPresenter.xaml
    /// </summary>
    public partial class DragContentPresenter : UserControl
    {
        public DragContentPresenter()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Stores the caption text that the adorner manager sets through DragAdorner.
        /// </summary>
        public static readonly DependencyProperty CaptionProperty =
            DependencyProperty.Register("Caption", typeof(string), typeof(UserControl));

        public static readonly DependencyProperty ImageProperty =
            DependencyProperty.Register("Image", typeof(System.Uri), typeof(UserControl));

        public string Caption
        {
            get { return (string)GetValue(CaptionProperty); }
            set { SetValue(CaptionProperty, value); }
        }

        /// <summary>
        /// Backed by the property registered under the name "Image".
        /// </summary>
        public System.Uri ImageURI
        {
            get { return (System.Uri)GetValue(ImageProperty); }
            set { SetValue(ImageProperty, value); }
        }
    }
}
