/*
 * Provides a base for a straight horizontal or vertical marker line drawn on a Dynamic Data
 * Display chart, along with a text label that follows it. A subclass supplies the orientation, the
 * line position through GetNormalizedValue, the label text and what a dragged value means. This
 * class builds the line and label in SetDefaults, binds their brush, thickness, text and
 * visibility to its own properties, and adds them to the report's chart when OnReportAttached
 * runs. Label placement is recomputed from the line value, the label's measured size and the
 * current screen transform whenever the viewport changes or a label-related property changes.
 * Instances serialize label, position, thickness, visibility and color, and sort by Name.
 */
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

namespace LORRIRIA.Reports.Graph
{
	public abstract class GraphLine : NotifyPropertyChangedBase, IReportElement<MTGraph>, ISerializable, IComparable<GraphLine>, IComparable
	{
		private const double LABELBG_OPACITY = 0.85d;

		private string _displayLabel = string.Empty;
		private string _fullLabel = string.Empty;
		private double _thickness = 2;

		private SimpleLine _line;
        
		private ViewportHostPanel _panel;
		private TextBlock _labelBlock;
		private bool _isUserVisible = true;
		private bool _isLabelUserVisible = true;
		private GraphLineLabelPosition _labelPosition;
		

		private Plotter2D _plotter;

		private MTGraph _report;
		private SolidColorBrush _lineBrush = Brushes.Black;

		protected GraphLine()
		{
			SetDefaults();
		}

		/// <summary>
		/// Entries are read by name, not by position, so unknown names are ignored and an absent
		/// entry keeps the value from SetDefaults and the field initializers. Values go through the
		/// property setters; their placement updates do nothing here because no report is attached
		/// yet.
		/// </summary>
		protected GraphLine(SerializationInfo info, StreamingContext context)
		{
			SetDefaults();
			var enumerator = info.GetEnumerator();
			while (enumerator.MoveNext())
			{
				var entry = enumerator.Current;
				switch (entry.Name)
				{
					case "_displayLabel":
						DisplayLabel = info.GetString(entry.Name);
						break;
					case "_labelPosition":
						LabelPosition = (GraphLineLabelPosition)info.GetValue(entry.Name, typeof(GraphLineLabelPosition));
						break;
					case "Thickness":
						Thickness = info.GetDouble(entry.Name);
						break;
					case "_isUserVisible":
						IsUserVisible = info.GetBoolean(entry.Name);
						break;
					case "_lineBrush":
						// The color is stored as a packed 32-bit RGBA integer through ColorHelper,
						// and a new brush is built from it.
						LineBrush = new SolidColorBrush(ColorHelper.FromRgba32(info.GetInt32(entry.Name)));
						break;
				}
			}
		}

		protected abstract Orientation Orientation { get; }

		protected SimpleLine Line
		{
			get { return _line; }
		}

		protected Plotter2D Plotter
		{
			get { return _plotter; }
			// Detaches the line, label panel and both viewport handlers from the old chart before
			// attaching them to the new one, so a line is never hosted by two charts. Assigning
			// null only detaches.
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
			// An empty or whitespace label falls back to DefaultDisplayLabel, which is Name unless
			// overridden; only the stored value is serialized.
			get
			{
				if (!string.IsNullOrWhiteSpace(_displayLabel)) return _displayLabel;
				return DefaultDisplayLabel;
			}
			set
			{
				if (_displayLabel.Equals(value))
					return;
				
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
				// Falls back to DisplayLabel when the subclass-computed text is blank.
				if (string.IsNullOrWhiteSpace(_fullLabel)) return DisplayLabel;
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

		protected abstract double GetNormalizedValue();
		protected abstract string GetFullLabel();
		protected abstract void ProcessLineValue(double value);

		protected virtual bool CanDrag
		{
			get { return false; }
		}

		protected virtual string DefaultDisplayLabel
		{
			get { return Name; }
		}

		public abstract string Name { get; }
		public abstract string Description { get; }
		
		public double Thickness
		{
			get { return _thickness; }
			set
			{
				if (_thickness == value)
					return;

				_thickness = value;
				OnPropertyChanged("Thickness");
				UpdateLabelPlacement();
			}
		}

		public SolidColorBrush LineBrush
		{
			// Reads through the virtual GetBrush, so a subclass can show another brush while
			// _lineBrush stays the stored and serialized color.
			get { return GetBrush(); }
			set
			{
				// Only the color is compared, so assigning a different brush instance of the same
				// color raises no notification and keeps the old brush.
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
                OnPropertyChanged("_isUserVisible");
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
                OnPropertyChanged("_isLabelUserVisible");
				UpdateLabelText();
				UpdateLabelPlacement();
			}
		}

		/// <summary>
		/// Drives the visibility of both the line and the label panel through bindings; subclasses
		/// may add conditions beyond the user's choice.
		/// </summary>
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
			FullLabel = GetFullLabel();
			// Collapses the label when it has no text or the user hid it; otherwise it forces
			// layout so ActualWidth and ActualHeight are current for placement.
			if (string.IsNullOrWhiteSpace(FullLabel) || !IsLabelUserVisible)
				_labelBlock.Visibility = Visibility.Collapsed;
			else
			{
				_labelBlock.Visibility = Visibility.Visible;
				_labelBlock.UpdateLayout();
			}
		}

		protected void UpdateLabelPlacement()
		{
			// Does nothing until a report and chart are attached, or while the line or label is
			// hidden; OnReportAttached, Refresh and the property setters redo placement once these
			// hold.
			if (_report != null && Plotter != null && IsVisible && _labelBlock.Visibility == Visibility.Visible)
			{
				_labelBlock.UpdateLayout(); //refresh block actualWith and height

				// LeftTop puts the label on the other side of the line: upward for a horizontal
				// line, because screen Y grows downward, and leftward for a vertical one.
				int offsetMultiplier = (LabelPosition == GraphLineLabelPosition.LeftTop) ? -1 : 1;
				Point innerPoint;

				var viewport = Plotter.Transform.ViewportRect;
				if (Orientation == Orientation.Horizontal)
				{
					// Starts at the left edge of the visible range at the line's height, then
					// shifts by half the label size plus the stroke thickness. For example, an 80
					// by 20 label on a 2-pixel line in LeftTop ends at screen (x+40, y-12).
					innerPoint = Plotter.Transform.DataToScreen(new Point(viewport.XMin, _line.Value));
					innerPoint = new Point(innerPoint.X + _labelBlock.ActualWidth / 2d, innerPoint.Y + offsetMultiplier * (_labelBlock.ActualHeight / 2) + offsetMultiplier * _line.StrokeThickness);
				}
				else
				{
					// Starts at the bottom of the visible range. The label is rotated -90 degrees
					// about its bottom-left corner, so the measured sizes are those of the
					// unrotated text, and BottomRight shifts it right by a further label height.
					innerPoint = Plotter.Transform.DataToScreen(new Point(_line.Value, viewport.YMin));
					double xOffset = LabelPosition == GraphLineLabelPosition.BottomRight ? _labelBlock.ActualHeight : 0;
					innerPoint = new Point(innerPoint.X + _labelBlock.ActualWidth / 2d + xOffset + offsetMultiplier * _line.StrokeThickness, innerPoint.Y - _labelBlock.ActualHeight / 2);
				}

				// ViewportPanel.SetX and SetY take data coordinates, so the computed screen point
				// is converted back before it is applied.
				var dataPoint = Plotter.Transform.ScreenToData(innerPoint);
				ViewportPanel.SetX(_labelBlock, dataPoint.X);
				ViewportPanel.SetY(_labelBlock, dataPoint.Y);
			}
		}

		/// <summary>
		/// Runs from both constructors, so the abstract Orientation and the virtual CanDrag are
		/// read before any subclass constructor body runs. Line and label are bound to this
		/// object's properties, so later changes restyle them through notifications.
		/// </summary>
		private void SetDefaults()
		{
			if (Orientation == Orientation.Horizontal)
				_line = new HorizontalLine();
			else
				_line = new VerticalLine();
			_line.CanDrag = CanDrag;
			_line.SetBinding(Shape.StrokeProperty, new CultureAwareBinding("LineBrush") { Source = this });
			_line.SetBinding(UIElement.VisibilityProperty, new CultureAwareBinding("IsVisible") { Source = this, Converter = new BooleanToVisibilityConverter() });
			_line.SetBinding(Shape.StrokeThicknessProperty, new CultureAwareBinding("Thickness") { Source = this });

			_labelBlock = new TextBlock
			{
				Padding = new Thickness(5, 2, 5, 2),
				FontWeight = FontWeights.DemiBold,
			};
			if (Orientation == Orientation.Vertical)
			{
				_labelBlock.RenderTransform = new RotateTransform(-90); //rotate -90 deg
				_labelBlock.RenderTransformOrigin = new Point(0, 1); //rotate around left bottom corner
			}

			_labelBlock.SetBinding(TextBlock.ForegroundProperty, new CultureAwareBinding("LineBrush") { Source = this });
			_labelBlock.SetBinding(TextBlock.TextProperty, new CultureAwareBinding("FullLabel") { Source = this });
			_labelBlock.SetBinding(TextBlock.BackgroundProperty,new CultureAwareBinding("_lineBrush") { Source = this, Converter = BrushToOpaqueBrushConverter.Instance, ConverterParameter = LABELBG_OPACITY});
      
			_panel = new ViewportHostPanel();
			_panel.SetBinding(UIElement.VisibilityProperty, new CultureAwareBinding("IsVisible") { Source = this, Converter = new BooleanToVisibilityConverter() });
			_panel.BeginBatchAdd();
			_panel.Children.Add(_labelBlock);
		}

		/// <summary>
		/// Acts only while the user drags the line. The handler is unsubscribed while it runs
		/// because UpdateLinePlacement writes _line.Value, which would re-enter it. The subclass
		/// takes the dragged value first, and then the line is reset to GetNormalizedValue, so it
		/// lands wherever the subclass's accepted value puts it.
		/// </summary>
		protected void OnLineValueChanged(object sender, EventArgs e)
		{
			if (!_line.IsDragging) return;

			var dpd = DependencyPropertyDescriptor.FromProperty(SimpleLine.ValueProperty, typeof(SimpleLine));
			dpd.RemoveValueChanged(_line, OnLineValueChanged);
			ProcessLineValue(_line.Value);
			UpdateLabelText();
			UpdateLinePlacement();
			UpdateLabelPlacement();
			dpd.AddValueChanged(_line, OnLineValueChanged);
		}

		private void Viewport_SizeChanged(object sender, EventArgs e)
		{
			UpdateLabelPlacement();
		}

		private void Viewport_PropertyChanged(object sender, ExtendedPropertyChangedEventArgs e)
		{
			// Only the visible rectangle and the screen transform change the data-to-screen
			// mapping, so other viewport properties are ignored.
			if (e.PropertyName.Equals("Visible") || e.PropertyName.Equals("ScreenTransform"))
			{
				UpdateLabelPlacement();
			}
		}

		public virtual void Refresh()
		{
			UpdateLabelText();
			UpdateLabelPlacement();
		}

		public override string ToString()
		{
			return Name;
		}

		#region IReportElement

		/// <summary>
		/// _report is set before Plotter so that the placement update inside the Plotter setter
		/// passes its report check. A z-index of 50 lifts the line and label above chart children
		/// with lower indexes. IsVisible is announced again at the end because an override may
		/// depend on the report.
		/// </summary>
		public void OnReportAttached(MTGraph report)
		{
			_report = report;
			OnPropertyChanged("Report");

			Plotter = _report.Chart;
			Panel.SetZIndex(_line, 50);
			Panel.SetZIndex(_panel, 50);

			var dpd = DependencyPropertyDescriptor.FromProperty(SimpleLine.ValueProperty, typeof(SimpleLine));
			dpd.AddValueChanged(_line, OnLineValueChanged);

			ProcessReportAttached();

			UpdateLabelText();
			UpdateLinePlacement();
			UpdateLabelPlacement();
			OnPropertyChanged("IsVisible");
		}

		protected virtual void ProcessReportAttached()
		{
		}

		/// <summary>
		/// Undoes OnReportAttached in reverse: the subclass hook runs first while the chart is
		/// still attached, then the drag handler is removed, then the line leaves the chart.
		/// </summary>
		public void OnReportDetached(MTGraph report)
		{
			ProcessReportDetached();

			var dpd = DependencyPropertyDescriptor.FromProperty(SimpleLine.ValueProperty, typeof(SimpleLine));
			dpd.RemoveValueChanged(_line, OnLineValueChanged);

			Plotter = null;
			_report = null;
		}

		protected virtual void ProcessReportDetached()
		{
		}

		public MTGraph Report
		{
			get { return _report; }
		}

		#endregion

		#region ISerializable

		public virtual void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			info.AddValue("_displayLabel", _displayLabel);
			// The default position is not written; the deserializing constructor keeps its default
			// when the entry is absent.
			if (_labelPosition != default(GraphLineLabelPosition))
				info.AddValue("_labelPosition", _labelPosition);
			info.AddValue("Thickness", _thickness);
			info.AddValue("_isUserVisible", IsUserVisible);
			info.AddValue("_lineBrush", ColorHelper.ToRgba32(_lineBrush.Color));
		}

		#endregion

		/// <summary>
		/// Any line sorts before null; otherwise lines are ordered by Name using the
		/// culture-sensitive string comparison.
		/// </summary>
		public int CompareTo(GraphLine other)
		{
			if (other == null)
				return -1;
			return Name.CompareTo(other.Name);
		}

		public virtual int CompareTo(object obj)
		{
			// A non-GraphLine argument becomes null and so compares as -1.
			return CompareTo(obj as GraphLine);
		}
	}
}
