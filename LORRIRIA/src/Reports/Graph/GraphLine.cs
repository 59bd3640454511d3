using VelleNix.Helpers;
namespace LORRIRIA.Reports.Graph {
    using System;
    using System.ComponentModel;
    using System.Runtime.Serialization;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Media;
    using System.Windows.Shapes;
    using Microsoft.Research.DynamicDataDisplay;
    using Microsoft.Research.DynamicDataDisplay.Charts;
    using MTCommon;
    using ObdaLio;
    
    /// <summary>Defines an element on the report (can be line, static text, etc).</summary>
    public abstract class GraphLine : NotifyPropertyChangedBase, IReportElement<MTGraph>, ISerializable, IComparable<GraphLine>, IComparable 
    {
        #region Fields
        #region Constants
        /// <summary>
        /// Opacity passed to the converter that turns the line brush into the label background, so
        /// the label stays readable over the plot.
        /// </summary>
        private const double LABELBG_OPACITY = .85d;
        #endregion Constants
        private MTGraph _report;
        private Plotter2D _plotter;
        private SimpleLine _line;
        private ViewportHostPanel _panel;
        private TextBlock _labelBlock;

        private string _displayLabel = string.Empty;
        private string _fullLabel = string.Empty;

        private GraphLineLabelPosition _labelPosition;

        private bool _isUserVisible = true;
        private bool _isLabelUserVisible = true; 
        private double _thickness = 2d;
        private SolidColorBrush _lineBrush = Brushes.Black;
        #endregion Fields

        #region Constructors
        /// <summary>Creates a new <see cref="GraphLine"/>.</summary>
        protected GraphLine()
        {
            SetDefaults();
        }

        /// <summary>Creates a new <see cref="GraphLine"/> from the specified values when deserializing.</summary>
        protected GraphLine(SerializationInfo info, StreamingContext context)
        {
            // Runs before any entry is applied, so a restored value overwrites the default.
            // Entries with unknown names are ignored, and a missing entry keeps its default.
            SetDefaults();

            SerializationInfoEnumerator enumerator = info.GetEnumerator();
            while (enumerator.MoveNext())
            {
                SerializationEntry currentInfo = enumerator.Current;

                switch (currentInfo.Name)
                {
                    case "DisplayLabel":
                        DisplayLabel = info.GetString(currentInfo.Name);
                        break;
                    case "LabelPosition":
                        // Only written when the position is not TopLeft, so when it is absent the
                        // field keeps its initial enum value.
                        LabelPosition = (GraphLineLabelPosition)info.GetValue(currentInfo.Name, typeof(GraphLineLabelPosition));
                        break;
                    case "Thickness":
                        Thickness = info.GetDouble(currentInfo.Name);
                        break;
                    case "IsUserVisible":
                        IsUserVisible = info.GetBoolean(currentInfo.Name);
                        break;
                    case "LineBrush":
                        // The colour is stored as an RGBA32 integer, the same form GetObjectData
                        // writes.
                        LineBrush = new SolidColorBrush(ColorHelper.FromRgba32(info.GetInt32(currentInfo.Name)));
                        break;
                }
            }
        }
        #endregion Constructors

        #region Properties

        /// <summary>Gets the <see cref="Microsoft.Research.DynamicDataDisplay.Charts.SimpleLine"/> wrapped by this <see cref="GraphLine"/>.</summary>
        protected SimpleLine Line
        {
            get { return _line; }
        }

        /// <summary>Gets the <see cref="Plotter2D"/> holding this <see cref="GraphLine"/>.</summary>
        protected Plotter2D Plotter
        {
            get { return _plotter; }
            set
            {
                // Skipping the same plotter prevents adding the line and panel twice and
                // subscribing the viewport handlers twice.
                if (_plotter == value) return;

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

                    // The label is positioned in data coordinates, so it has to be recomputed
                    // whenever the viewport changes.
                    _plotter.Viewport.PropertyChanged += Viewport_PropertyChanged;
                    _plotter.Viewport.ContentBoundsChanged += Viewport_SizeChanged;

                    // If _report is still null here, UpdateLabelPlacement returns without doing
                    // anything. OnReportAttached therefore sets _report first.
                    UpdateLinePlacement();
                    UpdateLabelPlacement();
                }
            }
        }

        /// <summary>Gets the text to be displayed on the <see cref="GraphLine"/>.</summary>
        public string DisplayLabel
        {
            // A blank or whitespace label falls back to DefaultDisplayLabel. Only the raw field is
            // serialized, so the fallback is never stored.
            get { return string.IsNullOrWhiteSpace(_displayLabel) ? DefaultDisplayLabel : _displayLabel; }
            set
            {
                if (_displayLabel.Equals(value)) return;
                _displayLabel = value;

                UpdateLabelText();
                UpdateLabelPlacement();
                OnPropertyChanged("DisplayLabel");
            }
        }

        /// <summary>Gets the full label, can include more than <see cref="DisplayLabel"/>.</summary>
        public string FullLabel
        {
            get { return string.IsNullOrWhiteSpace(_fullLabel) ? DisplayLabel : _fullLabel; }
            private set
            {
                if (_fullLabel.Equals(value)) return;
                _fullLabel = value;

                OnPropertyChanged("FullLabel");
            }
        }

        /// <summary>Gets if the <see cref="GraphLine"/> is allowed to be dragged on the chart.</summary>
        protected virtual bool CanDrag
        {
            get { return false; }
        }

        /// <summary>Gets the default text of the <see cref="DisplayLabel"/>.</summary>
        protected virtual string DefaultDisplayLabel
        {
            get { return Name; }
        }

        /// <summary>Gets the name of the <see cref="GraphLine"/>.</summary>
        public abstract string Name { get; }

        /// <summary>Gets the description of the <see cref="GraphLine"/>.</summary>
        public abstract string Description { get; }

        /// <summary>Gets or sets the thickness of the line on the graph.</summary>
        public double Thickness
        {
            get { return _thickness; }
            set
            {
                if (_thickness == value) return;

                _thickness = value;
                // Raised before placement so the StrokeThickness binding has already updated,
                // because UpdateLabelPlacement reads _line.StrokeThickness.
                OnPropertyChanged("Thickness");

                UpdateLabelPlacement();
            }
        }

        /// <summary>Gets or sets the <see cref="System.Windows.Media.Brush"/> used to draw the line on the graph.</summary>
        public SolidColorBrush LineBrush
        {
            get { return GetBrush(); }
            set
            {
                // Only the colour is compared, so assigning a different brush instance with the
                // same colour is ignored.
                if (_lineBrush != null && _lineBrush.Color == value.Color) return;

                _lineBrush = value;
                OnPropertyChanged("LineBrush");
            }
        }

        /// <summary>Gets or sets the <see cref="GraphLineLabelPosition"/> of the label on the graph.</summary>
        public GraphLineLabelPosition LabelPosition
        {
            get { return _labelPosition; }
            set
            {
                if (_labelPosition.Equals(value)) return;

                _labelPosition = value;
                OnPropertyChanged("LabelPosition");

                UpdateLabelPlacement();
            }
        }

        /// <summary>Gets or sets if the line is to be visible on the graph.</summary>
        public bool IsUserVisible
        {
            get { return _isUserVisible; }
            set
            {
                if (_isUserVisible == value) return;

                _isUserVisible = value;
                OnPropertyChanged("IsUserVisible");
                // IsVisible defaults to this flag, and the line and panel bind their Visibility to
                // IsVisible.
                OnPropertyChanged("IsVisible");

                UpdateLabelPlacement();
            }
        }

        /// <summary>Gets or sets if only the line label is to be visibile on the graph.</summary>
        public bool IsLabelUserVisible
        {
            get { return _isLabelUserVisible; }
            set
            {
                if (_isLabelUserVisible.Equals(value)) return;

                _isLabelUserVisible = value;
                OnPropertyChanged("IsLabelUserVisible");

                UpdateLabelText();
                UpdateLabelPlacement();
            }
        }

        /// <summary>Gets if the <see cref="GraphLine"/> is currently visible on the graph.</summary>
        public virtual bool IsVisible
        {
            get { return _isUserVisible;  }
        }

        /// <summary>
        /// Subclasses can override the brush used for display and bindings. Serialization always
        /// writes _lineBrush.
        /// </summary>
        protected virtual SolidColorBrush GetBrush()
        {
            return _lineBrush;
        }

        /// <summary>Gets the orientation of the <see cref="GraphLine"/>.</summary>
        protected abstract System.Windows.Controls.Orientation Orientation { get; }

        #endregion Properties

        #region Methods
        protected void UpdateLinePlacement()
        {
            _line.Value = GetNormalizedValue();
        }

        protected void UpdateLabelText()
        {
            FullLabel = GetFullLabel();

            if (string.IsNullOrWhiteSpace(FullLabel) || !IsLabelUserVisible)
            {
                _labelBlock.Visibility = Visibility.Hidden;
                return;
            }

            _labelBlock.Visibility = Visibility.Visible;
            // Forces a layout pass so ActualWidth and ActualHeight reflect the new text before
            // placement uses them.
            _labelBlock.UpdateLayout();
        }

        protected void UpdateLabelPlacement()
        {
            // Without a report, plotter or visible label the sizes and transform cannot be used,
            // so nothing is moved.
            if (_report == null || Plotter == null || !IsVisible || _labelBlock.Visibility != Visibility.Visible) return;

            _labelBlock.UpdateLayout();

            // Screen Y grows downward, so -1 moves the label above a horizontal line and left of a
            // vertical one.
            var labelDirection = LabelPosition == GraphLineLabelPosition.TopLeft ? -1 : 1;
            var transform = Plotter.Transform;
            var rect = transform.ViewportRect;
            Point p;
            if (Orientation == System.Windows.Controls.Orientation.Horizontal)
            {
                p = transform.DataToScreen(new Point(rect.XMin, _line.Value));

                var labelX = p.X + _labelBlock.ActualWidth / 2d;
                // Example: a label 80 by 20, thickness 2, TopLeft: the point is 40 pixels right of
                // the left edge and 12 pixels up.
                var labelY = p.Y + labelDirection * _labelBlock.ActualHeight / 2d + labelDirection * _line.StrokeThickness;

                p = new Point(labelX, labelY);
            }
            else
            {
                p = transform.DataToScreen(new Point(_line.Value, rect.YMin));


                // The label is rotated by -90 degrees, so its height spans the horizontal axis.
                // BottomRight shifts it by that height to clear the line.
                var bottomRightConstant = LabelPosition == GraphLineLabelPosition.BottomRight ? _labelBlock.ActualHeight : 0;

                var labelX = p.X + _labelBlock.ActualWidth / 2d + bottomRightConstant + labelDirection * _line.StrokeThickness;
                var labelY = p.Y - _labelBlock.ActualHeight / 2d;

                p = new Point(labelX, labelY);
            }

            // ViewportPanel positions children in data coordinates, so the screen offsets are
            // converted back.
            p = transform.ScreenToData(p);
            ViewportPanel.SetX(_labelBlock, p.X);
            ViewportPanel.SetY(_labelBlock, p.Y);
        }

        /// <summary>Gets the normalized value of the <see cref="GraphLine"/> to be displayed on the graph.</summary>
        protected abstract double GetNormalizedValue();

        /// <summary>Gets the full text to be displayed on the report.</summary>
        protected abstract string GetFullLabel();

        /// <summary>Sets the default display state of the <see cref="GraphLine"/>.</summary>
        private void SetDefaults()
        {
            // Orientation and CanDrag are read during base construction, so overrides must not
            // depend on state set in derived constructors.
            if (Orientation == System.Windows.Controls.Orientation.Horizontal)
                _line = new HorizontalLine();
            else
                _line = new VerticalLine();
            _line.CanDrag = CanDrag;
            _line.SetBinding(Shape.StrokeProperty, new CultureAwareBinding("LineBrush") { Source = this });
            _line.SetBinding(UIElement.VisibilityProperty, new CultureAwareBinding("IsVisible") { Source = this, Converter = new BooleanToVisibilityConverter() });
            _line.SetBinding(Shape.StrokeThicknessProperty, new CultureAwareBinding("Thickness") { Source = this });

            _labelBlock = new TextBlock()
            {
                Padding = new Thickness(5, 2, 5, 2),
                FontWeight = FontWeights.DemiBold
            };

            if (Orientation == Orientation.Vertical)
            {
                // With the origin at the bottom-left, the text reads upward along the line.
                _labelBlock.RenderTransform = new RotateTransform(-90);
                _labelBlock.RenderTransformOrigin = new Point(0, 1);
            }

            _labelBlock.SetBinding(TextBlock.ForegroundProperty, new CultureAwareBinding("LineBrush") { Source = this });
            _labelBlock.SetBinding(TextBlock.TextProperty, new CultureAwareBinding("FullLabel") { Source = this });
            _labelBlock.SetBinding(TextBlock.BackgroundProperty, new CultureAwareBinding("LineBrush") { Source = this, Converter = BrushToOpaqueBrushConverter.Instance, ConverterParameter = LABELBG_OPACITY});

            _panel = new ViewportHostPanel();
            _panel.SetBinding(UIElement.VisibilityProperty, new CultureAwareBinding("IsVisible") { Source = this, Converter = new BooleanToVisibilityConverter() });
            _panel.BeginBatchAdd();
            _panel.Children.Add(_labelBlock);
        }

        protected void OnLineValueChanged(object sender, EventArgs e)
        {
            // Only user drags are handled. Value writes made by code are ignored.
            if (!_line.IsDragging) return;

            var dpd = DependencyPropertyDescriptor.FromProperty(SimpleLine.ValueProperty, typeof(SimpleLine));
            // UpdateLinePlacement writes _line.Value, so the handler is removed to avoid
            // re-entering itself and added back afterwards.
            dpd.RemoveValueChanged(_line, OnLineValueChanged);

            ProcessLineValue(_line.Value);

            UpdateLabelText();
            // Moves the dragged line to the normalized value derived from ProcessLineValue.
            UpdateLinePlacement();
            UpdateLabelPlacement();

            dpd.AddValueChanged(_line, OnLineValueChanged);
        }

        /// <summary>Converts the specified value into the expected data from the <see cref="GraphLine"/>.</summary>
        protected abstract void ProcessLineValue(double value);

        private void Viewport_SizeChanged(object sender, EventArgs e)
        {
            UpdateLabelPlacement();
        }

        private void Viewport_PropertyChanged(object sender, ExtendedPropertyChangedEventArgs e)
        {
            // Only these viewport properties trigger a new label placement. Other property changes
            // are ignored.
            if (e.PropertyName.Equals("Visible") || e.PropertyName.Equals("Height"))
                UpdateLabelPlacement();
        }

        /// <summary>Refreshes the internal data.</summary>
        public virtual void Refresh()
        {
            UpdateLabelText();
            UpdateLabelPlacement();
        }

        /// <summary>
        /// Returns the <see cref="String"/> name of this <see cref="GraphLine"/>.
        /// </summary>
        /// <returns>
        /// The <see cref="String"/> name of this <see cref="GraphLine"/>.
        /// </returns>
        public override string ToString()
        {
            return Name;
        }

        #endregion Methods

        #region IReportElement Methods
        public void OnReportAttached(MTGraph report)
        {
            // Must be set before Plotter, since the Plotter setter places the label only when
            // _report is set.
            _report = report;

            OnPropertyChanged(@"Description");

            Plotter = _report.Chart;
            // Keeps the line and label above the plot content, assuming the plot uses a lower
            // z-index.
            Panel.SetZIndex(_line, 50);
            Panel.SetZIndex(_panel, 50);

            DependencyPropertyDescriptor dpd = DependencyPropertyDescriptor.FromProperty(SimpleLine.ValueProperty, typeof(SimpleLine));
            dpd.AddValueChanged(_line, OnLineValueChanged);

            // Runs before the text and placement updates so subclass state is ready for
            // GetFullLabel and GetNormalizedValue.
            ProcessReportAttached();

            UpdateLabelText();
            UpdateLinePlacement();
            UpdateLabelPlacement();

            OnPropertyChanged(@"IsVisible");
        }

        /// <summary>Called after the <see cref="GraphLine"/> has been attached to a <see cref="MTGraph"/> report.</summary>
        protected virtual void ProcessReportAttached()
        {
        }

        public void OnReportDetached(MTGraph report)
        {
            // Detaching undoes the attach steps in reverse order. The subclass hook runs while the
            // plotter and report are still set.
            ProcessReportDetached();

            DependencyPropertyDescriptor dpd = DependencyPropertyDescriptor.FromProperty(SimpleLine.ValueProperty, typeof(SimpleLine));
            dpd.RemoveValueChanged(_line, OnLineValueChanged);

            Plotter = null;
            _report = null;
        }

        /// <summary>Called after the <see cref="GraphLine"/> has been detached from a <see cref="MTGraph"/> report.</summary>
        protected virtual void ProcessReportDetached()
        {
        }

        /// <summary>Gets the <see cref="MTGraph"/> this element is used by.</summary>
        public MTGraph Report
        {
            get { return _report; }
        }
        #endregion IReportElement Methods

        #region ISerializable Methods
        /// <summary>Provides the object with the needed data to serialize itself.</summary>
        /// <param name="info">The serialization information needed by the object.</param>
        /// <param name="context">The <see cref="System.Runtime.Serialization.StreamingContext"/> context of the serialization operation.</param>
        public virtual void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // The raw field is written, so an empty label reloads as empty and falls back to
            // DefaultDisplayLabel again.
            info.AddValue("DisplayLabel", _displayLabel);
            if(_labelPosition != GraphLineLabelPosition.TopLeft)
                info.AddValue("LabelPosition", _labelPosition);
            info.AddValue("Thickness", _thickness);
            info.AddValue("IsUserVisible", IsUserVisible);
            info.AddValue("LineBrush", ColorHelper.ToRgba32(_lineBrush.Color));
        } 
        #endregion ISerializable Methods

        #region IComparable methods
        public int CompareTo(GraphLine other)
        {
            // A null, or a non-GraphLine reaching here through CompareTo(object), sorts after this
            // line.
            if (other == null) return -1;

            // Order is by Name using the current culture's string comparison.
            return Name.CompareTo(other.Name);
        }

        public virtual int CompareTo(object obj)
        {
            return CompareTo(obj as GraphLine);
        } 
        #endregion IComparable methods
    }
}
