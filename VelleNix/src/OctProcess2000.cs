/*
 * Eight-channel variant of QuadProcess2000 that overrides only InitializeName, setting its name,
 * description, a channel total of 8 and its default ID.
 */
namespace VelleNix
{
    /// <summary>
    /// Represents a OctProcess2000 logger.
    /// </summary>
    /// <seealso cref="VelleNix.QuadProcess2000" />
    internal class OctProcess2000 : QuadProcess2000
    {
        internal OctProcess2000(ModelInformation modelInformation)
            : base(modelInformation)
        {
        }

        protected override void InitializeName()
        {
            Name = "OctProcess2000";
            Description = "Eight Channel OctPro Process";
            TotalChannels = 8;
            DefaultID = "T VelleNix-08";
        }
    }
}
