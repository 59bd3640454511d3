/*
 * Lists RTD type choices, with None at zero as the default.
 */
namespace VelleNix
{
    internal enum RTDTypes
    {
        None = 0,
        TypeOhms,
        StandardEuropean,
        Temp2000
    }
}
