/*
 * Wraps commands for a LoRa module reached over USB HID and sends them with retries. The
 * overriding SendCommandCollectResponse picks a wrapper code, CreateModuleCommands prefixes the
 * payload with that code and a 16-bit length, and the base class sends each resulting packet.
 * Calls are serialized on one lock object.
 */
using VelleNix.Channels;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
namespace VelleNix.Communications
{
  internal class LoRaModuleHIDStream : USBHIDStreamBase
  {
    private readonly object syncLock = new object();
    /// <summary>
    /// Only the br125000 rate is offered to the base class.
    /// </summary>
    internal LoRaModuleHIDStream(string devicePath) : base(devicePath, f.A(-1943385366), new eBaudRates[1] { eBaudRates.br125000 })
    {
    }
    internal override USBDevice DeviceType
    {
      get
      {
        return USBDevice.LoRa_HID;
      }
    }
    internal bool SendModuleCommandCollectResponse(Command.CommandStruct command)
    {
      return SendModuleCommandCollectResponse(command, out byte[] _);
    }
    /// <summary>
    /// CreateModuleCommands returns a single packet for LoRaModuleCommand, so First takes it whole;
    /// the override then sends it unchanged because its Command is LoRaModuleCommand.
    /// </summary>
    internal bool SendModuleCommandCollectResponse(Command.CommandStruct command, out byte[] response)
    {
      Command.CommandStruct moduleCommand = CreateModuleCommands(command, COMCommand.LoRaModuleCommand).First<Command.CommandStruct>();
      return SendCommandCollectResponse(moduleCommand, out response);
    }
    /// <summary>
    /// Skips the lock, the wrapping and the retry loop, handing the command straight to the base
    /// class.
    /// </summary>
    internal bool SendCommandCollectResponseRaw(Command.CommandStruct command, out byte[] response)
    {
      return base.SendCommandCollectResponse(command, out response);
    }
    internal override bool SendCommandCollectResponse(Command.CommandStruct command, out byte[] response)
    {
      object obj = syncLock;
      lock (obj)
      {
        List<Command.CommandStruct> commandStructList;
        if (command.Command == COMCommand.LoRaModuleCommand)
        {
          commandStructList = new List<Command.CommandStruct>()
          {
            command
          };
        }
        else
        {
          // ExpectedResponseLength is saved before ValidateCommand and restored after it.
          int expectedResponseLength = command.ExpectedResponseLength;
          ValidateCommand(ref command);
          command.ExpectedResponseLength = expectedResponseLength;
          COMCommand wrapperCommand = command.PerformValidation ? COMCommand.LoRaValidatedDeviceCommand : COMCommand.LoRaDeviceCommand;
          commandStructList = CreateModuleCommands(command, wrapperCommand);
        }
        // When several packets are sent, response ends up holding the reply to the last packet.
        response = new byte[0];
        bool flag;
        int index = 0;
        // The loop body runs at least once, even if Retries is zero or negative, and each attempt
        // resends every packet from the first.
        do
        {
          flag = true;
          foreach (Command.CommandStruct commandStruct in commandStructList)
          {
            flag &= base.SendCommandCollectResponse(commandStruct, out response);
            // Each packet is followed by an 8 ms pause.
            Thread.Sleep(8);
          }
          if (flag)
            break;
        }
        while (++index < command.Retries);
        return flag;
      }
    }
    private List<Command.CommandStruct> CreateModuleCommands(
      Command.CommandStruct command,
      COMCommand wrapperCommand)
    {
      List<Command.CommandStruct> commandStructList = new List<Command.CommandStruct>();
      IList<byte> commandBytes = command.CommandBytes;
      // The length counts the payload plus CRC.Length when validating; for example, 5 payload
      // bytes with a 2-byte CRC give 7.
      ushort num = (ushort) commandBytes.Count;
      if (command.PerformValidation)
        num += (ushort) CRC.Length;
      byte[] bytes = BitConverter.GetBytes(num);
      IEnumerable<byte> source = new byte[1]
      {
        (byte) wrapperCommand
      }.Concat<byte>((IEnumerable<byte>) bytes);
      command.ByteSendPauseDuration = Math.Min(command.ByteSendPauseDuration, 10);
      command.ValidateWithSerialOnSend = false;
      // A plain device command goes out as two packets: the header alone, expecting no reply and
      // sent once, then the bare payload. Other wrappers put header and payload in one packet.
      if (wrapperCommand == COMCommand.LoRaDeviceCommand)
      {
        Command.CommandStruct commandStruct = command;
        commandStruct.CommandBytes = source.ToArray<byte>();
        commandStruct.ExpectedResponseLength = 0;
        commandStruct.Retries = 1;
        commandStructList.Add(commandStruct);
        command.Retries = 1;
        command.CommandBytes = commandBytes;
      }
      else
        command.CommandBytes = source.Concat<byte>((IEnumerable<byte>) commandBytes).ToArray<byte>();
      commandStructList.Add(command);
      return commandStructList;
    }
  }
}
