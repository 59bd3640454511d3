/*
 * Units an alarm rule's threshold interval can be counted in.
 */
namespace LORRIRIA.Alarming
{
	public enum AlarmRuleThresholdInterval
	{
		Hours,

		Minutes,

		Seconds,

		Readings
	}
}
