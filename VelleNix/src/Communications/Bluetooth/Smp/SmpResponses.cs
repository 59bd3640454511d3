namespace VelleNix.Communications.Bluetooth.Smp
{
    /// <summary>
    /// Reply of the OS management group; its error names an <see cref="OSManagementErrorCode"/>.
    /// </summary>
    internal abstract class OSManagementSmpResponse
        : SmpResponse<OSManagementErrorCode>
    {
    }

    /// <summary>
    /// Reply of the image management group; its error names an <see cref="ImageManagementErrorCode"/>.
    /// </summary>
    internal abstract class ImageManagementSmpResponse
        : SmpResponse<ImageManagementErrorCode>
    {
    }

    /// <summary>
    /// OS management reply that carries nothing beyond the header and error.
    /// </summary>
    internal sealed class EmptyOSManagementResponse
        : OSManagementSmpResponse
    {
    }

    /// <summary>
    /// Image management reply that carries nothing beyond the header and error.
    /// </summary>
    internal sealed class EmptyImageManagementResponse
        : ImageManagementSmpResponse
    {
    }
}
