/*
 * Defines the pulse count unit as one lazily created instance with type and base Pulses, gain 1.0,
 * a trailing 0 and a fixed color, built under double-checked locking on the first read of
 * Instance.
 */
namespace VelleNix
{
    //Pulses
    internal sealed class Pulse : Unit
    {
        private Pulse() : base(Unit.UnitType.Pulses, Unit.UnitBase.Pulses, "Pulses", "Pulses", 1.0, 0, System.Drawing.Color.FromArgb(224, 126, 39)) { }

        private static volatile Pulse instance;
        private static object syncRoot = new System.Object();

        internal static Pulse Instance
        {
            get
            {
                if (instance == null)
                {
                    lock (syncRoot)
                    {
                        if (instance == null)
                            instance = new Pulse();
                    }
                }

                return instance;
            }
        }
    }
}
