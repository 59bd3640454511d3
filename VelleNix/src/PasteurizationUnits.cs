/*
 * Provides one shared pasteurization unit, created lazily through double-checked locking and
 * tagged with a display color.
 */
using System.Drawing;

namespace VelleNix
{
    internal sealed class PasteurizationUnits : Unit
    {
        private static volatile PasteurizationUnits instance;
        private static object syncRoot = new object();

        /// <summary>
        /// Passes only the type, name, label and color; no base identifier or gain is given.
        /// </summary>
        private PasteurizationUnits()
            : base(UnitType.Pasteurization, "Pasteurization Units", "PU", Color.HotPink)
        {
        }

        internal static PasteurizationUnits Instance
        {
            get
            {
                if (instance == null)
                    lock (syncRoot)
                        if (instance == null)
                            instance = new PasteurizationUnits();
                return instance;
            }
        }
    }
}
