/*
 * Builds the printable trigger section of a device's properties, and adds extension helpers for
 * cloud features. TriggerGridListSection turns the device's trigger settings into four grid
 * subsections in this order: X, Y and Z axis triggers, then the sample-count settings. Each axis
 * subsection has an enabled flag and a setpoint shown in the unit of the first trigger-capable
 * channel. CloudExtensions checks whether a device is claimed by the logged-in cloud account and
 * whether each channel's unit type is supported. It also appends a numeric cloud result code to a
 * message.
 */
using VelleNix;
using VelleNix.Channels;
using VelleNix.Configuration;
using VelleNix.Units;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Resources;
using System.Text;
using LORRIRIA.Printing;
using static VelleNix.Channels.Channel;
using static VelleNix.Device;

sealed class TriggerGridListSection : LORRIRIA.Printing.DeviceProperties.StandardTriggerDeviceGridListSection
{
    /// <summary>
    /// Returns the subsections in a fixed order: X, Y, Z, then sample count. The printed layout
    /// follows this list order.
    /// </summary>
    public override IEnumerable<GridListSubsection> GetSubsections(VelleNix.Device device)
    {
        List<GridListSubsection> subsections = new List<GridListSubsection>();
        TriggerSettings settings = device.TriggerSettings;

        // First throws InvalidOperationException if no channel has a trigger, so the device needs
        // at least one trigger-capable channel. That channel supplies the units and the conversion
        // context for all three setpoints.
        Channel primaryChannel = device.Channels.First(ch => ch.HasTrigger);

        LORRIRIA.UnitConverter mtConverter = new LORRIRIA.UnitConverter();
        UnitEntryGenerator labelConverter = new UnitEntryGenerator();
        LORRIRIA.Printing.DeviceProperties.BoolToEnabledConverter boolConverter = new LORRIRIA.Printing.DeviceProperties.BoolToEnabledConverter();
        // One unit label, derived from the primary channel and from whether engineering units are
        // active, is shared by all three axis setpoints.
        string units = (string)LORRIRIA.UnitToPrefUnitLabelConverter.Instance.Convert(new object[] { primaryChannel, device.EngineeringUnitStatus }, typeof(string), false, CultureInfo.CurrentCulture);

        #region x-axis trigger
        GridListSubsection xAxisSubsection = new GridListSubsection();
        List<GridListEntry> xAxisEntries = new List<GridListEntry>();
        // The axis's High threshold is converted for display using the channel, the reading rate
        // in seconds, the engineering-unit status and DefaultPrecision. The cast requires the
        // converter to return a boxed double.
        double xAxisTriggerSetpoint = (double)mtConverter.Convert(new object[] { settings.XAxis.High, primaryChannel, device.ReadingRate.Seconds, device.EngineeringUnitStatus, DefaultPrecision }, typeof(double), false, CultureInfo.CurrentCulture);

        xAxisEntries.Add(boolConverter.GenerateEntry(LORRIRIA.Properties.Resources.EnableXAxisTriggerColon, settings.Status.IsXAxisTriggerEnabled));
        xAxisEntries.Add(labelConverter.GenerateEntry(LORRIRIA.Properties.Resources.XAxisSetpointColon, xAxisTriggerSetpoint, units));

        xAxisSubsection.Entries = xAxisEntries;
        subsections.Add(xAxisSubsection);
        #endregion

        #region y-axis trigger
        GridListSubsection yAxisSubsection = new GridListSubsection();
        List<GridListEntry> yAxisEntries = new List<GridListEntry>();
        double yAxisTriggerSetpoint = (double)mtConverter.Convert(new object[] { settings.YAxis.High, primaryChannel, device.ReadingRate.Seconds, device.EngineeringUnitStatus, DefaultPrecision }, typeof(double), false, CultureInfo.CurrentCulture);

        yAxisEntries.Add(boolConverter.GenerateEntry(LORRIRIA.Properties.Resources.EnableYAxisTriggerColon, settings.Status.IsYAxisTriggerEnabled));
        yAxisEntries.Add(labelConverter.GenerateEntry(LORRIRIA.Properties.Resources.YAxisSetpointColon, yAxisTriggerSetpoint, units));

        yAxisSubsection.Entries = yAxisEntries;
        subsections.Add(yAxisSubsection);
        #endregion

        #region z-axis trigger
        GridListSubsection zAxisSubsection = new GridListSubsection();
        List<GridListEntry> zAxisEntries = new List<GridListEntry>();
        double zAxisTriggerSetpoint = (double)mtConverter.Convert(new object[] { settings.ZAxis.High, primaryChannel, device.ReadingRate.Seconds, device.EngineeringUnitStatus, DefaultPrecision }, typeof(double), false, CultureInfo.CurrentCulture);

        zAxisEntries.Add(boolConverter.GenerateEntry(LORRIRIA.Properties.Resources.EnableZAxisTriggerColon, settings.Status.IsZAxisTriggerEnabled));
        zAxisEntries.Add(labelConverter.GenerateEntry(LORRIRIA.Properties.Resources.ZAxisSetpointColon, zAxisTriggerSetpoint, units));

        zAxisSubsection.Entries = zAxisEntries;
        subsections.Add(zAxisSubsection);
        #endregion

        #region sample count
        GridListSubsection sampleCountSubsection = new GridListSubsection();
        List<GridListEntry> sampleCountEntries = new List<GridListEntry>();

        sampleCountEntries.Add(boolConverter.GenerateEntry(LORRIRIA.Properties.Resources.FillMemoryOnFirstTriggerColon, settings.Status.FillMemoryOnFirstTrigger));
        // The sample count is written as its plain ToString text, with no unit conversion.
        sampleCountEntries.Add(new GridListEntry(LORRIRIA.Properties.Resources.TriggerSampleCountColon, settings.Samples.ToString()));

        sampleCountSubsection.Entries = sampleCountEntries;
        subsections.Add(sampleCountSubsection);
        #endregion

        return subsections;
    }
}

static class CloudExtensions
{
    /// <summary>
    /// True only when a cloud session is logged in and the device's serial number is in the
    /// account's claimed list. When logged out the result is false.
    /// </summary>
    internal static bool IsCloudEnabled(this Device device)
    {
        if (LORRIRIA.Cloud.CloudManager.Manager.IsLoggedIn)
            return LORRIRIA.Cloud.CloudManager.Manager.LoggersClaimedByMyAccount.Contains(device.SerialNumber);

        return false;
    }

    internal static string AddCloudResultCode(this string input, PRIRONOR.Cloud.Common.CloudResult code)
    {
        // The resource text is appended before formatting, so the combined string is the format.
        // Each {0} in it receives the integer value of code, and braces inside input are parsed as
        // format items too.
        return string.Format(input + LORRIRIA.Properties.Resources.CloudResultCode, (int)code);
    }

    internal static bool IsCloudCompatible(this Device device, IEnumerable<UnitType> supportedUnitTypes)
    {
        // True when every channel's sensor unit type is in supportedUnitTypes. A device with no
        // channels counts as compatible.
        return device.Channels.All(c => supportedUnitTypes.Contains(c.SensorUnit.Type));
    }
}
