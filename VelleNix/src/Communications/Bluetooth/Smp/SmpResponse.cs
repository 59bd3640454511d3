/*
 * Base for decoded replies: it carries the header and the common rc and rsn fields, and Parse
 * turns a received frame into a typed response.
 */
using PeterO.Cbor;
using System.Linq;

namespace VelleNix.Communications.Bluetooth.Smp
{
    internal abstract class SmpResponse
    {
        #region Fields

        private SmpHeader header;
        private ErrorCode rc;
        private string rsn;

        #endregion // Fields

        #region Properties

        /// <summary>
        /// The header of this response.
        /// </summary>
        public SmpHeader Header
        {
            get { return header; }
            set { header = value; }
        }

        /// <summary>
        /// Error code.
        /// </summary>
        public ErrorCode Rc
        {
            get { return rc; }
            set { rc = value; }
        }

        /// <summary>
        /// Error reason.
        /// </summary>
        public string Rsn
        {
            get { return rsn; }
            set { rsn = value; }
        }

        #endregion // Properties

        #region Methods
        /// <summary>
        /// data must hold the eight-byte header followed by the CBOR payload.
        /// </summary>
        internal static T Parse<T>(byte[] data)
            where T : SmpResponse
        {
            var header = SmpHeader.Parse(data);

            var map = CBORObject.DecodeFromBytes(data.Skip(SmpHeader.HeaderByteLength).ToArray());
            // The bytes after the header are decoded straight into T through the CBOR library's
            // object mapping.
            var response = CBORObject.DecodeObjectFromBytes<T>(data.Skip(SmpHeader.HeaderByteLength).ToArray());

            // The header is not part of the CBOR payload, so it is attached after decoding.
            response.Header = header;

            return response;
        }

        #endregion // Methods
    }
}
