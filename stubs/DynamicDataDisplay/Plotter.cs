// Stand-in for the D3 plotters and viewport (see Common.cs): a plotter is a grid with side panels and a
// central grid; elements added to Children attach themselves to it. The viewport holds the visible data
// rectangle, applies its constraints to each new one, and can fit itself to the graphs' data.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Microsoft.Research.DynamicDataDisplay.Charts;
using Microsoft.Research.DynamicDataDisplay.Charts.Navigation;
using Microsoft.Research.DynamicDataDisplay.Navigation;
using Microsoft.Research.DynamicDataDisplay.ViewportConstraints;

namespace Microsoft.Research.DynamicDataDisplay
{
    public interface IPlotterElement
    {
        void OnPlotterAttached(Plotter plotter);

        void OnPlotterDetaching(Plotter plotter);

        Plotter Plotter { get; }
    }

    public sealed class PlotterChildrenCollection : ObservableCollection<IPlotterElement>
    {
        /// <summary>An element already held is not added twice.</summary>
        protected override void InsertItem(int index, IPlotterElement item)
        {
            if (!Contains(item))
            {
                base.InsertItem(index, item);
            }
        }

        /// <summary>Removes the elements one at a time so each is detached from the plotter.</summary>
        protected override void ClearItems()
        {
            while (Count > 0)
            {
                RemoveAt(Count - 1);
            }
        }

        public void AddMany(params IPlotterElement[] elements)
        {
            foreach (IPlotterElement element in elements)
            {
                Add(element);
            }
        }

        public void AddMany(IEnumerable<IPlotterElement> elements)
        {
            foreach (IPlotterElement element in elements)
            {
                Add(element);
            }
        }
    }

    public abstract class Plotter : ContentControl
    {
        private readonly Grid root = new Grid();

        protected Plotter()
        {
            Children = new PlotterChildrenCollection();
            Children.CollectionChanged += Children_CollectionChanged;

            root.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            root.RowDefinitions.Add(new RowDefinition());
            root.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            root.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            root.ColumnDefinitions.Add(new ColumnDefinition());
            root.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            Place(TopPanel = new StackPanel { Orientation = Orientation.Vertical }, 0, 1);
            Place(LeftPanel = new StackPanel { Orientation = Orientation.Horizontal }, 1, 0);
            Place(CentralGrid = new Grid { ClipToBounds = true }, 1, 1);
            Place(RightPanel = new StackPanel { Orientation = Orientation.Horizontal }, 1, 2);
            Place(BottomPanel = new StackPanel { Orientation = Orientation.Vertical }, 2, 1);
            MainCanvas = new Canvas();
            CentralGrid.Children.Add(MainCanvas);
            Content = root;
        }

        public PlotterChildrenCollection Children { get; }

        public StackPanel TopPanel { get; }

        public StackPanel BottomPanel { get; }

        public StackPanel LeftPanel { get; }

        public StackPanel RightPanel { get; }

        public Grid CentralGrid { get; }

        public Canvas MainCanvas { get; }

        private void Place(UIElement element, int row, int column)
        {
            Grid.SetRow(element, row);
            Grid.SetColumn(element, column);
            root.Children.Add(element);
        }

        private void Children_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.OldItems != null)
            {
                foreach (IPlotterElement element in e.OldItems)
                {
                    element.OnPlotterDetaching(this);
                }
            }
            if (e.NewItems != null)
            {
                foreach (IPlotterElement element in e.NewItems)
                {
                    element.OnPlotterAttached(this);
                }
            }
        }

        /// <summary>The plotter whose side panels hold this plotter's axes and titles.</summary>
        internal virtual Plotter PanelOwner => this;

        /// <summary>Puts element in the central grid, or in the side panel for placement.</summary>
        internal void AddToPanel(UIElement element, AxisPlacement? placement)
        {
            Panel panel = placement == null ? CentralGrid : PanelOwner.PanelFor(placement);
            if (!panel.Children.Contains(element))
            {
                panel.Children.Add(element);
            }
        }

        internal void RemoveFromPanels(UIElement element)
        {
            foreach (Plotter plotter in new[] { this, PanelOwner })
            {
                foreach (Panel panel in new Panel[] { plotter.CentralGrid, plotter.LeftPanel, plotter.RightPanel, plotter.TopPanel, plotter.BottomPanel })
                {
                    panel.Children.Remove(element);
                }
            }
        }

        private Panel PanelFor(AxisPlacement? placement)
        {
            switch (placement)
            {
                case AxisPlacement.Left: return LeftPanel;
                case AxisPlacement.Right: return RightPanel;
                case AxisPlacement.Top: return TopPanel;
                case AxisPlacement.Bottom: return BottomPanel;
                default: return CentralGrid;
            }
        }
    }

    public class Plotter2D : Plotter
    {
        public Plotter2D()
        {
            Viewport = new Viewport2D(this);
        }

        public Viewport2D Viewport { get; }

        public DataRect Visible
        {
            get => Viewport.Visible;
            set => Viewport.Visible = value;
        }

        public CoordinateTransform Transform => Viewport.Transform;

        public void FitToView()
        {
            Viewport.FitToView();
        }
    }

    public class ChartPlotter : Plotter2D, IPlotterElement
    {
        private Plotter parent;

        public ChartPlotter()
        {
            AxisGrid = new AxisGrid();
            MouseNavigation = new MouseNavigation();
            MouseCursor = new CursorCoordinateGraph();
            MainHorizontalAxis = new HorizontalAxis();
            MainVerticalAxis = new VerticalAxis();
            Children.AddMany(AxisGrid, MouseNavigation, MouseCursor, (IPlotterElement)MainHorizontalAxis, (IPlotterElement)MainVerticalAxis);
        }

        public AxisGrid AxisGrid { get; }

        public MouseNavigation MouseNavigation { get; }

        public CursorCoordinateGraph MouseCursor { get; }

        public GeneralAxis MainHorizontalAxis { get; }

        public GeneralAxis MainVerticalAxis { get; }

        /// <summary>The plotter this one was added to, if any.</summary>
        public Plotter Plotter => parent;

        /// <summary>Shows or hides this plotter's own vertical axis.</summary>
        public Visibility MainVerticalAxisVisibility
        {
            get => MainVerticalAxis.Visibility;
            set => MainVerticalAxis.Visibility = value;
        }

        /// <summary>A plotter added to another shows over its central grid.</summary>
        public virtual void OnPlotterAttached(Plotter plotter)
        {
            parent = plotter;
            plotter.AddToPanel(this, null);
        }

        public virtual void OnPlotterDetaching(Plotter plotter)
        {
            plotter.RemoveFromPanels(this);
            parent = null;
        }
    }

    /// <summary>
    /// A plotter over its master whose viewport follows the master's on the axes ConjunctionMode names;
    /// its axes and titles go in the master's side panels.
    /// </summary>
    public class DependentPlotter : ChartPlotter
    {
        private Plotter2D master;

        internal override Plotter PanelOwner => master ?? (Plotter)this;

        public ViewportConjunctionMode ConjunctionMode { get; set; } = ViewportConjunctionMode.XY;

        public override void OnPlotterAttached(Plotter plotter)
        {
            base.OnPlotterAttached(plotter);
            master = plotter as Plotter2D;
            if (master != null)
            {
                master.Viewport.PropertyChanged += Master_PropertyChanged;
                Follow(master.Viewport.Visible);
            }
        }

        public override void OnPlotterDetaching(Plotter plotter)
        {
            if (master != null)
            {
                master.Viewport.PropertyChanged -= Master_PropertyChanged;
                master = null;
            }
            base.OnPlotterDetaching(plotter);
        }

        private void Master_PropertyChanged(object sender, ExtendedPropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(Viewport2D.Visible))
            {
                Follow((DataRect)e.NewValue);
            }
        }

        internal void Follow(DataRect masterVisible)
        {
            DataRect own = Viewport.Visible;
            switch (ConjunctionMode)
            {
                case ViewportConjunctionMode.X:
                    Viewport.Visible = new DataRect(masterVisible.XMin, own.YMin, masterVisible.Width, own.Height);
                    break;
                case ViewportConjunctionMode.Y:
                    Viewport.Visible = new DataRect(own.XMin, masterVisible.YMin, own.Width, masterVisible.Height);
                    break;
                case ViewportConjunctionMode.XY:
                    Viewport.Visible = masterVisible;
                    break;
            }
        }
    }

    public sealed class ConstraintCollection : ObservableCollection<ViewportConstraint>
    {
    }

    /// <summary>The visible data rectangle of a plotter and the constraints that bound it.</summary>
    public class Viewport2D : FrameworkElement
    {
        public static readonly DependencyProperty VisibleProperty = DependencyProperty.Register(
            nameof(Visible), typeof(DataRect), typeof(Viewport2D),
            new FrameworkPropertyMetadata(new DataRect(0, 0, 1, 1), FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnVisibleChanged, CoerceVisible));

        public Viewport2D(Plotter2D plotter)
        {
            Plotter = plotter;
            Constraints = new ConstraintCollection();
            Constraints.CollectionChanged += (s, e) => CoerceValue(VisibleProperty);
        }

        public event EventHandler<ExtendedPropertyChangedEventArgs> PropertyChanged;

        /// <summary>Raised when the data of a graph in the plotter changes.</summary>
        public event EventHandler ContentBoundsChanged;

        internal void RaiseContentBoundsChanged()
        {
            ContentBoundsChanged?.Invoke(this, EventArgs.Empty);
        }

        public Plotter2D Plotter { get; }

        public ConstraintCollection Constraints { get; }

        public DataRect Visible
        {
            get => (DataRect)GetValue(VisibleProperty);
            set => SetValue(VisibleProperty, value);
        }

        /// <summary>True after FitToView until the visible rectangle is set by hand.</summary>
        public bool IsFittedToView { get; private set; }

        private bool fitting;

        /// <summary>The area on screen the visible rectangle is drawn in.</summary>
        public Rect Output => new Rect(0, 0, Plotter.CentralGrid.ActualWidth, Plotter.CentralGrid.ActualHeight);

        public CoordinateTransform Transform => new CoordinateTransform(Visible, Output);

        /// <summary>
        /// Shows all the data the plotter's graphs hold, with the graphs of the dependent plotters added to it;
        /// each dependent plotter is fitted to its own graphs and then follows this one.
        /// </summary>
        public void FitToView()
        {
            DataRect bounds = DataBounds();
            var dependents = Plotter.Children.OfType<DependentPlotter>().ToList();
            foreach (DependentPlotter dependent in dependents)
            {
                DataRect dependentBounds = dependent.Viewport.DataBounds();
                dependent.Viewport.Fit(dependentBounds);
                bounds = Union(bounds, dependentBounds);
            }
            Fit(bounds);
            foreach (DependentPlotter dependent in dependents)
            {
                dependent.Follow(Visible);
            }
        }

        private DataRect DataBounds()
        {
            DataRect bounds = DataRect.Empty;
            foreach (IPlotterElement element in Plotter.Children)
            {
                if (element is PointsGraphBase graph && graph.DataSource != null)
                {
                    bounds = Union(bounds, graph.GetDataBounds());
                }
            }
            return bounds;
        }

        private void Fit(DataRect bounds)
        {
            if (!bounds.IsEmpty)
            {
                fitting = true;
                try
                {
                    Visible = bounds;
                }
                finally
                {
                    fitting = false;
                }
            }
            IsFittedToView = true;
        }

        private static DataRect Union(DataRect a, DataRect b)
        {
            if (a.IsEmpty)
            {
                return b;
            }
            if (b.IsEmpty)
            {
                return a;
            }
            double xMin = Math.Min(a.XMin, b.XMin), yMin = Math.Min(a.YMin, b.YMin);
            return new DataRect(xMin, yMin, Math.Max(a.XMax, b.XMax) - xMin, Math.Max(a.YMax, b.YMax) - yMin);
        }

        private static object CoerceVisible(DependencyObject d, object baseValue)
        {
            var viewport = (Viewport2D)d;
            DataRect proposed = (DataRect)baseValue;
            DataRect previous = viewport.Visible;
            foreach (ViewportConstraint constraint in viewport.Constraints.ToArray())
            {
                proposed = constraint.Apply(previous, proposed, viewport);
            }
            return proposed;
        }

        private static void OnVisibleChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var viewport = (Viewport2D)d;
            if (!viewport.fitting)
            {
                viewport.IsFittedToView = false;
            }
            viewport.PropertyChanged?.Invoke(viewport, new ExtendedPropertyChangedEventArgs(nameof(Visible), e.OldValue, e.NewValue));
        }
    }

    /// <summary>Maps points between data coordinates and screen coordinates.</summary>
    public sealed class CoordinateTransform
    {
        public CoordinateTransform(DataRect visible, Rect output)
        {
            Visible = visible;
            Output = output;
        }

        public DataRect Visible { get; }

        public Rect Output { get; }

        /// <summary>The visible rectangle, in data coordinates.</summary>
        public DataRect ViewportRect => Visible;

        /// <summary>
        /// In this stub the point goes straight to ViewportToScreen. In DynamicDataDisplay it first
        /// passes through the transform's DataTransform.
        /// </summary>
        public Point DataToScreen(Point data) => ViewportToScreen(data);

        public Point ScreenToData(Point screen) => ScreenToViewport(screen);

        public Point ViewportToScreen(Point data)
        {
            double x = Output.Left + (data.X - Visible.XMin) / Visible.Width * Output.Width;
            double y = Output.Bottom - (data.Y - Visible.YMin) / Visible.Height * Output.Height;
            return new Point(x, y);
        }

        public Point ScreenToViewport(Point screen)
        {
            double x = Visible.XMin + (screen.X - Output.Left) / Output.Width * Visible.Width;
            double y = Visible.YMin + (Output.Bottom - screen.Y) / Output.Height * Visible.Height;
            return new Point(x, y);
        }
    }

    public static class PointExtensions
    {
        public static Point DataToScreen(this Point data, CoordinateTransform transform) => transform.DataToScreen(data);

        public static Point ScreenToData(this Point screen, CoordinateTransform transform) => transform.ScreenToData(screen);
    }
}

namespace Microsoft.Research.DynamicDataDisplay.ViewportConstraints
{
    /// <summary>Bounds the visible rectangle a viewport may take.</summary>
    public abstract class ViewportConstraint
    {
        public abstract DataRect Apply(DataRect previousDataRect, DataRect proposedDataRect, Viewport2D viewport);
    }
}
