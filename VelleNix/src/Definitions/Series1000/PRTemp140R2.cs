using VelleNix.Channels;

namespace VelleNix.Definitions.Series1000
{
  /// <summary>
  /// PRTemp140R2: PR140R2 with the temperature channel that PRTemp140 puts before the pressure
  /// channel (no source of its own in the tree; written from PRTemp140 and PR140R2).
  /// </summary>
  internal class PRTemp140R2 : PR140R2
  {
    internal PRTemp140R2(ModelInformation modelInformation)
      : base(modelInformation)
    {
    }

    protected override void InitializeName()
    {
      Name = "PRTemp140-SB";
      Description = "Pressure Temperature Logger";
    }

    protected override void DefineChannels()
    {
      Channel temperatureChannel = new RealTempRTDChannel("Temp");
      temperatureChannel.SetSensorRange(-20, 140);
      ReadingByteLength = temperatureChannel.Length;
      MeasurementChannels.Add(temperatureChannel);

      var pressureChan = new KellerPressure((int)ModelInformation.Subtype);
      ReadingByteLength += pressureChan.Length;
      MeasurementChannels.Add(pressureChan);
    }
  }
}
