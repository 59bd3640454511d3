/*
 * A generic Board_R device whose hooks set its name and description, two-byte readings, and
 * disabled alarm and engineering-unit features.
 */
using VelleNix.Data;

namespace VelleNix.Definitions
{
    /// <summary>
    /// Generic Board_R Device
    /// </summary>
    /// <seealso cref="VelleNix.Definitions.Device_BoardR" />
    internal class BoardRGeneric : Device_BoardR
    {
        protected override void InitializeName()
        {
            Name = h.A(379502090);
            Description = h.A(379502284);
        }

        protected override void DefineChannels()
        {
            ReadingByteLength = 2;
        }

        protected override void InitializeAlarmFeatures(bool b)
        {
            // The incoming flag is ignored, and the base alarm setup runs with false.
            base.InitializeAlarmFeatures(false);
        }

        protected override void InitializeEngineeringUnitsFeature()
        {
            Features.HasEngineeringUnits = false;
        }
    }
}
