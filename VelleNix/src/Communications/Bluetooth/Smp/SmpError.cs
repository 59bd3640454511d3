using System;

namespace VelleNix.Communications.Bluetooth.Smp
{
    /// <summary>
    /// Group-scoped error from a reply. T is that group's error enum, so Rc reads in that group's
    /// terms.
    /// </summary>
    internal sealed class SmpError<T>
        where T : Enum
    {
        #region Fields

        private uint group;
        private T rc;

        #endregion // Fields

        #region Properties

        /// <summary>
        /// The group ID of this error.
        /// </summary>
        public uint Group
        {
            get { return group; }
            set { group = value; }
        }

        /// <summary>
        /// The error code.
        /// </summary>
        public T Rc
        {
            get { return rc; }
            set { rc = value; }
        }

        #endregion // Properties
    }
}
