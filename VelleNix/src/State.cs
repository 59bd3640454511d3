/*
 * Defines the state unit as one lazily created instance with type and base State, gain 1.0, a
 * trailing 0 and the same color as the pulse unit, created under double-checked locking on the
 * first read of Instance.
 */
namespace VelleNix
{
    //State
    internal sealed class State : Unit
    {
        private State() : base(Unit.UnitType.State, Unit.UnitBase.State, "State", "State", 1.0, 0, System.Drawing.Color.FromArgb(224, 126, 39)) { }

        private static volatile State instance;
        private static object syncRoot = new System.Object();

        internal static State Instance
        {
            get
            {
                if (instance == null)
                {
                    lock (syncRoot)
                    {
                        if (instance == null)
                            instance = new State();
                    }
                }

                return instance;
            }
        }
    }
}
