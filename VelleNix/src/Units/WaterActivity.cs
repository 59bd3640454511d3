/*
 * WaterActivity is a RelativeHumidity unit with gain 0.01, shared as one lazily created instance.
 * Its special conversions are routed through HumidityRH.
 */
namespace VelleNix.Units
{
    public sealed partial class WaterActivity : RelativeHumidity
    {
        WaterActivity()
            : base(UnitBase.WaterActivity, "Water Activity", "aw", 0.01)
        {
        }

        private static volatile WaterActivity _instance;
        private static object _syncRoot = new object();

        public static WaterActivity Instance
        {
            get
            {
                // The lock is taken only while no instance exists, and volatile lets the inner
                // check see a finished object.
                if (_instance == null)
                {
                    lock (_syncRoot)
                    {
                        if (_instance == null)
                        {
                            _instance = new WaterActivity();
                        }
                    }
                }
                return _instance;
            }
        }

        protected override double ConvertSpecial(double value, Unit UnitTo, params object[] arguments)
        {
            // The value is first converted linearly to HumidityRH, then the base converts from
            // there; arguments are not passed on.
            value = Unit.ConvertLinear(value, this, HumidityRH.Instance);
            return base.ConvertSpecial(value, UnitTo);
        }
    }
}
