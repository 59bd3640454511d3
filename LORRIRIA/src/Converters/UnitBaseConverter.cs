/*
 * Maps a unit base to the unit shown in the UI and back, with UnitBase.None shown as a custom
 * label string.
 */
using System;
using System.Windows.Data;

using System.Globalization;
using VelleNix.Units;

namespace Converters
{
    sealed class UnitBaseConverter : IValueConverter
    {
        #region Singleton
        static readonly UnitBaseConverter instance = new UnitBaseConverter();

        public static UnitBaseConverter Instance
        {
            get { return instance; }
        }
        #endregion

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Unboxing needs a UnitBase value; null or another type throws.
            UnitBase unitBase = (UnitBase)value;
            if (unitBase == UnitBase.None)
                return LORRIRIA.Properties.Resources.CustomParentheses;
            return Unit.GetUnitFromBase(unitBase);
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Null, the custom label text, or anything that is not a Unit maps back to None, so
            // the custom label round-trips. A Unit returns its Base.
            if (value == null || value.ToString().Equals(LORRIRIA.Properties.Resources.CustomParentheses) || !(value is Unit))
                return UnitBase.None;
            else
                return (value as Unit).Base;
        }
    }
}
