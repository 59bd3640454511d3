/*
 * Holds the unit and interval choices of a wizard rate setting and turns them into display
 * suffixes and a gain conversion. Switching IsRate resets both intervals together, and each
 * interval setter refreshes its matching suffix before notifying. ApplyRateConversion then
 * rescales the unit's gain from both intervals.
 */
using VelleNix.Units;
using LORRIRIA;
using LORRIRIA.Wizards;
using System;

internal sealed class RateSettingModel : WizardSettingModel
{
	private EngineeringUnit unit;

	private PulseInterval refInterval;

	private PulseInterval unitInterval;

	private bool isRate;

	private string unitIntervalSuffix = string.Empty;

	private string refIntervalSuffix = string.Empty;

	public EngineeringUnit Unit
	{
		get
		{
			return unit;
		}
		set
		{
			unit = value;
			// Unlike the other setters, Unit notifies even when the same value is assigned.
			base.OnPropertyChanged("Unit");
		}
	}

	public bool IsRate
	{
		get
		{
			return isRate;
		}
		set
		{
			if (isRate.Equals(value))
			{
				return;
			}
			isRate = value;
			base.OnPropertyChanged("IsRate");
			// Both intervals go through their setters so their suffixes follow; true maps to
			// interval value 1 and false to 0.
			int val = IsRate ? 1 : 0;
			UnitInterval = (PulseInterval)val;
			RefInterval = (PulseInterval)val;
		}
	}

	public string UnitIntervalSuffix
	{
		get
		{
			return unitIntervalSuffix;
		}
		private set
		{
			if (!unitIntervalSuffix.Equals(value))
			{
				unitIntervalSuffix = value;
				base.OnPropertyChanged("UnitIntervalSuffix");
			}
		}
	}

	public string RefIntervalSuffix
	{
		get
		{
			return refIntervalSuffix;
		}
		private set
		{
			if (!refIntervalSuffix.Equals(value))
			{
				refIntervalSuffix = value;
				base.OnPropertyChanged("RefIntervalSuffix");
			}
		}
	}

	public PulseInterval RefInterval
	{
		get
		{
			return refInterval;
		}
		set
		{
			if (!refInterval.Equals(value))
			{
				refInterval = value;
				RefIntervalSuffix = GetSuffix(refInterval);
				base.OnPropertyChanged("RefInterval");
			}
		}
	}

	public PulseInterval UnitInterval
	{
		get
		{
			return unitInterval;
		}
		set
		{
			if (!unitInterval.Equals(value))
			{
				unitInterval = value;
				UnitIntervalSuffix = GetSuffix(unitInterval);
				base.OnPropertyChanged("UnitInterval");
			}
		}
	}

	/// <summary>
	/// Day, Hour, Minute and Second give a slash plus the localized abbreviation; any other
	/// interval gives an empty suffix.
	/// </summary>
	private string GetSuffix(PulseInterval type)
	{
		string val = string.Empty;
		switch (type)
		{
		default:
			return val;
		case PulseInterval.Day:
			return "/" + LORRIRIA.Properties.Resources.DayLowercase;
		case PulseInterval.Hour:
			return "/" + LORRIRIA.Properties.Resources.HourAbbreviation;
		case PulseInterval.Minute:
			return "/" + LORRIRIA.Properties.Resources.MinuteAbbreviation;
		case PulseInterval.Second:
			return "/" + LORRIRIA.Properties.Resources.SecondAbbreviation;
		}
	}

	internal void ApplyRateConversion()
	{
		// Only rate settings whose reference unit is a length are converted; all others keep their
		// gain.
		if (!IsRate || Unit.ReferenceUnit.Type != VelleNix.Units.UnitType.Length)
		{
			return;
		}
		double unitSeconds = ExtensionMethods.GetSeconds(RefInterval);
		// The gain is divided by the unit interval's length in reference intervals: with 60
		// seconds for the unit interval and 1 for the reference, the divisor is 60 and a gain of
		// 120 becomes 2.
		double unitDenom = ExtensionMethods.GetSeconds(UnitInterval) / unitSeconds;
		((VelleNix.Units.Unit)Unit).Gain /= unitDenom;
	}
}
