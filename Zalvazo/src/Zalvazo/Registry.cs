using System;
using Microsoft.Win32;

namespace Zalvazo
{
    /// <summary>
    /// The program's settings under HKEY_CURRENT_USER.
    /// </summary>
    public static class Registry
    {
        private const string STARTUP_PROFILES_KEY = @"Software\Calbelia\Configuration\StartupProfiles";

        /// <summary>
        /// A writable open creates the key when it is missing; a read-only open returns null for a
        /// missing key.
        /// </summary>
        public static RegistryKey OpenKey(string key, bool writable)
        {
            key = key.Trim(new char[] { '\\' });
            if (writable)
            {
                return Microsoft.Win32.Registry.CurrentUser.CreateSubKey(key, RegistryKeyPermissionCheck.ReadWriteSubTree);
            }
            return Microsoft.Win32.Registry.CurrentUser.OpenSubKey(key);
        }

        /// <summary>
        /// True when the key holds a string value of that name; value is left as it was otherwise.
        /// </summary>
        public static bool GetString(RegistryKey key, string name, ref string value)
        {
            string found = (key == null) ? null : key.GetValue(name) as string;
            if (found == null)
            {
                return false;
            }
            value = found;
            return true;
        }

        /// <summary>
        /// The profile saved to load at startup on the device with this alias.
        /// </summary>
        public static bool GetStartupProfile(Guid alias, ref string profile)
        {
            RegistryKey key = OpenKey(STARTUP_PROFILES_KEY, false);
            bool found = GetString(key, alias.ToString(), ref profile);
            if (key != null)
            {
                key.Close();
            }
            return found;
        }
    }
}
