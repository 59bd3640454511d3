// Stand-in for Actipro Editors (ActiproSoftware.Windows.Controls.Editors: DoubleEditBox, Int32EditBox,
// DateEditBox, DateTimeEditBox, TimeSpanEditBox, EnumListBox), which no registry here serves. An edit box
// is a text box holding a typed Value: typed text is parsed on leaving the box (or Enter), kept within
// Minimum..Maximum, shown with Format; Up/Down keys step it by SmallChange. EnumListBox edits a flags value.
using System;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Markup;
using ActiproSoftware.Windows.Controls.Editors.Primitives;

[assembly: XmlnsDefinition("http://schemas.actiprosoftware.com/winfx/xaml/editors", "ActiproSoftware.Windows.Controls.Editors")]
[assembly: XmlnsDefinition("http://schemas.actiprosoftware.com/winfx/xaml/editors", "ActiproSoftware.Windows.Controls.Editors.Primitives")]
[assembly: XmlnsPrefix("http://schemas.actiprosoftware.com/winfx/xaml/editors", "editors")]

namespace ActiproSoftware.Windows.Controls.Editors
{
    public enum SpinnerVisibility
    {
        Visible,
        HideWhenNotActive,
        Collapsed,
    }

    public class DoubleEditBox : PartEditBoxBase<double?>
    {
        public DoubleEditBox()
        {
            Format = "G";
        }

        protected override bool TryParse(string text, out double? value)
        {
            bool ok = double.TryParse(text, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.CurrentCulture, out double parsed);
            value = parsed;
            return ok;
        }

        protected override string FormatValue(double? value) => value?.ToString(Format, CultureInfo.CurrentCulture) ?? string.Empty;

        protected override double? Step(double? value, int direction) => value + direction * (SmallChange ?? 1.0);

        protected override int Compare(double? a, double? b) => a.Value.CompareTo(b.Value);
    }

    public class Int32EditBox : PartEditBoxBase<int?>
    {
        protected override bool TryParse(string text, out int? value)
        {
            bool ok = int.TryParse(text, NumberStyles.Integer | NumberStyles.AllowThousands, CultureInfo.CurrentCulture, out int parsed);
            value = parsed;
            return ok;
        }

        protected override string FormatValue(int? value) => value?.ToString(Format, CultureInfo.CurrentCulture) ?? string.Empty;

        protected override int? Step(int? value, int direction)
        {
            long next = (long)value.Value + direction * (SmallChange ?? 1);
            return (int)Math.Max(int.MinValue, Math.Min(int.MaxValue, next));
        }

        protected override int Compare(int? a, int? b) => a.Value.CompareTo(b.Value);
    }

    public class DateTimeEditBox : PartEditBoxBase<DateTime?>
    {
        public DateTimeEditBox()
        {
            Format = "g";
        }

        /// <summary>The earliest value; DateTime.MinValue while no lower bound is set.</summary>
        public new DateTime Minimum
        {
            get => base.Minimum ?? DateTime.MinValue;
            set => base.Minimum = value;
        }

        /// <summary>The latest value; DateTime.MaxValue while no upper bound is set.</summary>
        public new DateTime Maximum
        {
            get => base.Maximum ?? DateTime.MaxValue;
            set => base.Maximum = value;
        }

        protected override bool TryParse(string text, out DateTime? value)
        {
            bool ok = DateTime.TryParse(text, CultureInfo.CurrentCulture, DateTimeStyles.None, out DateTime parsed);
            value = parsed;
            return ok;
        }

        protected override string FormatValue(DateTime? value) => value?.ToString(Format, CultureInfo.CurrentCulture) ?? string.Empty;

        protected override DateTime? Step(DateTime? value, int direction)
        {
            try
            {
                // This stub always steps by whole days, unlike Actipro's edit box, which steps the
                // date or time part under the caret.
                return value.Value.AddDays(direction);
            }
            catch (ArgumentOutOfRangeException)
            {
                return value;
            }
        }

        protected override int Compare(DateTime? a, DateTime? b) => a.Value.CompareTo(b.Value);
    }

    public class DateEditBox : DateTimeEditBox
    {
        public DateEditBox()
        {
            Format = "d";
        }

        protected override bool TryParse(string text, out DateTime? value)
        {
            bool ok = base.TryParse(text, out value);
            value = value?.Date;
            return ok;
        }
    }

    public class TimeSpanEditBox : PartEditBoxBase<TimeSpan?>
    {
        public TimeSpanEditBox()
        {
            Format = "c";
        }

        protected override bool TryParse(string text, out TimeSpan? value)
        {
            bool ok = TimeSpan.TryParse(text, CultureInfo.CurrentCulture, out TimeSpan parsed);
            value = parsed;
            return ok;
        }

        protected override string FormatValue(TimeSpan? value) => value?.ToString(Format, CultureInfo.CurrentCulture) ?? string.Empty;

        protected override TimeSpan? Step(TimeSpan? value, int direction)
        {
            TimeSpan step = SmallChange ?? TimeSpan.FromMinutes(1);
            return direction > 0 ? value + step : value - step;
        }

        protected override int Compare(TimeSpan? a, TimeSpan? b) => a.Value.CompareTo(b.Value);
    }

    /// <summary>A list of the values of EnumType; the selected ones make EnumValue (a flags value).</summary>
    public class EnumListBox : ListBox
    {
        public static readonly DependencyProperty EnumTypeProperty = DependencyProperty.Register(
            nameof(EnumType), typeof(Type), typeof(EnumListBox), new PropertyMetadata(null, (d, e) => ((EnumListBox)d).Fill()));

        public EnumListBox()
        {
            SelectionMode = SelectionMode.Multiple;
        }

        public Type EnumType
        {
            get => (Type)GetValue(EnumTypeProperty);
            set => SetValue(EnumTypeProperty, value);
        }

        /// <summary>The selected values combined; setting it selects each value it holds.</summary>
        public object EnumValue
        {
            get
            {
                if (EnumType == null)
                {
                    return null;
                }
                long flags = SelectedItems.Cast<object>().Aggregate(0L, (all, item) => all | Convert.ToInt64(item, CultureInfo.InvariantCulture));
                return Enum.ToObject(EnumType, flags);
            }
            set
            {
                long flags = value == null ? 0 : Convert.ToInt64(value, CultureInfo.InvariantCulture);
                SelectedItems.Clear();
                foreach (object item in Items)
                {
                    long bits = Convert.ToInt64(item, CultureInfo.InvariantCulture);
                    if (bits != 0 && (flags & bits) == bits)
                    {
                        SelectedItems.Add(item);
                    }
                }
            }
        }

        private void Fill()
        {
            Items.Clear();
            if (EnumType == null)
            {
                return;
            }
            foreach (object item in Enum.GetValues(EnumType))
            {
                if (Convert.ToInt64(item, CultureInfo.InvariantCulture) != 0)
                {
                    Items.Add(item);
                }
            }
        }
    }
}

namespace ActiproSoftware.Windows.Controls.Editors.Primitives
{
    /// <summary>The shared part of the edit boxes: a text box holding a typed, bounded Value.</summary>
    public abstract class PartEditBoxBase<T> : TextBox
    {
        public static readonly DependencyProperty ValueProperty = DependencyProperty.Register(
            nameof(Value), typeof(T), typeof(PartEditBoxBase<T>),
            new FrameworkPropertyMetadata(default(T), FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnValueChanged));

        public static readonly DependencyProperty MinimumProperty = DependencyProperty.Register(
            nameof(Minimum), typeof(T), typeof(PartEditBoxBase<T>), new PropertyMetadata(DoubleDefault(double.MinValue)));

        public static readonly DependencyProperty MaximumProperty = DependencyProperty.Register(
            nameof(Maximum), typeof(T), typeof(PartEditBoxBase<T>), new PropertyMetadata(DoubleDefault(double.MaxValue)));

        public static readonly DependencyProperty SmallChangeProperty = DependencyProperty.Register(
            nameof(SmallChange), typeof(T), typeof(PartEditBoxBase<T>), new PropertyMetadata(DoubleDefault(1.0)));

        public static readonly DependencyProperty FormatProperty = DependencyProperty.Register(
            nameof(Format), typeof(string), typeof(PartEditBoxBase<T>), new PropertyMetadata(null, (d, e) => ((PartEditBoxBase<T>)d).ShowValue()));

        public static readonly DependencyProperty SpinnerVisibilityProperty = DependencyProperty.Register(
            nameof(SpinnerVisibility), typeof(Editors.SpinnerVisibility), typeof(PartEditBoxBase<T>), new PropertyMetadata(Editors.SpinnerVisibility.Visible));

        public static readonly RoutedEvent ValueChangedEvent = EventManager.RegisterRoutedEvent(
            nameof(ValueChanged), RoutingStrategy.Bubble, typeof(RoutedPropertyChangedEventHandler<T>), typeof(PartEditBoxBase<T>));

        /// <summary>A DoubleEditBox's Minimum, Maximum and SmallChange default to a double (the program's wrappers register theirs as double with these defaults); the others' to null.</summary>
        private static object DoubleDefault(double value) => typeof(T) == typeof(double?) ? (object)value : null;

        public event RoutedPropertyChangedEventHandler<T> ValueChanged
        {
            add => AddHandler(ValueChangedEvent, value);
            remove => RemoveHandler(ValueChangedEvent, value);
        }

        public T Value
        {
            get => (T)GetValue(ValueProperty);
            set => SetValue(ValueProperty, value);
        }

        /// <summary>No lower bound while null.</summary>
        public T Minimum
        {
            get => (T)GetValue(MinimumProperty);
            set => SetValue(MinimumProperty, value);
        }

        /// <summary>No upper bound while null.</summary>
        public T Maximum
        {
            get => (T)GetValue(MaximumProperty);
            set => SetValue(MaximumProperty, value);
        }

        public T SmallChange
        {
            get => (T)GetValue(SmallChangeProperty);
            set => SetValue(SmallChangeProperty, value);
        }

        public string Format
        {
            get => (string)GetValue(FormatProperty);
            set => SetValue(FormatProperty, value);
        }

        /// <summary>Kept for the callers; this stand-in steps with the Up and Down keys.</summary>
        public Editors.SpinnerVisibility SpinnerVisibility
        {
            get => (Editors.SpinnerVisibility)GetValue(SpinnerVisibilityProperty);
            set => SetValue(SpinnerVisibilityProperty, value);
        }

        protected abstract bool TryParse(string text, out T value);

        protected abstract string FormatValue(T value);

        protected abstract T Step(T value, int direction);

        protected abstract int Compare(T a, T b);

        private T Clamp(T value)
        {
            if (value == null)
            {
                return value;
            }
            if (Minimum != null && Compare(value, Minimum) < 0)
            {
                return Minimum;
            }
            if (Maximum != null && Compare(value, Maximum) > 0)
            {
                return Maximum;
            }
            return value;
        }

        private static void OnValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var box = (PartEditBoxBase<T>)d;
            box.ShowValue();
            box.RaiseEvent(new RoutedPropertyChangedEventArgs<T>((T)e.OldValue, (T)e.NewValue, ValueChangedEvent));
        }

        private void ShowValue()
        {
            Text = FormatValue(Value);
        }

        /// <summary>Takes the typed text as the value; text that does not parse puts the value back, text not edited keeps it.</summary>
        private void Commit()
        {
            if (Text == FormatValue(Value))
            {
                return;
            }
            if (string.IsNullOrWhiteSpace(Text))
            {
                Value = default(T);
            }
            else if (TryParse(Text, out T parsed))
            {
                Value = Clamp(parsed);
            }
            ShowValue();
        }

        protected override void OnPreviewKeyDown(KeyEventArgs e)
        {
            if ((e.Key == Key.Up || e.Key == Key.Down) && !IsReadOnly)
            {
                Commit();
                if (Value != null)
                {
                    Value = Clamp(Step(Value, e.Key == Key.Up ? 1 : -1));
                }
                e.Handled = true;
                return;
            }
            if (e.Key == Key.Enter)
            {
                Commit();
            }
            base.OnPreviewKeyDown(e);
        }

        protected override void OnLostKeyboardFocus(KeyboardFocusChangedEventArgs e)
        {
            Commit();
            base.OnLostKeyboardFocus(e);
        }
    }
}
