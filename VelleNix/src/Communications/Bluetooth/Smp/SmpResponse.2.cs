/*
 * Adds a group error whose code is typed by the enum T. HasError checks this only after finding Rc
 * equal to zero.
 */
using VelleNix.Communications.Bluetooth.Smp;
using PeterO.Cbor;
using System;

namespace VelleNix.Communications.Bluetooth.Smp
{
    internal abstract class SmpResponse<T>
        : SmpResponse
        where T : Enum
    {
        #region Fields

        private SmpError<T> err;

        #endregion // Fields

        #region Properties

        /// <summary>
        /// The <see cref="SmpError{T}"/>.
        /// </summary>
        public SmpError<T> Err
        {
            get { return err; }
            set { err = value; }
        }

        #endregion // Properties
    }
}
