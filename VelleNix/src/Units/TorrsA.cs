using System.Drawing;
using System;

namespace VelleNix.Units
{
    public sealed class TorrsA : PressureA
    {
        static volatile TorrsA instance;
        static object syncRoot = new object();

        /// <summary>
        /// Torr and mmHg share this gain, so 133.32 Pa reads as about 1 in both.
        /// </summary>
        private TorrsA()
            : base(UnitBase.TorrA, "Torr", "Torr", 0.007500616827044659, 5)
        {
        }
        internal static TorrsA Instance
        {
            get
            {
                if (instance == null)
                {
                    lock (syncRoot)
                    {
                        if (instance == null)
                            instance = new TorrsA();
                    }
                }
                return instance;
            }
        }
    }
}
