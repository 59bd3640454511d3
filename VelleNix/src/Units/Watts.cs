/*
 * Provides the watt power unit as a single lazily created instance, passing a gain of 0x01, which
 * is simply 1, to the Power base.
 */
namespace VelleNix.Units
{
    public sealed partial class Watts : Power
    {
        private Watts()
            : base(UnitBase.Watts, "Watts", "W", 0x01)
        {
        }

        /// <summary>
        /// Stays null until the first Instance read, so no Watts object exists before it is needed.
        /// </summary>
        private static volatile Watts instance;
        private static readonly object syncRoot = new object();

        public static Watts Instance
        {
            get
            {
                if (instance == null)
                {
                    lock (syncRoot)
                    {
                        if (instance == null)
                        {
                            instance = new Watts();
                        }
                    }
                }
                return instance;
            }
        }
    }
}
