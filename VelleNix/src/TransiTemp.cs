/*
 * Temperature-only model that takes all behaviour from TransiTempEC and overrides only naming.
 */
using VelleNix.Channels;

namespace VelleNix
{
    /// <summary>
    /// TransiTemp.
    /// </summary>
    internal class TransiTemp : TransiTempEC
    {
        internal TransiTemp(ModelInformation modelInformation)
            : base(modelInformation)
        {
        }

        #region Override Methods

        /// <summary>
        /// Initializes the device name.
        /// </summary>
        protected override void InitializeName()
        {
            Name = "Transi" + y;
            Description = "Transi" + y + " Temperature " + ButtonLogger;
            // DefaultID is built from Name, so Name must be assigned before this line.
            DefaultID = "Generic " + Name;
        }

        #endregion
    }
}
