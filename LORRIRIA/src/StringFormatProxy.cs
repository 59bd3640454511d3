namespace LORRIRIA
{
    /// <summary>
    /// A named resource the dialogs' views declare (x:Key and x:Name), one per text they format.
    /// Nothing reads a member of it.
    /// </summary>
    public class StringFormatProxy
    {
    }
}
