/*
 * Contract exposing two calibration triggers: fresh-air and nitrogen.
 */
namespace VelleNix.Definitions
{
    internal interface ICO2
    {
        void TriggerFreshAirCalibration();
        void TriggerNitrogenCalibration();
    }
}
