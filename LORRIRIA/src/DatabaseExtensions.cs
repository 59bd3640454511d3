/*
 * Extension helpers that link the database entity model with the device library. They decide when
 * a directory's lazy collections may load, walk directory parent chains, turn a device dataset
 * into a storable entity with per-channel ranges, and format a dataset summary for display. Times
 * are stored through ToUTCBinary and read back with FromUTCBinary.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows;
using VelleNix;
using MTCommon.Extensions;
using LORRIRIA.Database;
using LORRIRIA.Helper_Classes;
using WPFLocalizeExtension.Engine;
using LORRIRIA.Properties;
using Xceed.Wpf.Toolkit;

static class DatabaseExtensions
{
    /// <summary>
    /// Loading is allowed only for an entity that is not newly added and whose collection is not
    /// yet loaded; the mask tests the Added flag inside the flags value.
    /// </summary>
    internal static bool CanLoadChildren(this Directory directory) => (directory.EntityState & EntityState.Added) != EntityState.Added && !directory.Children.IsLoaded;
    internal static bool CanLoadDatasets(this DSDirectory directory) => (directory.EntityState & EntityState.Added) != EntityState.Added && !directory.Datasets.IsLoaded;
    internal static bool CanLoadReports(this RPTDirectory directory) => (directory.EntityState & EntityState.Added) != EntityState.Added && !directory.Reports.IsLoaded;
    /// <summary>
    /// DSDirectory and RPTDirectory map to themselves; any other runtime type maps to its direct
    /// base type.
    /// </summary>
    internal static Type GetBaseType(this Directory directory)
    {
        Type type = directory.GetType();

        if (type == typeof(DSDirectory) || type == typeof(RPTDirectory))
            return type;

        return type.BaseType;
    }

    internal static bool HasParent(this Directory directory, Directory target)
    {
        // The loop stops at the first directory whose ParentID is zero or less, so that directory
        // is never compared with target, while the starting directory itself can match.
        while (directory.ParentID > 0)
        {
            if (directory == target) return true;
            directory = directory.Parent;
        }

        return false;
    }

    internal static void UpdateReadings(this LORRIRIA.Database.Dataset target, VelleNix.Dataset source)
    {
        // Only the reading count decides whether to rewrite; an equal count leaves the stored
        // blob, the count and the end time unchanged.
        if (target.Readings != source.Readings.Count)
        {
            var buffer = SerializerHelper.SerializeToDB(source);
            target.Data.Data = buffer;
            target.Readings = source.Readings.Count;
            target.EndTime = source.EndTime.ToUTCBinary();
        }
    }

    internal static LORRIRIA.Database.Dataset ToDatasetEntity(this VelleNix.Dataset dataset)
    {
        VelleNix.Device dev = dataset.Device;
        byte[] buffer = SerializerHelper.SerializeToDB(dataset);
        var entity = new LORRIRIA.Database.Dataset()
        {
            Data = new Dataset_Data() { Data = buffer },
            TimeZone = dataset.Device.TimeZone,
            Readings = dataset.Readings.Count,
            StartTime = dataset.StartTime.ToUTCBinary(),
            EndTime = dataset.EndTime.ToUTCBinary(),
            DownloadTime = dataset.DownloadTime.ToUTCBinary(),
            IsRealtime = dataset.IsRealtime,
            ReadingRate = dataset.ReadingRate.Seconds,
            DeviceType = dev.Name,
            User_DeviceID = dev.ID,
            Serial = dev.SerialNumber,
            Triggers = dev.Features.TriggerFeatures.HasTrigger ? dev.TriggerCount : 0,
            Last_Cal = dev.CalibrationDate.ToUTCBinary(),
        };

        for (int i = 0; i < dev.Channels.Count; ++i)
        {
            var channel = dev.Channels[i];
            // Minimum and maximum stay at the double extremes when the dataset has no readings or
            // the channel is disabled.
            double min = double.MinValue; double max = double.MaxValue;

            if (dataset.Readings.Count > 0)
            {
                if (dev.Channels[i].Enabled)
                {
                    // Reading values are indexed by the channel position i, so every reading needs
                    // a value at each channel index.
                    min = dataset.Readings.Min(a => a.ChannelValues[i].Value);
                    max = dataset.Readings.Max(a => a.ChannelValues[i].Value);
                }
                else
                {
                    min = double.MinValue;
                    max = double.MaxValue;
                }
            }
            var chanEntity = new LORRIRIA.Database.Channel()
            {
                Number = i,
                Name = !string.IsNullOrWhiteSpace(channel.Name) ? channel.Name : channel.Description,
                ChannelTypeEnumID = (int)channel.SensorUnit.Type,
                Minimum = min,
                Maximum = max,
            };
            entity.Channels.Add(chanEntity);
        }

        return entity;
    }

    internal static string GetFullString(this LORRIRIA.Database.Dataset dataset)
    {
        List<string> extraTags = new List<string>();
        extraTags.Add(string.Format(Resources.ReadingsFormat, dataset.Readings));

        // The plural format is used for two or more triggers and the singular for exactly one;
        // zero or fewer adds no trigger tag.
        if (dataset.Triggers > 1)
            extraTags.Add(string.Format(Resources.TriggersNumFormat, dataset.Triggers));
        else if (dataset.Triggers == 1)
            extraTags.Add(string.Format(Resources.TriggerNumFormat, dataset.Triggers));

        // Tags are joined with the list separator of the localization culture, so 120 readings and
        // 3 triggers give two tags after the start time, serial and user device ID.
        string fmt = String.Join(LocalizeDictionary.Instance.Culture.TextInfo.ListSeparator, extraTags);

        return $"{dataset.StartTime.FromUTCBinary():G} - {dataset.Serial} ({dataset.User_DeviceID}): {fmt}";
    }

    internal static string GetFullDirectoryPath(this Directory directory)
    {
        string fullPath = string.Empty;

        // Climbs until it reaches a directory without a parent, whose name is left out; for root >
        // A > B, starting at B yields "A\B", and the root alone yields an empty string.
        while (directory.Parent != null)
        {
            if (!string.IsNullOrWhiteSpace(fullPath))
                fullPath = fullPath.Insert(0, "\\");
            fullPath = fullPath.Insert(0, directory.Name);
            directory = directory.Parent;
        }

        return fullPath;
    }
}
