using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Data;

using AlarmTypes = VelleNix.Device.AlarmTypes;

using WPFLocalizeExtension.Engine;

namespace LORRIRIA
{
	/// <summary>
	/// Singleton IValueConverter that turns alarm types into a readable list
	/// </summary>
	/// <seealso cref="System.Windows.Data.IValueConverter" />
	public sealed class AlarmTypesToStringConverter : IValueConverter
	{
		/// <summary>
		/// The converter keeps no state, so all bindings can share one instance.
		/// </summary>
		private static readonly AlarmTypesToStringConverter instance = new AlarmTypesToStringConverter();

		/// <summary>
		/// Gets the instance.
		/// </summary>
		/// <value>
		/// The instance.
		/// </value>
		public static AlarmTypesToStringConverter Instance
		{
			get
			{
				return instance;
			}
		}

		/// <summary>
		/// Converts a value.
		/// </summary>
		/// <param name="value">The value produced by the binding source.</param>
		/// <param name="targetType">The type of the binding target property.</param>
		/// <param name="parameter">The converter parameter to use.</param>
		/// <param name="culture">The culture to use in the converter.</param>
		/// <returns>
		/// A converted value. If the method returns <see langword="null" />, the valid null value is used.
		/// </returns>
		public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			// The value must be a boxed AlarmTypes. A null or another type throws on unboxing.
			AlarmTypes types = (AlarmTypes)value;
			List<string> alarmConditions = new List<string>();
			// Each flag is tested on its own, so both can appear. High is always listed before
			// Low, and with neither flag set the result is an empty string.
			if ((types & AlarmTypes.High) == AlarmTypes.High)
			{
				alarmConditions.Add(Properties.Resources.High);
			}
			if ((types & AlarmTypes.Low) == AlarmTypes.Low)
			{
				alarmConditions.Add(Properties.Resources.Low);
			}
			// The separator comes from the LocalizeDictionary culture, not the culture argument,
			// with a space appended. With "," both flags give "High, Low".
			return String.Join(string.Format("{0} ", LocalizeDictionary.Instance.Culture.TextInfo.ListSeparator), alarmConditions);
		}

		/// <summary>
		/// Converts a value.
		/// </summary>
		/// <param name="value">The value that is produced by the binding target.</param>
		/// <param name="targetType">The type to convert to.</param>
		/// <param name="parameter">The converter parameter to use.</param>
		/// <param name="culture">The culture to use in the converter.</param>
		/// <returns>
		/// A converted value. If the method returns <see langword="null" />, the valid null value is used.
		/// </returns>
		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		{
			return new NotImplementedException();
		}
	}
}
