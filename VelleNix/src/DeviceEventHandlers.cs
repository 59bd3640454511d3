using System;
using System.ComponentModel;
using VelleNix.Helpers;

namespace VelleNix
{
    /// <summary>
    /// Raised when a device has read its model information and configuration.
    /// </summary>
    internal delegate void DeviceInitializedEventHandler(Device device);

    /// <summary>
    /// Completion handlers for the asynchronous device operations; errors and cancellation arrive
    /// in AsyncCompletedEventArgs.
    /// </summary>
    public delegate void StartCompletedEventHandler(object sender, AsyncCompletedEventArgs e);

    public delegate void StopCompletedEventHandler(object sender, AsyncCompletedEventArgs e);

    public delegate void DownloadCompletedEventHandler(object sender, DownloadCompletedEventArgs e);

    public delegate void RefreshCompletedEventHandler(object sender, AsyncCompletedEventArgs e);

    public delegate void ResetCompletedEventHandler(object sender, AsyncCompletedEventArgs e);

    public delegate void FirmwareUpdateCompletedEventHandler(object sender, AsyncCompletedEventArgs e);

    public delegate void StatusChangedEventHandler(object sender, StatusChangedEventArgs e);

    /// <summary>
    /// Passes the exception itself rather than wrapping it in EventArgs.
    /// </summary>
    public delegate void ErrorThrownHandler(object sender, Exception e);
}
