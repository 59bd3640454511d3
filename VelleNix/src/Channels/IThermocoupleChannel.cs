using VelleNix.Configuration;

namespace VelleNix.Channels
{
    /// <summary>
    /// A channel that reads a thermocouple of a given type.
    /// </summary>
    public interface IThermocoupleChannel
    {
        ThermocoupleTypes ThermocoupleType { get; }
    }
}
