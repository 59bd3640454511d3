namespace VelleNix
{
    /// <summary>
    /// A water logging device, whose settings the program may change while it reads in real time.
    /// </summary>
    public abstract class WaterLoggingDevice : Device
    {
        internal WaterLoggingDevice(ModelInformation modelInformation) : base(modelInformation)
        {
        }
    }
}
