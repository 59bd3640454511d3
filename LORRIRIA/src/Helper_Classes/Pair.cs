namespace LORRIRIA.Helper_Classes
{
    /// <summary>
    /// Two values kept together (MainWindow: a device of a wireless batch and whether its readings
    /// are shown).
    /// </summary>
    public class Pair<TFirst, TSecond>
    {
        public Pair(TFirst first, TSecond second)
        {
            First = first;
            Second = second;
        }

        public TFirst First { get; set; }

        public TSecond Second { get; set; }
    }
}
