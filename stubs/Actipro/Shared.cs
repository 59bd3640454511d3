// Stand-in for the shared parts of Actipro WPF Studio (ActiproSoftware.Windows: ResourceHelper;
// ActiproSoftware.Windows.Media: VisualTreeHelperExtended; ActiproSoftware.Windows.Data:
// DayOfWeekFormatPatternConverter; ActiproSoftware.Products.*: SR string tables), which no registry here
// serves. The string tables keep the custom strings the program sets for the controls' own texts.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Reflection;
using System.Windows;
using System.Windows.Media;

namespace ActiproSoftware.Windows
{
    /// <summary>
    /// Setting a string here changes no text on screen, since nothing in this stub reads the table
    /// back; in Actipro, the controls show the custom string in place of their built-in text.
    /// </summary>
    public static class ResourceHelper
    {
        /// <summary>"/AssemblyName;component/", the start of a pack URI into assembly's resources.</summary>
        public static string GetLocationUriStringBase(Assembly assembly)
        {
            return "/" + assembly.GetName().Name + ";component/";
        }
    }
}

namespace ActiproSoftware.Windows.Data
{
    /// <summary>
    /// Names a DayOfWeek in the converter's culture: the parameter "dddd" (the default) gives the full
    /// name, "ddd" the abbreviated name, "dd" or "d" the shortest.
    /// </summary>
    public class DayOfWeekFormatPatternConverter : System.Windows.Data.IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (!(value is DayOfWeek day))
            {
                return null;
            }
            var format = (culture ?? System.Globalization.CultureInfo.CurrentCulture).DateTimeFormat;
            switch (parameter as string)
            {
                case "ddd":
                    return format.GetAbbreviatedDayName(day);
                case "dd":
                case "d":
                    return format.GetShortestDayName(day);
                default:
                    return format.GetDayName(day);
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}

namespace ActiproSoftware.Windows.Media
{
    public static class VisualTreeHelperExtended
    {
        /// <summary>Every visual below element that is of type (or derives from it), depth first.</summary>
        public static IList<DependencyObject> GetAllDescendants(DependencyObject element, Type type)
        {
            var found = new List<DependencyObject>();
            Collect(element, type, found);
            return found;
        }

        private static void Collect(DependencyObject element, Type type, List<DependencyObject> found)
        {
            int count = element is Visual || element is System.Windows.Media.Media3D.Visual3D ? VisualTreeHelper.GetChildrenCount(element) : 0;
            for (int i = 0; i < count; i++)
            {
                DependencyObject child = VisualTreeHelper.GetChild(element, i);
                if (type == null || type.IsInstanceOfType(child))
                {
                    found.Add(child);
                }
                Collect(child, type, found);
            }
        }
    }
}

namespace ActiproSoftware.Products
{
    /// <summary>Custom strings set by name, which override a product's built-in text.</summary>
    internal sealed class CustomStrings
    {
        private readonly ConcurrentDictionary<string, string> custom = new ConcurrentDictionary<string, string>();

        internal void Set(string name, string value)
        {
            if (value == null)
            {
                custom.TryRemove(name, out _);
            }
            else
            {
                custom[name] = value;
            }
        }
    }
}

namespace ActiproSoftware.Products.Docking
{
    /// <summary>The docking string table: custom strings set here replace the built-in text.</summary>
    public static class SR
    {
        private static readonly CustomStrings strings = new CustomStrings();

        public static void SetCustomString(string name, string value) => strings.Set(name, value);
    }

    public enum SRName
    {
        UIAdvancedTabControlScrollBackwardButtonToolTip,
        UIAdvancedTabControlScrollForwardButtonToolTip,
        UIAdvancedTabItemCloseButtonToolTip,
        UIAdvancedTabItemKeepOpenButtonToolTip,
        UIAdvancedTabItemToggleLayoutKindButtonToolTip,
        UICommandActivateNextDocumentText,
        UICommandActivatePreviousDocumentText,
        UICommandActivatePrimaryDocumentText,
        UICommandCloseAllDocumentsText,
        UICommandCloseOthersText,
        UICommandClosePrimaryDocumentText,
        UICommandCloseWindowText,
        UICommandKeepTabOpenText,
        UICommandMakeDockedWindowText,
        UICommandMakeDocumentWindowText,
        UICommandMakeFloatingWindowText,
        UICommandMoveToNewHorizontalContainerText,
        UICommandMoveToNewVerticalContainerText,
        UICommandMoveToNextContainerText,
        UICommandMoveToPreviousContainerText,
        UICommandMoveToPrimaryMdiHostText,
        UICommandPinTabText,
        UICommandToggleWindowAutoHideStateText,
        UIStandardSwitcherDocumentsText,
        UIStandardSwitcherToolWindowsText,
        UIToolWindowContainerCloseButtonToolTip,
        UIToolWindowContainerMaximizeButtonToolTip,
        UIToolWindowContainerMinimizeButtonToolTip,
        UIToolWindowContainerOptionsButtonToolTip,
        UIToolWindowContainerRestoreButtonToolTip,
        UIToolWindowContainerToggleAutoHideButtonToolTip,
        UIWindowControlCloseButtonToolTip,
        UIWindowControlMaximizeButtonToolTip,
        UIWindowControlMinimizeButtonToolTip,
        UIWindowControlRestoreButtonToolTip,
    }
}

namespace ActiproSoftware.Products.Editors
{
    /// <summary>The editors string table: custom strings set here replace the built-in text.</summary>
    public static class SR
    {
        private static readonly CustomStrings strings = new CustomStrings();

        public static void SetCustomString(string name, string value) => strings.Set(name, value);
    }

    public enum SRName
    {
        UICalendarClearButtonText,
        UICalendarTodayButtonText,
        UISpinnerDecrementButtonToolTip,
        UISpinnerIncrementButtonToolTip,
    }
}

namespace ActiproSoftware.Products.Ribbon
{
    /// <summary>The ribbon string table: custom strings set here replace the built-in text.</summary>
    public static class SR
    {
        private static readonly CustomStrings strings = new CustomStrings();

        public static void SetCustomString(string name, string value) => strings.Set(name, value);
    }

    public enum SRName
    {
        UIApplicationButtonLabelText,
        UIApplicationButtonScreenTipHeaderText,
        UIColorPickerGalleryItemShadeDarkerToolTip,
        UIColorPickerGalleryItemShadeLighterToolTip,
        UICustomizeMenuItemAddToQatText,
        UICustomizeMenuItemCustomizeQatText,
        UICustomizeMenuItemMinimizeRibbonText,
        UICustomizeMenuItemMoreCommandsText,
        UICustomizeMenuItemRemoveFromQatText,
        UICustomizeMenuItemShowAboveRibbonText,
        UICustomizeMenuItemShowBelowRibbonText,
        UICustomizeMenuItemShowQatAboveRibbonText,
        UICustomizeMenuItemShowQatBelowRibbonText,
        UICustomizeQatApplicationMenuText,
        UICustomizeQatMenuHeaderText,
        UICustomizeQatTabText,
        UIPopupGalleryFilterAllText,
        UIQuickAccessToolBarCustomizeButtonToolTip,
        UIQuickAccessToolBarOverflowButtonToolTip,
        UIRecentDocumentListHeaderText,
        UIRecentDocumentPinButtonPinAutomationName,
        UIRecentDocumentPinButtonPinToolTip,
        UIRecentDocumentPinButtonUnpinAutomationName,
        UIRecentDocumentPinButtonUnpinToolTip,
        UIScreenTipPressF1ForMoreHelpText,
        UIScreenTipToggleMinimizationDownDescription,
        UIScreenTipToggleMinimizationDownHeader,
        UIScreenTipToggleMinimizationUpDescription,
        UIScreenTipToggleMinimizationUpHeader,
    }
}

namespace ActiproSoftware.Products.Shared
{
    /// <summary>The shared string table: custom strings set here replace the built-in text.</summary>
    public static class SR
    {
        private static readonly CustomStrings strings = new CustomStrings();

        public static void SetCustomString(string name, string value) => strings.Set(name, value);
    }

    public enum SRName
    {
        UICommandCloseWindowText,
        UICommandMaximizeWindowText,
        UICommandMinimizeWindowText,
        UICommandRestoreWindowText,
    }
}
