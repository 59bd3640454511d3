namespace LORRIRIA
{
    /// <summary>
    /// Reports that a device was reset (it lost power) while waiting to start or while logging;
    /// the description says which.
    /// </summary>
    public class MTDeviceResetNotification : MTDeviceError
    {
        public MTDeviceResetNotification(VelleNix.Device d, string description)
            : base(d, description)
        {
        }
    }
}
