/*
 * The offline form of the generic Board_W device, on the offline MiWi base, with the same name,
 * description, two-byte readings and disabled features.
 */
using VelleNix.Data;

namespace VelleNix.Definitions
{
    /// <summary>
    /// Generic Board_W Device
    /// </summary>
    /// <seealso cref="VelleNix.Definitions.BoardWMiWiDeviceOffline" />
    internal class BoardWGenericOffline : BoardWMiWiDeviceOffline
    {
        protected override void InitializeName()
        {
            Name = h.A(379502099);
            Description = h.A(379502284);
        }

        protected override void DefineChannels() 
        { 
            ReadingByteLength = 2; 
        }

        protected override void InitializeAlarmFeatures(bool b)
        {
            // Base alarm setup is skipped, and only HasAlarm is set, whatever the flag.
            Features.AlarmFeatures.HasAlarm = false;
        }

        protected override void InitializeDefaultEngineeringUnits() 
        {
            Features.HasEngineeringUnits = false;
        }
    }
}
