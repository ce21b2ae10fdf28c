/*
 * Carries the device, slot byte, file name and name for one profile upload; all four are set once
 * in the constructor and are read-only afterwards.
 */
using System;
using Zalvazo.Devices;

namespace Zalvazo.StoredProfiler
{
    public class ProfileUploadedEventArgs : EventArgs
    {
        public ProfileUploadedEventArgs(HidDevice device, byte slot, String filename, String name)
        {
            Device = device;
            Slot = slot;
            Filename = filename;
            Name = name;
        }
        
        public HidDevice Device { get; private set; }
        public byte Slot { get; private set; }
        public String Filename { get; private set; }
        public String Name { get; private set; }
    }
}
