/*
 * Reuses the PR140 model unchanged apart from the name and description set at initialization.
 */
using System.IO.Ports;

namespace VelleNix
{
    internal class PR1000IS : PR140
    {
        internal PR1000IS(ModelInformation modelInformation)
            : base(modelInformation)
        {
        }

        protected override void InitializeName()
        {
            Name = Constants.PR1000IS;
            Description = Constants.PR1000ISDescription;
        }
    }
}
