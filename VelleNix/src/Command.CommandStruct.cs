namespace VelleNix
{
    internal partial class Command
    {
        internal partial struct CommandStruct
        {
            internal bool ValidateWithSerialOnReceive; // The reply carries a check sum made with the serial number bytes.

            /// <summary>
            /// Constructs a command structure for a bare device command that expects no reply, with
            /// the timings of the base command set (<see cref="Command()"/>).
            /// </summary>
            internal CommandStruct(COMCommand command)
                : this(command, 0, 200, 2 * 1000, 3)
            {
            }

            /// <summary>
            /// Constructs a command structure for a bare device command.
            /// </summary>
            internal CommandStruct(COMCommand command, int expectedResponseLength, int byteSendPauseDuration, int byteReceiveTimeout, int retries)
                : this(new byte[] { (byte)command }, expectedResponseLength, byteSendPauseDuration, byteReceiveTimeout, retries)
            {
            }

            /// <summary>
            /// Constructs a command structure for a bare device command, with the validation of the reply.
            /// </summary>
            internal CommandStruct(COMCommand command, int expectedResponseLength, int byteSendPauseDuration, int byteReceiveTimeout, int retries, bool performValidation, bool validateWithSerial = false, bool overrideRxValidation = false)
                : this(new byte[] { (byte)command }, expectedResponseLength, byteSendPauseDuration, byteReceiveTimeout, retries, performValidation, validateWithSerial, overrideRxValidation)
            {
            }

            /// <summary>
            /// Constructs a command structure, with the validation of the reply.
            /// </summary>
            internal CommandStruct(byte[] commandBytes, int expectedResponseLength, int byteSendPauseDuration, int byteReceiveTimeout, int retries, bool performValidation, bool validateWithSerial = false, bool overrideRxValidation = false)
                : this(commandBytes, expectedResponseLength, byteSendPauseDuration, byteReceiveTimeout, retries, performValidation, validateWithSerial)
            {
                OverrideRXValidation = overrideRxValidation;
            }
        }
    }
}
