using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using System.Threading;
using VelleNix.Communications;
using VelleNix.Communications.MiWi;
using VelleNix.Configuration;
using Xunit;

namespace VelleNix.Tests
{
    /// <summary>
    /// A MiWi manager's own timer, and the clock-set requests of its network, as the program runs
    /// them.
    /// </summary>
    public class MendWirelessConfigTests
    {
        const BindingFlags Flags = BindingFlags.Instance | BindingFlags.NonPublic;

        // A radio stick that fails every command it is given (pulled out, or not answering).
        sealed class DeadRadio : CommStream
        {
            internal DeadRadio() : base("TEST", eBaudRates.br500000) { }
            internal override bool IsOpen => true;
            protected override int BytesToRead => 0;
            internal override void Open() { }
            internal override void Close() { }
            protected override void FlushInputBuffer() { }
            protected override void FlushOutputBuffer() { }
            protected override void SetBaudRate() { }
            protected override void PortWrite(byte[] data, int offset, int count) { }
            protected override int PortRead(byte[] data, int offset, int count) => 0;
            internal override bool SendCommandCollectResponse(Command.CommandStruct command)
            {
                throw new InterfaceException("radio gone");
            }
        }

        // A manager (PAN 1, short 0, long ...0100) that never opened its radio, with no loggers.
        static MiWiManager Manager(CommStream radio)
        {
            var manager = (MiWiManager)FormatterServices.GetUninitializedObject(typeof(MiWiManager));
            typeof(DeviceProviderBase).GetField("_attachedDevices", Flags).SetValue(manager, new Dictionary<string, Device>());
            typeof(MiWiManager).GetField("lockObj", Flags).SetValue(manager, new object());
            typeof(MiWiManager).GetField("PacketReceivers", Flags).SetValue(manager, new Dictionary<PacketReceivedEvent, PacketDirection>());
            typeof(MiWiManager).GetField("mCommandSet", Flags).SetValue(manager, new CommandRFC101A());
            typeof(MiWiManager).GetField("_SystemTime", Flags).SetValue(manager, new SystemTimeConfigParameter(0));
            typeof(MiWiManager).GetProperty("MyAddress").SetValue(manager, new MiWiAddressStruct(1, 0, 0xACE3480000000100UL));
            manager.Stream = radio;
            return manager;
        }

        // A tick whose work fails (here the clock a silent network leaves to this manager cannot
        // be written to the radio) still arms the next tick, so the manager keeps serving its
        // loggers.
        [Fact]
        public void TheManagersTimerTicksOnAfterATickFails()
        {
            MiWiManager manager = Manager(new DeadRadio());
            typeof(MiWiManager).GetField("_SetClockTimerActive", Flags).SetValue(manager, true);
            typeof(MiWiManager).GetField("_SetClockTimer", Flags).SetValue(manager, 5);
            using (var ticked = new ManualResetEventSlim())
            using (var timer = new Timer(_ => ticked.Set(), null, Timeout.Infinite, Timeout.Infinite))
            {
                typeof(MiWiManager).GetField("_MasterTimer", Flags).SetValue(manager, timer);

                typeof(MiWiManager).GetMethod("MasterTimerCallBack", Flags).Invoke(manager, new object[] { null });

                Assert.True(ticked.Wait(5000));
            }
        }

        // The network master (the lowest long address) sets the time: its clock-set request is
        // not denied, while a higher node's is answered with the denial.
        [Fact]
        public void OnlyAHigherNodesClockSetRequestIsDenied()
        {
            var radio = new WirelessOperationTests.Radio();
            MiWiManager manager = Manager(radio);

            ClockSetRequest(manager, new MiWiAddressStruct(1, 5, 0xACE3480000000001UL));
            Assert.Empty(radio.Frames);

            ClockSetRequest(manager, new MiWiAddressStruct(1, 6, 0xACE3480000000200UL));
            byte[] denial = Assert.Single(radio.Frames);
            Assert.Equal(new byte[] { 0x12, 0x11 }.Concat(manager.MyAddress.LongAddressBytes), denial.Skip(7).Take(10));
        }

        // The request as the radio hands it on: header, the sender's address, command, its long
        // address, then 0x12 0x10, its long address again, RSSI and LQI.
        static void ClockSetRequest(MiWiManager manager, MiWiAddressStruct sender)
        {
            var frame = new List<byte> { 0x2A, (byte)sender.PANID, (byte)(sender.PANID >> 8), (byte)sender.ShortAddress, (byte)(sender.ShortAddress >> 8), (byte)MiWiCommands.APPLAYER_CLOCKSET_REQUEST };
            frame.AddRange(sender.LongAddressBytes);
            frame.AddRange(new byte[] { 0x12, 0x10 });
            frame.AddRange(sender.LongAddressBytes);
            frame.AddRange(new byte[] { 0x40, 0x80 });
            typeof(MiWiManager).GetMethod("ParseMiWiPacket", Flags).Invoke(manager, new object[] { new RxPacket(frame.ToArray()) });
        }
    }
}
