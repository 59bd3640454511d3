/*
 * Base for outgoing requests, with T naming the expected reply type. Each subclass constructor
 * sets Payload to encoded CBOR first, then Header with that payload's length.
 */
using MTCommon;
using PeterO.Cbor;

namespace VelleNix.Communications.Bluetooth.Smp
{
    internal abstract class SmpMessage<T>
        where T : SmpResponse
    {
        #region Fields

        SmpHeader header;
        byte[] payload;

        #endregion // Fields

        #region Properties

        protected internal SmpHeader Header
        {
            get { return header; }
            protected set { header = value; }
        }

        protected internal byte[] Payload
        {
            get { return payload; }
            protected set { payload = value; }
        }

        #endregion // Properties
    }
}
