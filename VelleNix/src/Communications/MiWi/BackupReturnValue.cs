namespace VelleNix.Communications.MiWi
{
    /// <summary>
    /// Return codes of a network diagnostic task; any other code is a failure the task defines.
    /// </summary>
    internal enum BackupReturnValue
    {
        Success = 0,
    }
}
