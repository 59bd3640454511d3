#region Using Directives
#endregion
namespace VelleNix
{
    /// <summary>
    /// Defines the <see cref="TransiTemp" />
    /// Transi-Temp® Temperature Data Recorder with Event Capture
    /// </summary>
    internal class TransiTemp : TransiTempEC
    {
        internal TransiTemp(ModelInformation modelInformation)
            : base(modelInformation)
        {
        }

        #region Methods

        /// <summary>
        /// Only the name, description and default ID differ; channels and behavior come from
        /// TransiTempEC.
        /// </summary>
        protected override void InitializeName()
        {
            Name = "TRANSI_TEMP";
            Description = "Transi-Temp® Temperature Data Recorder with Event Capture";
            DefaultID = "050000000xAxxxxx";
        }
        #endregion
    }
}
