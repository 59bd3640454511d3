namespace VelleNix
{
    /// <summary>
    /// Represents a 1000 series HiTemp recorder (HT140 and the boards built on it). It keeps the
    /// memory layout of Device_1000R; the models set their own name, channels and triggers.
    /// </summary>
    internal abstract class Device_1000R_HT : Device_1000R
    {
        #region Constructors

        internal Device_1000R_HT(ModelInformation modelInformation)
            : base(modelInformation)
        {
        }

        internal Device_1000R_HT(ModelInformation modelInformation, ModelInformation.SupportedRevisions supportedRevisions)
            : base(modelInformation, supportedRevisions)
        {
        }

        #endregion
    }
}
