/*
 * Draws a horizontal or vertical reference line on a report's chart, with a text label that
 * follows it. Subclasses supply the orientation, the value the line sits at, the label text and
 * what a drag does. OnReportAttached puts the line and a label panel into the report's chart and
 * subscribes to viewport and line-value changes; OnReportDetached undoes both. Stroke, label
 * colours, text and visibility are bound to this object's properties, so setters only raise change
 * notifications and reposition the label. Serialization keeps label text, label position,
 * thickness, user visibility and colour.
 */
using Microsoft.Research.DynamicDataDisplay;
using Microsoft.Research.DynamicDataDisplay.Charts;
using MTCommon;
using ObdaLio;
using System;
using System.ComponentModel;
using System.Runtime.Serialization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;

namespace LORRIRIA.Reports.Graph
{
    public abstract class GraphLine : NotifyPropertyChangedBase, IReportElement<MTGraph>, IComparable<GraphLine>, IComparable, ISerializable
    {
        /// <summary>
        /// Passed as the converter parameter when the label background is derived from LineBrush;
        /// the label foreground uses LineBrush directly.
        /// </summary>
        private const double LABELBG_OPACITY = 0.85;

        private MTGraph _report;
        private string _displayLabel = string.Empty;
        private string _fullLabel = string.Empty;
        private bool _isUserVisible = true;
        private bool _isLabelUserVisible = true;
        private Plotter2D _plotter;
        private SimpleLine _line;
        private double _thickness = 2;
        private SolidColorBrush _lineBrush = Brushes.Black;
        private ViewportHostPanel _panel;
        private TextBlock _labelBlock;
        private GraphLineLabelPosition _labelPosition;

        protected abstract Orientation Orientation { get; }
        public abstract string Name { get; }
        public abstract string Description { get; }

        protected abstract double GetNormalizedValue();
        protected abstract string GetFullLabel();
        protected abstract void ProcessLineValue(double value);


        /// <summary>
        /// SetDefaults reads the virtual Orientation and CanDrag, so subclass overrides run before
        /// the subclass constructor body and must not depend on fields that body sets.
        /// </summary>
        protected GraphLine()
        {
            SetDefaults();
        }

        /// <summary>
        /// Deserialization constructor. SetDefaults runs first, so any entry that was not stored
        /// keeps its default, and unknown entry names are ignored. Values go through the public
        /// setters, so change notifications fire.
        /// </summary>
        protected GraphLine(SerializationInfo info, StreamingContext context)
        {
            SetDefaults();

            foreach (var entry in info)
            {
                switch (entry.Name)
                {
                    case "DisplayLabel":
                        DisplayLabel = info.GetString(entry.Name);
                        break;
                    case "LabelPosition":
                        LabelPosition = (GraphLineLabelPosition)info.GetValue(entry.Name, typeof(GraphLineLabelPosition));
                        break;
                    case "Thickness":
                        Thickness = info.GetDouble(entry.Name);
                        break;
                    case "IsUserVisible":
                        IsUserVisible = info.GetBoolean(entry.Name);
                        break;
                    case "LineBrush":
                        // The colour is stored as a packed RGBA integer by GetObjectData and
                        // rebuilt into a new brush here.
                        LineBrush = new SolidColorBrush(ColorHelper.FromRgba32(info.GetInt32(entry.Name)));
                        break;
                }
            }
        }

        protected SimpleLine Line
        {
            get { return _line; }
        }

        protected Plotter2D Plotter
        {
            get { return _plotter; }
            // Moves the line, the label panel and both viewport subscriptions from the old plotter
            // to the new one. Null only detaches. Placement is recomputed because the new plotter
            // has its own transform.
            set
            {
                if (_plotter == value)
                    return;

                if (_plotter != null)
                {
                    _plotter.Children.Remove(_line);
                    _plotter.Children.Remove(_panel);
                    _plotter.Viewport.PropertyChanged -= Viewport_PropertyChanged;
                    _plotter.Viewport.ContentBoundsChanged -= Viewport_SizeChanged;
                }

                _plotter = value;

                if (value != null)
                {
                    _plotter.Children.Add(_line);
                    _plotter.Children.Add(_panel);
                    _plotter.Viewport.PropertyChanged += Viewport_PropertyChanged;
                    _plotter.Viewport.ContentBoundsChanged += Viewport_SizeChanged;
                    UpdateLinePlacement();
                    UpdateLabelPlacement();
                }
            }
        }

        public string DisplayLabel
        {
            get
            {
                // A blank label falls back to DefaultDisplayLabel, which is Name unless a subclass
                // overrides it.
                if (!string.IsNullOrWhiteSpace(_displayLabel))
                    return _displayLabel;

                return DefaultDisplayLabel;
            }
            set
            {
                if (_displayLabel.Equals(value))
                    return;

                // The text may change the label's size, so placement is redone after the text.
                _displayLabel = value;
                UpdateLabelText();
                UpdateLabelPlacement();
                OnPropertyChanged("DisplayLabel");
            }
        }

        public string FullLabel
        {
            get
            {
                // Falls back to DisplayLabel when the subclass returns a blank full label. It is
                // set only by UpdateLabelText.
                if (string.IsNullOrWhiteSpace(_fullLabel))
                    return DisplayLabel;

                return _fullLabel;
            }
            private set
            {
                if (_fullLabel.Equals(value))
                    return;

                _fullLabel = value;
                OnPropertyChanged("FullLabel");
            }
        }

        protected virtual bool CanDrag
        {
            get { return false; }
        }

        protected virtual string DefaultDisplayLabel
        {
            get { return Name; }
        }

        public double Thickness
        {
            get { return _thickness; }
            set
            {
                if (_thickness == value)
                    return;

                _thickness = value;
                OnPropertyChanged("Thickness");
                // Label placement offsets by the line's stroke thickness, so the label is moved
                // when the thickness changes.
                UpdateLabelPlacement();
            }
        }

        public SolidColorBrush LineBrush
        {
            // Read through GetBrush so a subclass can override the colour. This one value drives
            // the line stroke, the label text and the label background.
            get { return GetBrush(); }
            set
            {
                // Brushes with an equal colour count as no change, even if they are different
                // objects.
                if (_lineBrush != null && _lineBrush.Color == value.Color)
                    return;

                _lineBrush = value;
                OnPropertyChanged("LineBrush");
            }
        }

        public GraphLineLabelPosition LabelPosition
        {
            get { return _labelPosition; }
            set
            {
                if (_labelPosition.Equals(value))
                    return;

                _labelPosition = value;
                OnPropertyChanged("LabelPosition");
                UpdateLabelPlacement();
            }
        }

        public bool IsUserVisible
        {
            get { return _isUserVisible; }
            set
            {
                if (_isUserVisible == value)
                    return;

                _isUserVisible = value;
                OnPropertyChanged("IsUserVisible");
                // IsVisible is derived from this flag and the line and panel bind to it, so both
                // notifications are raised.
                OnPropertyChanged("IsVisible");
                UpdateLabelPlacement();
            }
        }

        public bool IsLabelUserVisible
        {
            get { return _isLabelUserVisible; }
            set
            {
                if (_isLabelUserVisible.Equals(value))
                    return;

                _isLabelUserVisible = value;
                OnPropertyChanged("IsLabelUserVisible");
                UpdateLabelText();
                UpdateLabelPlacement();
            }
        }

        public virtual bool IsVisible
        {
            get { return _isUserVisible; }
        }

        protected virtual SolidColorBrush GetBrush()
        {
            return _lineBrush;
        }

        protected void UpdateLinePlacement()
        {
            _line.Value = GetNormalizedValue();
        }

        protected void UpdateLabelText()
        {
            // Gets fresh text from the subclass. The label is hidden when that text is blank or
            // the user turned labels off.
            FullLabel = GetFullLabel();
            if (string.IsNullOrWhiteSpace(FullLabel) || !IsLabelUserVisible)
            {
                _labelBlock.Visibility = Visibility.Hidden;
                return;
            }
            _labelBlock.Visibility = Visibility.Visible;
            // Forces a layout pass so ActualWidth and ActualHeight match the new text before
            // UpdateLabelPlacement uses them.
            _labelBlock.UpdateLayout();
        }

        protected void UpdateLabelPlacement()
        {
            // Runs only when attached to a report and a plotter, with the line visible and the
            // label shown. Otherwise the label keeps its last position.
            if (_report != null && Plotter != null && IsVisible && _labelBlock.Visibility == Visibility.Visible)
            {
                _labelBlock.UpdateLayout();
                var rect = Plotter.Transform.ViewportRect;
                Point screenPoint, dataPoint;
                // Despite its name, this sign flips the vertical offset for horizontal lines and
                // the stroke offset for vertical lines. Example: line at screen Y 100, label
                // height 20, stroke 2: TopLeft gives Y = 100 - 10 - 2 = 88, above the line; any
                // other position gives 112, below it.
                var invertHorizontal = LabelPosition == GraphLineLabelPosition.TopLeft ? -1 : 1;
                if (Orientation == Orientation.Horizontal)
                {
                    // Anchors the label at the left edge of the visible area, at the line's
                    // height.
                    screenPoint = Plotter.Transform.DataToScreen(new Point(rect.XMin, _line.Value));
                    dataPoint = new Point(screenPoint.X + _labelBlock.ActualWidth / 2, screenPoint.Y + invertHorizontal * (_labelBlock.ActualHeight / 2) + invertHorizontal * _line.StrokeThickness);
                }
                else
                {
                    // Anchors the label at the bottom edge of the visible area, at the line's X
                    // value.
                    screenPoint = Plotter.Transform.DataToScreen(new Point(_line.Value, rect.YMin));
                    // Vertical labels are rotated -90 degrees, so their unrotated height is their
                    // width on screen. BottomRight shifts the label right by that amount to put it
                    // on the other side of the line.
                    var heightOffset = LabelPosition == GraphLineLabelPosition.BottomRight ? _labelBlock.ActualHeight : 0;
                    dataPoint = new Point(screenPoint.X + _labelBlock.ActualWidth / 2 + heightOffset + invertHorizontal * _line.StrokeThickness, screenPoint.Y - _labelBlock.ActualHeight / 2);
                }

                // ViewportPanel positions children in data coordinates, so the screen offset is
                // converted back.
                var data = Plotter.Transform.ScreenToData(dataPoint);

                ViewportPanel.SetX(_labelBlock, data.X);
                ViewportPanel.SetY(_labelBlock, data.Y);
            }
        }

        /// <summary>
        /// Builds the line for the subclass's orientation, plus the label. Everything is bound to
        /// this object's properties so later changes reach the visuals without explicit calls.
        /// </summary>
        private void SetDefaults()
        {
            if (Orientation == Orientation.Horizontal)
            {
                _line = new HorizontalLine();
            }
            else
            {
                _line = new VerticalLine();
            }

            _line.CanDrag = CanDrag;
            _line.SetBinding(Shape.StrokeProperty, new CultureAwareBinding("LineBrush") { Source = this });
            _line.SetBinding(UIElement.VisibilityProperty, new CultureAwareBinding("IsVisible") { Source = this, Converter = new BooleanToVisibilityConverter() });
            _line.SetBinding(Shape.StrokeThicknessProperty, new CultureAwareBinding("Thickness") { Source = this });

            _labelBlock = new TextBlock() { Padding = new Thickness(5, 2, 5, 2), FontWeight = FontWeights.DemiBold };
            
            if (this.Orientation == Orientation.Vertical)
            {
                // Rotating about the bottom-left corner makes vertical labels read upward along
                // the line.
                _labelBlock.RenderTransform = new RotateTransform(-90);
                _labelBlock.RenderTransformOrigin = new Point(0, 1);
            }
            _labelBlock.SetBinding(TextBlock.ForegroundProperty, new CultureAwareBinding("LineBrush") { Source = this });
            _labelBlock.SetBinding(TextBlock.TextProperty, new CultureAwareBinding("FullLabel") { Source = this });
            _labelBlock.SetBinding(TextBlock.BackgroundProperty, new CultureAwareBinding("LineBrush") { Source = this, Converter = BrushToOpaqueBrushConverter.Instance, ConverterParameter = LABELBG_OPACITY });

            _panel = new ViewportHostPanel();
            _panel.SetBinding(UIElement.VisibilityProperty, new CultureAwareBinding("IsVisible") { Source = this, Converter = new BooleanToVisibilityConverter() });
            _panel.BeginBatchAdd();
            _panel.Children.Add(_labelBlock);
        }

        protected void OnLineValueChanged(object sender, EventArgs e)
        {
            // Only user drags are handled. Value changes made by UpdateLinePlacement while not
            // dragging are ignored.
            if (!_line.IsDragging) return;

            var descriptor = DependencyPropertyDescriptor.FromProperty(SimpleLine.ValueProperty, typeof(SimpleLine));
            // The handler is detached while it works because UpdateLinePlacement writes
            // _line.Value, which would otherwise call this handler again. It is reattached at the
            // end.
            descriptor.RemoveValueChanged(_line, OnLineValueChanged);
            // The subclass takes the dragged value first. UpdateLinePlacement then snaps the line
            // to whatever GetNormalizedValue now returns.
            ProcessLineValue(_line.Value);
            UpdateLabelText();
            UpdateLinePlacement();
            UpdateLabelPlacement();
            descriptor.AddValueChanged(_line, OnLineValueChanged);
        }

        private void Viewport_SizeChanged(object sender, EventArgs e)
        {
            UpdateLabelPlacement();
        }

        private void Viewport_PropertyChanged(object sender, ExtendedPropertyChangedEventArgs e)
        {
            // Only changes to the visible range or the output area move the label on screen.
            if (e.PropertyName.Equals("Visible") || e.PropertyName.Equals("Output"))
                UpdateLabelPlacement();
        }

        public virtual void Refresh()
        {
            this.UpdateLabelText();
            this.UpdateLabelPlacement();
        }

        public override string ToString()
        {
            return this.Name;
        }

        public void OnReportAttached(MTGraph report)
        {
            // The report is set first because UpdateLabelPlacement does nothing while _report is
            // null.
            _report = report;
            OnPropertyChanged("Report");

            Plotter = _report.Chart;
            // A z-index of 50 stacks the line and label above chart children that have a lower
            // z-index.
            Panel.SetZIndex(_line, 50);
            Panel.SetZIndex(_panel, 50);

            var descriptor = DependencyPropertyDescriptor.FromProperty(SimpleLine.ValueProperty, typeof(SimpleLine));
            // This handler stays on the line until OnReportDetached removes it.
            descriptor.AddValueChanged(_line, OnLineValueChanged);
            ProcessReportAttached();
            // Text is updated before placement because placement needs the label's visibility and
            // measured size.
            UpdateLabelText();
            UpdateLinePlacement();
            UpdateLabelPlacement();

            // Raised so visibility that a subclass derives from the report is evaluated again now
            // that a report is present.
            OnPropertyChanged("IsVisible");
        }

        protected virtual void ProcessReportAttached() { }

        public void OnReportDetached(MTGraph report)
        {
            // The subclass hook runs first, while the report and plotter are still set. Setting
            // Plotter to null then removes the visuals and the viewport handlers.
            ProcessReportDetached();
            var descriptor = DependencyPropertyDescriptor.FromProperty(SimpleLine.ValueProperty, typeof(SimpleLine));
            descriptor.RemoveValueChanged(_line, OnLineValueChanged);
            Plotter = null;
            _report = null;
        }

        protected virtual void ProcessReportDetached() { }

        public MTGraph Report
        {
            get { return _report; }
        }

        public virtual void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // Writes the raw field, not the fallback, so a label that only comes from
            // DefaultDisplayLabel is not stored.
            info.AddValue("DisplayLabel", _displayLabel);
            
            // A default position is left out. The deserialization constructor then keeps its
            // default.
            if (_labelPosition != default(GraphLineLabelPosition))
                info.AddValue("LabelPosition", _labelPosition);

            info.AddValue("Thickness", _thickness);
            info.AddValue("IsUserVisible", this.IsUserVisible);
            // Uses the stored brush, not GetBrush, so a colour that only comes from a subclass
            // override is not saved.
            info.AddValue("LineBrush", ColorHelper.ToRgba32(_lineBrush.Color));
        }



        public int CompareTo(GraphLine other)
        {
            // A null other sorts after this line, so nulls end up last.
            if (other == null)
                return -1;

            return this.Name.CompareTo(other.Name);
        }

        public virtual int CompareTo(object obj)
        {
            // Any object that is not a GraphLine is compared as null.
            return CompareTo(obj as GraphLine);
        }
    }
}
