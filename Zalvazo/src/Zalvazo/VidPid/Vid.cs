/*
 * Names two 16-bit identifier values as ushort constants, in the same form as Pid.
 */
namespace Zalvazo.VidPid
{
    public class Vid
	{
        public Vid() { }

        public const ushort Zalvazo = 0x6A3;
        public const ushort GalraZo = 0x0738;

	}
}
