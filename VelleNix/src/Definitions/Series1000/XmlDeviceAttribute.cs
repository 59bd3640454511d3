using System;

namespace VelleNix.Definitions.Series1000
{
  /// <summary>
  /// Names the device description a model class stands for.
  /// </summary>
  [AttributeUsage(AttributeTargets.Class, Inherited = false)]
  internal sealed class XmlDeviceAttribute : Attribute
  {
    internal XmlDeviceAttribute(string deviceName)
    {
      DeviceName = deviceName;
    }

    /// <summary>
    /// The device description name, or null for none.
    /// </summary>
    internal string DeviceName { get; }
  }
}
