namespace VelleNix
{
    /// <summary>
    /// An item stored in the program's database under a key.
    /// </summary>
    public interface IHaveDatabaseKey
    {
        long DatabaseKey { get; set; }
    }
}
