/*
 * Maps between a stored Int64 and the UserPermissions enum in both directions, passing null
 * through unchanged.
 */
using System;
using System.Globalization;
using System.Windows.Data;

using LORRIRIA.Security;

namespace Converters
{
    internal sealed class UserPermissionsConverter : IValueConverter
    {
        private static readonly UserPermissionsConverter instance
            = new UserPermissionsConverter();

        public static UserPermissionsConverter Instance
        {
            get
            {
                return instance;
            }
        }

        public Object Convert(Object value, Type targetType, Object parameter, CultureInfo culture)
        {
            // Unboxing needs a boxed Int64 exactly, so a boxed Int32 throws. Bits with no named
            // permission still pass through the cast.
            return value != null ? (UserPermissions)(Int64)value : value;
        }

        public Object ConvertBack(Object value, Type targetType, Object parameter, CultureInfo culture)
        {
            // This reverses the cast above, so a round trip returns the same number.
            return value != null ? (Int64)(UserPermissions)value : value;
        }
    }
}
