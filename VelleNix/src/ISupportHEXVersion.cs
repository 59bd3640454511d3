namespace VelleNix
{
    /// <summary>
    /// Marks a bootloader that loads its firmware from an Intel HEX image.
    /// </summary>
    internal interface ISupportHEXVersion
    {
    }
}
