/*
 * Names the backlight settings as byte values, with Invalid marking none.
 */
namespace VelleNix
{
    public enum BacklightMode
    {
        Invalid = -1,
        Off = 0x00,
        Auto = 0x010,
        On = 0x20
    }
}
