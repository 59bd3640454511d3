/*
 * Plain holder that pairs a channel with a list of unit choices and an integer index. Its
 * properties only store and return what is assigned, with no checks linking the three.
 */
using VelleNix.Units;
using System.Collections.Generic;

namespace LORRIRIA
{
    public class ChannelUnitPair
    {

        #region Private Fields

        private VelleNix.Channels.Channel _channel;        
        private List<object> _units;
        private int _index;

        #endregion Private Fields

        #region Public Properties

        public VelleNix.Channels.Channel Channel
        {
            get { return _channel; }
            set { _channel = value; }
        }

        /// <summary>
        /// Units is typed as a list of object, so its items are not limited to Unit values.
        /// </summary>
        public List<object> Units
        {
            get { return _units; }
            set { _units = value; }
        }

        public int Index
        {
            get { return _index; }
            set { _index = value; }
        }

        #endregion Public Properties
    }
}
