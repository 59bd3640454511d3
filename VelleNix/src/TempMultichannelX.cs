/*
 * Describes a family of QuadTemp2000-derived logger models that differ in channel count, icon and,
 * for one model, reading rates. Each model's InitializeName override resets Name to the shared
 * default ID through the base class, then sets TotalChannels. Complete2000Name later reads both
 * values to append half the channel count, adds a suffix when Features.HasDisplay is true, and
 * picks the Description. Icons come from project resources, one per model. The X16 model chooses
 * its reading rates from the model's major revision.
 */
using VelleNix.Configuration;
using VelleNix.Channels;
using System;
using System.Drawing;

namespace VelleNix
{
    /// <summary>
    /// Holds the naming logic shared by the four models. Each subclass supplies its own channel
    /// count and icon.
    /// </summary>
    internal abstract class TCTempMultichannelXDevice : QuadTemp2000
    {
        internal TCTempMultichannelXDevice(ModelInformation modelInformation)
            : base(modelInformation)
        {
        }

        protected override void InitializeName()
        {
            // Name starts as the default ID, and Complete2000Name appends to it.
            base.DefaultID = "TC000000000";
            Name = DefaultID;
        }
        /// <summary>
        /// Reads Name and TotalChannels, so it gives the model's count only after an InitializeName
        /// override has run.
        /// </summary>
        protected override void Complete2000Name()
        {
            // Integer division, so an odd channel count rounds down. For example, 8 channels give
            // 4.
            Name = Name + " (" + TotalChannels / 2;
            if (Features.HasDisplay)
            {
                Name += " with display";
                // Description depends only on HasDisplay and not on the channel count, so every
                // model shares these two texts.
                Description = "Range 0 to 5 Volts or -20 to 80 degrees C";
            }
            else Description = "TempMultichannelX Data Logger";
        }
    }

    internal class TCTempX4 : TCTempMultichannelXDevice
    {
        internal TCTempX4(ModelInformation modelInformation)
            : base(modelInformation)
        {
        }

        protected override void InitializeName()
        {
            // The subclasses store twice the number in their class name because Complete2000Name
            // halves TotalChannels. X4 stores 8 and X16 stores 32.
            base.InitializeName();
            TotalChannels = 8;
        }
        /// <summary>
        /// Each model loads the resource that carries its own class name.
        /// </summary>
        protected override void InitializeIcon()
        {
            Icon = VelleNix.Properties.Resources.TCTempX4;
        }
    }
    internal class TCTempX8 : TCTempMultichannelXDevice
    {
        internal TCTempX8(ModelInformation modelInformation)
            : base(modelInformation)
        {
        }

        protected override void InitializeName()
        {
            base.InitializeName();
            // 16 channels halve to 8 in the name.
            TotalChannels = 16;
        }
        protected override void InitializeIcon()
        {
            Icon = VelleNix.Properties.Resources.TCTempX8;
        }
    }
    internal class TCTempX12 : TCTempMultichannelXDevice
    {
        internal TCTempX12(ModelInformation modelInformation)
            : base(modelInformation)
        {
        }

        protected override void InitializeName()
        {
            base.InitializeName();
            // 24 channels halve to 12 in the name.
            TotalChannels = 24;
        }
        protected override void InitializeIcon()
        {
            Icon = VelleNix.Properties.Resources.TCTempX12;
        }
    }
    internal class TCTempX16 : TCTempMultichannelXDevice
    {
        internal TCTempX16(ModelInformation modelInformation)
            : base(modelInformation)
        {
        }

        protected override void InitializeName()
        {
            base.InitializeName();
            TotalChannels = 32;
        }
        protected override void InitializeIcon()
        {
            Icon = VelleNix.Properties.Resources.TCTempX16;
        }
        /// <summary>
        /// A revision of 6.0 passes the Major &gt; 5 check, while 5.9 falls back to the inherited
        /// rates.
        /// </summary>
        protected override void IntializeSupportedReadingRates()
        {
            // Only major revision 6 and above load the 0.5 rates. Revision 5 and below keep the
            // QuadTemp2000 rates.
            if (ModelInformation.Revision.Major > 5)
                LoadReadingRates(0.5);
            else
                base.IntializeSupportedReadingRates();
        }
    }
}
