using System;

namespace LORRIRIA.Security
{
    /// <summary>
    /// What the members of a group may do; a group's PermissionFlags holds any combination of
    /// these bits.
    /// </summary>
    [Flags]
    public enum UserPermissions : long
    {
        UserManagement = 1L << 0,
        Realtime = 1L << 1,
        StartStopDevice = 1L << 2,
        DownloadData = 1L << 3,
        ModifyDeviceSettings = 1L << 4,
        Resetdevice = 1L << 5,
        CalibrateDevice = 1L << 6,
        ClaimReleaseWireless = 1L << 7,
        SavePrintDatasets = 1L << 8,
        MoveDeleteDatasets = 1L << 9,
        MoveDeleteReports = 1L << 10,
        CopyDataToExcel = 1L << 11,
        SignReports = 1L << 12,
        LockUnlockReports = 1L << 13,
        AcknowledgeAlarms = 1L << 14,
        DismissAlarms = 1L << 15,
        ManageWorkflows = 1L << 16,
        RunWorkflows = 1L << 17,
        ToggleWorkflows = 1L << 18,
        AddRemoveCloudDevices = 1L << 19,
        ManageCloudOptions = 1L << 20,
    }
}
