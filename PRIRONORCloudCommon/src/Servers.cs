namespace PRIRONOR.Cloud.Common.Servers
{
    /// <summary>
    /// Which database server a ServerSettings selects.
    /// </summary>
    public enum MySql
    {
        Dev,
        Prod,
    }

    /// <summary>
    /// Cloud server the program talks to (CloudManager starts on MT5, or Production in the other
    /// copy of the program).
    /// </summary>
    public enum Environment
    {
        MT5,
        Production,
    }
}
