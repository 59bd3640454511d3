namespace VelleNix
{
    /// <summary>
    /// Base for online MiWi wireless devices, reached through the MiWi network.
    /// </summary>
    internal abstract partial class MiWiDevice : Device_BoardR
    {
        #region Constructors

        internal MiWiDevice(ModelInformation modelInformation, ModelInformation.SupportedRevisions supportedRevisions) : base(modelInformation, supportedRevisions, false, false)
        {
        }

        #endregion Constructors
    }
}
