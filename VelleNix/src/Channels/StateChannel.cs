using System;
using System.Collections.ObjectModel;
using System.Collections.Generic;

namespace VelleNix.Channels
{
    /// <summary>
    /// An event channel named "State" unless another name is passed; it adds nothing to
    /// EventChannel.
    /// </summary>
    internal class StateChannel : EventChannel
    {
        #region Constructors

        internal StateChannel(string name = "State") : base(name)
        {
        }

        #endregion
    }
}
