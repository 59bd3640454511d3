/*
 * Pairs a default name with a predicate over Device; only code in this assembly can create one,
 * and neither value can be changed afterward.
 */
using System;
using VelleNix;

namespace LORRIRIA.PrivateLabel
{
    public sealed class DeviceLabelingInfo
    {
        internal DeviceLabelingInfo(string defaultName, Func<Device, bool> labelFunc)
        {
            DefaultName = defaultName;
            Label = labelFunc;
        }

        public string DefaultName { get; private set; }
        public Func<Device, bool> Label { get; private set; }
    }
}
