/*
 * Celsius unit, passing gain 1 and offset -273.15 to Temperature.
 */
namespace VelleNix.Units
{
    public sealed partial class TemperatureC : Temperature
    {
        private TemperatureC()
            : base(UnitBase.DegreesC, "Degrees Celsius", "°C", 1, -273.15)
        {
        }

        #region Fields
        /// <summary>
        /// Created eagerly when the type initializes, so Instance needs no lock.
        /// </summary>
        private static TemperatureC instance = new TemperatureC();

        public static TemperatureC Instance
        {
            get { return instance; }
        }
        #endregion
    }
}
