namespace VelleNix
{
    /// <summary>
    /// A class that represents a Multi channel temperature device with a CryoProbe (U022), High Temp Probe (U020), and Temp and Humidity (U023).
    /// </summary>
    /// <remarks>
    /// <para>The CryoTemp R3 is a high accuracy, multi-channel, multi-sensor data logger. It has built-in
    /// software that makes it easy to start, stop and configure the logger as well as download and view data.
    /// In addition it has built-in, easily settable alarms.</para>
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
    ///        string serialNum = "CT123456";
    ///        string templateFile = @"C:\Example\CryoTempR3\Template.mtt";
    ///        string dataFile = @"C:\Example\CryoTempR3\DataFile.mtd";
    ///
    ///        // Initialize device
    ///        CryoTempR3 deviceInfo = DeviceFactory.GetDevice(serialNum) as CryoTempR3;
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
    ///        //Configure temperature channel
    ///        deviceInfo.TemperatureChannel.AlarmSettings.HighValue = deviceInfo.TemperatureChannel.ConvertYValue(10.25);
    ///        deviceInfo.TemperatureChannel.AlarmSettings.EnableAlarmWarning = true;
    ///        deviceInfo.TemperatureChannel.AlarmSettings.EnableAlarmMessage = true;
    ///        deviceInfo.ReferenceTemperatureChannel.AlarmSettings.LowValue = deviceInfo.ReferenceTemperatureChannel.ConvertYValue(10.25);
    ///        deviceInfo.ReferenceTemperatureChannel.AlarmSettings.EnableAlarmWarning = true;
    ///        deviceInfo.ReferenceTemperatureChannel.AlarmSettings.EnableAlarmMessage = true;
    ///
    ///        //Configure humidity channel
    ///        deviceInfo.HumidityChannel.AlarmSettings.RangeStart = deviceInfo.HumidityChannel.ConvertYValue(10);
    ///        deviceInfo.HumidityChannel.AlarmSettings.RangeEnd = deviceInfo.HumidityChannel.ConvertYValue(20);
    ///        deviceInfo.HumidityChannel.AlarmSettings.EnableAlarmWarning = true;
    ///        deviceInfo.HumidityChannel.AlarmSettings.EnableAlarmMessage = true;
    ///
    ///        //Save template
    ///        deviceInfo.Template.CreationDateTime = DateTime.Now;
    ///        deviceInfo.Template.IdentifierText = "This is an example of the identifier text.";
    ///        deviceInfo.Template.DeviceId = "ExampleCryoTempR3";
    ///        deviceInfo.Template.TemplateName = "ExampleCryoTempR3.mtt";
    ///       
    ///        if (deviceInfo.SaveTemplate(templateFile))
    ///        {
    ///            Console.WriteLine($"Saving template to", templateFile);
    ///        }
    ///        
    ///        //Start device
    ///        deviceInfo.Start(templateFile);
    ///        deviceInfo.Stop();
    ///    
    ///        //Verify template
    ///        if (deviceInfo.VerifyTemplate(templateFile))
    ///        {
    ///            Console.WriteLine($"Template {0} matches device", templateFile);
    ///        }
    ///
    ///        //Download data
    ///        deviceInfo.DownloadData(dataFile);
    ///        Console.WriteLine($"Downloading data to {0}", dataFile);
    ///    }
    ///}
    /// ]]>
    /// </code>
    /// </example>
    class CryoTempR3 : ExternalTempAndHumidity
    {
        /// <summary>
        /// Over USB, a template "DownloadFormat" of "cbor" in any letter case makes this true
        /// whatever the base reports. Any other format, a missing value, or any other interface
        /// falls through to the base property.
        /// </summary>
        public override bool Downloading
        {
            get
            {
                // HasValue is checked first, so ToLower only runs on a value the template actually
                // holds.
                if (CommunicationInterface == CommunicationInterfaces.Usb && Template.HasValue("DownloadFormat"))
                {
                    switch (Template.GetValueOrDefault("DownloadFormat").ToLower())
                    {
                        case "cbor":
                            return true;
                    }
                }
                return base.Downloading;
            }
        }

        //initialize the device name
        protected override void InitializeName()
        {
            // Name and description come from the localized strings for Strings.Culture, so they
            // follow the current UI culture.
            Name = Program.GetString("DeviceNameCryoTempR3", Strings.Culture);
            Description = Program.GetString("DeviceDescriptionCryoTempR3", Strings.Culture);
            // The identifier a new template starts with when none is set.
            DefaultID = "Cryo";
        }

        //classes inherited from InstrumentationDevice must define the ChannelCollection field in InitializeChannels()
        protected override void DefineChannels()
        {
            // Channels are added in order: temperature first, reference temperature second,
            // humidity last. The position in MeasurementChannels is the channel's order, so keep
            // this sequence.
            TemperatureChannel = new Channels.ExternalTemperatureChannel(temperatureTranslator);
            TemperatureChannel.HasEngineeringUnits = Features.HasEngineeringUnits;
            MeasurementChannels.Add(TemperatureChannel);

            ReferenceTemperatureChannel = new Channels.ExternalTemperatureChannel(referenceTemperatureTranslator);
            // Only the reference channel gets an explicit Id; the main temperature channel keeps
            // whatever Id its constructor assigns.
            ReferenceTemperatureChannel.Id = 2;
            ReferenceTemperatureChannel.HasEngineeringUnits = Features.HasEngineeringUnits;
            MeasurementChannels.Add(ReferenceTemperatureChannel);

            // The humidity channel keeps its constructor default for HasEngineeringUnits.
            HumidityChannel = new Channels.HumidityChannel(humidityTranslator);
            MeasurementChannels.Add(HumidityChannel);
        }
    }
}
