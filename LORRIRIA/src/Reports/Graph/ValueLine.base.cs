using System;
using System.ComponentModel;
using System.Linq;
using System.Runtime.Serialization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using VelleNix.Calculations;
using VelleNix.Units;
using MTCommon;

namespace LORRIRIA.Reports.Graph
{
	/// <summary>
	/// Base class for a line that has some sort of value to display and is not just a horizontal grid line.
	/// </summary>
	public abstract class ValueLine : GraphLine
	{
		#region Private Members

		// Values for the unit and its corresponding displayed value and related items.
		private Unit _unit;

		// The value displayed in the ui after converting the unit and rounding.
		private double _displayValue;

		// The full label to display (including the unit and value)
		private string _fullLabel = string.Empty;

		// If true, this will use the unit color and allows this color to change if the unit changes.
		// If false, this will use the line brush from the base line, allowing it to change independently.
		private bool _useDefaultColor = true;

		// Default brush (based on unit color) that can be changed if the unit changes.
		// This is allowed to change if UseDefaultColor is true.
		private SolidColorBrush _defaultBrush = new SolidColorBrush(Colors.Black);

		// Specifies if this line can possibly be visible (ignoring the user visible property).
		private bool _canBeVisible;

		// Specifies the precision (number of decimal places) of the value line.
		private int _precision;

		// Specifies the resolution (minimum amount a value should change by based on precision).
		private double _resolution;

		/// <summary>
		/// Default format used until UpdatePrecisionResolution runs, which happens once a report is
		/// attached or the unit changes while a report is present.
		/// </summary>
		private string _valueFormat = LORRIRIA.Reports.DSViewStates.ViewStateBase.DefaultValueStringFormat;

		#endregion

		#region Constructor

		/// <summary>
		/// Basic constructor that initializes any values.
		/// </summary>
		public ValueLine()
		{
			// Constructor for anything specific that needs to be initialized.
		}

		/// <summary>
		/// Constructed when the object is being deserialized.
		/// </summary>
		/// <param name="info">  The serialization info.</param>
		/// <param name="context"> The serialization context.</param>
		protected ValueLine(SerializationInfo info, StreamingContext context) : base(info, context)
		{
			// Loop through values and get the appropriate values back.
			foreach (var value in info)
			{
				// Determine if the value line should use its own color or use the line color.
				if (value.Name == nameof(UseDefaultColor))
				{
					// Only UseDefaultColor is restored here; when the entry is absent the field
					// keeps its default of true. Going through the setter raises change
					// notifications during construction.
					UseDefaultColor = info.GetBoolean(value.Name);
				}
			}
		}

		#endregion

		#region Properties

		/// <summary>Gets the display value.</summary>
		protected double DisplayValue => _displayValue;

		/// <summary>
		/// Gets or sets the default color brush (based on the unit color)
		/// that can be changed if the UseDefaultColor property is true.
		/// </summary>
		protected SolidColorBrush DefaultBrush
		{
			get => _defaultBrush;
			set
			{
				// Reference comparison: a new brush of the same color still counts as a change.
				if (_defaultBrush == value)
				{
					return;
				}

				_defaultBrush = value;

				// Notify that the color has changed for the UI and any other listeners.
				OnPropertyChanged(nameof(DefaultBrush));
				// LineBrush is notified too because GetBrush returns this brush while
				// UseDefaultColor is true.
				OnPropertyChanged(nameof(LineBrush));
			}
		}

		/// <summary>
		/// The unit type of the value that this is displaying.
		/// </summary>
		public Unit Unit
		{
			get => _unit;
			set
			{
				// A matching unit returns early, so color, precision and label are not recomputed.
				if (_unit.Matches(value))
				{
					return;
				}

				// Get the old unit.
				var oldValue = _unit;

				// Update the current unit.
				_unit = value;

				// Process changing the unit (update any related items).
				OnUnitChanged(oldValue, _unit);

				// Notify that the unit has changed in case there are any listeners.
				OnPropertyChanged(nameof(Unit));
				OnPropertyChanged(nameof(LineBrush));
			}
		}

		/// <summary>
		/// Gets or sets if the line should use the unit's specified color
		/// or allow the settings panel to change the line's color.
		/// </summary>
		public bool UseDefaultColor
		{
			get => _useDefaultColor;
			set
			{
				if (_useDefaultColor == value)
				{
					return;
				}

				// Update the value and notify that the brush has changed.
				_useDefaultColor = value;
				OnPropertyChanged(nameof(UseDefaultColor));
				// Switching this flag swaps GetBrush between the unit brush and the base brush, so
				// LineBrush must refresh.
				OnPropertyChanged(nameof(LineBrush));
			}
		}

		/// <summary>
		/// Gets or sets if this value line can possibly be visible.
		/// This is based on various factors such as if the value is actually something.
		/// These factors are determined before calling this.
		/// </summary>
		protected bool CanBeVisible
		{
			get => _canBeVisible;
			set
			{
				// Do not do anything if it is the same value.
				if (_canBeVisible == value)
				{
					return;
				}

				// Update the value and notify that it has changed.
				_canBeVisible = value;
				OnPropertyChanged(nameof(CanBeVisible));
				// IsVisible depends on this value, so the label is placed again.
				UpdateLabelPlacement();
			}
		}

		/// <summary>
		/// Gets whether or not this item is considered to be visible.
		/// Based on the state of the CanBeVisible and IsUserVisible properties.
		/// </summary>
		public sealed override bool IsVisible => _canBeVisible && IsUserVisible;

		#endregion

		#region Methods

		/// <summary>
		/// Gets the precision (number of decimal places) of the value line.
		/// </summary>
		/// <returns>The precision.</returns>
		protected abstract int GetPrecision();

		#region GraphLine Methods

		/// <summary>
		/// Gets the orientation the line's content should be placed.
		/// Needed to position the label vertically if needed.
		/// </summary>
		protected override Orientation Orientation => Orientation.Horizontal;

		/// <summary>
		/// Gets the brush that should be used for the line and any labels.
		/// </summary>
		/// <returns>The brush that should be used for the line and any labels.</returns>
		protected override SolidColorBrush GetBrush() => UseDefaultColor ? _defaultBrush : base.GetBrush();

		/// <summary>
		/// Runs after _unit already holds newUnit. Without a report only the color is updated;
		/// precision, label and placement are skipped.
		/// </summary>
		protected virtual void OnUnitChanged(Unit oldUnit, Unit newUnit)
		{
			// Update the color if the value line is using the unit color.
			if (UseDefaultColor)
			{
				var color = _unit.Color;
				// Alpha is forced to 255, so the line is always opaque whatever the alpha of the
				// unit color.
				DefaultBrush = new SolidColorBrush(Color.FromArgb(255, color.R, color.G, color.B));

				// Update the brush if it has not been initialized.
				if (LineBrush == null)
				{
					// Only filled when empty, so a brush the base already holds is kept for when
					// UseDefaultColor is turned off.
					LineBrush = _defaultBrush;
				}
			}

			// Process only after the data has been attached.
			if (Report != null)
			{
				// Precision must be refreshed first, because the label text is formatted with the
				// new value format.
				UpdatePrecisionResolution();
				UpdateLabelText();
				UpdateLinePlacement();
				UpdateLabelPlacement();
			}
		}

		/// <summary>
		/// Handles when the display value has been updated.
		/// This would be when either the unit has changed (recalculated) or the data has changed.
		/// </summary>
		/// <param name="value">The new line value.</param>
		protected void OnDisplayValueChanged(double value)
		{
			// Update the display value.
			_displayValue = value;

			// Process only after the data has been attached.
			if (Report != null)
			{
				// Update the displayed value to its rounded value, the label, and potentially the line placement (vertical position).
				_displayValue = Round(_displayValue);
				// Rounding happens before the label is built, so the label shows the rounded
				// value. Without a report the value is stored unrounded.
				UpdateLabelText();
				UpdateLinePlacement();
				UpdateLabelPlacement();
			}
		}

		/// <summary>
		/// Processes a new normalized value (updated by the data).
		/// </summary>
		/// <param name="value">The normalized value to process.</param>
		protected override void ProcessLineValue(double value)
		{
			// Override this in order to convert the normalized value into a display value.
			_displayValue = Report.Normaliser[Unit.Base].Denormalise(value);
			// Converts from the base unit of Unit to the display unit. Report must be attached
			// here, and this method does not rebuild the label.
			_displayValue = Round(_displayValue);
		}

		/// <summary>
		/// Gets the normalized value (converted to the unit's base unit type).
		/// </summary>
		/// <returns>The normalized value or double.NaN.</returns>
		protected override double GetNormalizedValue()
		{
			// Determine if the system has been initialized.
			if (Unit != null && Report.Normaliser.ContainsUnit(Unit))
			{
				// Get the normalized version of this value's display value.
				return Report.Normaliser[Unit.Base].Normalise(_displayValue);
			}

			// Return NaN if the value could not be normalized
			// (this would be when it's being initialized).
			return double.NaN;
		}

		/// <summary>Gets the full line label.</summary>
		protected override sealed string GetFullLabel()
		{
			// Determine if this instance has a unit set.
			if (Unit == null)
			{
				// See if there is a displayed label.
				return DisplayLabel;
			}

			// Build the full label by combining the label, value, and unit.
			var unitText = string.Format("{0} {1}", string.Format(_valueFormat, _displayValue), Unit.Label);

			// Determine if the user has not specified a custom label
			if (string.IsNullOrWhiteSpace(DisplayLabel))
			{
				// Return just the value and unit.
				return unitText;
			}

			// Return the full label.
			return string.Format("{0} ({1})", DisplayLabel, unitText);
		}

		/// <summary>Rounds the desired value based on the Precision and Resolution of this instance.</summary>
		/// <param name="value">The value to round</param>
		/// <returns>The rounded value.</returns>
		protected double Round(double value) => Math.Round(Math.Round(value / _resolution) * _resolution, _precision);

		/// <summary>
		/// Ignores senders that are not a DataGraphProvider. A Label change also copies the
		/// provider's brush. The copy is kept even when UseDefaultColor is false, but it only shows
		/// while that flag is true.
		/// </summary>
		protected void provider_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			var line = sender as DataGraphProvider;
			if (line != null)
			{
				switch (e.PropertyName)
				{
					case nameof(DataGraphProvider.LineBrush):
					case nameof(DataGraphProvider.Label):
						DefaultBrush = line.LineBrush;
						break;
				}
			}
		}

		/// <summary>
		/// Only a property named "Unit" reacts. Precision and label text are left as they are; only
		/// the positions change.
		/// </summary>
		protected void DefaultChannel_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			// Determine if the unit property changed to something different.
			if (e.PropertyName.Equals("Unit"))
			{
				// Update the line and label positions.
				UpdateLinePlacement();
				UpdateLabelPlacement();
			}
		}

		/// <summary>
		/// Updates the precision and resolution values to the latest.
		/// </summary>
		protected void UpdatePrecisionResolution()
		{
			// Get the latest precision value.
			_precision = GetPrecision();
			// Example: precision 2 gives resolution 0.01, and Round turns 3.14159 into
			// round(314.159) × 0.01 = 3.14. The outer Math.Round to 2 places trims binary residue
			// such as 3.1400000000000001. Math.Round rounds midpoints to even, so with precision
			// 0, 2.5 becomes 2.
			_resolution = GetResolution(_precision);
			// The format follows the same precision, so the label shows as many decimals as the
			// rounding keeps.
			_valueFormat = DSViewStates.ViewStateBase.GetValueStringFormat(_precision);
		}

		/// <summary>
		/// Gets the resolution (min value for rounding) of the value based on the supplied precision.
		/// </summary>
		/// <param name="precision">The precision.</param>
		/// <returns></returns>
		protected virtual double GetResolution(double precision) => Math.Pow(10, -precision);

		/// <summary>
		/// Processes anything when the report was attached.
		/// This is used to set anything that requires input from the report.
		/// </summary>
		protected override void ProcessReportAttached()
		{
			// Update the precision to the latest.
			UpdatePrecisionResolution();
		}

		/// <summary>
		/// Gets string version of this object.
		/// </summary>
		/// <returns>The string version of this object.</returns>
		public override string ToString()
		{
			// Return the name of this value line.
			return Name;
		}

		#endregion

		#region ISerializable Members

		/// <summary>
		/// Serializes this object so it may be reconstructed later.
		/// </summary>
		/// <param name="info">  The serialization info.</param>
		/// <param name="context">The serialization context.</param>
		public override void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			// Allow the base to process anything that it want's saved.
			base.GetObjectData(info, context);

			// Save what this class want's to save.
			info.AddValue(nameof(UseDefaultColor), UseDefaultColor);
		}

		#endregion

		#region Comparison Methods

		/// <summary>
		/// Compares this instance to the passed in value line.
		/// </summary>
		/// <param name="other">The other value line</param>
		/// <returns>Negative value if this is less than their value, 0 if this is the same value, positive value if this is greater than their value</returns>
		public int CompareTo(ValueLine other)
		{
			// Determine if there is no other value passed in.
			if (other == null)
			{
				// Make the other one first (since other is null).
				return -1;
			}

			// Compare this line to the other one.
			return Name.CompareTo(other.Name);
		}

		/// <summary>
		/// Compares this instance to the passed in value line object.
		/// </summary>
		/// <param name="obj">The other object</param>
		/// <returns>Negative value if this is less than their value, 0 if this is the same value, positive value if this is greater than their value</returns>
		public override int CompareTo(object obj)
		{
			// Compare this line to the other one.
			return CompareTo(obj as ValueLine);
		}

		#endregion

		#endregion
	}
}
