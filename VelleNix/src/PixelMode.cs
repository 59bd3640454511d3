/*
 * Names the normal and inverted pixel settings as byte values.
 */
namespace VelleNix
{
    public enum PixelMode
    {
        Normal = 0x00,
        Inverted = 0x01
    }
}
