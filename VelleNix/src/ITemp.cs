/*
 * Exposes a temperature value together with the unit it is expressed in.
 */
namespace VelleNix
{
    interface ITemp
    {
        double Temperature { get; set; }
        Temperature TemperatureUnit { get; set; }
    }
}
