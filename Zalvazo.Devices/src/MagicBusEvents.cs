using System;

namespace Zalvazo.Devices
{
    /// <summary>
    /// Type ids of the string events a profile sends (StringAction "type").
    /// </summary>
    public static class MagicBusEvents
    {
        /// <summary>
        /// Launch a program (shell execute): the string is its command line.
        /// </summary>
        public static readonly Guid AppLaunch = new Guid(0xc9a025f1, 0xb461, 0x4e9d, 0xa6, 0x0a, 0x91, 0x1e, 0x02, 0xe0, 0x80, 0xeb);

        /// <summary>
        /// A string handed on as it is. No file names its value; this one is new.
        /// </summary>
        public static readonly Guid GenericEvent = new Guid("64de4e41-ecec-4eba-91df-7809133dc7f0");
    }
}
