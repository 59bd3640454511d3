/*
 * Contract for alarm parts that can return a basic clone of themselves.
 */
namespace LORRIRIA.Alarming
{
	public interface IAlarmPart
	{
		IAlarmPart GetBasicClone();
	}
}
