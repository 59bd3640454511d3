/*
 * Two LoRa activation types: OTAA stored as 0, ABP as 1.
 */
namespace VelleNix.Configuration.LoRa
{
    internal enum LoRaActivationType
    {
        OTAA = 0,
        ABP = 1
    }
}
