using System;
using System.Windows;
using System.Windows.Controls;

namespace ObdaLio
{
    /// <summary>
    /// Two thumbs over one range: LowerValue and UpperValue, kept so that the lower never passes
    /// the upper. Each raises its own routed event when it changes.
    /// </summary>
    public class RangeSlider : Grid
    {
        public static readonly RoutedEvent LowerValueChangedEvent = EventManager.RegisterRoutedEvent(
            "LowerValueChanged", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(RangeSlider));

        public static readonly RoutedEvent UpperValueChangedEvent = EventManager.RegisterRoutedEvent(
            "UpperValueChanged", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(RangeSlider));

        public static readonly DependencyProperty MinimumProperty = DependencyProperty.Register(
            "Minimum", typeof(double), typeof(RangeSlider), new PropertyMetadata(0.0, OnRangeChanged));

        public static readonly DependencyProperty MaximumProperty = DependencyProperty.Register(
            "Maximum", typeof(double), typeof(RangeSlider), new PropertyMetadata(100.0, OnRangeChanged));

        public static readonly DependencyProperty TickFrequencyProperty = DependencyProperty.Register(
            "TickFrequency", typeof(double), typeof(RangeSlider), new PropertyMetadata(1.0, OnRangeChanged));

        public static readonly DependencyProperty LowerValueProperty = DependencyProperty.Register(
            "LowerValue", typeof(double), typeof(RangeSlider),
            new FrameworkPropertyMetadata(0.0, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnLowerValueChanged, CoerceLowerValue));

        public static readonly DependencyProperty UpperValueProperty = DependencyProperty.Register(
            "UpperValue", typeof(double), typeof(RangeSlider),
            new FrameworkPropertyMetadata(100.0, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnUpperValueChanged, CoerceUpperValue));

        private readonly Slider _lowerSlider;
        private readonly Slider _upperSlider;
        // Set while this control moves its parts itself, so a part's echo (clamped to its range)
        // is not written back into LowerValue/UpperValue and their bound source.
        private bool _updatingParts;

        public RangeSlider()
        {
            // Both parts start from this control's defaults. Later changes reach them through
            // OnRangeChanged and the value callbacks.
            _lowerSlider = new Slider { Minimum = Minimum, Maximum = Maximum, Value = LowerValue, TickFrequency = TickFrequency, IsSnapToTickEnabled = true };
            _upperSlider = new Slider { Minimum = Minimum, Maximum = Maximum, Value = UpperValue, TickFrequency = TickFrequency, IsSnapToTickEnabled = true };
            // A user move on a part is written to LowerValue or UpperValue, where coercion keeps
            // the pair ordered. The part is then set back to the coerced value.
            _lowerSlider.ValueChanged += (s, e) => { if (!_updatingParts) LowerValue = e.NewValue; };
            _upperSlider.ValueChanged += (s, e) => { if (!_updatingParts) UpperValue = e.NewValue; };
            RowDefinitions.Add(new RowDefinition());
            RowDefinitions.Add(new RowDefinition());
            // The lower part sits in row 0 and the upper part in row 1.
            SetRow(_upperSlider, 1);
            Children.Add(_lowerSlider);
            Children.Add(_upperSlider);
        }

        public event RoutedEventHandler LowerValueChanged
        {
            add { AddHandler(LowerValueChangedEvent, value); }
            remove { RemoveHandler(LowerValueChangedEvent, value); }
        }

        public event RoutedEventHandler UpperValueChanged
        {
            add { AddHandler(UpperValueChangedEvent, value); }
            remove { RemoveHandler(UpperValueChangedEvent, value); }
        }

        public double Minimum
        {
            get { return (double)GetValue(MinimumProperty); }
            set { SetValue(MinimumProperty, value); }
        }

        public double Maximum
        {
            get { return (double)GetValue(MaximumProperty); }
            set { SetValue(MaximumProperty, value); }
        }

        public double TickFrequency
        {
            get { return (double)GetValue(TickFrequencyProperty); }
            set { SetValue(TickFrequencyProperty, value); }
        }

        public double LowerValue
        {
            get { return (double)GetValue(LowerValueProperty); }
            set { SetValue(LowerValueProperty, value); }
        }

        public double UpperValue
        {
            get { return (double)GetValue(UpperValueProperty); }
            set { SetValue(UpperValueProperty, value); }
        }

        private static void OnRangeChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var slider = (RangeSlider)d;
            // Skips a callback that runs before the constructor has created the parts.
            if (slider._lowerSlider == null)
                return;
            // A part clamps its own Value when its range shrinks. The flag keeps that clamp from
            // being written back as if the user had moved it.
            slider._updatingParts = true;
            foreach (Slider part in new[] { slider._lowerSlider, slider._upperSlider })
            {
                part.Minimum = slider.Minimum;
                part.Maximum = slider.Maximum;
                part.TickFrequency = slider.TickFrequency;
            }
            slider._updatingParts = false;
            // The lower value is coerced first, so the upper is then checked against the already
            // clamped lower.
            slider.CoerceValue(LowerValueProperty);
            slider.CoerceValue(UpperValueProperty);
        }

        private static object CoerceLowerValue(DependencyObject d, object value)
        {
            var slider = (RangeSlider)d;
            // Clamps to Minimum .. min(UpperValue, Maximum). Example: Minimum 0, Maximum 100,
            // UpperValue 40: 55 gives 40, -5 gives 0.
            return Math.Max(slider.Minimum, Math.Min((double)value, Math.Min(slider.UpperValue, slider.Maximum)));
        }

        private static object CoerceUpperValue(DependencyObject d, object value)
        {
            var slider = (RangeSlider)d;
            // Clamps to max(LowerValue, Minimum) .. Maximum. Example: LowerValue 30, Maximum 100:
            // 10 gives 30, 120 gives 100.
            return Math.Min(slider.Maximum, Math.Max((double)value, Math.Max(slider.LowerValue, slider.Minimum)));
        }

        private static void OnLowerValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var slider = (RangeSlider)d;
            // The part takes the already coerced value, so it shows the clamped position.
            slider._updatingParts = true;
            if (slider._lowerSlider != null)
                slider._lowerSlider.Value = (double)e.NewValue;
            slider._updatingParts = false;
            // A new lower value moves the floor for the upper one, so the upper is coerced again
            // before the event is raised.
            slider.CoerceValue(UpperValueProperty);
            slider.RaiseEvent(new RoutedEventArgs(LowerValueChangedEvent, slider));
        }

        private static void OnUpperValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var slider = (RangeSlider)d;
            slider._updatingParts = true;
            if (slider._upperSlider != null)
                slider._upperSlider.Value = (double)e.NewValue;
            slider._updatingParts = false;
            // A new upper value moves the ceiling for the lower one, so the lower is coerced again
            // before the event is raised.
            slider.CoerceValue(LowerValueProperty);
            slider.RaiseEvent(new RoutedEventArgs(UpperValueChangedEvent, slider));
        }
    }
}
