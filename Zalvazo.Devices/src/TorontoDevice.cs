using System;
using System.Diagnostics;
using System.Text;
namespace Zalvazo.Devices
{
    using Exceptions;
    using NativeMethods;
    /// <summary>
    /// Class TorontoDevice.
    /// </summary>
    public class TorontoDevice: ZalvazoDevice, IDisposable
    {
        /// <summary>
        /// Characters trimmed from a decoded profile name: trailing space padding and NUL fill from
        /// the fixed 1024-byte reply.
        /// </summary>
        static readonly char[] WHITESPACE = { ' ', '\0' };
        Guid m_alias;
        Guid m_balias;
        bool m_cplModeOn;
        bool m_disposed = false;
        #region Construction
        /// <summary>
        /// Initializes a new instance of the <see cref="TorontoDevice"/> class.
        /// </summary>
        /// <param name="linkName">Name of the link.</param>
        public TorontoDevice(string linkName)
            : base(linkName)
        {
            this.m_alias = Guid.Empty;
            this.m_balias = Guid.Empty;
        }
        /// <summary>
        /// Finalizes an instance of the <see cref="TorontoDevice"/> class.
        /// </summary>
        ~TorontoDevice()
        {
            this.Dispose(false);
        }
        public static Guid InterfaceGuid
        {
            get { return new Guid(0x0c244c6f, 0x2c78, 0x4f0c, 0xa0, 0x36, 0x8d, 0xb0, 0xe9, 0x01, 0x2b, 0x27); }
        }
        #endregion
        #region Control Properties
        /// <summary>
        /// Gets the alias.
        /// </summary>
        /// <value>The alias.</value>
        public Guid Alias
        {
            get
            {
                // Guid.Empty marks "not yet read", so a failed read leaves it empty and the driver
                // is queried again on the next access. Open also resets this cache.
                if (this.m_alias == Guid.Empty)
                {
                    byte[] result = new byte[16];
                    if (this.SendIoctl(TorontoDeviceIoctls.GetAlias, new byte[0], 0, result, 16))
                    {
                        this.m_alias = new Guid(result);
                    }
                    else
                    {
                        this.m_alias = Guid.Empty;
                    }
                }
                return this.m_alias;
            }
        }
        /// <summary>
        /// Gets the base alias.
        /// </summary>
        /// <value>The base alias.</value>
        public Guid Balias
        {
            get
            {
                if (this.m_balias == Guid.Empty)
                {
                    byte[] result = new byte[16];
                    if (this.SendIoctl(TorontoDeviceIoctls.GetBalias, new byte[0], 0, result, 16))
                    {
                        this.m_balias = new Guid(result);
                    }
                    else
                    {
                        this.m_balias = Guid.Empty;
                    }
                }
                return this.m_balias;
            }
        }
        /// <summary>
        /// Gets a value indicating whether this instance is profile active.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is profile active; otherwise, <c>false</c>.
        /// </value>
        public bool IsProfileActive
        {
            get
            {
                byte[] result = new byte[4];
                bool activeProfile = false;
                // Any non-zero byte in the 4-byte reply means a profile is active. The same four
                // bytes serve as the profile identifier in GetProfile.
                if (this.SendIoctl(TorontoDeviceIoctls.IsProfileActive, new byte[0], 0, result, result.Length))
                {
                    if (result[0] != 0 ||
                        result[1] != 0 ||
                        result[2] != 0 ||
                        result[3] != 0)
                    {
                        activeProfile = true;
                    }
                }
                return activeProfile;
            }
        }
        /// <summary>
        /// Gets the version.
        /// </summary>
        /// <value>The version.</value>
        public VersionInfo Version
        {
            get
            {
                byte[] result = new byte[16];
                VersionInfo vi = null;
                // Four version fields, each built from four bytes of the 16-byte reply. Returns
                // null on failure.
                if (this.SendIoctl(TorontoDeviceIoctls.GetVersion, new byte[0], 0, result, result.Length))
                {
                    vi = new VersionInfo(
                            Helpers.BytesTouint(result[0], result[1], result[2], result[3]),
                            Helpers.BytesTouint(result[4], result[5], result[6], result[7]),
                            Helpers.BytesTouint(result[8], result[9], result[10], result[11]),
                            Helpers.BytesTouint(result[12], result[13], result[14], result[15]));
                }
                else
                {
                    PR("Version: Failed to get version.");
                }
                return vi;
            }
        }
        /// <summary>
        /// Gets or sets the profile.
        /// </summary>
        /// <value>The profile.</value>
        public string Profile
        {
            // Swallows every exception and returns an empty string, so an empty result does not
            // tell a failure apart from the absence of a profile.
            get
            {
                try
                {
                    return this.GetProfile();
                }
                catch
                {
                    // Profile property usage doesn't require an exception to be thrown.
                    return string.Empty;
                }
            }
            set
            {
                this.SetProfile(value);
            }
        }
        #endregion
        #region Static Methods
        /// <summary>
        /// Gets the active profile.
        /// </summary>
        /// <param name="linkName">Name of the link.</param>
        /// <returns>System.String.</returns>
        public static string GetActiveProfile(string linkName)
        {
            string profile = string.Empty;
            TorontoDevice device = null;
            try
            {
                device = new TorontoDevice(linkName);
                // The profile is only read when one is active; otherwise the result stays empty.
                if (device.IsProfileActive)
                {
                    profile = device.Profile;
                }
            }
            catch (DeviceException ex)
            {
                PR("GetActiveProfile: " + ex.Message);
            }
            // Dispose runs outside the try block, so it still runs after a caught DeviceException.
            // Other exception types escape without disposing.
            if (device != null)
            {
                device.Dispose();
            }
            return profile;
        }
        /// <summary>
        /// Sets the active profile.
        /// </summary>
        /// <param name="linkName">Name of the link.</param>
        /// <param name="file">The file.</param>
        public static void SetActiveProfile(string linkName, string file)
        {
            // The constructor call sits outside the try block, so its exceptions reach the caller.
            // Only a DeviceException from setting the profile is caught and logged.
            TorontoDevice device = new TorontoDevice(linkName);
            try
            {
                if (!string.IsNullOrEmpty(file))
                {
                    device.Profile = file;
                }
            }
            catch (DeviceException ex)
            {
                PR("SetActiveProfile: " + ex.Message);
            }
            device.Dispose();
        }
        /// <summary>
        /// Clears the profile.
        /// </summary>
        /// <param name="linkName">Name of the link.</param>
        public static bool ClearProfile(string linkName)
        {
            bool clear = false;
            try
            {
                TorontoDevice device = new TorontoDevice(linkName);
                clear = device.ClearProfile();
                device.Dispose();
            }
            catch
            {
                // this method doesn't require an exception to be thrown since it can fail and directly indicate that.
            }
            return clear;
        }
        /// <summary>
        /// Gets the alias.
        /// </summary>
        /// <param name="linkName">Name of the link.</param>
        /// <returns>GUID.</returns>
        public static Guid GetAlias(string linkName)
        {
            Guid alias = Guid.Empty;
            try
            {
                TorontoDevice device = new TorontoDevice(linkName);
                alias = device.Alias;
                device.Dispose();
            }
            catch
            {
                // this method doesn't require an exception to be thrown since it can fail and directly indicate that.
            }
            return alias;
        }
        /// <summary>
        /// Gets the balias.
        /// </summary>
        /// <param name="linkName">Name of the link.</param>
        /// <returns>GUID.</returns>
        public static Guid GetBalias(string linkName)
        {
            Guid balias = Guid.Empty;
            try
            {
                TorontoDevice device = new TorontoDevice(linkName);
                balias = device.Balias;
                device.Dispose();
            }
            catch
            {
                // this method doesn't require an exception to be thrown since it can fail and directly indicate that.
            }
            return balias;
        }
        /// <summary>
        /// Gets the driver version.
        /// </summary>
        /// <param name="linkName">Name of the link.</param>
        /// <returns>VersionInfo.</returns>
        public static VersionInfo GetDriverVersion(string linkName)
        {
            VersionInfo driverVersion = null;
            try
            {
                TorontoDevice device = new TorontoDevice(linkName);
                driverVersion = device.Version;
                device.Dispose();
            }
            catch
            {
                // this method doesn't require an exception to be thrown since it can fail and directly indicate that.
            }
            return driverVersion;
        }
        #endregion
        #region Public Methods
        /// <summary>
        /// Performs application-defined tasks associated with freeing, releasing, or resetting unmanaged resources.
        /// </summary>
        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }
        /// <summary>
        /// Opens the HANDLE of the device.
        /// </summary>
        /// <param name="async">if set to <c>true</c> [asynchronous].</param>
        /// <returns>true for success or false for failure.</returns>
        public override bool Open(bool async)
        {
            bool opened = false;
            // A new handle invalidates the cached alias GUIDs, forcing them to be re-read from the
            // driver.
            if (base.Open(async))
            {
                this.m_alias = Guid.Empty;
                this.m_balias = Guid.Empty;
                opened = true;
            }
            return opened;
        }
        /// <summary>
        /// Gets the profile.
        /// </summary>
        /// <returns>System.String.</returns>
        public string GetProfile()
        {
            byte[] result = new byte[4];
            if (this.SendIoctl(TorontoDeviceIoctls.IsProfileActive, new byte[0], 0, result, result.Length))
            {
                if (result[0] != 0 || result[1] != 0 ||
                    result[2] != 0 || result[3] != 0)
                {
                    // Request layout: bytes 0 to 3 hold 00 00 00 01, and bytes 4 to 7 hold the
                    // active profile ID returned by IsProfileActive.
                    byte[] parameter = new byte[8];
                    parameter[0] = 0;
                    parameter[1] = 0;
                    parameter[2] = 0;
                    parameter[3] = 1;
                    parameter[4] = result[0];
                    parameter[5] = result[1];
                    parameter[6] = result[2];
                    parameter[7] = result[3];
                    byte[] buffer = new byte[1024];
                    if (this.SendIoctl(TorontoDeviceIoctls.GetProfile, parameter, parameter.Length, buffer, buffer.Length))
                    {
                        // The first 6 bytes of the reply are skipped; the rest is decoded as
                        // UTF-16LE. Example: 1024 bytes give 1018 bytes, which is 509 characters
                        // before trimming.
                        byte[] profile = new byte[buffer.Length - 6];
                        for (int i = 0; i < profile.Length; i++)
                        {
                            profile[i] = buffer[i + 6];
                        }
                        string p = Encoding.Unicode.GetString(profile);
                        return p.Trim(WHITESPACE);
                    }
                }
            }
            return string.Empty;
        }
        public void SetProfile(string profile)
        {
            // A null or empty profile throws ArgumentNullException named "value", which matches
            // use through the Profile setter.
            if (string.IsNullOrEmpty(profile))
            {
                throw new ArgumentNullException("value");
            }
            // Layout: 00 00 00 01, then FF FF FF FF, then two zero bytes, then the UTF-16LE name
            // starting at offset 10, then two trailing bytes left at zero. Example: "ab" gives 12
            // + 4 = 16 bytes.
            byte[] parameter = new byte[12 + (profile.Length * 2)];
            parameter[0] = 0;
            parameter[1] = 0;
            parameter[2] = 0;
            parameter[3] = 1;
            parameter[4] = 0xff;
            parameter[5] = 0xff;
            parameter[6] = 0xff;
            parameter[7] = 0xff;
            parameter[8] = 0x00;
            parameter[9] = 0x00;
            byte[] unicode = Encoding.Unicode.GetBytes(profile);
            for (int i = 0; i < unicode.Length; i++)
            {
                parameter[10 + i] = unicode[i];
            }
            // The 4-byte reply from SetProfile is the ID that Activate expects in bytes 4 to 7.
            byte[] buffer = new byte[4];
            if (this.SendIoctl(TorontoDeviceIoctls.SetProfile, parameter, parameter.Length, buffer, buffer.Length))
            {
                byte[] activateParameters = new byte[8];
                activateParameters[0] = parameter[0];
                activateParameters[1] = parameter[1];
                activateParameters[2] = parameter[2];
                activateParameters[3] = parameter[3];
                activateParameters[4] = buffer[0];
                activateParameters[5] = buffer[1];
                activateParameters[6] = buffer[2];
                activateParameters[7] = buffer[3];
                if (this.SendIoctl(TorontoDeviceIoctls.Activate, activateParameters, activateParameters.Length, buffer, buffer.Length))
                {
                    return;
                }
            }
            // Reached when either the set step or the activate step fails, so a profile may be
            // stored on the device but not active.
            throw new DeviceException("SetProfile failed");
        }
        /// <summary>
        /// Clears the profile.
        /// </summary>
        /// <returns><c>true</c> if successfully clearing the profile, <c>false</c> otherwise.</returns>
        public bool ClearProfile()
        {
            // Same 00 00 00 01, FF FF FF FF header that SetProfile uses.
            byte[] arg = new byte[8];
            arg[0] = 0;
            arg[1] = 0;
            arg[2] = 0;
            arg[3] = 1;
            arg[4] = 0xff;
            arg[5] = 0xff;
            arg[6] = 0xff;
            arg[7] = 0xff;
            return this.SendIoctl(TorontoDeviceIoctls.Clear, arg, arg.Length, new byte[0], 0);
        }
        /// <summary>
        /// Starts the CPL mode.
        /// </summary>
        /// <returns><c>true</c> if successful, <c>false</c> otherwise.</returns>
        public bool StartCplMode()
        {
            // Stops any current CPL mode first. The stop is skipped when this instance has not
            // recorded CPL mode as on.
            this.StopCplMode();
            this.m_cplModeOn = this.SendIoctl(TorontoDeviceIoctls.StartCplMode, new byte[0], 0, new byte[0], 0);
            PR("StartCplMode: Control Panel Status = " + this.m_cplModeOn);
            return this.m_cplModeOn;
        }
        /// <summary>
        /// Stops the CPL mode.
        /// </summary>
        /// <returns><c>true</c> if successful, <c>false</c> otherwise.</returns>
        public bool StopCplMode()
        {
            if (!this.m_cplModeOn)
                return true;
            // The flag stays true when the stop IOCTL fails, so a later stop can retry.
            this.m_cplModeOn = !(this.SendIoctl(TorontoDeviceIoctls.StopCplMode, new byte[0], 0, new byte[0], 0));
            PR("StopCplMode: Control Panel Status = " + this.m_cplModeOn);
            return !this.m_cplModeOn;
        }
        /// <summary>
        /// Gets the current shift GUID.
        /// </summary>
        /// <returns>GUID.</returns>
        public Guid GetCurrentShiftGuid()
        {
            byte[] result = new byte[16];
            if (!this.SendIoctl(TorontoDeviceIoctls.GetCurrentShiftState, new byte[0], 0, result, result.Length))
            {
                PR("GetCurrentShiftGuid: failed");
            }
            // On failure the result is still converted, giving an all-zero GUID built from the
            // untouched buffer.
            return new Guid(result);
        }
        #endregion
        #region Dispose
        /// <summary>
        /// Releases unmanaged and - optionally - managed resources
        /// </summary>
        /// <param name="disposing"><c>true</c> to release both managed and unmanaged resources; <c>false</c> to release only unmanaged resources.</param>
        protected override void Dispose(bool disposing)
        {
            // The base Dispose is only called on explicit disposal; a finalizer pass merely marks
            // the object as disposed.
            if (!this.m_disposed)
            {
                if (disposing)
                {
                    base.Dispose(disposing);
                }
                this.m_disposed = true;
            }
        }
        #endregion
        #region Debug
        private static void PR(string msg)
        {
            Device.PR("TorontoDevice: ", msg);
        }
        #endregion        
    }
    class TorontoDeviceIoctls
    {
        TorontoDeviceIoctls()
        {}
        internal static uint SetProfile
        {
            get { return Kernel32.CtlCode(0xa00); }
        }
        internal static uint GetProfile
        {
            get { return Kernel32.CtlCode(0xa01); }
        }
        internal static uint Clear
        {
            get { return Kernel32.CtlCode(0xa02); }
        }
        internal static uint Activate
        {
            get { return Kernel32.CtlCode(0xa03); }
        }
        internal static uint GetAlias
        {
            get { return Kernel32.CtlCode(0xa06); }
        }
        internal static uint GetBalias
        {
            get { return Kernel32.CtlCode(0xa07); }
        }
        internal static uint GetVersion
        {
            get { return Kernel32.CtlCode(0xa08); }
        }
        internal static uint IsProfileActive
        {
            get { return Kernel32.CtlCode(0xa0a); }
        }
        internal static uint StartCplMode
        {
            get { return Kernel32.CtlCode(0xa0b); }
        }
        internal static uint StopCplMode
        {
            get { return Kernel32.CtlCode(0xa0c); }
        }
        internal static uint GetCurrentShiftState
        {
            get { return Kernel32.CtlCode(0xa12); }
        }
    }
}
