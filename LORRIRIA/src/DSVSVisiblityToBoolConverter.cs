/*
 * Turns a grouped collection view into a three-state checkbox value based on how many of its items
 * are visible. It is used for one-way binding through one shared instance.
 */
using System;
using System.Linq;
using System.Windows.Data;

namespace LORRIRIA
{
  internal sealed class DSVSVisiblityToBoolConverter : IValueConverter
  {
    static readonly DSVSVisiblityToBoolConverter _instance = new DSVSVisiblityToBoolConverter();

    public static DSVSVisiblityToBoolConverter Instance { get { return _instance; } }

    public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
    {
      var group = value as CollectionViewGroup;
      // Anything that is not a group gives null, the same value as the mixed state.
      if (group == null) return null;
      var allItemsSelectedCount = group.ItemCount;
      var visibleCount = group.Items.Count(s => (s as LORRIRIA.Reports.DSViewStates.ViewStateBase).Visible);
      // For a group of 5 items: 0 visible gives false, 2 visible gives null (mixed), and 5 visible
      // gives true. An empty group gives false.
      if (visibleCount == 0) return false;
      if (visibleCount < allItemsSelectedCount) return null;
      return true;
    }

    public object ConvertBack(object value, Type targetType, object parameter,
        System.Globalization.CultureInfo culture)
    {
      // This shouldn't be called since we are only going one way
      throw new NotSupportedException();
    }
  }
}
