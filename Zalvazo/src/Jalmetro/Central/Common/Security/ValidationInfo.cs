/*
 * Gathers account details plus a snapshot of the local machine, which the constructor builds into
 * an OperatingSystemInfo. The snapshot covers CPU name, .NET version, total memory, display
 * adapter, browser version and installed revision, and OSInfo exposes it read-only. The private
 * and beta access flags pair an in-memory value with a copy saved under the current user's
 * settings key. Which of the two answers depends on the static Validator.LoggedIn.
 */
using System;
using System.Runtime.InteropServices;
using Microsoft.Win32;
using System.Management;

namespace Jalmetro.Central.Common.Security
{
	public sealed class ValidationInfo
	{
		/// <summary>
		/// Mirrors the native MEMORYSTATUSEX layout field for field. Sequential layout keeps the
		/// order the kernel32 call writes into, so fields must not be reordered or retyped.
		/// </summary>
		[StructLayout(LayoutKind.Sequential)]
		private struct MEMORYSTATUSEX
		{
			public uint dwLength;
			public uint dwMemoryLoad;
			public ulong ullTotalPhys;
			public ulong ullAvailPhys;

			public ulong ullTotalPageFile;
			public ulong ullAvailPageFile;

			public ulong ullTotalVirtual;
			public ulong ullAvailVirtual;
			public ulong ullAvailExtendedVirtual;
		}

		[System.Runtime.InteropServices.DllImport("kernel32.dll")]
		private static extern int GlobalMemoryStatusEx(ref MEMORYSTATUSEX MemoryStatus);

		private string _Email = "";
		private string _NickName = "";
		private string _Password = "";
		private string _FirstName = "";
		private string _LastName = "";
        private string _ValidationToken = "";
        private DateTime _TokenExpiration = DateTime.MinValue;
		private string _TokenBooster = string.Empty;
		private string _PopularNetwork = "";
		private OperatingSystemInfo _OSInfo = new OperatingSystemInfo();

		private int _AccountID = 0;
		private bool _EmailValidated = false;

		private bool _PrivateAccessAllowed = false;
		private bool _BetaAccessAllowed = false;
		private bool _LoggedIn = false;

		/// <summary>
		/// Starts as an empty list, and _RegistrationsListSetUp stays false until the Registrations
		/// setter runs. This lets callers tell the default list from an assigned one.
		/// </summary>
		RegistrationsList _Registrations = new RegistrationsList();
		private bool _RegistrationsListSetUp = false;

		public ValidationInfo()
		{
			// Try and find out about what OS exactly we're running on.
			_OSInfo = new OperatingSystemInfo();

			_OSInfo.OSVersion = Environment.OSVersion.VersionString;
            
            using (RegistryKey regKey = Registry.LocalMachine.OpenSubKey("HARDWARE\\DESCRIPTION\\System\\CentralProcessor\\0"))
            {
                // Takes the CPU name from processor 0's ProcessorNameString value. GetValue
                // returns null when that value is absent, which leaves CPU null.
                _OSInfo.CPU = (string)regKey.GetValue("ProcessorNameString");
            }
            
            // Try and figure out the highest version of .Net framework installed:
            using (RegistryKey v35Key = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\NET Framework Setup\NDP\" + "v3.5"))
            {
                // Probes the v3.5, v3.0 and v2.0.50727 setup keys in that order and records the
                // first one that exists. If none exists, DotNetVersion keeps OperatingSystemInfo's
                // own default.
                if (v35Key != null)
                {
                    _OSInfo.DotNetVersion = "3.5";
                }
                else
                {
                    using (RegistryKey v30Key = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\NET Framework Setup\NDP\" + "v3.0"))
                    {
                        if (v30Key != null)
                        {
                            _OSInfo.DotNetVersion = "3.0";
                        }
                        else
                        {
                            // .Net 2
                            using (RegistryKey v20Key = Registry.LocalMachine.OpenSubKey("SOFTWARE\\Microsoft\\NET Framework Setup\\NDP\\" + "v2.0.50727"))
                            {
                                if (v20Key != null)
                                {
                                    _OSInfo.DotNetVersion = "2.0.50727";
                                }
                            }
                        }
                    }
                }
            }

			// Get the total physical memory.
			MEMORYSTATUSEX memStatus = new MEMORYSTATUSEX();
			// GlobalMemoryStatusEx needs dwLength set to the structure size before the call.
			// Marshal.SizeOf measures the layout declared above.
			memStatus.dwLength = (uint)Marshal.SizeOf(memStatus);

			GlobalMemoryStatusEx(ref memStatus);
			// Only total physical memory is kept, converted by Utils.Bytes2Size, and the other
			// filled fields are ignored.
			_OSInfo.Memory = Utils.Bytes2Size(memStatus.ullTotalPhys);
     
            // Try and obtain the GPU type:

            using (RegistryKey regKey = Registry.LocalMachine.OpenSubKey("HARDWARE\\DEVICEMAP\\VIDEO"))
            {
                if (regKey != null)
                {
                    try
                    {
                        // MaxObjectNumber defaults to -1, so the loop body never runs when the
                        // value is missing. For MaxObjectNumber 1, the loop checks \Device\Video0
                        // and \Device\Video1.
                        int maxDevices = (int)regKey.GetValue("MaxObjectNumber", -1);
                        for (int i = 0; i <= maxDevices; i++)
                        {
                            try
                            {
                                string devKeyName = (string)regKey.GetValue(@"\Device\Video" + i.ToString());

                                if (String.IsNullOrEmpty(devKeyName))
                                    continue;

                                // Drops the first three backslash-separated parts so the rest
                                // opens under LocalMachine. For example,
                                // \Registry\Machine\SYSTEM\X splits into empty, Registry, Machine,
                                // SYSTEM and X, and rejoining from index 3 gives SYSTEM\X.
                                string[] devPath = devKeyName.Split('\\');
                                if (devPath.Length <= 3)
                                    continue;

                                RegistryKey rootDevKey = Registry.LocalMachine.OpenSubKey(
                                                                string.Join("\\", devPath, 3, devPath.Length - 3));

                                try
                                {
                                    if (rootDevKey != null)
                                    {
                                        // If not mirror driver, we found our root device

                                        int mirror = (int)rootDevKey.GetValue("MirrorDriver", 0);

                                        // Mirror drivers are skipped. The continue still passes
                                        // through the finally block, so the key is closed.
                                        if (mirror != 0)
                                            continue;

                                        // Prefers Device Description and falls back to DriverDesc
                                        // when the first value is absent.
                                        _OSInfo.GPU = (string)rootDevKey.GetValue("Device Description");

                                        if(_OSInfo.GPU == null)
                                            _OSInfo.GPU = (string)rootDevKey.GetValue("DriverDesc");

                                        // Exit if not remote display device:
                                        if (_OSInfo.GPU != null && !_OSInfo.GPU.StartsWith("RDP", StringComparison.Ordinal))
                                        {
                                            // The first named adapter whose description does not
                                            // start with RDP (ordinal, case-sensitive) ends the
                                            // search with GPU set.
                                            break;
                                        }

                                        // RDP adapters and nameless ones reset GPU to null, so a
                                        // later device, or none, decides the final value.
                                        _OSInfo.GPU = null; // Set back to null if not found.
                                    }
                                }
                                finally
                                {
                                    if (rootDevKey != null) rootDevKey.Close();
                                }
                            }
                            catch (Exception ex)
                            {
                                // An error on one device, such as a MirrorDriver value that is not
                                // an int, is logged and the loop moves on to the next number.
                                Logger.Error.Log("Getting GPU registry data: inner", ex);
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        // Failures outside a single device, such as reading MaxObjectNumber, are
                        // logged and end the GPU search without aborting construction.
                        Logger.Error.Log("Getting GPU registry data: outter", ex);
                    }
                }
            }

            // Detect browser version
            RegistryKey browserRegKey = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\Internet Explorer");
            // BrowserVersion comes from the Internet Explorer key's Version value and stays unset
            // if the key is missing.
            try
            {
                if (browserRegKey != null)
                    _OSInfo.BrowserVersion = (string)browserRegKey.GetValue("Version");
            }
            finally
            {
                if (browserRegKey != null) browserRegKey.Close();
            }

            _OSInfo.ImpulseBuild = Settings.InstalledImpulseRevision.ToString();
            _OSInfo.ImpulseVersion = Settings.InstalledImpulseRevision.ToString();
		}

		public int AccountID
		{
			get { return _AccountID; }
			set { _AccountID = value; }
		}

		public string Email
		{
			get { return _Email; }
			set { _Email = value; }
		}

		public bool EmailValidated
		{
			get { return _EmailValidated; }
			set { _EmailValidated = value; }
		}

		public string NickName
		{
			get { return _NickName; }
			set { _NickName = value; }
		}

		public string Password
		{
			get { return _Password; }
			set { _Password = value; }
		}

		public string FirstName
		{
			get { return _FirstName; }
			set { _FirstName = value; }
		}

		public string LastName
		{
			get { return _LastName; }
			set { _LastName = value; }
		}

		public string PopularNetwork
		{
			get { return _PopularNetwork; }
			set { _PopularNetwork = value; }
		}

		public DateTime TokenExpiration
		{
			get { return _TokenExpiration; }
			set { _TokenExpiration = value; }
		}

		public string TokenBooster
		{
			get { return _TokenBooster; }
			set { _TokenBooster = value; }
		}

		public string ValidationToken
		{
			get { return _ValidationToken; }
			set { _ValidationToken = value; }
		}

		public OperatingSystemInfo OSInfo
		{
			get { return _OSInfo; }
		}

        /// <summary>
        /// Saved under the current user's settings key as the value TestServerAllowedLast, and the
        /// getter returns false when it is absent. Setting true writes the value and setting false
        /// deletes it, so false and missing mean the same.
        /// </summary>
        public static bool PrivateAccessAllowed_Last
        {
            get { return Utils.SettingsHelp.LoadCU("SOFTWARE\\Jalmetro\\ComponentManager\\Settings", "TestServerAllowedLast", false); }
            set
            {
                if (value)
                    Utils.SettingsHelp.SaveCU("SOFTWARE\\Jalmetro\\ComponentManager\\Settings", "TestServerAllowedLast", value);
                else
                    Utils.SettingsHelp.DeleteValueCU("SOFTWARE\\Jalmetro\\ComponentManager\\Settings", "TestServerAllowedLast");
            }
        }

        public static bool BetaAccessAllowed_Last
        {
            get { return Utils.SettingsHelp.LoadCU("SOFTWARE\\Jalmetro\\ComponentManager\\Settings", "BetaAccessAllowedLast", false); }
            set 
            {
                if (value)
                    Utils.SettingsHelp.SaveCU("SOFTWARE\\Jalmetro\\ComponentManager\\Settings", "BetaAccessAllowedLast", value);
                else
                    Utils.SettingsHelp.DeleteValueCU("SOFTWARE\\Jalmetro\\ComponentManager\\Settings", "BetaAccessAllowedLast");
            }
        }

        /// <summary>
        /// When Validator.LoggedIn is true, the in-memory field answers; otherwise the last saved
        /// value does. The check uses the static Validator.LoggedIn, not this object's LoggedIn
        /// property.
        /// </summary>
        public bool PrivateAccessAllowed
		{
			get 
            {
                if ( Common.Security.Validator.LoggedIn )
				    return _PrivateAccessAllowed;
                else
                    return PrivateAccessAllowed_Last;
            }
			set 
            { 
                _PrivateAccessAllowed = value;
                // The field is always updated, but only a set made while logged in reaches the
                // registry. A value set while logged out stays hidden from the getter until
                // Validator.LoggedIn turns true.
                if ( Common.Security.Validator.LoggedIn )
                    PrivateAccessAllowed_Last = value;
            }
		}

        /// <summary>
        /// Uses the same logged-in split and saving rules as PrivateAccessAllowed, with the beta
        /// field and BetaAccessAllowed_Last.
        /// </summary>
        public bool BetaAccessAllowed
        {
            get
            {
                if ( Common.Security.Validator.LoggedIn )
                {
                    return this._BetaAccessAllowed;
                }
                else
                {
                    return BetaAccessAllowed_Last;
                }
            }
            set
            {
                _BetaAccessAllowed = value;
                if (Common.Security.Validator.LoggedIn)
                    BetaAccessAllowed_Last = value;
            }
        }
		
		public bool LoggedIn
		{
			get { return _LoggedIn; }
			set { _LoggedIn = value; }
		}

		public bool RegistrationsListSetUp
		{
			get { return _RegistrationsListSetUp; }
		}

		public RegistrationsList Registrations
		{
			get { return _Registrations; }
			// Any assignment, even null, marks the list as set up, and the flag never returns to
			// false.
			set { _RegistrationsListSetUp = true; _Registrations = value; }
		}
	}
}
