/*
 * Names 16-bit identifier values as public ushort constants, one per device name.
 */
namespace Zalvazo.VidPid
{
    public class Pid
    {
        /// <summary>
        /// The class holds only constants, so an instance carries no data; the values are reached
        /// through the type name, such as Pid.RAT3.
        /// </summary>
        public Pid() { }

        /// <summary>
        /// Being const, each value is copied into calling code when it is compiled, so changing one
        /// here needs those callers rebuilt as well. No two constants in this class share a value.
        /// </summary>
        public const ushort BIP = 0x0B4E;

        public const ushort FirmwareUpdate = 0x505F;

        public const ushort STRIKE7 = 0x8109;

        public const ushort STRIKE3 = 0x1112;
        public const ushort STRIKE_TE = 0x1113;

        public const ushort MOUS9 = 0x1715;

        public const ushort RATm = 0x1710;
        public const ushort RATTE = 0x1704;
        public const ushort RAT_TE_43725 = 0x1725;
        public const ushort MMOTE = 0x1714;

        public const ushort OfficeRATM = 0x1717;
        public const ushort OfficeRAT = 0x1724;

        public const ushort RAT_Pro_X = 0x1718;
        public const ushort RAT_Pro_S = 0x1722;
        public const ushort RAT1_PMW3320 = 0x1726;
        public const ushort RAT1_PAW3204 = 0xA726;


        public const ushort RAT3 = 0x0CCC;
        public const ushort RAT3_3500 = 0x0CD3;
        public const ushort RAT3_GalraZo = 0x1703;

        public const ushort RAT4 = 0x1731;
        public const ushort RAT6 = 0x1732;
        public const ushort RAT8 = 0x1733;

        public const ushort CTRLR_BLE = 0x5263;
        public const ushort CTRLR_BT = 0x5266;

        public const ushort CTRLR_QUAVILOR = 0x5250;


        public const ushort LYNX9 = 0x5267;

        public const ushort LYNX3 = 0x5269;

        public const ushort X55_RhinoStick = 0x2215;
        public const ushort X55_RhinoThrottle = 0xA215;

        public const ushort X56_RhinoStick  = 0x2221;
        public const ushort X56_RhinoThrottle  = 0xA221;

        /// <summary>
        /// Has a group interface (GroupedDevice) beside its programmable one.
        /// </summary>
        public const ushort ProFlightCombatPedals = 0x0764;

    }
}
