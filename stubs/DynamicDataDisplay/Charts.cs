// Stand-in for the D3 axes, graphs, lines and navigation (see Common.cs). Each element keeps what it is
// given and places itself in its plotter's panels; axes keep their ticks provider and label formatting,
// graphs keep their data source and can report the bounds of its points.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;
using Microsoft.Research.DynamicDataDisplay.Charts.Axes;

namespace Microsoft.Research.DynamicDataDisplay.Charts
{
    public enum AxisPlacement
    {
        Left,
        Right,
        Top,
        Bottom,
    }

    /// <summary>A plotter element drawn in one of its plotter's panels.</summary>
    public abstract class PlotterElementControl : ContentControl, IPlotterElement
    {
        public Plotter Plotter { get; private set; }

        protected virtual AxisPlacement? PanelPlacement => null;

        public virtual void OnPlotterAttached(Plotter plotter)
        {
            Plotter = plotter;
            plotter.AddToPanel(this, PanelPlacement);
        }

        public virtual void OnPlotterDetaching(Plotter plotter)
        {
            plotter.RemoveFromPanels(this);
            Plotter = null;
        }

        /// <summary>Moves the element to the panel for its placement now.</summary>
        protected void Replace()
        {
            Plotter plotter = Plotter;
            if (plotter != null)
            {
                plotter.RemoveFromPanels(this);
                plotter.AddToPanel(this, PanelPlacement);
            }
        }
    }

    /// <summary>The grid lines behind a plotter's graphs.</summary>
    public class AxisGrid : PlotterElementControl
    {
        /// <summary>
        /// This stub draws no grid lines. The DynamicDataDisplay AxisGrid draws lines across the
        /// plot at the axes' ticks.
        /// </summary>
        public bool DrawVerticalTicks { get; set; } = true;

        public bool DrawHorizontalTicks { get; set; } = true;
    }

    public abstract class GeneralAxis : PlotterElementControl
    {
        private AxisPlacement placement;

        protected GeneralAxis(AxisPlacement placement)
        {
            this.placement = placement;
        }

        public AxisPlacement Placement
        {
            get => placement;
            set
            {
                placement = value;
                Replace();
            }
        }

        protected override AxisPlacement? PanelPlacement => placement;

        /// <summary>Lays the axis out again.</summary>
        public void ForceUpdate()
        {
            InvalidateMeasure();
            InvalidateVisual();
        }
    }

    public class NumericAxis : GeneralAxis
    {
        public NumericAxis() : this(AxisPlacement.Left)
        {
        }

        protected NumericAxis(AxisPlacement placement) : base(placement)
        {
            AxisControl = new AxisControl<double> { TicksProvider = new NumericTicksProvider() };
            LabelProvider = new NumericLabelProvider();
        }

        public AxisControl<double> AxisControl { get; }

        /// <summary>True for the axis that the plotter's grid lines follow.</summary>
        public bool IsDefaultAxis { get; set; }

        /// <summary>Maps an x value to the axis's double value; identity unless set.</summary>
        public Func<double, double> ConvertToDouble { get; set; } = value => value;

        /// <summary>Maps the axis's double value back; identity unless set.</summary>
        public Func<double, double> ConvertFromDouble { get; set; } = value => value;

        public LabelProviderBase<double> LabelProvider { get; set; }
    }

    public class HorizontalAxis : NumericAxis
    {
        public HorizontalAxis() : base(AxisPlacement.Bottom)
        {
        }
    }

    public class VerticalAxis : NumericAxis
    {
        public VerticalAxis() : base(AxisPlacement.Left)
        {
        }
    }

    public class VerticalAxisTitle : PlotterElementControl
    {
        private AxisPlacement placement = AxisPlacement.Left;

        public AxisPlacement Placement
        {
            get => placement;
            set
            {
                placement = value;
                Replace();
            }
        }

        protected override AxisPlacement? PanelPlacement => placement;
    }

    /// <summary>
    /// A line across the plot at a data value. When CanDrag is set the user can drag it; Value follows the
    /// mouse and IsDragging is true meanwhile.
    /// </summary>
    public abstract class SimpleLine : Shape, IPlotterElement
    {
        public static readonly DependencyProperty ValueProperty = DependencyProperty.Register(
            nameof(Value), typeof(double), typeof(SimpleLine), new FrameworkPropertyMetadata(0.0, FrameworkPropertyMetadataOptions.AffectsRender));

        protected SimpleLine()
        {
            Stroke = Brushes.Black;
            StrokeThickness = 1;
        }

        public Plotter Plotter { get; private set; }

        public double Value
        {
            get => (double)GetValue(ValueProperty);
            set => SetValue(ValueProperty, value);
        }

        public bool CanDrag { get; set; }

        public bool IsDragging { get; private set; }

        protected CoordinateTransform Transform => (Plotter as Plotter2D)?.Transform;

        public void OnPlotterAttached(Plotter plotter)
        {
            Plotter = plotter;
            plotter.AddToPanel(this, null);
            if (plotter is Plotter2D plotter2D)
            {
                plotter2D.Viewport.PropertyChanged += Viewport_PropertyChanged;
            }
        }

        public void OnPlotterDetaching(Plotter plotter)
        {
            if (plotter is Plotter2D plotter2D)
            {
                plotter2D.Viewport.PropertyChanged -= Viewport_PropertyChanged;
            }
            plotter.RemoveFromPanels(this);
            Plotter = null;
        }

        private void Viewport_PropertyChanged(object sender, ExtendedPropertyChangedEventArgs e)
        {
            InvalidateVisual();
        }

        /// <summary>The value under a screen point: its y for a horizontal line, its x for a vertical one.</summary>
        protected abstract double ValueAt(Point data);

        protected override void OnMouseLeftButtonDown(System.Windows.Input.MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonDown(e);
            if (CanDrag && Transform != null && CaptureMouse())
            {
                IsDragging = true;
                e.Handled = true;
            }
        }

        protected override void OnMouseMove(System.Windows.Input.MouseEventArgs e)
        {
            base.OnMouseMove(e);
            if (IsDragging && Transform != null)
            {
                Value = ValueAt(Transform.ScreenToData(e.GetPosition(this)));
            }
        }

        protected override void OnMouseLeftButtonUp(System.Windows.Input.MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonUp(e);
            if (IsDragging)
            {
                ReleaseMouseCapture();
                IsDragging = false;
            }
        }
    }

    public class HorizontalLine : SimpleLine
    {
        protected override double ValueAt(Point data) => data.Y;

        protected override Geometry DefiningGeometry
        {
            get
            {
                CoordinateTransform transform = Transform;
                if (transform == null)
                {
                    return Geometry.Empty;
                }
                double y = transform.DataToScreen(new Point(transform.Visible.XMin, Value)).Y;
                return new LineGeometry(new Point(transform.Output.Left, y), new Point(transform.Output.Right, y));
            }
        }
    }

    public class VerticalLine : SimpleLine
    {
        protected override double ValueAt(Point data) => data.X;

        protected override Geometry DefiningGeometry
        {
            get
            {
                CoordinateTransform transform = Transform;
                if (transform == null)
                {
                    return Geometry.Empty;
                }
                double x = transform.DataToScreen(new Point(Value, transform.Visible.YMin)).X;
                return new LineGeometry(new Point(x, transform.Output.Top), new Point(x, transform.Output.Bottom));
            }
        }
    }

    /// <summary>Holds elements placed at data coordinates (ViewportPanel.X / .Y).</summary>
    public class ViewportPanel : Panel
    {
        public static readonly DependencyProperty XProperty = DependencyProperty.RegisterAttached(
            "X", typeof(double), typeof(ViewportPanel), new FrameworkPropertyMetadata(double.NaN, FrameworkPropertyMetadataOptions.AffectsParentArrange));

        public static readonly DependencyProperty YProperty = DependencyProperty.RegisterAttached(
            "Y", typeof(double), typeof(ViewportPanel), new FrameworkPropertyMetadata(double.NaN, FrameworkPropertyMetadataOptions.AffectsParentArrange));

        public static double GetX(DependencyObject obj) => (double)obj.GetValue(XProperty);

        public static void SetX(DependencyObject obj, double value) => obj.SetValue(XProperty, value);

        public static double GetY(DependencyObject obj) => (double)obj.GetValue(YProperty);

        public static void SetY(DependencyObject obj, double value) => obj.SetValue(YProperty, value);

        /// <summary>How data coordinates map to this panel; none until the panel is in a plotter.</summary>
        protected virtual CoordinateTransform Transform => null;

        protected override Size MeasureOverride(Size availableSize)
        {
            foreach (UIElement child in InternalChildren)
            {
                child.Measure(new Size(double.PositiveInfinity, double.PositiveInfinity));
            }
            return new Size(double.IsInfinity(availableSize.Width) ? 0 : availableSize.Width, double.IsInfinity(availableSize.Height) ? 0 : availableSize.Height);
        }

        protected override Size ArrangeOverride(Size finalSize)
        {
            CoordinateTransform transform = Transform;
            foreach (UIElement child in InternalChildren)
            {
                double x = GetX(child), y = GetY(child);
                Point at = new Point(0, 0);
                if (transform != null && !double.IsNaN(x) && !double.IsNaN(y))
                {
                    at = transform.DataToScreen(new Point(x, y));
                }
                child.Arrange(new Rect(at, child.DesiredSize));
            }
            return finalSize;
        }
    }

    public class ViewportHostPanel : ViewportPanel, IPlotterElement
    {
        public Plotter Plotter { get; private set; }

        protected override CoordinateTransform Transform => (Plotter as Plotter2D)?.Transform;

        /// <summary>Marks the start of adding many children; layout here is already done once per pass, so nothing more is needed.</summary>
        public void BeginBatchAdd()
        {
        }

        public void OnPlotterAttached(Plotter plotter)
        {
            Plotter = plotter;
            plotter.AddToPanel(this, null);
            if (plotter is Plotter2D plotter2D)
            {
                plotter2D.Viewport.PropertyChanged += Viewport_PropertyChanged;
            }
        }

        public void OnPlotterDetaching(Plotter plotter)
        {
            if (plotter is Plotter2D plotter2D)
            {
                plotter2D.Viewport.PropertyChanged -= Viewport_PropertyChanged;
            }
            plotter.RemoveFromPanels(this);
            Plotter = null;
        }

        private void Viewport_PropertyChanged(object sender, ExtendedPropertyChangedEventArgs e)
        {
            InvalidateArrange();
        }
    }
}

namespace Microsoft.Research.DynamicDataDisplay.Charts.Axes
{
    public class LabelTickInfo<T>
    {
        public T Tick { get; set; }

        /// <summary>The value the tick stands for (the tick itself unless the axis maps it).</summary>
        public T ActualValue { get; set; }

        public object Info { get; set; }

        public int Index { get; set; }
    }

    public interface ITicksProvider<T>
    {
        ITicksInfo<T> GetTicks(Range<T> range, int ticksCount);

        int DecreaseTickCount(int ticksCount);

        int IncreaseTickCount(int ticksCount);

        event EventHandler Changed;
    }

    public interface ITicksInfo<T>
    {
        T[] Ticks { get; }

        double[] TickSizes { get; }

        object Info { get; }
    }

    public sealed class TicksInfo<T> : ITicksInfo<T>
    {
        public T[] Ticks { get; set; }

        public double[] TickSizes { get; set; }

        public object Info { get; set; }
    }

    public struct Range<T>
    {
        public Range(T min, T max)
        {
            Min = min;
            Max = max;
        }

        public T Min { get; }

        public T Max { get; }
    }

    /// <summary>Round-numbered ticks (1, 2 or 5 times a power of ten) across a range.</summary>
    public class NumericTicksProvider : ITicksProvider<double>
    {
        public event EventHandler Changed;

        protected void RaiseChanged()
        {
            Changed?.Invoke(this, EventArgs.Empty);
        }

        public virtual ITicksInfo<double> GetTicks(Range<double> range, int ticksCount)
        {
            double span = range.Max - range.Min;
            if (!(span > 0) || ticksCount < 1)
            {
                return new TicksInfo<double> { Ticks = new double[0], TickSizes = new double[0] };
            }
            double raw = span / ticksCount;
            double power = Math.Pow(10, Math.Floor(Math.Log10(raw)));
            double step = power;
            foreach (double multiple in new[] { 1.0, 2.0, 5.0, 10.0 })
            {
                step = multiple * power;
                if (step >= raw)
                {
                    break;
                }
            }
            var ticks = new List<double>();
            for (double tick = Math.Ceiling(range.Min / step) * step; tick <= range.Max; tick += step)
            {
                ticks.Add(tick);
            }
            var sizes = new double[ticks.Count];
            for (int i = 0; i < sizes.Length; i++)
            {
                sizes[i] = 1.0;
            }
            return new TicksInfo<double> { Ticks = ticks.ToArray(), TickSizes = sizes, Info = step };
        }

        public virtual int DecreaseTickCount(int ticksCount) => Math.Max(1, ticksCount / 2);

        public virtual int IncreaseTickCount(int ticksCount) => ticksCount * 2;
    }

    /// <summary>
    /// In this stub a bare control that renders no ticks or labels and only keeps its ticks
    /// provider. The DynamicDataDisplay AxisControl draws the ticks and their labels.
    /// </summary>
    public class AxisControl<T> : Control
    {
        public ITicksProvider<T> TicksProvider { get; set; }
    }

    /// <summary>Turns ticks into label text: the custom formatter when one is set, else the value.</summary>
    public abstract class LabelProviderBase<T>
    {
        public Func<LabelTickInfo<T>, string> CustomFormatter { get; set; }

        /// <summary>Called with each label element made, to adjust it.</summary>
        public Action<LabelTickInfo<T>, UIElement> CustomView { get; set; }

        /// <summary>The label text made without the custom formatter.</summary>
        public string DefaultFormatter(LabelTickInfo<T> tickInfo)
        {
            return Convert.ToString(tickInfo.Tick, System.Globalization.CultureInfo.CurrentCulture);
        }

        public void SetCustomFormatter(Func<LabelTickInfo<T>, string> formatter)
        {
            CustomFormatter = formatter;
        }
    }

    public class NumericLabelProvider : LabelProviderBase<double>
    {
    }
}
