namespace VelleNix
{
    /// <summary>
    /// A device whose logging settings the program may change while it reads in real time.
    /// </summary>
    public interface ILoggingConfiguration
    {
    }
}
