using System;

namespace PRIRONOR.Cloud.Common
{
    /// <summary>
    /// Named request parameters (query string, form body or none).
    /// </summary>
    public interface IParamSource
    {
        string[] AllKeys { get; }
        string SafeValue(string key);
        string SafeValue(Enum key);
    }
}
