/*
 * Sends commands to a LoRa module over a USB HID link, framing each payload behind a one-byte
 * module command and a two-byte length. A public send path builds the framed command list with
 * CreateModuleCommands, then repeats the whole list until every part succeeds or the caller's
 * retry count runs out. A lock makes each framed exchange finish before another starts.
 * SendCommandCollectResponseRaw skips the framing, the retries and the lock.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace VelleNix.Communications
{
    /// <summary>
    /// Class LoRaModuleHIDStream.
    /// Implements the <see cref="VelleNix.Communications.USBHIDStreamBase" />
    /// </summary>
    /// <seealso cref="VelleNix.Communications.USBHIDStreamBase" />
    internal class LoRaModuleHIDStream : USBHIDStreamBase
    {
        /// <summary>
        /// Held for a whole framed exchange, so the header and payload parts sent for one caller
        /// never interleave with another thread's parts.
        /// </summary>
        private readonly object _synchRoot = new object();

        /// <summary>
        /// Opens the device with a single allowed baud rate option, 125000.
        /// </summary>
        internal LoRaModuleHIDStream(string devicePath)
            : base(devicePath, Constants.LORA_MODULE, new eBaudRates[] { eBaudRates.br125000 })
        { }

        internal override USBDevice DeviceType
        {
            get { return USBDevice.LoRa_HID; }
        }

        /// <summary>
        /// Sends a module command and collects a response.
        /// </summary>
        /// <param name="command">The command to send.</param>
        /// <returns><c>true</c> if successfully sent and response received</returns>
        internal bool SendModuleCommandCollectResponse(Command.CommandStruct command)
        {
            byte[] respBytes;
            return SendModuleCommandCollectResponse(command, out respBytes);
        }

        internal bool SendModuleCommandCollectResponse(Command.CommandStruct command, out byte[] response)
        {
            // Frames the command as a single LoRaModuleCommand packet, with header and payload
            // joined, before handing it to the retrying send below.
            Command.CommandStruct moduleCommand = CreateModuleCommands(command, COMCommand.LoRaModuleCommand).First();
            return SendCommandCollectResponse(moduleCommand, out response);
        }

        internal bool SendCommandCollectResponseRaw(Command.CommandStruct command, out byte[] response)
        {
            return base.SendCommandCollectResponse(command, out response);
        }

        internal override bool SendCommandCollectResponse(Command.CommandStruct command, out byte[] response)
        {
            lock (_synchRoot)
            {
                // If a MHID PacketRX mode command, do not add LoRaDeviceCommand prefix
                List<Command.CommandStruct> commandList;

                // A command already marked LoRaModuleCommand is sent unchanged as a single entry.
                if (command.Command == COMCommand.LoRaModuleCommand)
                    commandList = new List<Command.CommandStruct>() { command };
                else
                {
                    // ValidateCommand takes the command by ref, so the caller's expected response
                    // length is saved here and put back after it.
                    int expectedResponseLength = command.ExpectedResponseLength;
                    ValidateCommand(ref command);
                    command.ExpectedResponseLength = expectedResponseLength;

                    COMCommand cmd = (command.PerformValidation) ? COMCommand.LoRaValidatedDeviceCommand : COMCommand.LoRaDeviceCommand;
                    commandList = CreateModuleCommands(command, cmd);
                }

                response = new byte[0];
                int attemptCount = 0;

                bool cmdSuccess;
                // Each attempt sends every command in the list, and the loop runs at least once
                // even when Retries is zero or less. With Retries = 3 it makes up to three
                // attempts.
                do
                {
                    cmdSuccess = true;

                    foreach (Command.CommandStruct cmd in commandList)
                    {
                        // The non-short-circuit &= still sends the later parts after an earlier
                        // part fails. Response ends up holding the reply to the last part sent.
                        cmdSuccess &= base.SendCommandCollectResponse(cmd, out response);
                        System.Threading.Thread.Sleep(8);
                    }

                    if (cmdSuccess) break;
                }
                while (++attemptCount < command.Retries);
                return cmdSuccess;
            }
        }

        private List<Command.CommandStruct> CreateModuleCommands(Command.CommandStruct command, COMCommand cmd)
        {

            List<Command.CommandStruct> commandList = new List<Command.CommandStruct>();

            IList<byte> originalCommandBytes = command.CommandBytes;

            //this is a hard-coded limit of much more than the maximum request length, tested in a script that can operate at this best-case rate
            byte dataPauseDurationMs = 10;

            // Length announced in the header. With validation on, it includes the CRC. For
            // example, 20 payload bytes plus a 2-byte CRC give 22.
            ushort validatedCommandLength = (ushort)originalCommandBytes.Count;

            if (command.PerformValidation)
                validatedCommandLength += (ushort)CRC.Length;

            // Header layout: the command byte followed by the length in BitConverter byte order.
            IEnumerable<byte> moduleCommandBytes = new byte[] { (byte)cmd }.
                                                   Concat(BitConverter.GetBytes(validatedCommandLength));

            // Caps the per-byte send pause at 10 ms, while a smaller requested pause is kept.
            command.ByteSendPauseDuration = Math.Min(command.ByteSendPauseDuration, dataPauseDurationMs);
            command.ValidateWithSerial = false;

            // A plain device command goes out as two parts: the header alone, expecting no reply,
            // and then the original payload.
            if (cmd == COMCommand.LoRaDeviceCommand)
            {
                Command.CommandStruct moduleCommandFragment = command;
                moduleCommandFragment.CommandBytes = moduleCommandBytes.ToArray();
                moduleCommandFragment.ExpectedResponseLength = 0;
                moduleCommandFragment.Retries = 1; //handle retries with larger command
                commandList.Add(moduleCommandFragment);

                command.Retries = 1; //handle retries with larger command
                command.CommandBytes = originalCommandBytes;
            }
            else
            {
                // Any other command type goes out as one part, with the header placed in front of
                // the payload.
                command.CommandBytes = moduleCommandBytes.Concat(originalCommandBytes).ToArray();
            }

            commandList.Add(command);
            return commandList;
        }
    }
}
