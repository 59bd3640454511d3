/*
 * Turns a TimeSpan into a printable grid row labelled with the delay resource text. The value is
 * in TimeSpan's default format, for example 00:01:30 for ninety seconds.
 */
namespace LORRIRIA
{
    internal sealed class DelayEntryGenerator : IGridEntryBuilder<System.TimeSpan>
    {
        public LORRIRIA.Printing.GridListEntry GenerateEntry(System.TimeSpan delay)
        {
            return new LORRIRIA.Printing.GridListEntry
            {
                Name = LORRIRIA.Properties.Resources.DelayColon, 
                Value = delay.ToString()
            };
        }
    }
}
