using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using System.Threading;
using VelleNix;
using VelleNix.Communications;
using VelleNix.Communications.MiWi;
using VelleNix.Configuration;
using VelleNix.Helpers;
using Xunit;

namespace VelleNix.Tests
{
    /// <summary>
    /// What a MiWi manager (one that never opened its radio) sends to, and takes from, a wireless
    /// logger of its network.
    /// </summary>
    public class WirelessOperationTests
    {
        const BindingFlags Flags = BindingFlags.Instance | BindingFlags.NonPublic;

        // A radio stick that keeps every frame it is given and answers none; once Gone (pulled
        // out, or not answering) it fails every command.
        internal sealed class Radio : CommStream
        {
            internal readonly List<byte[]> Frames = new List<byte[]>();
            internal bool Gone;
            internal Radio() : base("TEST", eBaudRates.br500000) { }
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
                if (Gone)
                    throw new InterfaceException("radio gone");
                Frames.Add(command.CommandBytes.ToArray());
                return true;
            }
        }

        // The manager (address PAN 1, short 0) with one WTemp logger, kept under its long address.
        static MiWiManager Manager(Radio radio, out MiWiDevice logger)
        {
            var manager = (MiWiManager)FormatterServices.GetUninitializedObject(typeof(MiWiManager));
            var attached = new Dictionary<string, Device>();
            typeof(DeviceProviderBase).GetField("_attachedDevices", Flags).SetValue(manager, attached);
            typeof(MiWiManager).GetField("lockObj", Flags).SetValue(manager, new object());
            typeof(MiWiManager).GetField("_configCache", Flags).SetValue(manager, new Dictionary<ulong, byte[]>());
            typeof(MiWiManager).GetField("PacketReceivers", Flags).SetValue(manager, new Dictionary<PacketReceivedEvent, PacketDirection>());
            typeof(MiWiManager).GetField("mCommandSet", Flags).SetValue(manager, new CommandRFC101A());
            typeof(MiWiManager).GetField("_SystemTime", Flags).SetValue(manager, new SystemTimeConfigParameter(0));
            typeof(MiWiManager).GetProperty("MyAddress").SetValue(manager, new MiWiAddressStruct(1, 0, 0xACE3480000000100UL));
            manager.Stream = radio;
            logger = (MiWiDevice)Device.GetNewLogger(ModelInformation.CreateDefaultModelInfo(Device.DeviceModel.WTemp), manager, new CommandMiWi());
            logger.MyAddress = new MiWiAddressStruct(1, 2, 0xACE3480000000001UL);
            attached.Add(logger.MyAddress.LongAddress.ToString(), logger);
            return manager;
        }

        // The logger's next contact: its queued commands go out; each radio frame is a report to its
        // address (code, destination, lifespan, length) whose payload is 0x12 0x38, a count and
        // the commands (length with its sequence byte, sequence, command bytes).
        static List<byte[]> Contact(MiWiDevice logger, Radio radio)
        {
            logger.PacketSendSuspended = false;
            logger.ProcessWirelessPing(new byte[0], 0, 0, 0);
            var sent = new List<byte[]>();
            foreach (byte[] frame in radio.Frames)
            {
                Assert.Equal(new byte[] { 0x12, 0x38 }, frame.Skip(7).Take(2));
                for (int i = 10, n = 0; n < frame[9]; n++, i += frame[i])
                    sent.Add(frame.Skip(i + 2).Take(frame[i] - 2).ToArray());
            }
            return sent;
        }

        // A start goes to the logger over the air: the wrap choice (ToggleWrap) and the start
        // date, no frame to the radio stick itself.
        [Fact]
        public void AWirelessStartSendsTheWrapChoiceAndTheStartDateOverTheAir()
        {
            var radio = new Radio();
            Manager(radio, out MiWiDevice logger);
            Device choices = logger.Clone();
            choices.IsWrapEnabled = !logger.IsWrapEnabled;

            logger.Start(false, choices);

            List<byte[]> sent = Contact(logger, radio);
            Assert.Equal(new byte[] { (byte)'W', (byte)(choices.IsWrapEnabled ? 1 : 0) }, sent[0]);
            Assert.Contains(logger.CommandSet.WriteConfigParameter(choices.ConfigParameters[ConfigTypes.StartDate]).CommandBytes.ToArray(), sent);
        }

        // A reset tells the logger over the air to reset its download to now.
        [Fact]
        public void AWirelessResetSendsResetDownload()
        {
            var radio = new Radio();
            Manager(radio, out MiWiDevice logger);

            logger.Reset();

            byte[] reset = Assert.Single(Contact(logger, radio), c => c[0] == (byte)'_');
            Assert.Equal(5, reset.Length);
            Assert.InRange((DateTime.UtcNow - BitConverter.ToUInt32(reset, 1).ToMTTime()).TotalSeconds, -2, 5);
        }

        // A logger announcing this manager's address is mine, and while its configuration is not
        // whole it is asked for again with each announce.
        [Fact]
        public void ALoggerAnnouncingThisManagersAddressIsMineAndAskedForItsConfiguration()
        {
            var radio = new Radio();
            MiWiManager manager = Manager(radio, out MiWiDevice logger);

            Announce(manager, logger, manager.MyAddress, 0);
            Assert.True(logger.IsMine);
            logger.PurgeSendQueue();
            Announce(manager, logger, manager.MyAddress, 0);

            Assert.False(logger.SendQueueEmpty);
        }

        // A released logger stays released: its next announces, which acknowledge the release,
        // make it mine neither with this manager's address as its endpoint nor with another's
        // (where the manager claims a logger), and ask it nothing.
        [Fact]
        public void AReleasedLoggerIsNotClaimedBack()
        {
            var radio = new Radio();
            MiWiManager manager = Manager(radio, out MiWiDevice logger);
            logger.OnMyNetwork();
            logger.Release();
            Contact(logger, radio);
            byte release = radio.Frames[0][11];

            foreach (MiWiAddressStruct endPoint in new[] { manager.MyAddress, new MiWiAddressStruct(7, 0, 0xACE3480000000700UL) })
            {
                Announce(manager, logger, endPoint, release);
                Assert.False(logger.IsMine);
                Assert.True(logger.SendQueueEmpty);
            }
        }

        // A tick whose work fails (here the clock a silent network leaves to this manager cannot
        // be written to the radio) still arms the next tick, so the manager keeps serving its
        // loggers.
        [Fact]
        public void TheManagersTimerTicksOnAfterATickFails()
        {
            MiWiManager manager = Manager(new Radio { Gone = true }, out _);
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
            var radio = new Radio();
            MiWiManager manager = Manager(radio, out _);

            ClockSetRequest(manager, new MiWiAddressStruct(1, 5, 0xACE3480000000005UL));
            Assert.Empty(radio.Frames);

            ClockSetRequest(manager, new MiWiAddressStruct(1, 6, 0xACE3480000000200UL));
            byte[] denial = Assert.Single(radio.Frames);
            Assert.Equal(new byte[] { 0x12, 0x11 }.Concat(manager.MyAddress.LongAddressBytes), denial.Skip(7).Take(10));
        }

        // An address parsed from its short form ("short (PAN)") has no long address, so it names
        // the node of that short address and PAN whatever its long address.
        [Fact]
        public void AnAddressParsedFromItsShortFormEqualsTheNodeOfThatShortAddressAndPan()
        {
            Assert.True(MiWiAddressStruct.Parse("1A00 (BEEF)") == new MiWiAddressStruct(0xBEEF, 0x1A00, 0xACE3480000000001UL));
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

        // The logger's announce: its address, the sequence it acknowledges (payload byte 0) and
        // the endpoint it reports to (from payload byte 17), handled as the manager's radio hands
        // it on.
        static void Announce(MiWiManager manager, MiWiDevice logger, MiWiAddressStruct endPoint, byte acknowledged)
        {
            var frame = new List<byte> { 0x2A, 1, 0, 2, 0, (byte)MiWiCommands.REPORT_ANNOUNCE_LOGGER };
            frame.AddRange(logger.MyAddress.LongAddressBytes);
            var payload = new byte[59];
            payload[0] = acknowledged;
            endPoint.Bytes.CopyTo(payload, 17);
            frame.AddRange(payload);
            frame.AddRange(new CRCGenerator(CRCGenerator.CRCType.CCITT).Generate(frame.Skip(5).ToList()));
            typeof(MiWiManager).GetMethod("ProcessPacketLoggerAnnounce", Flags).Invoke(manager, new object[] { new RxPacket(frame.ToArray()) });
        }
    }
}
