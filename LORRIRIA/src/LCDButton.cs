/*
 * LCD buttons, each a distinct single bit, together covering all eight bits of one byte.
 */
namespace LORRIRIA
{
	public enum LCDButton
	{
		F1 = 0x20,
		F2 = 0x10,
		F3 = 0x01,
		F4 = 0x02,
		Up = 0x40,
		Down = 0x80,
		OK = 0x08,
		Escape = 0x04
	}
}
