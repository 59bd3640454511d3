/// <summary>
/// Adorner that draws small markers
/// at the corners of the adorned element
/// </summary>
internal sealed class CornerMarkerAdorner : System.Windows.Documents.Adorner
{
    /// <summary>
    /// WPF draws the adorner on the element's adorner layer, which sits above the element itself.
    /// </summary>
    public CornerMarkerAdorner(System.Windows.UIElement adornedElement)
        : base(adornedElement)
    {
    }

    /// <summary>
    /// Render the corner markers
    /// </summary>
    /// <param name="drawingContext">Drawing Context</param>
    protected override void OnRender(System.Windows.Media.DrawingContext drawingContext)
    {
        // The four 5x5 squares sit flush inside the corners. For a 100x40 element, the
        // bottom-right square starts at (95, 35).
        drawingContext.DrawRectangle(System.Windows.Media.Brushes.Red, null, new System.Windows.Rect(0, 0, 5, 5));

        // If the element is smaller than 5 pixels, the squares overlap and can reach negative
        // offsets.
        drawingContext.DrawRectangle(System.Windows.Media.Brushes.Red, null, new System.Windows.Rect(0, this.ActualHeight - 5, 5, 5));

        drawingContext.DrawRectangle(System.Windows.Media.Brushes.Red, null, new System.Windows.Rect(this.ActualWidth - 5, 0, 5, 5));

        drawingContext.DrawRectangle(System.Windows.Media.Brushes.Red, null, new System.Windows.Rect(this.ActualWidth - 5, this.ActualHeight - 5, 5, 5));
    }
}
