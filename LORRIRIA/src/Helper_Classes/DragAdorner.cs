/*
 * A WPF adorner that draws a DragContentPresenter (image plus caption) over an adorned element.
 * The constructor adds it to the given adorner layer, and it stays hidden until the first
 * UpdatePosition. Each position update changes the stored offsets and asks the layer to lay it out
 * again. Destroy removes it from the layer.
 */
using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;

namespace LORRIRIA.Helper_Classes
{
    /// <summary>Visual adorner for drag & drop operation.</summary>
    public class DragAdorner : Adorner
    {
        DragContentPresenter _child;
        AdornerLayer _adornerLayer;
        double _leftOffset;
        double _topOffset;

        public DragAdorner(ImageSource data, string caption, UIElement adornedElement, AdornerLayer adornerLayer, Point initialPosition)
            :base(adornedElement)
        {
            _adornerLayer = adornerLayer;
            _leftOffset = initialPosition.X;
            _topOffset = initialPosition.Y;
            Content = new DragContentPresenter()
            {
                Caption = caption
            };
            Content.imgImage.Source = data;
            // Hidden so nothing shows at the initial position before the first move.
            Content.Visibility = Visibility.Hidden;
            
            _adornerLayer.Add(this);
        }

        public DragContentPresenter Content
        {
            get { return _child; }
            set { _child = value; }
        }

        public string Caption
        {
            get { return Content.Caption; }
            set { Content.Caption = value; }
        }

        protected override Size MeasureOverride(Size constraint)
        {
            Content.Measure(constraint);
            return Content.DesiredSize; 
        }

        protected override Size ArrangeOverride(Size finalSize)
        {
            // Centres the image horizontally on the point and puts its bottom edge there: a 40x30
            // image at (100,200) is placed at (80,170).
            Content.Arrange(new Rect( new Point( _leftOffset - (Content.imgImage.ActualWidth*0.5), _topOffset - (Content.imgImage.ActualHeight)), finalSize));
            return finalSize;
        }

        protected override Visual GetVisualChild(int index)
        {
            return Content; 
        }

        protected override int VisualChildrenCount
        {
            // The presenter is the only visual child.
            get { return 1; } 
        }

        public void UpdatePosition(double left, double top)
        {
            Content.Visibility = Visibility.Visible;
            this._leftOffset = left;
            this._topOffset = top;
            // Updating the layer re-runs arrange so the new offsets take effect.
            if (this._adornerLayer != null)
                this._adornerLayer.Update(this.AdornedElement); 
        }

        public void Destroy()
        {
            this._adornerLayer.Remove(this); 
        }
    }
}
