/*
 * Builds the four RTD-Temp-x models on a shared abstract base derived from QuadRTD2000. Each
 * model's InitializeName first runs the base version for the name prefix and default ID, then sets
 * its own channel count. InitializeIcon picks the matching resource for each model.
 * Complete2000Name then builds the final name from that count and the display feature, so it
 * depends on the TotalChannels value each model sets.
 */
namespace VelleNix
{
    /// <summary>
    /// Four, Eight, Twelve and Sixteen Channel RTD-Temp
    /// </summary>
    internal abstract class RTDMultichannelXDevice : QuadRTD2000
    {
        internal RTDMultichannelXDevice(ModelInformation modelInformation)
            : base(modelInformation)
        {
        }

        protected override void InitializeName()
        {
            Name = "RTD-Temp-"; DefaultID = "RTDTempX";
        }

        protected override void Complete2000Name()
        {
            // Worked example: with TotalChannels 8 and a display, Name goes from "RTD-Temp-" to
            // "RTD-Temp-x8" here and then to "RTD-Temp-x8A" below.
            Name = Name + "x" + TotalChannels;
            // Only the display variant gets the A suffix and its own description; the other branch
            // leaves Name as it was built above.
            if (Features.HasDisplay)
            {
                Name += "A";
                Description = "RTD-Temp-x Series USB Data Logger with Display";
            }
            else
            {
                Description = "RTD-Temp-x Series USB Data Logger";
            }
        }
    }

    /// <summary>
    /// RTD-Temp-4
    /// </summary>
    internal class RTDTempX4 : RTDMultichannelXDevice
    {
        internal RTDTempX4(ModelInformation modelInformation)
            : base(modelInformation)
        {
        }

        protected override void InitializeName()
        {
            // Runs first so the shared prefix and default ID are in place before the channel count
            // is set.
            base.InitializeName();
            TotalChannels = 4;
        }

        protected override void InitializeIcon()
        {
            Icon = VelleNix.Properties.Resources.RTDTempX4;
        }
    }

    /// <summary>
    /// RTD-Temp-8
    /// </summary>
    internal class RTDTempX8 : RTDMultichannelXDevice
    {
        internal RTDTempX8(ModelInformation modelInformation)
            : base(modelInformation)
        {
        }

        protected override void InitializeName()
        {
            base.InitializeName();
            TotalChannels = 8;
        }

        protected override void InitializeIcon()
        {
            Icon = VelleNix.Properties.Resources.RTDTempX8;
        }
    }

    /// <summary>
    /// RTD-Temp-12
    /// </summary>
    internal class RTDTempX12 : RTDMultichannelXDevice
    {
        internal RTDTempX12(ModelInformation modelInformation)
            : base(modelInformation)
        {
        }

        protected override void InitializeName()
        {
            base.InitializeName();
            TotalChannels = 12;
        }

        protected override void InitializeIcon()
        {
            Icon = VelleNix.Properties.Resources.RTDTempX12;
        }
    }

    /// <summary>
    /// RTD-Temp-16
    /// </summary>
    internal class RTDTempX16 : RTDMultichannelXDevice
    {
        internal RTDTempX16(ModelInformation modelInformation)
            : base(modelInformation)
        {
        }

        protected override void InitializeName()
        {
            base.InitializeName();
            TotalChannels = 16;
        }

        protected override void InitializeIcon()
        {
            Icon = VelleNix.Properties.Resources.RTDTempX16;
        }
    }
}
