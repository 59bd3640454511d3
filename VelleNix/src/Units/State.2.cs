using System;

namespace VelleNix.Units
{
    /// <summary>
    /// Singleton implementation of the <see cref="VelleNix.Units.Unit" /> class, using state as the
    /// unit of measure.
    /// </summary>
    public sealed partial class State : Unit
    {
        private State() : base(UnitType.State, UnitBase.State, "State", "State", 1.0, 0, System.Drawing.Color.FromArgb(224, 126, 39)) { }

        #region Singleton Instance
        private static volatile State instance;
        private static object syncRoot = new Object();

        /// <summary>Gets the singleton instance.</summary>
        /// <value>The singleton instance.</value>
        public static State Instance
        {
            get
            {
                if (instance == null)
                {
                    lock(syncRoot)
                    {
                        // The repeated check keeps a thread that waited on the lock from replacing
                        // an instance already built. Volatile lets the unlocked read see it.
                        if (instance == null)
                            instance = new State();
                    }
                }
                return instance;
            }
        }
        #endregion
    }
}
