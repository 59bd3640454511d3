/*
 * Extension helpers shared across the application for WPF visual and menu lookups, device and
 * dataset tweaks, date and unit arithmetic, string encryption and validation, and report cache
 * cleanup. The methods are independent of each other: Encrypt and Decrypt share the fixed Key and
 * Vector pair, and Refresh reuses EmptyAction.
 */
using System;
using System.Collections.Generic;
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
using LORRIRIA;
using LORRIRIA.Properties;
using LORRIRIA.Reports;
using LORRIRIA.Reports.DSViewStates;
using LORRIRIA.Reports.Grid;
using LORRIRIA.Workflows;
using LORRIRIA.Workflows.VMs;
using WPFLocalizeExtension.Engine;

internal static class AppExtensions
{
    private static readonly byte[] Key = new byte[] { 0x01, 0x02, 0x03, 0x04, 0x05, 0x06, 0x07, 0x08 };

    private static readonly byte[] Vector = new byte[] { 0x08, 0x07, 0x06, 0x05, 0x04, 0x03, 0x02, 0x01 };

    /// <summary>
    /// A single no-op delegate reused by every Refresh call.
    /// </summary>
    private static readonly Action EmptyAction = delegate()
    {
    };

    internal static void Refresh(this UIElement element)
    {
        // Invoke is synchronous, so the dispatcher runs pending work of Render priority or higher
        // before it reaches this empty action and the call returns.
        element.Dispatcher.Invoke(DispatcherPriority.Render, EmptyAction);
    }

    internal static double GetSeconds(this LORRIRIA.PulseInterval value)
    {
        switch (value)
        {
            case LORRIRIA.PulseInterval.Second:
                return 1.0;
            case LORRIRIA.PulseInterval.Minute:
                return 60.0;
            case LORRIRIA.PulseInterval.Hour:
                return 3600.0;
            case LORRIRIA.PulseInterval.Day:
                return 86400.0;
        }
        // Any value outside the four handled intervals yields 0 seconds.
        return 0.0;
    }

    internal static bool CheckAccess(this Dispatcher dispatcher)
    {
        return dispatcher.CheckAccess();
    }

    internal static T GetParent<T>(this Visual element) where T : Visual
    {
        // The search starts at the parent, so the element itself is never returned. The type test
        // is exact, so subclasses of T do not match. With no match the loop climbs past the root,
        // and the result is null.
        while (element != null)
        {
            element = (VisualTreeHelper.GetParent(element) as Visual);
            if (element != null && element.GetType() == typeof(T))
            {
                break;
            }
        }
        return element as T;
    }

    internal static MenuItem GetItemByName(this ContextMenu contextMenu, string name)
    {
        MenuItem matchingItem = null;
        // Depth-first, pre-order search: a top-level item wins over a match inside an earlier
        // sibling's submenu only if it comes first. Non-MenuItem entries such as separators are
        // skipped. Returns null when nothing matches.
        foreach (MenuItem menuItem in contextMenu.Items.OfType<MenuItem>())
        {
            if (menuItem.Name.Equals(name))
            {
                matchingItem = menuItem;
                break;
            }
            if (menuItem.Items.Count > 0)
            {
                matchingItem = menuItem.GetSubItemByName(name);
                if (matchingItem != null)
                {
                    break;
                }
            }
        }
        return matchingItem;
    }

    internal static MenuItem GetSubItemByName(this MenuItem parent, string name)
    {
        MenuItem matchingItem = null;
        // Same ordinal, case-sensitive depth-first search as GetItemByName, applied recursively to
        // each submenu.
        foreach (MenuItem menuItem in parent.Items.OfType<MenuItem>())
        {
            if (menuItem.Name.Equals(name))
            {
                matchingItem = menuItem;
                break;
            }
            if (menuItem.Items.Count > 0)
            {
                matchingItem = menuItem.GetSubItemByName(name);
                if (matchingItem != null)
                {
                    break;
                }
            }
        }
        return matchingItem;
    }

    internal static Dataset PrepareForDisplay(this Dataset ds)
    {
        // Changes the dataset's channels in place and returns the same instance so calls can be
        // chained. Channels are only hidden here, never made visible again.
        if (ds.Device.Features.DeviceType == Device.SpecialDeviceType.Thermocouple)
        {
            foreach (Channel item in ds.Device.Channels.Where(delegate(Channel i)
            {
                return !i.HasThermocouple;
            }))
            {
                item.Visible = false;
            }
        }
        return ds;
    }

    internal static string GetInnerMessage(this Exception exception)
    {
        return exception.GetBaseException().Message;
    }

    internal static string Encrypt(this string text)
    {
        byte[] inArray2;
        // DES with the fixed Key and Vector, using the provider's default mode and padding. The
        // result is Base64 so it can be stored as text; Decrypt reverses it exactly.
        ICryptoTransform encryptor = new DESCryptoServiceProvider().CreateEncryptor(Key, Vector);
        byte[] array = Encoding.UTF8.GetBytes(text);
        byte[] inArray = array;
        inArray2 = encryptor.TransformFinalBlock(inArray, 0, inArray.Length);
        return Convert.ToBase64String(inArray2);
    }

    internal static string Decrypt(this string text)
    {
        byte[] outBytes2;
        ICryptoTransform decryptor = new DESCryptoServiceProvider().CreateDecryptor(Key, Vector);
        // Throws on input that is not valid Base64 or was not produced with the same key, vector
        // and padding.
        byte[] array = Convert.FromBase64String(text);
        byte[] outBytes = array;
        outBytes2 = decryptor.TransformFinalBlock(outBytes, 0, outBytes.Length);
        return Encoding.UTF8.GetString(outBytes2);
    }

    internal static T GetTemplateChild<T>(this Control control, string name) where T : DependencyObject
    {
        ControlTemplate template = control.Template;
        if (template == null)
        {
            // Returns null both when the control has no template and when the named part is
            // missing or is not a T.
            return default(T);
        }
        return template.FindName(name, control) as T;
    }

    internal static T Clamp<T>(this T value, T min, T max) where T : IComparable<T>
    {
        // Example: 15.Clamp(0, 10) returns 10, and -3.Clamp(0, 10) returns 0. The min check runs
        // first, so if min exceeds max, values below min still return min.
        if (value.CompareTo(min) < 0)
        {
            return min;
        }
        if (value.CompareTo(max) > 0)
        {
            return max;
        }
        return value;
    }

    internal static bool IsValidArrayIndex(this int index, int length)
    {
        // True only for 0 <= index < length; a length of 0 or less always gives false.
        return index > -1 && index < length;
    }

    internal static T SetFlag<T>(this Enum e, T value, bool sw)
    {
        // Both operands are converted to the enum's underlying integer type so the bitwise
        // operators work through dynamic. Example with value 0b0010: sw true on 0b0101 gives
        // 0b0111; sw false on 0b0111 gives 0b0101.
        Type resUnderlyingType = Enum.GetUnderlyingType(e.GetType());
        dynamic obj = Convert.ChangeType(e, resUnderlyingType);
        dynamic obj2 = Convert.ChangeType(value, resUnderlyingType);
        if (sw)
        {
            obj |= obj2;
        }
        else
        {
            obj &= ~obj2;
        }
        return (T)obj;
    }

    internal static string GetDayOfWeekDescription(this DayOfWeek day)
    {
        // Undefined values such as (DayOfWeek)9 fall back to their numeric text, because
        // GetDayName would throw for them.
        if (!Enum.IsDefined(typeof(DayOfWeek), day))
        {
            return day.ToString();
        }
        return LocalizeDictionary.Instance.Culture.DateTimeFormat.GetDayName(day);
    }

    internal static string ToDisplayString(this Device device)
    {
        return string.Format("{0} - {1}", device.SerialNumber, device.ID);
    }

    internal static void UpdateFooterTextFromPermission(this RibbonCommand cmd, bool hasPerm)
    {
        // A null footer clears any earlier no-permission notice when permission is granted.
        string footerText = null;
        if (!hasPerm)
        {
            footerText = SecurityRes.NoPermission;
        }
        cmd.ScreenTipFooter = footerText;
    }

    internal static bool IsValidEmail(this string email)
    {
        string atom = "[^\\s()<>@,;:\\\\\".\\[\\]\\000-\\037]";
        string group = "(\\.(?>" + atom + "+|\"[^\"\\\\\\r]\"))";
        // The pattern is anchored at both ends, so the whole string must match. The atom and group
        // fragments are reused for the local part and the domain.
        Regex matcher = new Regex("^(?!(?>\"?(?>\\\\[\\d-\\x7f]|[^\"\\r\\\\])\"?){255,})(?!(?>\"?(?>\\\\[\\d-\\x7f]|[^\"\\r\\\\])\"?){65,}@)(?>(?>" + atom + "|\"(?>[^\"\\r\\\\]|\\\\[\\d-\\x7F])*\")(?<!\\x2E)" + group + "*@(?!-)(?>(?>" + atom + "+|\\[(?>[^\\r\\[\\]\\\\]|\\\\[\\d-\\x7f])*\\])(?<!\\x2E)" + group + "*$");
        return matcher.IsMatch(email);
    }

    internal static bool IsModal(this Window w)
    {
        // Reads WPF's private dialog flag through reflection, because Window exposes no public
        // property for it.
        return (bool)typeof(Window).GetField("_showingAsDialog", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(w);
    }

    internal static DateTime ToActualLocalTime(this DateTime time, TimeSpan timeZoneOffset)
    {
        // Subtracting the offset near either end of the DateTime range would throw. Inputs that
        // would overflow are therefore clamped to these local-kind limits instead.
        DateTime minTime = DateTime.SpecifyKind(DateTime.MinValue, DateTimeKind.Local);
        DateTime maxTime = DateTime.SpecifyKind(DateTime.MaxValue, DateTimeKind.Local);
        if (timeZoneOffset > TimeSpan.Zero)
        {
            if (time >= DateTime.MaxValue - timeZoneOffset)
            {
                return maxTime;
            }
            if (time <= DateTime.MinValue + timeZoneOffset)
            {
                return minTime;
            }
        }
        else if (timeZoneOffset < TimeSpan.Zero)
        {
            if (time <= DateTime.MinValue - timeZoneOffset)
            {
                return minTime;
            }
            if (time >= DateTime.MaxValue + timeZoneOffset)
            {
                return maxTime;
            }
        }
        // The time is treated as wall-clock time at the given offset. Example: 10:00 at +02:00
        // becomes 08:00 UTC and is then converted to this machine's local zone.
        return DateTime.SpecifyKind(time - timeZoneOffset, DateTimeKind.Utc).ToLocalTime();
    }

    internal static DateTime TruncateMilliseconds(this DateTime time)
    {
        // One second is 10,000,000 ticks, so this drops every sub-second tick. Example:
        // 12:00:00.750 becomes 12:00:00.000.
        return time.AddTicks(-(time.Ticks % 10000000L));
    }

    internal static DateTime GetCalibrationDueDate(this DateTime date)
    {
        int monthsBetweenCalibrations = Settings.Default.CalIntervalMonths;
        if (monthsBetweenCalibrations < 1)
        {
            // A setting below 1 falls back to a 12-month interval. AddMonths clamps the day, so 31
            // January plus one month gives the last day of February.
            monthsBetweenCalibrations = 12;
        }
        return date.AddMonths(monthsBetweenCalibrations);
    }

    internal static void WaitUntilNotBusy(this Device device)
    {
        // Blocks the calling thread and polls every 500 ms with no timeout. It returns only once
        // IsBusy reads false.
        while (device.IsBusy)
        {
            Thread.Sleep(500);
        }
    }

    internal static bool IsMine(this Device device)
    {
        if (device is MiWiDevice)
        {
            return (device as MiWiDevice).IsMine;
        }
        // Devices that are not MiWiDevice instances always count as owned.
        return true;
    }

    internal static int GetAmbientChannelIndex(this Device device, int channel)
    {
        // For model value 378, the ambient reading is the last channel regardless of the argument.
        // Otherwise the 1-based channel number becomes a 0-based index, so channel 1 maps to 0.
        if ((int)device.ModelInformation.Model == 378)
        {
            return device.Channels.Count - 1;
        }
        return channel - 1;
    }

    internal static string GetLabelOrDefault(this Unit unit)
    {
        if (unit == null)
        {
            return string.Empty;
        }
        return unit.Label;
    }

    internal static List<PropertyDescription> OrderByColumnDisplayIndex(this List<PropertyDescription> columns, IEnumerable<DataGridColumn> ui)
    {
        List<Tuple<int, PropertyDescription>> displayOrderColumns = new List<Tuple<int, PropertyDescription>>();
        foreach (PropertyDescription printColumn in columns)
        {
            // Columns are matched by header text against Heading. Print columns with no visible
            // grid column are dropped, and OrderBy is stable, so equal display indexes keep their
            // input order.
            DataGridColumn matchingColumn = ui.FirstOrDefault(delegate(DataGridColumn c)
            {
                return c.Header.ToString().Equals(printColumn.Heading);
            });
            if (matchingColumn != null)
            {
                displayOrderColumns.Add(new Tuple<int, PropertyDescription>(matchingColumn.DisplayIndex, printColumn));
            }
        }
        return displayOrderColumns.OrderBy(delegate(Tuple<int, PropertyDescription> x)
        {
            return x.Item1;
        }).Select(delegate(Tuple<int, PropertyDescription> i)
        {
            return i.Item2;
        }).ToList();
    }

    internal static void PurgeFromCache(this MTReport report)
    {
        // The report is dropped from the repository first. Datasets and view states it shares with
        // other open reports, or with realtime alarming datasets, are kept. Its children
        // collection is purged only if no other report uses it. Disposal comes last. The queries
        // below are deferred, so each Contains check re-reads OpenReports and RealtimeDatasets.
        RepositoryHub.Report.Purge(report);
        IEnumerable<DataViewChildrenCollection> collections = (from w in MainWindow.OpenReports
            where w != report
            select w.Children).Distinct();
        IEnumerable<ViewStateBase> usedChildren = collections.SelectMany((DataViewChildrenCollection @as) => @as).Distinct();
        IEnumerable<Dataset> usedDatasets = collections.SelectMany((DataViewChildrenCollection @do) => @do.Datasets).Concat(from id in RealtimeAlarming.RealtimeDatasets
            select id.Dataset).Distinct();
        foreach (Dataset dataSet in report.Children.Datasets.Where((Dataset d) => !usedDatasets.Contains(d)))
        {
            RepositoryHub.Dataset.Purge(dataSet);
        }
        foreach (ViewStateBase child in report.Children.Where((ViewStateBase c) => !usedChildren.Contains(c)))
        {
            RepositoryHub.DataView.Purge(child);
        }
        if (!collections.Contains(report.Children))
        {
            RepositoryHub.ChildrenCollection.Purge(report.Children);
        }
        report.Dispose();
    }

    internal static bool IsSimilar(this EngineeringUnit eu1, EngineeringUnit eu2, bool exact = false)
    {
        if (eu1 == null || eu2 == null)
        {
            return false;
        }
        bool sameLabel = string.Equals(eu1.Label, eu2.Label, StringComparison.InvariantCultureIgnoreCase);
        if (exact)
        {
            // In exact mode Gain and Offset are compared after conversion to float. Otherwise they
            // are compared in their declared type. Labels always compare case-insensitively with
            // the invariant culture.
            return sameLabel && (float)eu1.Gain == (float)eu2.Gain && (float)eu1.Offset == (float)eu2.Offset;
        }
        return sameLabel && eu1.Gain == eu2.Gain && eu1.Offset == eu2.Offset;
    }

    internal static WorkflowSettings ToSettings(this WorkflowSettingsVM settings)
    {
        // ToArray copies the recipients, so later edits to the view model's list do not reach the
        // returned settings.
        return new WorkflowSettings
        {
            IsActionRetryEnabled = settings.IsActionRetryEnabled,
            ActionRetryCount = settings.ActionRetryCount,
            EmailRecipients = settings.EmailRecipients.ToArray()
        };
    }
}
