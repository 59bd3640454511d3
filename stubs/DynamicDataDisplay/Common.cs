// Stand-in for Microsoft.Research.DynamicDataDisplay (D3, the WPF chart library, in the maker's build),
// which no registry here serves. It is a renderer, so this is a plain stand-in: plotters, viewports,
// axes and graphs hold the data, ranges and settings they are given so the program's graph code runs;
// the drawing is left to the plain WPF panels they derive from.
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows;
using System.Windows.Media;

namespace Microsoft.Research.DynamicDataDisplay
{
    /// <summary>A rectangle in data coordinates.</summary>
    [Serializable]
    public struct DataRect : IEquatable<DataRect>
    {
        public DataRect(double xMin, double yMin, double width, double height)
        {
            XMin = xMin;
            YMin = yMin;
            Width = width;
            Height = height;
        }

        public DataRect(Rect rect) : this(rect.X, rect.Y, rect.Width, rect.Height)
        {
        }

        public double XMin { get; set; }

        public double YMin { get; set; }

        public double Width { get; set; }

        public double Height { get; set; }

        public Point Location
        {
            get => new Point(XMin, YMin);
            set
            {
                XMin = value.X;
                YMin = value.Y;
            }
        }

        public double XMax => XMin + Width;

        public double YMax => YMin + Height;

        public bool IsEmpty => Width < 0 || Height < 0;

        public static DataRect Empty => new DataRect(double.PositiveInfinity, double.PositiveInfinity, double.NegativeInfinity, double.NegativeInfinity);

        public Rect ToRect() => IsEmpty ? Rect.Empty : new Rect(XMin, YMin, Width, Height);

        public static implicit operator DataRect(Rect rect) => rect.IsEmpty ? Empty : new DataRect(rect);

        public static bool operator ==(DataRect a, DataRect b) => a.Equals(b);

        public static bool operator !=(DataRect a, DataRect b) => !a.Equals(b);

        public bool Equals(DataRect other) => XMin.Equals(other.XMin) && YMin.Equals(other.YMin) && Width.Equals(other.Width) && Height.Equals(other.Height);

        public override bool Equals(object obj) => obj is DataRect other && Equals(other);

        public override int GetHashCode() => XMin.GetHashCode() ^ YMin.GetHashCode() ^ Width.GetHashCode() ^ Height.GetHashCode();

        public override string ToString() => ToRect().ToString();
    }

    /// <summary>Marks the assembly (the program's serialization binder names it).</summary>
    public static class RenderTo
    {
    }

    public static class ColorHelper
    {
        /// <summary>The colour packed as 0xAARRGGBB.</summary>
        public static int ToRgba32(Color color) => (color.A << 24) | (color.R << 16) | (color.G << 8) | color.B;

        public static Color FromRgba32(int rgba) => Color.FromArgb((byte)(rgba >> 24), (byte)(rgba >> 16), (byte)(rgba >> 8), (byte)rgba);
    }

    /// <summary>A colour by hue (degrees), saturation and brightness (0..1).</summary>
    public struct HsbColor
    {
        public HsbColor(double hue, double saturation, double brightness, double alpha = 1.0)
        {
            Hue = hue;
            Saturation = saturation;
            Brightness = brightness;
            Alpha = alpha;
        }

        public double Hue { get; set; }

        public double Saturation { get; set; }

        public double Brightness { get; set; }

        public double Alpha { get; set; }

        public Color ToArgbColor()
        {
            double h = ((Hue % 360) + 360) % 360 / 60.0;
            double c = Brightness * Saturation;
            double x = c * (1 - Math.Abs(h % 2 - 1));
            double m = Brightness - c;
            double r = 0, g = 0, b = 0;
            switch ((int)h)
            {
                case 0: r = c; g = x; break;
                case 1: r = x; g = c; break;
                case 2: g = c; b = x; break;
                case 3: g = x; b = c; break;
                case 4: r = x; b = c; break;
                default: r = c; b = x; break;
            }
            return Color.FromArgb((byte)Math.Round(Alpha * 255), (byte)Math.Round((r + m) * 255), (byte)Math.Round((g + m) * 255), (byte)Math.Round((b + m) * 255));
        }
    }

    public interface IPointEnumerator : IDisposable
    {
        bool MoveNext();

        void GetCurrent(ref Point p);

        void ApplyMappings(DependencyObject target);
    }

    public interface IPointDataSource
    {
        IPointEnumerator GetEnumerator(DependencyObject context);

        event EventHandler DataChanged;
    }

    public interface IPointDataSource<T> : IPointDataSource
    {
        T this[int index] { get; }

        int Length { get; }
    }

    /// <summary>What a drag of the mouse does on a plotter.</summary>
    public enum eMouseFunction
    {
        Cursor,
        Select,
        BoxZoom,
        DraggingZoom,
        HorzZoomBox,
        HorizontalZoom,
        VertZoomBox,
        VerticalZoom,
    }

    /// <summary>Which plotter axes follow the master plotter.</summary>
    public enum ViewportConjunctionMode
    {
        None,
        X,
        Y,
        XY,
    }

    public class ExtendedPropertyChangedEventArgs : PropertyChangedEventArgs
    {
        public ExtendedPropertyChangedEventArgs(string propertyName, object oldValue, object newValue) : base(propertyName)
        {
            OldValue = oldValue;
            NewValue = newValue;
        }

        public object OldValue { get; }

        public object NewValue { get; }
    }
}

namespace Microsoft.Research.DynamicDataDisplay.Navigation
{
    /// <summary>A collection of plain objects (commands and the like) that a view lists.</summary>
    public class ObjectCollection : ObservableCollection<object>
    {
        public void AddMany(params object[] items)
        {
            foreach (object item in items)
            {
                Add(item);
            }
        }
    }
}
