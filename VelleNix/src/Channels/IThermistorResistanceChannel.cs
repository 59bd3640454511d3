namespace VelleNix.Channels
{
    /// <summary>
    /// A channel that reads a thermistor's resistance and converts it with Steinhart-Hart coefficients.
    /// </summary>
    public interface IThermistorResistanceChannel
    {
        double[] SteinhartHartCoefficients { get; }
    }
}
