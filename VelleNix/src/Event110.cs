/*
 * Event101 variant with a reading-synchronous clock, 1024-byte minimum packet size, and its own
 * name and icon.
 */
using VelleNix.Configuration;
using VelleNix.Properties;

namespace VelleNix
{
  internal class Event110 : Event101
  {
    internal Event110(ModelInformation lModelInformation) : base(lModelInformation) 
    {
      Features.RealTimeClockType = RealTimeClockType.ReadingSynchronous;
      MinPacketSize = 1024;
    }
    protected override void InitializeName()
    {
      // The base runs first, so this name replaces whatever it set.
      base.InitializeName();
      Name = "Event 110";
    }
    protected override void InitializeIcon() => Icon = Resources._110;
  }
}
