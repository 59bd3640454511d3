/*
 * Reuses Temp1000's icon, channel and calibration setup, changing only the name and description;
 * the default ID is the same as Temp1000's.
 */
namespace VelleNix
{
    internal class Temp1000IS : Temp1000
    {
        #region Methods (1)

        // Protected Methods (1) 

        /// <summary>
        /// Initializes the device's name.
        /// </summary>
        protected override void InitializeName()
        {
            Name = "Temp1000IS";
            Description = "Intrinsically Safe Temperature Logger";
            DefaultID = "0000010F";
        }

        #endregion Methods
    }
}
