using System.Drawing;

namespace VelleNix.Units
{
    public sealed class TorrsG : PressureG
    {
        /// <summary>
        /// volatile makes the unlocked read below see either null or a fully built instance.
        /// </summary>
        static volatile TorrsG instance;
        static object syncRoot = new object();

        /// <summary>
        /// Torr and mmHg gauge share this gain.
        /// </summary>
        private TorrsG()
            : base(UnitBase.TorrG, "Torr", "Torr", 0.007500616827044659, 5)
        {
        }
        internal static TorrsG Instance
        {
            get
            {
                if (instance == null)
                {
                    lock (syncRoot)
                    {
                        // Checked again under the lock so that threads racing past the first check
                        // create only one instance.
                        if (instance == null)
                            instance = new TorrsG();
                    }
                }
                return instance;
            }
        }

    }
}
