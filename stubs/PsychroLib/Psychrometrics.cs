// Stand-in for PsychroLib (the psychrometrics library for C#: PsychroLib.Psychrometrics, PsychroLib.UnitSystem),
// which no registry here serves. It works in SI only (temperatures in °C, pressures in Pa, humidity ratio in
// kg of water per kg of dry air) and computes with the psychrometric equations of the ASHRAE Handbook of
// Fundamentals (chapter 1): the Hyland-Wexler saturation pressure over ice and over liquid water, the humidity
// ratio from the vapour partial pressure, and the humidity ratio from the wet-bulb temperature.
using System;

namespace PsychroLib
{
    public enum UnitSystem
    {
        SI
    }

    public class Psychrometrics
    {
        // Ratio of the molar masses of water vapour and dry air.
        private const double MolarMassRatio = 0.621945;

        // Triple point of water in °C: below it the saturation pressure is over ice.
        private const double TriplePointCelsius = 0.01;

        private const double ZeroCelsiusInKelvin = 273.15;

        public Psychrometrics(UnitSystem unitSystem)
        {
        }

        /// <summary>
        /// Saturation vapour pressure in Pa at the dry-bulb temperature in °C.
        /// </summary>
        private static double GetSatVapPres(double tDryBulb)
        {
            double t = tDryBulb + ZeroCelsiusInKelvin;
            double lnPws;
            if (tDryBulb < TriplePointCelsius)
            {
                lnPws = -5.6745359E+03 / t + 6.3925247 - 9.6778430E-03 * t + 6.2215701E-07 * t * t
                    + 2.0747825E-09 * t * t * t - 9.4840240E-13 * t * t * t * t + 4.1635019 * Math.Log(t);
            }
            else
            {
                lnPws = -5.8002206E+03 / t + 1.3914993 - 4.8640239E-02 * t + 4.1764768E-05 * t * t
                    - 1.4452093E-08 * t * t * t + 6.5459673 * Math.Log(t);
            }
            return Math.Exp(lnPws);
        }

        /// <summary>
        /// Humidity ratio of air at the given wet-bulb temperature (°C), dry-bulb temperature (°C)
        /// and pressure (Pa).
        /// </summary>
        public double GetHumRatioFromTWetBulb(double tDryBulb, double tWetBulb, double pressure)
        {
            double wsStar = GetHumRatioFromVapPres(GetSatVapPres(tWetBulb), pressure);
            double humRatio;
            if (tWetBulb >= 0)
            {
                // Wet bulb over water.
                humRatio = ((2501.0 - 2.326 * tWetBulb) * wsStar - 1.006 * (tDryBulb - tWetBulb))
                    / (2501.0 + 1.86 * tDryBulb - 4.186 * tWetBulb);
            }
            else
            {
                // Wet bulb over ice.
                humRatio = ((2830.0 - 0.24 * tWetBulb) * wsStar - 1.006 * (tDryBulb - tWetBulb))
                    / (2830.0 + 1.86 * tDryBulb - 2.1 * tWetBulb);
            }
            // A wet-bulb depression too large for the air to hold any water gives no water, not a
            // negative amount.
            return Math.Max(humRatio, 0.0);
        }

        /// <summary>
        /// Relative humidity (0 to 1) of air with the given humidity ratio at the dry-bulb
        /// temperature (°C) and pressure (Pa).
        /// </summary>
        public double GetRelHumFromHumRatio(double tDryBulb, double humRatio, double pressure)
        {
            double vapPres = pressure * humRatio / (MolarMassRatio + humRatio);
            return vapPres / GetSatVapPres(tDryBulb);
        }

        /// <summary>
        /// Humidity ratio from the partial pressure of water vapour (Pa) at the given pressure (Pa).
        /// </summary>
        private static double GetHumRatioFromVapPres(double vapPres, double pressure)
        {
            return MolarMassRatio * vapPres / (pressure - vapPres);
        }
    }
}
