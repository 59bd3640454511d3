/*
 * Carries a wireless alarm state change with its UTC time. Silenced is always the opposite of
 * Triggered, and private setters fix all three values at construction.
 */
using System;

namespace VelleNix
{
    internal class WirelessAlarmEventArgs : EventArgs
    {
        public WirelessAlarmEventArgs(bool triggered, DateTime alarmTimeUTC)
        {
            Triggered = triggered;
            Silenced = !triggered;
            AlarmTimeUTC = alarmTimeUTC;
        }

        public bool Silenced { get; private set; }

        public bool Triggered { get; private set; }

        public DateTime AlarmTimeUTC { get; private set; }
    }
}
