/*
 * Names the two display settings, Auto and On, as byte values.
 */
namespace VelleNix
{
    public enum DisplayMode
    {
        Auto = 0x00,
        On = 0x80
    }
}
