/*
 * A one-way WPF binding converter that blanks zero durations and zero doubles and passes every
 * other value through unchanged.
 */
namespace LORRIRIA
{
	using System;
	using System.Globalization;
	using System.Windows;
	using System.Windows.Controls;
	using System.Windows.Data;

	public sealed class ZeroToEmptyValueConverter : IValueConverter
	{
		private static readonly ZeroToEmptyValueConverter instance = new ZeroToEmptyValueConverter();
		
		public static ZeroToEmptyValueConverter Instance
        {
			get 
			{ 
				return instance; 
			}
		}

		public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			// && binds tighter than ||, so either zero test alone gives String.Empty; negative
			// zero also equals 0.
			return value is TimeSpan && ((TimeSpan)value).TotalMilliseconds == 0 || value is double && double.Parse(value.ToString()) == 0
				? String.Empty
				: value;
		}

		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		{
			// Only forward conversion is supported, so a binding that writes back through this
			// converter throws.
			throw new NotSupportedException();
		}
	}
}
