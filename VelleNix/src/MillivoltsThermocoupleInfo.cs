/*
 * Lazily creates one shared thermocouple description for raw millivolt input, handed out through
 * Instance with double-checked locking so concurrent first calls still get the same object.
 */
using System;
using System.ComponentModel.Design.Serialization;

namespace VelleNix
{
  internal sealed class MillivoltsThermocoupleInfo : ThermocoupleInfo
  {
    /// <summary>
    /// Plain millivolts over the ±75 mV input, the range thermocouple channels start with.
    /// </summary>
    private MillivoltsThermocoupleInfo()
        : base(Configuration.ThermocoupleTypes.Millivolts, -75, 75, 0.0005, Units.TCMillivolts.Instance)
    {
    }

    #region Instance

    /// <summary>
    /// Marked volatile so a reader outside the lock sees the fully constructed object.
    /// </summary>
    private static volatile MillivoltsThermocoupleInfo instance;
    private static object syncRoot = new Object();

    internal static MillivoltsThermocoupleInfo Instance
    {
      get
      {
        if (instance == null)
        {
          lock (syncRoot)
          {
            // Checked again under the lock so a thread that waited does not build a second
            // instance.
            if (instance == null)
              instance = new MillivoltsThermocoupleInfo();
          }
        }
        return instance;
      }
    }
    #endregion Instance
  }
}
