/*
 * Pairs a channel with a list of unit objects and an index; all three are freely settable.
 */
using VelleNix.Channels;
using System.Collections.Generic;

namespace LORRIRIA
{
    public class ChannelUnitPair
    {
        #region Public Properties

        public Channel Channel { get; set; }

        public List<object> Units { get; set; }

        public int Index { get; set; }

        #endregion Public Properties
    }
}
