/*
 * Holds one shared type C thermocouple description, 0 to 2310 degrees Celsius at 0.0005 millivolt
 * resolution in Celsius units, created lazily on first use.
 */
namespace VelleNix
{
    internal sealed class TypeCThermocoupleInfo : ThermocoupleInfo
    {
        /// <summary>
        /// Range in degrees Celsius as listed for ThermocoupleTypes.C; resolution in millivolts.
        /// </summary>
        private TypeCThermocoupleInfo()
            : base(Configuration.ThermocoupleTypes.C, 0, 2310, 0.0005, Units.TemperatureC.Instance)
        {
        }

        private static volatile TypeCThermocoupleInfo instance;
        private static object lockobj = new object();

        internal static TypeCThermocoupleInfo Instance
        {
            get
            {
                // The second null test inside the lock keeps two threads that both saw null from
                // each building an instance.
                if (instance == null)
                {
                    lock (lockobj)
                    {
                        if (instance == null)
                            instance = new TypeCThermocoupleInfo();
                    }
                }
                return instance;
            }
        }
    }
}
