using MTCommon.Extensions;

namespace VelleNix
{
    /// <summary>
    /// A class that represents a Current Consumption Tester.
    /// </summary>
    /// <remarks>
    /// <para>The Current Consumption Tester is designed to measure low levels of current consumption in devices running
    /// on a battery or external power supply - for example, battery-powered sleep mode devices.</para>
    /// <para>The Cont103S can measure current in the range 2 µA to 120 mA with an accuracy of
    /// ±2 % typical. To record current consumption between 2 µA and 120 mA, select one of five mode settings.</para>
    /// </remarks>
    /// <example>
    /// <code>
    /// <![CDATA[
    /// using VelleNix;
    /// using System;
    ///      
    ///public class Example
    ///{
    ///    public static void Main()
    ///    {
    ///        string serialNum = "C100001";
    ///        string templateFile = @"C:\Example\Continuity\Template.mtt";
    ///        string dataFile = @"C:\Example\Continuity\DataFile.mtd";
    ///
    ///        // Initialize device
    ///        CurrentConsumptionTester deviceInfo = DeviceFactory.GetDevice(serialNum) as CurrentConsumptionTester;
    ///        if (deviceInfo == null)
    ///        {
    ///            Console.WriteLine("Device not detected.");
    ///            Console.Read();
    ///            return;
    ///        }
    ///        Console.WriteLine($"
    ///            SerialNumber: {deviceInfo.SerialNumber}
    ///            Device Date/Time: {deviceInfo.IsStarted}
    ///            Connection Type: {deviceInfo.CommunicationInterface}
    ///        ");
    ///
    ///        //Configure measurement channel
    ///        deviceInfo.MeasurementChannel.AlarmSettings.HighValue = deviceInfo.MeasurementChannel.ConvertYValue(60);
    ///        deviceInfo.MeasurementChannel.AlarmSettings.EnableAlarmWarning = true;
    ///        deviceInfo.MeasurementChannel.AlarmSettings.EnableAlarmMessage = true;
    ///        
    ///        //Save template
    ///        deviceInfo.Template.CreationDateTime = DateTime.Now;
    ///        deviceInfo.Template.IdentifierText = "This is an example of the identifier text.";
    ///        deviceInfo.Template.DeviceId = "ExampleContinuityTester";
    ///        deviceInfo.Template.TemplateName = "ExampleContinuityTester.mtt";
    ///       
    ///        if (deviceInfo.SaveTemplate(templateFile))
    ///        {
    ///            Console.WriteLine($"Saving template to ", templateFile);
    ///        }
    ///        
    ///        //Start device
    ///        deviceInfo.Start(templateFile);
    ///        deviceInfo.Stop();
    ///    
    ///        //Verify template
    ///        if (deviceInfo.VerifyTemplate(templateFile))
    ///        {
    ///            Console.WriteLine("Template {0} matches device", templateFile);
    ///        }
    ///
    ///        //Download data
    ///        deviceInfo.DownloadData(dataFile);
    ///        Console.WriteLine("Downloading data to {0}", dataFile);
    ///    }   
    ///}
    /// ]]>
    /// </code>
    /// </example>
    class CurrentConsumptionTester : Process101A
    {
        internal CurrentConsumptionTester(ModelInformation modelInformation)
            : base(modelInformation)
        {
        }

        /// <summary>
        /// Cached LED states. SetLEDs always sends both bits, so the other LED is resent from this
        /// cache when only one changes.
        /// </summary>
        bool green_LED = false;
        bool red_LED = false;
        //initialize the device name
        protected override void InitializeName()
        {
            Name = Program.GetString("DeviceNameCurrentConsumptionTester", Strings.Culture);
            Description = Program.GetString("DeviceDescriptionCurrentConsumptionTester", Strings.Culture);
        }

        /// <summary>
        /// The full name is only the localized Name, with no model suffix added.
        /// </summary>
        protected override string GenerateFullName()
        {
            return Name;
        }

        protected override void DefineChannels()
        {
            // The single channel is built from the model subtype. Because it is the only channel,
            // a reading is exactly this channel's length.
            Channels.Channel temp = new Channels.EnhancedProcessChannel((int)ModelInformation.Subtype);
            temp.HasEngineeringUnits = Features.HasEngineeringUnits;
            ReadingByteLength = temp.Length;
            MeasurementChannels.Add(temp);
        }
        protected override void IntializeSupportedReadingRates()
        {
            LoadReadingRates(0.25);
        }
        internal void EnableGreenLED(bool enable)
        {
            // Update the cache before sending, so the command carries this LED's new state and the
            // other LED's last state.
            green_LED = enable;
            SetLEDs(green_LED, red_LED);
        }
        internal void EnableRedLED(bool enable)
        {
            red_LED = enable;
            SetLEDs(green_LED, red_LED);
        }

        /// <summary>
        /// Bit 1 drives green and bit 0 drives red. Green on and red off gives 0x02, and both on
        /// gives 0x03. Calling this directly does not update green_LED or red_LED, so a later
        /// EnableGreenLED or EnableRedLED resends the cached states. The response is collected but
        /// not examined.
        /// </summary>
        internal void SetLEDs(bool greenLED, bool redLED)
        {
            byte ledByte = 0;
            byte[] resp;
            ledByte = ledByte.BitSet(1, greenLED);
            ledByte = ledByte.BitSet(0, redLED);
            Stream.SendCommandCollectResponse(new Command.CommandStruct(
                new byte[2] { (byte)Command.Commands.ConfigCommand.SetLEDMode, ledByte }, 1, 0, 50, 3), out resp);
        }
    }
}
