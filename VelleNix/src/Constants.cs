namespace VelleNix
{
    /// <summary>
    /// Names, default IDs and descriptions of the eight-channel models, after their four-channel
    /// siblings (QuadTemp, QuadVolt, QuadState, QuadRTD2000, QuadVolt2000).
    /// </summary>
    internal static class Constants
    {
        internal const string OctTemp = "OctTemp";
        internal const string OctTempDefaultID = "OctTemp";
        internal const string OctTempDescription = "Eight Channel Temperature";
        internal const string OctTempV2 = "OctTemp2000-V2";

        internal const string OctVolt = "Oct Volt 0-1V";
        internal const string OctVoltDefaultID = "OctVolt";
        internal const string OctVoltDescription = "Oct voltage channels";
        internal const string OctVolt2000 = "OctVolt2000";
        internal const string OctVolt2000DefaultID = "OctVolt2000";

        internal const string OctState = "OctState";
        internal const string OctStateDefaultID = "OctState";
        internal const string OctStateDescription = "State";

        internal const string OctRTD2000 = "OctRTD2000";
        internal const string OctRTD2000DefaultID = "OctRTD2000";
        internal const string RTDDescriptionVersion2 = "RTD Version 2";

        // Comm type of the LoRa module's HID stream: the hidden string the older LoRaModuleHIDStream passes.
        internal static readonly string LORA_MODULE = f.A(-1943385366);
    }
}
