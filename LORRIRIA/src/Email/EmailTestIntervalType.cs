namespace LORRIRIA.Email
{
    /// <summary>
    /// The unit of the interval between e-mail settings tests.
    /// </summary>
    public enum EmailTestIntervalType
    {
        Minutes,
        Hours,
        Days
    }
}
