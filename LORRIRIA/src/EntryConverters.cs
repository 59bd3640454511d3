/*
 * Connects MTReport storage to DatabaseManager, and builds a one-line grid entry giving a device's
 * count. The entry shows the trigger count only when the device has a trigger whose type displays
 * counts; every other case shows the readings count.
 */
using System.Windows;
using VelleNix;
using LORRIRIA;
using LORRIRIA.Printing;
using LORRIRIA.Reports;

internal sealed class ReportDatabaseStore :
    DatabaseItemStore<MTReport>
{
    protected override MTReport GetItemFromDatabase(long Id)
    {
        return DatabaseManager.GetReport(Id);
    }

    /// <summary>
    /// Hands the long returned by DatabaseManager.ImportReport back to the base store unchanged.
    /// </summary>
    protected override long PutItemToDatabase(MTReport Item)
    {
        return DatabaseManager.ImportReport(Item);
    }
}

internal sealed class DeviceGridEntryBuilder :
    IGridEntryBuilder<VelleNix.Device>
{
    public GridListEntry GenerateEntry(VelleNix.Device Entry)
    {
        int Entries;

        GridListEntry Generation = new GridListEntry();

        VelleNix.Device.TriggerFeatures Triggers = Entry.Features.TriggerFeatures;
        // A device with no trigger and one whose trigger type hides its count both end up with the
        // same readings label and value.
        if (Triggers.HasTrigger)
        {
            if (Triggers.TriggerType.DisplaysTriggerCount())
            {
                Generation = new GridListEntry(LORRIRIA.Properties.Resources.TriggersColon, Entry.TriggerCount.ToString());
            }
            else
            {
                Entries = Entry.Readings;

                Generation = new GridListEntry(LORRIRIA.Properties.Resources.ReadingsColon, Entries.ToString());
            }
        }
        else
        {
            Entries = Entry.Readings;

            Generation = new GridListEntry(LORRIRIA.Properties.Resources.ReadingsColon, Entries.ToString());
        }
        return Generation;
    }
}
