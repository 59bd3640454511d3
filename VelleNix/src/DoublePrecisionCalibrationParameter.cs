/*
 * Holds a calibration value as 8 bytes and converts between the raw bytes and Value with
 * BitConverter.
 */
using System;

namespace VelleNix
{
  internal class DoublePrecisionCalibrationParameter : CalibrationParameter
  {
    internal DoublePrecisionCalibrationParameter(int location, double defaultValue)
        : base(location, sizeof(double), Endianness.LittleEndian, defaultValue)
    {
    }

    protected override void TranslateToParameter(byte[] lConfigBytes)
    {
      // Reads from index 0, so the array needs at least 8 bytes.
      double lValue = BitConverter.ToDouble(lConfigBytes, 0);
      AssignValue(lValue, false);
    }
    protected override void TranslateToBytes()
    {
      ConfigBytes = BitConverter.GetBytes(Value);
    }
  }
}
