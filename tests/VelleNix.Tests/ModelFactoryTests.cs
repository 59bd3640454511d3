using System;
using System.Collections.Generic;
using System.Linq;
using Xunit;

namespace VelleNix.Tests
{
    public class ModelFactoryTests
    {
        // Every model Device.GetNewLogger has a case for, as "Model" when the class bears the model's
        // name, or "Model=Class" for the class it builds for the model's default information
        // (ModelInformation.CreateDefaultModelInfo, as for a virtual device) and no stream provider,
        // so wireless models come out as their Offline classes.
        const string Factory = @"
Temp100 Temp101 RHTemp101 TC4000 Volt101 Process101 Pulse101 PRHTemp101 pHTemp101 RTDTemp101
Event101 State101 CryoTemp Temp1000 Temp1000IS RHTemp1000 RHTemp1000IS PRTemp1000 PRTemp1000IS
SergeantTemp=TempRetriever TempRetriever Level1000 TCTemp1000 Temp1000P PRTemp1000P Temp1000S
Temp1000FP=Temp1000S Temp110 RHTemp110 PRTemp110 PRHTemp110 TC110 RTDTemp110 Volt110 Process110
Bridge110 Pulse110 Event110 State110 PRTC110 PRTC210 QuadVolt OctVolt QuadProcess OctProcess
QuadRTD OctRTD QuadState OctState Shock101 Shock101EB=Shock101 UltraShock UltraShockEB=UltraShock
MicroTemp MicroRHTemp LyoTemp PRTrans1000 PRTrans1000IS TransiTempEC RHSergeantTemp=TempRetrieverRH
TempRetrieverRH HiTemp150 HiTemp150FP=HiTemp150 EVVIRIO EVVIRIORH TransiTempII TransiTempIIRH
Bridge120 TC110XM TSR101 TSR101EB=TSR101 RHTemp2000 PRHTemp2000 TCTemp2000 RTDTemp2000 PR2000
pHTemp2000 QuadTemp2000 QuadTCTemp2000V2=QuadTemp2000V2 OctTemp2000 OctTCTemp2000V2=OctTemp2000V2
TCTempX4 TCTempX8 TCTempX12 TCTempX16 QuadVolt2000 OctVolt2000 VoltX4 VoltX8 VoltX12 VoltX16
QuadRTD2000 OctRTD2000 RTDTempX4 RTDTempX8 RTDTempX12 RTDTempX16 QuadProcess2000 OctProcess2000
CurrentX4 CurrentX8 CurrentX12 CurrentX16 RTDTemp101A TC101A SgTempV7 Temp101A
RHTemp101A=RHTemp101A_r4 Volt101A Process101A Bridge101A Pulse101A Event101A State101A
HiTemp140=HT140 PR140 OT1000R2=OT1000_R2 PRHTemp101A Temp1001 Temp1001IS Temp1000Ex=Temp1001IS
RHTemp1001 RHTemp1001IS RHTemp1000Ex=RHTemp1001IS LCS140 PRTemp1001 PRTemp1001IS
PRTemp1001Ex=PRTemp1001 MicroRHTempR3 MicroTempR4 HiTemp140_FP ThermoVault140PT1 HiTemp140X2_TD_PT
HiTemp140X2_TD_FP HiTemp140X2_FP_PT HiTemp140X2_FP HiTemp140FR PRTemp140 HiTemp140M12 Shock300
UltraShockR3 RFC1000 LoRaModule RFOTMiWi=RFOTOffline RFOTR2=RFOTR2Offline
Therm_A_Lert=ThermALertOffline Therm_A_LertRH=ThermALertRHOffline WTemp=WTempOffline WTC=WTCOffline
WRHTemp=WRHTempOffline WRTDTemp=WRTDTempOffline WVolt=WVoltOffline WPulse=WPulseOffline
WProcess=WProcessOffline WPRH=WPRHTempOffline WCO2=WCO2RHTempOffline VFC2000 BTemp BTempRH BTempRTD
CryoTempR3 LyoTempR3 HiTemp140M12TC=HiTemp140M12R2TC BTTempLCD=BTTempLcd BTTempRHLCD=BTTempRHLcd
BTTempRTDLCD=BTTempRTDLcd HiTemp140TC HiTemp140Mini Light101A RF140 OctProAnalog DAQXP8=DAQXP
DAQXP16=DAQXP WRHTempGrow=WRHTempOffline WCO2Grow=WCO2RHTempOffline";

        // The radio modules measure nothing themselves.
        static readonly HashSet<string> WithoutChannels = new HashSet<string> { "RFC1000", "LoRaModule" };

        static readonly Dictionary<string, string> Expected = Factory
            .Split(new[] { ' ', '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries)
            .Select(t => t.Split('='))
            .ToDictionary(p => p[0], p => p.Length > 1 ? p[1] : p[0]);

        // Every model the factory knows, and one it has no case for.
        public static IEnumerable<object[]> Models => Expected.Keys.Concat(new[] { nameof(Device.DeviceModel.Unknown) }).Select(n => new object[] { n });

        [Theory]
        [MemberData(nameof(Models))]
        public void FactoryBuildsEachKnownModelWithItsChannelsAndRefusesTheRest(string modelName)
        {
            var model = (Device.DeviceModel)Enum.Parse(typeof(Device.DeviceModel), modelName);
            ModelInformation info = ModelInformation.CreateDefaultModelInfo(model);

            if (!Expected.TryGetValue(modelName, out string className))
            {
                Assert.Throws<DeviceNotSupportedException>(() => Device.GetNewLogger(info, null, Command.GetCommandSet(model)));
                return;
            }

            Device device = Device.GetNewLogger(info, null, Command.GetCommandSet(model));

            Assert.Equal(className, device.GetType().Name);
            // As a provider does before it reads a logger: an all-zero configuration of the
            // command set's length gives every parameter and channel of the model.
            device.UpdateConfigurationParameters(new byte[device.CommandSet.ConfigurationLength]);
            if (WithoutChannels.Contains(className))
                Assert.Empty(device.Channels);
            else
                Assert.NotEmpty(device.Channels);
        }

        // Reached through a MiWi manager (one that never opened its radio), the wireless models come
        // out as their online classes.
        [Theory]
        [InlineData("RFOTMiWi=RFOTMiWi RFOTR2=RFOTR2 Therm_A_Lert=Therm_A_Lert Therm_A_LertRH=Therm_A_LertRH WTemp=WTemp WTC=WTC")]
        [InlineData("WRHTemp=WRHTemp WRTDTemp=WRTDTemp WVolt=WVolt WPulse=WPulse WProcess=WProcess WPRH=WPRHTemp")]
        [InlineData("WCO2=WCO2RHTemp WRHTempGrow=WRHTemp WCO2Grow=WCO2RHTemp")]
        public void FactoryBuildsTheOnlineWirelessClassesForAMiWiManager(string models)
        {
            var manager = (Communications.MiWiManager)System.Runtime.Serialization.FormatterServices.GetUninitializedObject(typeof(Communications.MiWiManager));
            foreach (string[] pair in models.Split(' ').Select(m => m.Split('=')))
            {
                ModelInformation info = ModelInformation.CreateDefaultModelInfo((Device.DeviceModel)Enum.Parse(typeof(Device.DeviceModel), pair[0]));

                Device device = Device.GetNewLogger(info, manager, new CommandMiWi());

                Assert.Equal(pair[1], device.GetType().Name);
                Assert.IsAssignableFrom<MiWiDevice>(device);
                device.UpdateConfigurationParameters(new byte[device.CommandSet.ConfigurationLength]);
                Assert.NotEmpty(device.Channels);
            }
        }

        // A MiWi manager (one that never opened its radio) with one wireless logger, kept under its
        // long address as the manager's announce handling keeps it.
        private static Communications.MiWiManager ManagerWithLogger(out MiWiDevice device)
        {
            var manager = (Communications.MiWiManager)System.Runtime.Serialization.FormatterServices.GetUninitializedObject(typeof(Communications.MiWiManager));
            var flags = System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic;
            var attached = new Dictionary<string, Device>();
            typeof(Communications.DeviceProviderBase).GetField("_attachedDevices", flags).SetValue(manager, attached);
            typeof(Communications.MiWiManager).GetField("lockObj", flags).SetValue(manager, new object());
            typeof(Communications.MiWiManager).GetField("_configCache", flags).SetValue(manager, new Dictionary<ulong, byte[]>());
            device = (MiWiDevice)Device.GetNewLogger(ModelInformation.CreateDefaultModelInfo(Device.DeviceModel.WTemp), manager, new CommandMiWi());
            device.MyAddress = new Communications.MiWi.MiWiAddressStruct(1, 2, 0xACE3480000000001UL);
            attached.Add(device.MyAddress.LongAddress.ToString(), device);
            return manager;
        }

        // A logger that leaves the manager is forgotten under the key it was kept by, so when it
        // announces again the manager makes it anew and tells the program.
        [Fact]
        public void AWirelessLoggerThatLeavesItsManagerIsForgotten()
        {
            var manager = ManagerWithLogger(out MiWiDevice device);

            manager.DeviceSignalExit(device);

            Assert.Empty(manager.Devices);
        }

        // The claim goes out with the logger's next contact; its acknowledgement makes the logger
        // this computer's and says so to those who watch the device (the program's list).
        [Fact]
        public void AnAcknowledgedClaimMakesTheLoggerMineAndSaysSo()
        {
            ManagerWithLogger(out MiWiDevice device);
            var changed = new List<string>();
            device.PropertyChanged += (s, e) => changed.Add(e.PropertyName);
            device.PacketSendSuspended = false;

            device.Claim();
            device.ProcessWirelessPing(new byte[0], 0, 0, 0);
            device.ReceiveACK(0);

            Assert.True(device.IsMine);
            Assert.Contains(nameof(MiWiDevice.IsMine), changed);
        }

        // The wireless diagnostics' multi-ping sends the manager's ping and counts the pong it draws
        // (the reply the single ping hears) as the answer.
        [Fact]
        public void MultiPingCountsThePongItsPingDraws()
        {
            var manager = (Communications.MiWiManager)System.Runtime.Serialization.FormatterServices.GetUninitializedObject(typeof(Communications.MiWiManager));
            var flags = System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic;
            typeof(Communications.MiWiManager).GetField("PacketReceivers", flags).SetValue(manager, new Dictionary<Communications.MiWi.PacketReceivedEvent, Communications.MiWi.PacketDirection>());
            typeof(Communications.MiWiManager).GetField("mCommandSet", flags).SetValue(manager, new CommandRFC101A());
            manager.Stream = new WirelessOperationTests.Radio();
            var target = new Communications.MiWi.MiWiAddressStruct(0x1234, 0x0100);
            bool? succeeded = null;
            using (var done = new System.Threading.ManualResetEventSlim())
            {
                new Communications.MiWi.MultiPinger(target, manager, (s, e) => { succeeded = ((Communications.MiWi.MultiPinger)s).Succeeded; done.Set(); }, 1).Start();

                // header, PAN ID and short address of the target, command, no long address, RSSI, LQI
                var frame = new List<byte> { 0x2A, 0x34, 0x12, 0x00, 0x01, (byte)Communications.MiWi.MiWiCommands.REPORT_HWPONG };
                frame.AddRange(Enumerable.Repeat((byte)0xFF, 8));
                frame.AddRange(new byte[] { 0x40, 0x80 });
                typeof(Communications.MiWiManager).GetMethod("ParseMiWiPacket", flags).Invoke(manager, new object[] { new Communications.MiWi.RxPacket(frame.ToArray()) });

                Assert.True(done.Wait(5000));
            }
            Assert.True(succeeded);
        }

        // The factory picks the class by firmware revision, and caps the older hardware's
        // configuration at 256 bytes.
        [Theory]
        [InlineData(3, "RHTemp101A")]
        [InlineData(4, "RHTemp101A_r4")]
        public void RevisionPicksTheClassAndCapsOlderHardwareAt256Bytes(int major, string className)
        {
            ModelInformation defaults = ModelInformation.CreateDefaultModelInfo(Device.DeviceModel.RHTemp101A);
            ModelInformation info = ModelInformation.ParseModelInformation(Device.DeviceModel.RHTemp101A, new ModelRevision(major, 0, defaults.Revision.Letter), defaults.Subtype, defaults.Memory);

            Device device = Device.GetNewLogger(info, null, Command.GetCommandSet(Device.DeviceModel.RHTemp101A));

            Assert.Equal(className, device.GetType().Name);
            Assert.Equal(256, device.CommandSet.ConfigurationLength);
        }

        [Fact]
        public void FactoryRefusesAPRHTemp101WithoutRevisionLetter()
        {
            ModelInformation defaults = ModelInformation.CreateDefaultModelInfo(Device.DeviceModel.PRHTemp101);
            ModelInformation info = ModelInformation.ParseModelInformation(Device.DeviceModel.PRHTemp101, new ModelRevision(defaults.Revision.Major, 0, RevisionLetter.None), defaults.Subtype, defaults.Memory);

            Assert.Throws<DeviceRevisionNotSupportedException>(() => Device.GetNewLogger(info, null, Command.GetCommandSet(Device.DeviceModel.PRHTemp101)));
        }

        // A batch start from a MicroTemp template goes to the loggers of the template's variant
        // (majors above 2 have the 100 °C range, majors up to 2 the 80 °C one), and no others.
        [Fact]
        public void AMicroTempTemplateMatchesOnlyLoggersOfItsVariant()
        {
            Device template = Device.CreateVirtualDevice((int)Device.DeviceModel.MicroTemp, "REV3.0", 0, "MEM32K");

            Assert.True(template.IsCompatibleWithDevice(Device.CreateVirtualDevice((int)Device.DeviceModel.MicroTemp, "REV4.0", 0, "MEM32K")));
            Assert.False(template.IsCompatibleWithDevice(Device.CreateVirtualDevice((int)Device.DeviceModel.MicroTemp, "REV1.0", 0, "MEM32K")));
        }

        // A TransiTempII whose subtype marks the 10-second variant offers no 5-second rate and
        // starts at 10 seconds.
        [Fact]
        public void ATenSecondTransiTempIIOffersNoFiveSecondRate()
        {
            Device logger = Device.CreateVirtualDevice((int)Device.DeviceModel.TransiTempII, "REV2.0", 8, "MEM32K");

            Assert.DoesNotContain(logger.SupportedReadingRates, rate => rate.Seconds == 5);
            Assert.Equal(10, logger.ReadingRate.Seconds);
        }
    }
}
