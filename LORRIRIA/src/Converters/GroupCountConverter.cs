/*
 * Reports how many of a grouped collection view's items are visible, as a three-state value: false
 * when none are, null when some are, true when all are. Conversion back is not supported.
 */
using System.Linq;
using System.Windows.Data;

using LORRIRIA.Reports;
using LORRIRIA.Reports.DSViewStates;

namespace Converters
{
    sealed class GroupCountConverter : IValueConverter
    {
        #region Singleton
        static readonly GroupCountConverter instance = new GroupCountConverter();

        public static GroupCountConverter Instance
        {
            get { return instance; }
        }
        #endregion
        
        public object Convert(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            var child = value as System.Windows.Data.CollectionViewGroup;
            if (child == null) return null;

            int parentCount = child.ItemCount;
            // Each item is cast to ViewStateBase. An item of another type becomes null and throws
            // on Visible. An empty group has zero visible items and so returns false.
            int childcount = child.Items.Count(r => (r as ViewStateBase).Visible == true);

            if (childcount == 0)
                return false;
            else if (childcount < parentCount)
                return null;
            return true;
        }

        public object ConvertBack(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new System.NotSupportedException();
        }
    }
}
