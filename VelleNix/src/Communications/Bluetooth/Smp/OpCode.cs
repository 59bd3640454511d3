/*
 * Each response code is its request code plus one: Read 0 gives ReadResponse 1.
 */
namespace VelleNix.Communications.Bluetooth.Smp
{
    internal enum OpCode
    {
        Read = 0,
        ReadResponse = 1,
        Write = 2,
        WriteResponse = 3
    }
}
