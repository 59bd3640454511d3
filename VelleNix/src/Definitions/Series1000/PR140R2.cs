/*
 * Models a pressure logger with a Keller pressure channel and an extra linearisation configuration
 * parameter. It can write the coefficients held in memory to the device and take a single
 * calibration reading. For the calibration reading, a command's reply is laid into a buffer sized
 * for all channels, and each channel then decodes its own slice in order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using VelleNix.Channels;
using VelleNix.Communications;
using VelleNix.Configuration;
using VelleNix.Properties;
using MTCommon.Extensions;
using static VelleNix.Configuration.ConfigurationParameter;
using static VelleNix.Configuration.Pressure140LinearisationConfigParameter;

namespace VelleNix.Definitions.Series1000
{
  /// <summary>
  /// Pressure-only variant of <see cref="PT101R2"/>
  /// </summary>
  [XmlDeviceAttribute("Keller PR140")]
  internal class PR140R2 : Device1000SeriesR2, IPressureLinearisationDevice
  {
    internal PR140R2(ModelInformation modelInformation)
      : base(modelInformation)
    {
    }

    /// <summary>
    /// Reads the coefficients from the in-memory parameter, which holds the values written by
    /// WriteLinearisationCoefficients.
    /// </summary>
    internal LinearisationCoefficients LinearisationCoefficients => ((Pressure140LinearisationConfigParameter)ConfigParameters[ConfigTypes.Linearisation]).Coefficients;

    #region Device Initialization

    #region InitializeDevice
    protected override void InitializeName()
    {
      Name = Resources.ModelNamePR140;
      Description = Resources.ModelDescriptionPR140;
    }

    protected override void InitializeIcon()
    {
      Icon = Properties.Resources.PR140_icon;
    }

    protected override void DefineChannels()
    {
      // The channel is built from the model subtype, and one reading is exactly one pressure
      // channel's length.
      var pressureChan = new KellerPressure((int)ModelInformation.Subtype);
      ReadingByteLength = pressureChan.Length;
      MeasurementChannels.Add(pressureChan);
    }

    /// <summary>
    /// <inheritdoc/>
    /// Adds <see cref="LinearisationCoefficients"/>
    /// </summary>
    protected override void LoadConfigParameters()
    {
      base.LoadConfigParameters();
      // The parameter is added after the base parameters so that it is present in every
      // configuration this model loads.
      ConfigParameters[ConfigTypes.Linearisation] = new Pressure140LinearisationConfigParameter(157);
    }
    #endregion
    #endregion

    #region API Calls

    /// <summary>
    /// Sets the coefficients for a PR140 to the internal EEPROM
    /// </summary>
    internal void WriteLinearisationCoefficients(bool _ResetDeviceAfterwards = true)
    {
      try
      {
        // The target collection is built from a copy of the current configuration bytes. The
        // in-memory parameter is cloned into it and serialized, so the write sends the edited
        // coefficients.
        var oldConfig = new ConfigParameterCollection((byte[])Configuration.Clone());
        var newConfig = oldConfig;
        newConfig[ConfigTypes.Linearisation] = ConfigParameters[ConfigTypes.Linearisation].Clone();
        newConfig[ConfigTypes.Linearisation].UpdateBytes();

        // Progress is set to two steps, but only the write step increments it.
        OperationProgress.Total = 2;
        ToggleConfiguration(true);

        if (_ResetDeviceAfterwards)
        {
          // The optional reset runs before the coefficients are written, not after.
          ResetDevice();
        }

        WriteConfigParam(newConfig[ConfigTypes.Linearisation], ConfigParameters[ConfigTypes.Linearisation]);
        IncrementProgress();
      }
      finally
      {
        // Progress is reset and change events are raised even when the write throws, so the UI
        // drops busy progress and re-reads the coefficients.
        OperationProgress.Reset();
        OnProgressChanged();
        OnStatusChanged();
        OnPropertyChanged(nameof(LinearisationCoefficients));
      }
    }

    /// <summary>
    /// Executes realtime command to get the reading values in the four channels of the device.
    /// </summary>
    internal virtual ReadingValue GetCalibrationReading()
    {
      if (CheckForDuplicate() != DevicePingReturn.DeviceConnectedOK)
      {
        throw new DeviceException(ExceptionsRes.DeviceNotFound);
      }

      //Calculate
      var now = DateTime.UtcNow;
      IEnumerable<Channel> channels = MeasurementChannels;
      var readings = new ReadingData[MeasurementChannels.Count];
      // When subtype bit 16 is clear, a four-byte raw channel and a diagnostic RTD temperature
      // channel follow the pressure channel. The reading array is enlarged to match.
      if (!ModelInformation.Subtype.BitTest(16))
      {
        channels = MeasurementChannels.Concat(new Channel[]
        {
          new GenericRawChannel(4),
          new RealTempRTDChannel("Real Temp RTD") { IsDiagnostic = true }
        });

        readings = new ReadingData[MeasurementChannels.Count + 2];
      }

      // The last two channels' combined length is passed to the command, matching the reply that
      // fills those channels.
      var offset = channels.Reverse().Take(2).Sum(b => b.Length);
      var bytes = new byte[] { 122 };

      if (Stream.SendCommandCollectResponse(new Command.CommandStruct(bytes, offset, 100, 1000, 3, true, true), out var returnBytes))
      {
        // The timestamp is the midpoint between sending and replying, rounded. A 40 ms round trip,
        // for example, is stamped 20 ms after the request.
        var capturedTime = now.AddTicks((DateTime.UtcNow - now).Ticks / 2).Round();
        var data = new byte[channels.Sum(b => b.Length)];
        // The reply (the raw pair, the last two channels) goes in after every other channel: after
        // this model's pressure channel.
        returnBytes.CopyTo(data, channels.Reverse().Skip(2).Sum(b => b.Length));
        // Bytes before the copied reply stay zero, so the pressure channel decodes from zeros;
        // each channel reads its own slice in order.
        int fieldIdx = 0, index = 0;
        foreach (var channel in channels)
        {
          var value = channel.TranslateBytesToReading(data, index);
          index += channel.Length;
          readings[fieldIdx++] = new ReadingData(value, ReadingStatus.OK, String.Empty);
        }

        return new ReadingValue(readings, capturedTime.ToLocalTime()) { Data = data };
      }

      // A failed or unanswered command ends in an exception; null is never returned.
      throw new DeviceException(ExceptionsRes.UnableToGetCalibrationReading);
    }
    #endregion

    #region IPressureLinearisationDevice
    LinearisationCoefficients IPressureLinearisationDevice.LinearisationCoefficients => LinearisationCoefficients;
    void IPressureLinearisationDevice.WriteLinearisationCoefficients(bool _ResetDeviceAfterwards) => WriteLinearisationCoefficients(_ResetDeviceAfterwards);
    ReadingValue IPressureLinearisationDevice.GetCalibrationReading() => GetCalibrationReading();
    #endregion
  }
}
