/*
 * Holds a chart line's value, brush and thickness for data binding: each setter stores the new
 * value and raises a change notification named after the property, and only when it differs from
 * the current one.
 */
using VelleNix.Helpers;
using MTCommon;
using System;
using System.Windows.Media;

internal sealed class ChartLineStyle : NotifyPropertyChangedBase
{
	private double lineValue;

	private Brush brush;

	private double thickness;

	public double Value
	{
		get
		{
			return lineValue;
		}
		set
		{
			if (value != lineValue)
			{
				lineValue = value;
				Console.WriteLine("Set value " + Value);
				base.OnPropertyChanged("Value");
			}
		}
	}

	public Brush Brush
	{
		get
		{
			return brush;
		}
		set
		{
			if (value != brush)
			{
				brush = value;
				base.OnPropertyChanged("Brush");
			}
		}
	}

	public double Thickness
	{
		get
		{
			return thickness;
		}
		set
		{
			if (value != thickness)
			{
				thickness = value;
				base.OnPropertyChanged("Thickness");
			}
		}
	}
}
