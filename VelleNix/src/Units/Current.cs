using System.Drawing;

namespace VelleNix.Units
{
    /// <summary>
    /// A collection of measurement units that relate to Current
    /// </summary>
    public abstract class Current : Unit
    {
        /// <summary>
        /// Current units only carry a gain and no offset. They add no cross-type conversion, so
        /// they scale only among amps, milliamps and microamps.
        /// </summary>
        protected Current(UnitBase unitBase, string description, string label, double gain)
            : base(UnitType.Current, unitBase, description, label, gain, 0, Color.FromArgb(191, 171, 0))
        {
        }
    }

    public sealed class Microamperes : Current
    {
        static volatile Microamperes instance;
        static object syncRoot = new object();

        /// <summary>
        /// Private Constructor
        /// </summary>
        Microamperes()
            : base(UnitBase.Microamperes, "Microamps", "µA", 1000000)
        {
        }

        /// <summary>
        /// Returns Microamperes Instance of Unit 
        /// </summary>
        internal static Microamperes Instance
        {
            get
            {
                if (instance == null)
                {
                    lock (syncRoot)
                    {
                        if (instance == null)
                            instance = new Microamperes();
                    }
                }

                return instance;
            }
        }
    }
}
