using ActiproSoftware.Windows.Controls.Ribbon.Input;

namespace LORRIRIA
{
    /// <summary>
    /// Commands for the selected devices: claiming, starting, stopping, downloading, configuring and the cloud.
    /// </summary>
    public static class DeviceCommands
    {
        /// <summary>
        /// As in ApplicationCommands, the name string equals the field name and the text comes from
        /// the Device_ member of the same name. The owner type here is DeviceCommands. Each field
        /// is created once and shared for the life of the program.
        /// </summary>
        public static readonly RibbonCommand Claim = new RibbonCommand("Claim", typeof(DeviceCommands), Commands.Device_Claim, string.Empty, string.Empty, string.Empty);
        public static readonly RibbonCommand Release = new RibbonCommand("Release", typeof(DeviceCommands), Commands.Device_Release, string.Empty, string.Empty, string.Empty);
        public static readonly RibbonCommand Locate = new RibbonCommand("Locate", typeof(DeviceCommands), Commands.Device_Locate, string.Empty, string.Empty, string.Empty);
        /// <summary>
        /// The start commands are separate instances, so each needs its own binding and CanExecute
        /// handling.
        /// </summary>
        public static readonly RibbonCommand DefaultStart = new RibbonCommand("DefaultStart", typeof(DeviceCommands), Commands.Device_DefaultStart, string.Empty, string.Empty, string.Empty);
        public static readonly RibbonCommand CustomStart = new RibbonCommand("CustomStart", typeof(DeviceCommands), Commands.Device_CustomStart, string.Empty, string.Empty, string.Empty);
        public static readonly RibbonCommand QuickStart = new RibbonCommand("QuickStart", typeof(DeviceCommands), Commands.Device_QuickStart, string.Empty, string.Empty, string.Empty);
        public static readonly RibbonCommand RealtimeStart = new RibbonCommand("RealtimeStart", typeof(DeviceCommands), Commands.Device_RealtimeStart, string.Empty, string.Empty, string.Empty);
        public static readonly RibbonCommand BatchStart = new RibbonCommand("BatchStart", typeof(DeviceCommands), Commands.Device_BatchStart, string.Empty, string.Empty, string.Empty);
        public static readonly RibbonCommand Stop = new RibbonCommand("Stop", typeof(DeviceCommands), Commands.Device_Stop, string.Empty, string.Empty, string.Empty);
        public static readonly RibbonCommand Download = new RibbonCommand("Download", typeof(DeviceCommands), Commands.Device_Download, string.Empty, string.Empty, string.Empty);
        public static readonly RibbonCommand Reset = new RibbonCommand("Reset", typeof(DeviceCommands), Commands.Device_Reset, string.Empty, string.Empty, string.Empty);
        public static readonly RibbonCommand Properties = new RibbonCommand("Properties", typeof(DeviceCommands), Commands.Device_Properties, string.Empty, string.Empty, string.Empty);
        public static readonly RibbonCommand ApplyEngineeringUnit = new RibbonCommand("ApplyEngineeringUnit", typeof(DeviceCommands), Commands.Device_ApplyEngineeringUnit, string.Empty, string.Empty, string.Empty);
        public static readonly RibbonCommand LCDScreenshot = new RibbonCommand("LCDScreenshot", typeof(DeviceCommands), Commands.Device_LCDScreenshot, string.Empty, string.Empty, string.Empty);
        public static readonly RibbonCommand ProgramSerial = new RibbonCommand("ProgramSerial", typeof(DeviceCommands), Commands.Device_ProgramSerial, string.Empty, string.Empty, string.Empty);
        public static readonly RibbonCommand UpdateFirmwareManual = new RibbonCommand("UpdateFirmwareManual", typeof(DeviceCommands), Commands.Device_UpdateFirmwareManual, string.Empty, string.Empty, string.Empty);
        public static readonly RibbonCommand WritePressureCoefficients = new RibbonCommand("WritePressureCoefficients", typeof(DeviceCommands), Commands.Device_WritePressureCoefficients, string.Empty, string.Empty, string.Empty);
        /// <summary>
        /// Each cloud action is its own command, so it can be enabled or disabled independently of
        /// the others.
        /// </summary>
        public static readonly RibbonCommand CloudAddDevice = new RibbonCommand("CloudAddDevice", typeof(DeviceCommands), Commands.Device_CloudAddDevice, string.Empty, string.Empty, string.Empty);
        public static readonly RibbonCommand CloudRemoveDevice = new RibbonCommand("CloudRemoveDevice", typeof(DeviceCommands), Commands.Device_CloudRemoveDevice, string.Empty, string.Empty, string.Empty);
        public static readonly RibbonCommand CloudViewData = new RibbonCommand("CloudViewData", typeof(DeviceCommands), Commands.Device_CloudViewData, string.Empty, string.Empty, string.Empty);
        public static readonly RibbonCommand CloudDownloadData = new RibbonCommand("CloudDownloadData", typeof(DeviceCommands), Commands.Device_CloudDownloadData, string.Empty, string.Empty, string.Empty);
        /// <summary>
        /// ZeroAir and ZeroCO2 are distinct commands with their own Commands text entries.
        /// </summary>
        public static readonly RibbonCommand ZeroAir = new RibbonCommand("ZeroAir", typeof(DeviceCommands), Commands.Device_ZeroAir, string.Empty, string.Empty, string.Empty);
        public static readonly RibbonCommand ZeroCO2 = new RibbonCommand("ZeroCO2", typeof(DeviceCommands), Commands.Device_ZeroCO2, string.Empty, string.Empty, string.Empty);
        public static readonly RibbonCommand PerformBatteryPassivationTest = new RibbonCommand("PerformBatteryPassivationTest", typeof(DeviceCommands), Commands.Device_PerformBatteryPassivationTest, string.Empty, string.Empty, string.Empty);
    }
}
