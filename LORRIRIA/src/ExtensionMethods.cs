#region

using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Threading;
using ActiproSoftware.Windows.Controls.Ribbon.Input;
using VelleNix;
using VelleNix.Channels;
using VelleNix.Units;
using LORRIRIA.Email;
using LORRIRIA.Properties;
using LORRIRIA.Reports;
using LORRIRIA.Reports.Grid;
using LORRIRIA.Workflows;
using LORRIRIA.Workflows.VMs;

#endregion

/// <summary>
/// VelleNix custom extension methods.
/// </summary>
// ReSharper disable once CheckNamespace
[SuppressMessage("ReSharper", "CheckNamespace")]
internal static class ExtensionMethods
{
    private static Action EmptyDelegate = delegate { };

    /// <summary>
    /// Refresh WPF the objects graphically.
    /// </summary>
    internal static void Refresh(this UIElement uiElement)
    {
        uiElement.Dispatcher.Invoke(DispatcherPriority.Render, EmptyDelegate);
    }

    /// <summary>
    /// Return the number of seconds associated with a pulse interval.
    /// </summary>
    internal static double GetSeconds(this LORRIRIA.PulseInterval interval)
    {
        switch (interval)
        {
            case LORRIRIA.PulseInterval.Second:
                return 1;
            case LORRIRIA.PulseInterval.Minute:
                return 60;
            case LORRIRIA.PulseInterval.Hour:
                return 3600;
            case LORRIRIA.PulseInterval.Day:
                return 86400;
            default:
                return 0;
        }
    }

    /// <summary>
    /// Is the current thread safe to update the UI.
    /// </summary>
    internal static bool CheckAccess(this Dispatcher value)
    {
        return value.CheckAccess();
    }

    /// <summary>
    /// https://msdn.microsoft.com/en-us/library/ff458821(v=vs.94).aspx
    /// Finds the parent object of the given type, moving up the visual tree.
    /// </summary>
    internal static T GetParent<T>(this Visual child) where T : Visual
    {
        var parent = child;

        while (parent != null)
        {
            // Move up
            parent = (VisualTreeHelper.GetParent(parent) as Visual);

            // Check if parent object is type
            if (parent != null && parent.GetType() == typeof(T))
            {
                return parent as T;
            }
        }

        // Hit the end of the tree
        return parent as T;
    }

    /// <summary>
    /// Retrieve the desired sub-item from the navigation menus.
    /// </summary>
    internal static MenuItem GetItemByName(this ContextMenu parent, string itemName)
    {
        MenuItem menuItem = null;

        foreach (MenuItem menu in parent.Items)
        {
            if (menu.Name.Equals(itemName)) { menuItem = menu; break; }
            if (menu.Items.Count <= 0) continue;
            menuItem = menu.GetSubItemByName(itemName);
            if (menuItem != null) break;
        }

        return menuItem;
    }

    /// <summary>
    /// Retrieve the desired sub-item from the navigation menus.
    /// </summary>
    internal static MenuItem GetSubItemByName(this MenuItem parent, string itemName)
    {
        MenuItem menuItem = null;

        foreach (MenuItem menu in parent.Items)
        {
            if (menu.Name.Equals(itemName)) { menuItem = menu; break; }
            if (menu.Items.Count <= 0) continue;
            menuItem = menu.GetSubItemByName(itemName);
            if (menuItem != null) break;
        }

        return menuItem;
    }

    /// <summary>
    /// Hides the channels without a thermocouple on thermocouple devices.
    /// </summary>
    internal static Dataset PrepareForDisplay(this Dataset value)
    {
        if (value.Device.Features.DeviceType == Device.SpecialDeviceType.Thermocouple)
            foreach (var current in value.Device.Channels.Where(c => c.HasThermocouple == false))
                current.Visible = false;

        return value;
    }

    /// <summary>
    /// Retrieves the dataset's start time, serial number, id, and number of readings
    /// and triggers.
    /// </summary>
    internal static string GetFullString(this Dataset value)
    {
        var device = value.Device;
        var info = new List<string>
            {
                String.Format(Resources.ReadingsFormat, value.Readings.Count),
            };
        if (device.Features.TriggerFeatures.HasTrigger)
        {
            if (device.TriggerCount > 1)
            {
                info.Add(String.Format(Resources.TriggersNumFormat, device.TriggerCount));
            }
            else if (device.TriggerCount == 1)
            {
                info.Add(String.Format(Resources.TriggerNumFormat, device.TriggerCount));
            }
        }

        var prop = WPFLocalizeExtension.Engine.LocalizeDictionary.Instance.Culture.TextInfo.ListSeparator + " ";
        return String.Format("{0}: {1} ({2}) {3}", value.StartTime, device.SerialNumber, device.ID, String.Join(prop, info));
    }

    /// <summary>
    /// Get inner most message for an exception.
    /// </summary>
    internal static string GetInnerMessage(this Exception exception)
    {
        return exception.GetBaseException().Message;
    }

    /// <summary>
    /// Simple encryption method.
    /// </summary>
    internal static string Encrypt(this string value)
    {
        ICryptoTransform iCryptoTransform = new DESCryptoServiceProvider().CreateEncryptor(DesKey, DesIV);
        byte[] bytes = Encoding.ASCII.GetBytes(value);
        return Convert.ToBase64String(iCryptoTransform.TransformFinalBlock(bytes, 0, bytes.Length));
    }

    /// <summary>
    /// Simple protection method for encrypted data.
    /// </summary>
    internal static string Decrypt(this string encryptedValue)
    {
        ICryptoTransform iCryptoTransform = new DESCryptoServiceProvider().CreateDecryptor(DesKey, DesIV);
        byte[] encryptedBytes = Convert.FromBase64String(encryptedValue);
        byte[] decryptedBytes = iCryptoTransform.TransformFinalBlock(encryptedBytes, 0, encryptedBytes.Length);
        return Encoding.ASCII.GetString(decryptedBytes);
    }

    private static readonly byte[] DesKey = { 0x01, 0x02, 0x03, 0x04, 0x05, 0x06, 0x07, 0x08 };

    private static readonly byte[] DesIV = new byte[] { 0x08, 0x07, 0x06, 0x05, 0x04, 0x03, 0x02, 0x01 };

    /// <summary>
    /// Get a templated child from a control.
    /// </summary>
    internal static T GetTemplateChild<T>(this Control element, String childName) where T : DependencyObject
    {
        // Ensure that the control has a template.
        var template = element.Template;

        // Null check template
        if (template == null)
        {
            return null;
        }

        // Return the named child if possible.
        return template.FindName(childName, element) as T;
    }

    /// <summary>
    /// Clamps a value between a minimum and maximum value.
    /// </summary>
    internal static T Clamp<T>(this T value, T min, T max) where T : IComparable<T>
    {
        if (value.CompareTo(min) < 0)
        {
            return min;
        }

        else if (value.CompareTo(max) > 0)
        {
            return max;
        }

        return value;
    }

    /// <summary>
    /// Determines whether specified index is valid for reading from an array.
    /// </summary>
    internal static bool IsValidArrayIndex(this int index, int arrayLength)
    {
        return index >= 0 && index < arrayLength;
    }

    // Extension method to set a flag to a given state in an enum. Value should be another member of the same enum.
    internal static T SetFlag<T>(this Enum input, T flag, bool value)
    {
        var underlyingType = Enum.GetUnderlyingType(input.GetType());
        dynamic inputAsUnderlyingType = Convert.ChangeType(input, underlyingType);
        dynamic flagAsUnderlyingType = Convert.ChangeType(flag, underlyingType);
        if (value)
        {
            inputAsUnderlyingType |= flagAsUnderlyingType;
        }
        else
        {
            inputAsUnderlyingType &= ~flagAsUnderlyingType;
        }

        return (T)inputAsUnderlyingType;
    }

    /// <summary>
    /// Get localized day of week from DayOfWeek enum.
    /// </summary>
    internal static string GetDayOfWeekDescription(this DayOfWeek dayOfWeek)
    {
        var day = typeof(DayOfWeek);
        if (!Enum.IsDefined(day, dayOfWeek))
        {
            return dayOfWeek.ToString();
        }

        return WPFLocalizeExtension.Engine.LocalizeDictionary.Instance.Culture.DateTimeFormat.GetDayName(dayOfWeek);
    }

    /// <summary>
    /// Get a display string to indicate a device.
    /// </summary>
    internal static string ToDisplayString(this Device device)
    {
        return String.Format("{0} ({1})", device.SerialNumber, device.ID);
    }

    /// <summary>
    /// Update the description for permissions.
    /// </summary>
    internal static void UpdateFooterTextFromPermission(this RibbonCommand command, bool hasPermission)
    {
        String description = null;
        if (!hasPermission)
        {
            description = SecurityRes.NoPermission;
        }

        command.ScreenTipFooter = description;
    }

    /// <summary>
    /// Validate email with Regular expressions.
    /// </summary>
    internal static bool IsValidEmail(this string value)
    {
        const String nameRegex = @"(?=[^\s&<>]{1,100}@)";
        const String emailRegex = @"\w+([-+.']\w+)*@\w+([-.']\w+)*\.\w+([-.]\w+)*";
        var regex = new Regex(@"^" + nameRegex + emailRegex + @"$");
        return regex.IsMatch(value);
    }

    /// <summary>
    /// Indicates if a window is currently opened in modal state.
    /// </summary>
    internal static bool IsModal(this Window window)
    {
        var fieldInfo = typeof(Window).GetField("_showingAsDialog", BindingFlags.NonPublic | BindingFlags.Instance);
        return (bool)fieldInfo.GetValue(window);
    }

    internal static DateTime ToActualLocalTime(this DateTime utcTime, TimeSpan offset)
    {
        var minLocal = DateTime.SpecifyKind(DateTime.MinValue, DateTimeKind.Local);
        var maxLocal = DateTime.SpecifyKind(DateTime.MaxValue, DateTimeKind.Local);

        if (offset > TimeSpan.Zero)
        {
            if (utcTime >= (DateTime.MaxValue - offset))
            {
                return maxLocal;
            }
            else if (utcTime <= (DateTime.MinValue + offset))
            {
                return minLocal;
            }
        }
        else if (offset < TimeSpan.Zero)
        {
            if (utcTime <= (DateTime.MinValue - offset))
            {
                return minLocal;
            }
            else if (utcTime >= (DateTime.MaxValue + offset))
            {
                return maxLocal;
            }
        }

        var unspecifiedDate = DateTime.SpecifyKind(utcTime - offset, DateTimeKind.Utc);
        return unspecifiedDate.ToLocalTime();
    }

    /// <summary>
    /// Remove milliseconds up to max resolution (seconds).
    /// </summary>
    internal static DateTime TruncateMilliseconds(this DateTime source)
    {
        return source.AddTicks(-(source.Ticks % TimeSpan.TicksPerSecond));
    }

    /// <summary>
    /// Calculate the due date by adding the calibration interval in months to a date.
    /// </summary>
    internal static DateTime GetCalibrationDueDate(this DateTime calibrationDate)
    {
        int monthsToAdd = Settings.Default.CalIntervalMonths;
        if (monthsToAdd < 1)
        {
            monthsToAdd = 12; // Default to a year beyond the calibration date
        }

        return calibrationDate.AddMonths(monthsToAdd);
    }

    /// <summary>
    /// Wait until not busy to be able to make more commands.
    /// </summary>
    internal static void WaitUntilNotBusy(this Device device)
    {
        // Waiting not busy.
        while (device.IsBusy)
        {
            Thread.Sleep(500);
        }
    }

    /// <summary>
    /// Determine if the device is owned by the current user.
    /// </summary>
    internal static bool IsMine(this Device device)
    {
        if (device is IWirelessDevice)
        {
            return (device as IWirelessDevice).IsMine;
        }

        return true;
    }

    /// <summary>
    /// Get index of ambient channel for a device.
    /// </summary>
    internal static int GetAmbientChannelIndex(this Device device, int ambientChannelRecord)
    {
        if (device.ModelInformation.Model == Device.DeviceModel.OctProAnalogS20)
        {
            // AC Input's ambient channel is always the last channel on the device
            return device.Channels.Count - 1;
        }
        return ambientChannelRecord - 1;
    }

    /// <summary>
    /// Get Label or Default if NULL.
    /// </summary>
    internal static string GetLabelOrDefault(this Unit unit)
    {
        if (unit == null)
        {
            return String.Empty;
        }

        return unit.Label;
    }

    /// <summary>
    /// Orderby extension to sort based on display index.
    /// </summary>
    [SuppressMessage("ReSharper", "ReturnTypeCanBeEnumerable.Local")]
    internal static List<PropertyDescription> OrderByColumnDisplayIndex(this List<PropertyDescription> printColumns, IEnumerable<System.Windows.Controls.DataGridColumn> columns)
    {
        List<Tuple<int, PropertyDescription>> columnDescriptCollection = new List<Tuple<int, PropertyDescription>>();

        foreach (PropertyDescription printColumn in printColumns)
        {
            DataGridColumn matchingColumn = columns.FirstOrDefault(column => column.Header.ToString().Equals(printColumn.Heading));
            if (matchingColumn != null)
            {
                columnDescriptCollection.Add(new Tuple<int, PropertyDescription>(matchingColumn.DisplayIndex, printColumn));
            }
        }

        // Return sorted list
        return columnDescriptCollection.OrderBy(a => a.Item1).Select(b => b.Item2).ToList();
    }

    /// <summary>
    /// Remove a report and the datasets and views no other report uses from the cache.
    /// </summary>
    internal static void PurgeFromCache(this MTReport report)
    {
        RepositoryHub.Report.Purge(report);
        IEnumerable<DataViewChildrenCollection> children = LORRIRIA.MainWindow.OpenReports.Where(r => r != report).Select(r => r.Children).Distinct();
        IEnumerable<LORRIRIA.Reports.DSViewStates.ViewStateBase> viewChilds = children.SelectMany(@as => @as).Distinct();
        IEnumerable<Dataset> datasets = children.SelectMany(@do => @do.Datasets).Concat(LORRIRIA.RealtimeAlarming.RealtimeDatasets.Select(id => id.Dataset)).Distinct();

        foreach (var dataset in report.Children.Datasets.Where(d => !datasets.Contains(d)))
        {
            RepositoryHub.Dataset.Purge(dataset);
        }

        foreach (var view in report.Children.Where(c => !viewChilds.Contains(c)))
        {
            RepositoryHub.DataView.Purge(view);
        }

        if (!children.Contains(report.Children))
        {
            RepositoryHub.ChildrenCollection.Purge(report.Children);
        }

        report.Dispose();
    }

    /// <summary>
    /// Compares Labels, Gains and Offsets. Optionally compares Gains and Offsets at single precision.
    /// </summary>
    internal static bool IsSimilar(this EngineeringUnit a, EngineeringUnit b, bool compareOffset = false)
    {
        if (a == null || b == null)
        {
            return false;
        }

        bool result = String.Equals(a.Label, b.Label, StringComparison.InvariantCultureIgnoreCase);
        if (compareOffset == false)
        {
#pragma warning disable 618
            return result && a.Gain == b.Gain && a.Offset == b.Offset;
#pragma warning restore 618
        }

#pragma warning disable 618
        return result && (float)a.Gain == (float)b.Gain && (float)a.Offset == (float)b.Offset;
#pragma warning restore 618
    }

    /// <summary>
    /// Converts View Model into Workflow Settings.
    /// </summary>
    internal static WorkflowSettings ToSettings(this WorkflowSettingsVM vm)
    {
        WorkflowSettings ws = new WorkflowSettings();
        ws.IsActionRetryEnabled = vm.IsActionRetryEnabled;
        ws.ActionRetryCount = vm.ActionRetryCount;
        ws.IsFailureEmailEnabled = vm.IsFailureEmailEnabled;
        ws.EmailRecipients = vm.EmailRecipients.ToArray();
        return ws;
    }
}
