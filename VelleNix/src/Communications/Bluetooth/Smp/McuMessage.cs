/*
 * Builds the request for the device's management buffer parameters and holds the decoded reply,
 * which carries a buffer size and a count of buffers of that size.
 */
using MTCommon;
using PeterO.Cbor;

namespace VelleNix.Communications.Bluetooth.Smp
{
    #region Parameter Group

    #region Message

    #region ReadMcuMgrParametersMessage

    internal class ReadMcuMgrParametersMessage
        : SmpMessage<McuMgrParametersResponse>
    {
        #region Constructors

        internal ReadMcuMgrParametersMessage()
        {
            // An empty CBOR map encodes to the single byte 0xA0, so this request's payload is one
            // byte long and the header's length field becomes 1.
            Payload = CBORObject.NewMap().EncodeToBytes();

            // Payload must be set before this line because the header takes its length from it; no
            // sequence number is passed, so SmpHeader's shared counter supplies one.
            Header = new SmpHeader(
                OpCode.Read,
                SmpVersion.Version2,
                (ushort)Payload.Length,
                McuMgrGroup.OS,
                (byte)OSManagementCommandId.McuMgrParameters);
        }

        #endregion // Constructors
    }

    #endregion // ReadMcuMgrParametersMessage

    #region McuMgrParametersResponse

    internal sealed class McuMgrParametersResponse
        : OSManagementSmpResponse
    {
        #region Fields

        /// <summary>
        /// Both values are filled in when SmpResponse.Parse decodes a reply into this type.
        /// </summary>
        private uint buf_size;
        private uint buf_count;

        #endregion // Fields

        #region Properties

        /// <summary>
        /// The buf_size.
        /// </summary>
        public uint Buf_size
        {
            get { return buf_size; }
            set { buf_size = value; }
        }

        /// <summary>
        /// Total number of buffers of size buf_size that device has available. 
        /// </summary>
        public uint Buf_count
        {
            get { return buf_count; }
            set { buf_count = value; }
        }

        #endregion // Properties
    }

    #endregion // McuMgrParametersResponse

    #endregion // Message

    #endregion // Parameter Group
}
