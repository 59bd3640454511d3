// Stand-in for Xceed.Wpf.Toolkit IntegerUpDown and DateTimeUpDown (Extended WPF Toolkit), which no
// registry here serves. A text box whose Text holds the value: the Up and Down keys and the mouse wheel
// step it, and on leaving the box a value outside Minimum..Maximum is brought back inside.
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Xceed.Wpf.Toolkit
{
    public enum DateTimeFormat
    {
        FullDateTime,
        LongDate,
        LongTime,
        MonthDay,
        RFC1123,
        ShortDate,
        ShortTime,
        SortableDateTime,
        UniversalSortableDateTime,
        YearMonth,
    }

    public abstract class UpDownBase<T> : TextBox where T : struct, IComparable<T>
    {
        public static readonly DependencyProperty MinimumProperty = DependencyProperty.Register(
            nameof(Minimum), typeof(T?), typeof(UpDownBase<T>), new PropertyMetadata(null));

        public static readonly DependencyProperty MaximumProperty = DependencyProperty.Register(
            nameof(Maximum), typeof(T?), typeof(UpDownBase<T>), new PropertyMetadata(null));

        public static readonly DependencyProperty ShowButtonSpinnerProperty = DependencyProperty.Register(
            nameof(ShowButtonSpinner), typeof(bool), typeof(UpDownBase<T>), new PropertyMetadata(true));

        public T? Minimum
        {
            get => (T?)GetValue(MinimumProperty);
            set => SetValue(MinimumProperty, value);
        }

        public T? Maximum
        {
            get => (T?)GetValue(MaximumProperty);
            set => SetValue(MaximumProperty, value);
        }

        /// <summary>Kept for the callers; this stand-in steps with keys and the wheel only.</summary>
        public bool ShowButtonSpinner
        {
            get => (bool)GetValue(ShowButtonSpinnerProperty);
            set => SetValue(ShowButtonSpinnerProperty, value);
        }

        /// <summary>
        /// Value is parsed from Text on every get, so text that does not parse reads as null; in
        /// Xceed, Value is a dependency property of its own.
        /// </summary>
        public T? Value
        {
            get => TryParse(Text, out T value) ? value : (T?)null;
            set => Text = value.HasValue ? FormatValue(value.Value) : string.Empty;
        }

        protected abstract bool TryParse(string text, out T value);

        protected abstract string FormatValue(T value);

        protected abstract T Step(T value, int direction);

        private T Clamp(T value)
        {
            if (Minimum.HasValue && value.CompareTo(Minimum.Value) < 0)
            {
                return Minimum.Value;
            }
            if (Maximum.HasValue && value.CompareTo(Maximum.Value) > 0)
            {
                return Maximum.Value;
            }
            return value;
        }

        private void Spin(int direction)
        {
            if (IsReadOnly)
            {
                return;
            }
            T? current = Value;
            if (current.HasValue)
            {
                Value = Clamp(Step(current.Value, direction));
            }
            else if (Minimum.HasValue)
            {
                Value = Minimum.Value;
            }
            SelectAll();
        }

        protected override void OnPreviewKeyDown(KeyEventArgs e)
        {
            if (e.Key == Key.Up || e.Key == Key.Down)
            {
                Spin(e.Key == Key.Up ? 1 : -1);
                e.Handled = true;
                return;
            }
            base.OnPreviewKeyDown(e);
        }

        protected override void OnMouseWheel(MouseWheelEventArgs e)
        {
            if (IsKeyboardFocusWithin)
            {
                Spin(Math.Sign(e.Delta));
                e.Handled = true;
                return;
            }
            base.OnMouseWheel(e);
        }

        protected override void OnLostKeyboardFocus(KeyboardFocusChangedEventArgs e)
        {
            T? current = Value;
            if (current.HasValue)
            {
                T clamped = Clamp(current.Value);
                if (!clamped.Equals(current.Value))
                {
                    Value = clamped;
                }
            }
            base.OnLostKeyboardFocus(e);
        }
    }

    public class IntegerUpDown : UpDownBase<int>
    {
        protected override bool TryParse(string text, out int value) => int.TryParse(text, NumberStyles.Integer, CultureInfo.CurrentCulture, out value);

        protected override string FormatValue(int value) => value.ToString(CultureInfo.CurrentCulture);

        protected override int Step(int value, int direction) => direction > 0 ? (value == int.MaxValue ? value : value + 1) : (value == int.MinValue ? value : value - 1);
    }

    public class DateTimeUpDown : UpDownBase<DateTime>
    {
        public static readonly DependencyProperty FormatProperty = DependencyProperty.Register(
            nameof(Format), typeof(DateTimeFormat), typeof(DateTimeUpDown), new PropertyMetadata(DateTimeFormat.FullDateTime));

        public DateTimeFormat Format
        {
            get => (DateTimeFormat)GetValue(FormatProperty);
            set => SetValue(FormatProperty, value);
        }

        protected override bool TryParse(string text, out DateTime value) => DateTime.TryParse(text, CultureInfo.CurrentCulture, DateTimeStyles.None, out value);

        protected override string FormatValue(DateTime value) => value.ToString(Pattern(Format), CultureInfo.CurrentCulture);

        /// <summary>
        /// A step is a whole day, or a minute for the time-only formats; Xceed's DateTimeUpDown
        /// steps the date or time part under the caret instead.
        /// </summary>
        protected override DateTime Step(DateTime value, int direction)
        {
            bool timeOnly = Format == DateTimeFormat.LongTime || Format == DateTimeFormat.ShortTime;
            try
            {
                return timeOnly ? value.AddMinutes(direction) : value.AddDays(direction);
            }
            catch (ArgumentOutOfRangeException)
            {
                return value;
            }
        }

        private static string Pattern(DateTimeFormat format)
        {
            switch (format)
            {
                case DateTimeFormat.LongDate: return "D";
                case DateTimeFormat.LongTime: return "T";
                case DateTimeFormat.MonthDay: return "M";
                case DateTimeFormat.RFC1123: return "R";
                case DateTimeFormat.ShortDate: return "d";
                case DateTimeFormat.ShortTime: return "t";
                case DateTimeFormat.SortableDateTime: return "s";
                case DateTimeFormat.UniversalSortableDateTime: return "u";
                case DateTimeFormat.YearMonth: return "Y";
                default: return "F";
            }
        }
    }
}
