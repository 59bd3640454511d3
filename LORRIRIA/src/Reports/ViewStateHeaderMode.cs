namespace LORRIRIA.Reports
{
    /// <summary>
    /// What a view state's header names its device by.
    /// </summary>
    public enum ViewStateHeaderMode
    {
        DeviceName,
        DeviceID,
        SerialNumber
    }
}
