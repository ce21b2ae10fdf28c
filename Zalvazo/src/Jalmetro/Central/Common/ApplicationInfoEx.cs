/*
 * Describes an application's install state by pairing a network's catalog entry with its
 * application entry and reading values such as version, type, path, executable and update date
 * through RegistryKeyOrIniFile. That wrapper reads either an HKLM registry key or, for the
 * "impulse" network ID, a per-application INI file. AppKeyLM_R and AppKeyLM_RW build a fresh
 * wrapper on every property access, and each caller disposes it. Derived values are memoized per
 * instance in CachedValue entries stamped with a static index, and ResetStatusCache advances that
 * index so every instance recomputes on its next read. ApplicationsList and ApplicationInfoLite
 * are XML-serializable containers for catalog data.
 */
using System;
using System.Security;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using Microsoft.Win32;
using System.Runtime.InteropServices;
using System.Xml.Serialization;
using System.Text;
using System.IO;

namespace Jalmetro.Central.Common
{
	/// <summary>
	/// Base pairing of a network and an application; the parameterless constructor lets
	/// XmlSerializer create it, and Valid is true only when both halves are set.
	/// </summary>
	[Serializable()]
	public class ApplicationNetworkPair
	{
		private NetworkInfo _Network;
		private ApplicationInfo _Application;

		public ApplicationNetworkPair()
		{
		}
	
		public ApplicationNetworkPair(NetworkInfo Network, ApplicationInfo Application)
		{
			this._Network = Network;
			this._Application = Application;
		}
		public NetworkInfo Network
		{
			get
			{
				return _Network;
			}
			set
			{
				_Network = value;
			}
		}
		public ApplicationInfo Application
		{
			get
			{
				return _Application;
			}
			set
			{
				_Application = value;
			}
		}
		[XmlIgnore]
		public bool Valid 
		{ 
			get 
			{
				return Network != null && Application != null;
			} 
		}
	}

	[Serializable()]
	[System.Xml.Serialization.XmlRoot("Application")]
	public sealed class ApplicationInfoEx : ApplicationNetworkPair
	{
		/// <summary>
		/// Shared generation counter for every CachedValue on every instance; a cached entry is
		/// used only while its stamp equals this value.
		/// </summary>
		private static int CacheIndex = 1;

		/// <summary>
		/// Set to true by the two-argument constructor when the network ID is "impulse"; it then
		/// routes both key accessors to an INI file instead of the registry.
		/// </summary>
		public bool UsesAlternativeVersionInformationSource = false;

		/// <summary>
		/// Gives registry and INI storage one GetValue/SetValue surface; exactly one backend is
		/// used, chosen by which constructor built it.
		/// </summary>
		public sealed class RegistryKeyOrIniFile : IDisposable
		{
			private RegistryKey Key = null;
			/// <summary>
			/// A null registry key with no INI path means nothing can be read, which is how a
			/// missing registry key turns into empty reads and ignored writes.
			/// </summary>
			private bool Valid { get { return (this.Key != null || 0 != IniFile.Length); } }
			public RegistryKeyOrIniFile(RegistryKey Key)
			{
				this.Key = Key;
			}
			[DllImport("kernel32")]
			static extern int WritePrivateProfileString(string section, string key, string val, string filePath);
			[DllImport("kernel32")]
			static extern int GetPrivateProfileString(string section, string key, string def, StringBuilder retVal, int size, string filePath);
			[DllImport("kernel32")]
			static extern int GetPrivateProfileInt(string section, string key, int def, string filePath);

			private string IniFile = String.Empty;
			private string IniSection = String.Empty;

			public RegistryKeyOrIniFile(string IniPath, string IniSection)
			{
				this.IniFile = IniPath;
				this.IniSection = IniSection;
        GC.SuppressFinalize(this);
			}
			/// <summary>
			/// Returns an empty string, not DefaultValue, when the wrapper is invalid; a registry
			/// value is cast to string, and an INI lookup gets DefaultValue back from the API when
			/// the key is absent.
			/// </summary>
			public string GetValue(string Name, string DefaultValue)
			{
				if(!Valid)
				{
					return String.Empty;
				}
				if(Key != null)
				{
					return (string)Key.GetValue(Name, DefaultValue);
				}
				else
				{
					// INI values are read into a 5000-character buffer, so longer values come back
					// cut to that size.
					StringBuilder sb = new StringBuilder(5000);
					GetPrivateProfileString(IniSection, Name, DefaultValue, sb, 5000, this.IniFile);
					return sb.ToString();
				}
			}
			/// <summary>
			/// For the registry a null Value deletes the value without throwing if it is missing;
			/// for an INI file null is written as an empty string, since the section entry cannot
			/// be removed this way.
			/// </summary>
			public void SetValue(string Name, string Value)
			{
				if(!Valid)
				{
					return;
				}
				if(Key != null)
				{
					if(Value == null)
					{
						Key.DeleteValue(Name, false);
					}
					else
					{
						Key.SetValue(Name, Value);
					}
				}
				else
				{
					if (Value == null) Value = String.Empty;
					WritePrivateProfileString(IniSection, Name, Value, IniFile);
				}
			}
			/// <summary>
			/// Closes the key once and clears it, so further Close or Dispose calls do nothing;
			/// INI-backed wrappers hold no handle.
			/// </summary>
			public void Close()
			{
				if(Key != null)
				{
					Key.Close();
					Key = null;
				}
			}
			public void Dispose()
			{
				Close();
        GC.SuppressFinalize(this);
			}
		}

		public ApplicationInfoEx()
		{
		}
		
		public static int GetStatusCacheIndex()
		{
			return CacheIndex;
		}
		/// <summary>
		/// Invalidates every cached status at once; for example, an entry stamped 1 is recomputed
		/// on the first read after this moves the index to 2.
		/// </summary>
		public static void ResetStatusCache()
		{
			CacheIndex++;
		}

		/// <summary>
		/// Builds an entry for a user-made shortcut with only an application; Network stays null,
		/// so Valid is false and the install-state properties return their empty or false defaults.
		/// </summary>
		public static ApplicationInfoEx CreateManualShortcut(string Name, object DockShortcutData)
		{
			var x = new ApplicationInfoEx();
			x.Application = new ApplicationInfo();
			x.Application.Name = Name;
			x.Application.DockShortcutData = DockShortcutData;
			return x;
		}

		public ApplicationInfoEx(ApplicationNetworkPair Pair) : this(Pair.Network, Pair.Application)
		{
		}
		
		/// <summary>
		/// Only a valid pair with network ID "impulse" switches to the INI source; all other pairs
		/// use the registry.
		/// </summary>
		public ApplicationInfoEx(NetworkInfo Network, ApplicationInfo Application) : base(Network, Application)
		{
			this.UsesAlternativeVersionInformationSource = false;
			if (Valid)
			{
				if (Network.NetworkID == "impulse")
				{
					UsesAlternativeVersionInformationSource = true;
				}
			}
		}

		/// <summary>
		/// Read-only accessor: returns null when the pair is invalid or, for registry storage, when
		/// RegistrationKey is empty. Otherwise the path is
		/// SOFTWARE\Jalmetro\RegKey\RegistrationKey, or SOFTWARE\Jalmetro\RegistrationKey when the
		/// network has no RegKey.
		/// </summary>
		public RegistryKeyOrIniFile AppKeyLM_R
		{
			get
			{
				if (!Valid)
				{
					return null;
				}

				if (UsesAlternativeVersionInformationSource)
				{
					return new RegistryKeyOrIniFile(Constants.Dirs.InstalledXMLDir + @"\" + Application.ApplicationID + ".ini", "ApplicationInformation");
				}
				else if (Application.RegistrationKey.Length == 0)
				{
					return null;
				}
				string key = String.Empty;
				if (Network.RegKey != null && Network.RegKey.Length != 0)
				{
					// For "sds" the nested key wins if it exists, then the single-level key, and
					// the nested name is used when neither exists.
					if (Network.NetworkID == "sds")
					{
						// So first check if the key exists
						string single_key_name = @"SOFTWARE\Jalmetro\" + Application.RegistrationKey;
						string nested_key_name = @"SOFTWARE\Jalmetro\" + Network.RegKey + @"\" + Application.RegistrationKey;
						using (RegistryKey App_SingleEntry = Registry.LocalMachine.OpenSubKey(single_key_name, false), App_NestedEntry = Registry.LocalMachine.OpenSubKey(nested_key_name, false))
						{
							if (App_NestedEntry != null)
							{
								key = nested_key_name;
							}
							else if (App_SingleEntry != null)
							{
								key = single_key_name;
							}
							else
							{
								key = nested_key_name;
							}
						}

					}
					else
					{
						key = @"SOFTWARE\Jalmetro\" + Network.RegKey + @"\" + Application.RegistrationKey;
					}
				}
				else
				{
					key = @"SOFTWARE\Jalmetro\" + Application.RegistrationKey;
				}

				// OpenSubKey yields null for a missing key, so the wrapper is returned but invalid
				// and every read from it gives an empty string.
				return new RegistryKeyOrIniFile(Registry.LocalMachine.OpenSubKey(key, false));
			}
		}

		/// <summary>
		/// Writable counterpart of AppKeyLM_R; unlike it, a network without RegKey gets null, so
		/// nothing is written for such networks.
		/// </summary>
		private RegistryKeyOrIniFile AppKeyLM_RW
		{
			get
			{
				if (!Valid)
				{
					return null;
				}

				if (UsesAlternativeVersionInformationSource)
				{
					return new RegistryKeyOrIniFile(Constants.Dirs.InstalledXMLDir + @"\" + Application.ApplicationID + ".ini", "ApplicationInformation");
				}
				else if (String.IsNullOrEmpty(Network.RegKey) || Application.RegistrationKey.Length == 0)
				{
					return null;
				}
				string key = String.Empty;
				if (!String.IsNullOrEmpty(Network.RegKey))
				{
					if (Network.NetworkID == "sds")
					{
						// So first check if the key exists
						string single_key_name = @"SOFTWARE\Jalmetro\" + Application.RegistrationKey;
						string nested_key_name = @"SOFTWARE\Jalmetro\" + Network.RegKey + @"\" + Application.RegistrationKey;
						using (RegistryKey App_SingleEntry = Registry.LocalMachine.OpenSubKey(single_key_name, false), App_NestedEntry = Registry.LocalMachine.OpenSubKey(nested_key_name, false))
						{
							if (App_NestedEntry != null)
							{
								key = nested_key_name;
							}
							else if (App_SingleEntry != null)
							{
								key = single_key_name;
							}
							else
							{
								key = nested_key_name;
							}
						}

					}
					else
					{
						key = @"SOFTWARE\Jalmetro\" + Network.RegKey + @"\" + Application.RegistrationKey;
					}
				}
				else
				{
					key = @"SOFTWARE\Jalmetro\" + Application.RegistrationKey;
				}

				// CreateSubKey opens the key for writing and creates it when absent, so writes
				// need write access to HKLM and otherwise throw to the caller.
				return new RegistryKeyOrIniFile(Registry.LocalMachine.CreateSubKey(key));
			}
		}

		/// <summary>
		/// Immutable snapshot of a value with the CacheIndex it was computed under; the *_Cached
		/// properties compare that stamp with the current index to decide whether to recompute.
		/// </summary>
		internal class CachedValue<T>
		{
			private T _value;
			private int _cacheindex;
			public T value
			{
				get { return _value; }
			}
			public int cacheindex
			{
				get { return _cacheindex; }
			}
			public CachedValue(int cacheindex, T value)
			{
				this._value = value;
				this._cacheindex = cacheindex;
			}
		}

		private CachedValue<bool> InstalledValue = null;
		/// <summary>
		/// Cached form of Installed: the first read after ResetStatusCache recomputes, later reads
		/// reuse the value even if files or keys change.
		/// </summary>
		public bool Installed_Cached
		{
			get
			{
				if (InstalledValue != null && InstalledValue.cacheindex == ApplicationInfoEx.CacheIndex)
				{
					return InstalledValue.value;
				}
				InstalledValue = new CachedValue<bool>(
					ApplicationInfoEx.CacheIndex,
					Installed
				);
				return InstalledValue.value;
			}
		}
		
		private bool _RegExeNeedsUpdate = false;
		/// <summary>
		/// Set by Installed when the stored exe is missing but the catalog's Executable exists
		/// under Path; nothing here clears it.
		/// </summary>
		public bool RegExeNeedsUpdate
		{
			get
			{
				return _RegExeNeedsUpdate;
			}
			set
			{
				_RegExeNeedsUpdate = value;
			}
		}

		/// <summary>
		/// Checks run in order: invalid pair false, user shortcut true, unparseable version with
		/// updates enabled false, type "OEM" false. Then the existence of ExePath decides.
		/// </summary>
		public bool Installed
		{
			get
			{

				if(!Valid)
				{
					return false;
				}
				if (Application.IsUserShortcut)
				{
					return true;
				}

				//a quick early indication of confusion
				if (!InstalledVersion.Valid && Application.UpdatesEnabled) 
				{
					return false;
				}
				//treat OEM as not existing
				if (InstalledType.ToUpper() == "OEM") 
				{
					return false;
				}
				string exePath = ExePath;
				// For "impulse" applications a missing Exe, Path or resolved ExePath still counts
				// as installed; only a non-empty path that points nowhere makes it false.
				if (Application.NetworkID == "impulse")
				{
					if(this.Exe.Length == 0 || this.Path.Length == 0 || exePath.Length == 0)
					{
						return true;
					}
				}

				if (!System.IO.File.Exists(exePath))
				{
					// Example: stored exe "old.exe" while the catalog says "new.exe" and
					// Path\new.exe exists; the flag is raised, yet the result is still false.
					if (!exePath.ToLower().Contains(Application.Executable.ToLower()))
					{
						string exe = System.IO.Path.Combine(this.Path, Application.Executable);
						if (System.IO.File.Exists(exe))
						{
							RegExeNeedsUpdate = true;
						}
					}
					return false;
				}
				else
				{
					return true;
				}
			}
		}

		private CachedValue<bool> NeedsUpdateValue = null;
		public bool NeedsUpdate_Cached
		{
			get
			{
				if (NeedsUpdateValue != null && NeedsUpdateValue.cacheindex == ApplicationInfoEx.CacheIndex)
				{
					return NeedsUpdateValue.value;
				}
				NeedsUpdateValue = new CachedValue<bool>(
					ApplicationInfoEx.CacheIndex,
					NeedsUpdate
				);
				return NeedsUpdateValue.value;
			}
		}
		/// <summary>
		/// An install flagged verified but invalid always needs an update; otherwise only apps with
		/// updates enabled compare the installed version against VersionCurrent with &lt;.
		/// </summary>
		public bool NeedsUpdate
		{
			get
			{
				bool result = false;
				try
				{
					if (!Valid)
					{
						return (result = false);
					}
					if (Application.IsUserShortcut)
					{
						return (result = false);//our hack to prevent status' that aren't unhandled from confusing the system
					}
					if (InstallVerified && !InstallValid)
					{
						return (result = true);
					}
					if (!Application.UpdatesEnabled)
					{
						return false;
					}
					return (result = InstalledVersion < Application.VersionCurrent);
				}
				finally
				{
					// Drops the cached entry when a fresh evaluation disagrees with it, so
					// NeedsUpdate_Cached recomputes on its next read instead of serving the stale
					// answer.
					if (NeedsUpdateValue != null && NeedsUpdateValue.value != result)
					{
						NeedsUpdateValue = null;
					}
				}
			}
		}
		public bool UseBeta
		{
			get
			{
				if (!Valid)
				{
					return false;
				}
				return Application.UseBeta;
			}
		}

        private CachedValue<VersionInfo> InstalledVersionValue = null;
        public VersionInfo InstalledVersion_Cached
		{
			get
			{
				if (InstalledVersionValue != null && InstalledVersionValue.cacheindex == ApplicationInfoEx.CacheIndex)
				{
					return InstalledVersionValue.value;
				}
				InstalledVersionValue = new CachedValue<VersionInfo>(
					ApplicationInfoEx.CacheIndex,
					InstalledVersion
				);
				return InstalledVersionValue.value;
			}
		}
		/// <summary>
		/// The getter parses the cached string, so a version written through the setter is not seen
		/// here until ResetStatusCache runs; the setter writes through AppKeyLM_RW and does nothing
		/// when it is null.
		/// </summary>
		public VersionInfo InstalledVersion
		{
			get
			{
				return VersionInfo.TryParse(this.InstalledVersionString_Cached);
			}
			set
			{
				using (RegistryKeyOrIniFile Key = AppKeyLM_RW)
				{
					if (Key == null) return;
					Key.SetValue("Version", value.ToString());
				}
			}
		}

        private CachedValue<string> InstalledVersionStringValue = null;
        public string InstalledVersionString_Cached
		{
			get
			{
				if (InstalledVersionStringValue != null && InstalledVersionStringValue.cacheindex == ApplicationInfoEx.CacheIndex)
				{
					return InstalledVersionStringValue.value;
				}
				InstalledVersionStringValue = new CachedValue<string>(
					ApplicationInfoEx.CacheIndex,
					InstalledVersionString
				);
				return InstalledVersionStringValue.value;
			}
		}
		public string InstalledVersionString
		{
			get
			{
				using(RegistryKeyOrIniFile Key = AppKeyLM_R)
				{
					if (Key == null) return String.Empty;
					// Removes a dot placed before a bracket, e.g. "1.2.[b]" becomes "1.2[b]",
					// before VersionInfo parses it.
					string result = Key.GetValue("Version", String.Empty).Replace(".[", "[");
					return result;
				}
			}
			set
			{
				using(RegistryKeyOrIniFile Key = AppKeyLM_RW)
				{
					if (Key == null) return;
					Key.SetValue("Version", value);
				}
			}
		}

        private CachedValue<string> UpdatedDateValue = null;
        public string UpdatedDate_Cached
		{
			get
			{
				if (UpdatedDateValue != null && UpdatedDateValue.cacheindex == ApplicationInfoEx.CacheIndex)
				{
					return UpdatedDateValue.value;
				}
				UpdatedDateValue = new CachedValue<string>(
					ApplicationInfoEx.CacheIndex,
					UpdatedDate
				);
				return UpdatedDateValue.value;
			}
		}
		/// <summary>
		/// The getter first runs the full uncached Installed check and returns empty when it fails,
		/// even if an "Updated" value is stored.
		/// </summary>
		public string UpdatedDate
		{
			get
			{
				if (!Installed)
				{
					return String.Empty;
				}
				using (RegistryKeyOrIniFile Key = AppKeyLM_R)
				{
					if (Key == null) return String.Empty;
					return Key.GetValue("Updated", String.Empty);
				}
			}
			set
			{
				using (RegistryKeyOrIniFile Key = AppKeyLM_RW)
				{
					if (Key == null) return;
					Key.SetValue("Updated", value);
				}
			}
		}

        private CachedValue<string> InstalledTypeValue = null;
        public string InstalledType_Cached
		{
			get
			{
				if (InstalledTypeValue != null && InstalledTypeValue.cacheindex == ApplicationInfoEx.CacheIndex)
				{
					return InstalledTypeValue.value;
				}
				InstalledTypeValue = new CachedValue<string>(
					ApplicationInfoEx.CacheIndex,
					InstalledType
				);
				return InstalledTypeValue.value;
			}
		}
		public string InstalledType
		{
			get
			{
				using (RegistryKeyOrIniFile Key = AppKeyLM_R)
				{
					if (Key == null) return String.Empty;
					return Key.GetValue("Type", String.Empty);
				}
			}
			set
			{
				using (RegistryKeyOrIniFile Key = AppKeyLM_RW)
				{
					if (Key == null) return;
					Key.SetValue("Type", value);
				}
			}
		}

        private CachedValue<bool> IsInstalledBetaValue = null;
        public bool IsInstalledBeta_Cached
		{
			get
			{
				if (IsInstalledBetaValue != null && IsInstalledBetaValue.cacheindex == ApplicationInfoEx.CacheIndex)
				{
					return IsInstalledBetaValue.value;
				}
				IsInstalledBetaValue = new CachedValue<bool>(
					ApplicationInfoEx.CacheIndex,
					IsInstalledBeta
				);
				return IsInstalledBetaValue.value;
			}
		}
		/// <summary>
		/// Reads the cached type, so after the setter writes "beta" or "production" the getter
		/// keeps its old answer until the cache index moves.
		/// </summary>
		public bool IsInstalledBeta
		{
			get
			{
				return InstalledType_Cached == "beta";
			}
			set
			{
				if(value)
				{
					InstalledType = "beta";
				}
				else
				{
					InstalledType = "production";
				}
			}
		}

		/// <summary>
		/// True only for a non-beta, installed app whose version major is below 1, e.g. installed
		/// "0.9" gives true and "1.0" gives false.
		/// </summary>
		public bool IsInstalledPreproduction()
		{
			if (IsInstalledBeta)
			{
				return false;
			}
			if (!Installed_Cached)
			{
				return false;
			}
			if (InstalledVersion_Cached.MajorNumber < 1)
			{
				return true;
			}
			return false;
		}

		/// <summary>
		/// Joins the stored Path and Exe; when that file does not exist it searches the installed
		/// ancestors from Parent and tries each one's Path and PathJoined. User shortcuts and
		/// invalid pairs give an empty string.
		/// </summary>
		public string ExePath
		{
			get
			{
				if (!Valid)
				{
					return String.Empty;
				}
				if (Application.IsUserShortcut)
				{
					return "";
				}
				string AppPath;
				string ExeName;
				using (RegistryKeyOrIniFile Key = AppKeyLM_R)
				{
					if (Key == null) return String.Empty;

					AppPath = Key.GetValue("Path", String.Empty);
					ExeName = Key.GetValue("Exe", String.Empty);
				}

				// Example: Path "C:\App\ " and Exe " \run.exe" become "C:\App\" and "run.exe",
				// combining to "C:\App\run.exe".
				char[] trimchars = new char[] { ' ', '\\' };
				ExeName = ExeName.TrimStart(trimchars).Trim();
				string Result = String.Empty;

				AppPath = AppPath.TrimEnd(trimchars).Trim() + "\\";
				Result = System.IO.Path.Combine(AppPath, ExeName);

				if (AppPath.Length == 0 || (AppPath.Length > 0 && !System.IO.File.Exists(Result)) )
				{
					var parentEx = this.Parent;
					// Each step moves up before testing, so the loop tests ancestors from the
					// grandparent upward, skipping an ancestor whose Application equals this
					// one's; the root of the chain is where parentEx stops.
					while(parentEx != null && parentEx.Parent != null)
					{
						parentEx = parentEx.Parent;
						if(parentEx != null && parentEx.Installed == true && parentEx.Application != this.Application)
						{
							Result = System.IO.Path.Combine(parentEx.Path, ExeName);
							if (System.IO.File.Exists(Result))
							{
								return Result;
							}
							Result = System.IO.Path.Combine(parentEx.PathJoined, ExeName);
							if (System.IO.File.Exists(Result))
							{
								return Result;
							}
						}
					}
					// Tests the topmost ancestor reached; with a single-level chain this is the
					// immediate parent, which the loop never entered.
					if(parentEx != null && parentEx.Installed == true)
					{
						Result = System.IO.Path.Combine(parentEx.Path, ExeName);
						if (System.IO.File.Exists(Result))
						{
							return Result;
						}
						Result = System.IO.Path.Combine(parentEx.PathJoined, ExeName);
						if (System.IO.File.Exists(Result))
						{
							return Result;
						}
					}
				}

				// If no candidate exists, the last combined path is returned anyway, so callers
				// must check File.Exists themselves.
				return Result;
			}
		}
		
		/// <summary>
		/// Public override: when set, Parent returns it directly instead of looking up the catalog.
		/// </summary>
		public ApplicationInfoEx _Parent = null;
		/// <summary>
		/// Without an override, builds a new entry on every call by scanning the network's
		/// application list for the first ID in ParentApplications that the list contains. Lookup
		/// failures are logged and give null.
		/// </summary>
		public ApplicationInfoEx Parent
		{
			get
			{
				if(_Parent != null)
				{
					return _Parent;
				}
				if (Application == null)
				{
					return null;
				}
				if (Application.ParentApplications == null)
				{
					return null;
				}
				if (Application.ParentApplications.Count == 0)
				{
					return null;
				}
				ApplicationInfoEx result = null;
				try
				{
					ApplicationsList list = Utils.GetApplicationList(Application.NetworkID);
					if (list == null)
					{
						return null;
					}
					bool storeout = false;
					for (int iStoreAppID = 0; iStoreAppID < Application.ParentApplications.Count; iStoreAppID++)
					{
						for (int i = 0; i < list.Items.Count; i++)
						{
							if (list.Items[i].ApplicationID == Application.ParentApplications[iStoreAppID])
							{
								result = new ApplicationInfoEx(this.Network, list.Items[i]);
								storeout = true;
								break;
							}
						}
						if (storeout)
						{
							break;
						}
					}
				}
				catch (System.Exception ex)
				{
					if(Application != null && Network != null)
						Logger.Error.Log("AppInfoEx", Application.ApplicationID + " " + Network.NetworkID, ex);
				}
				return result;
			}
		}

		/// <summary>
		/// Returns the full form of the stored directory when it exists, and the raw stored text
		/// otherwise, including an empty string.
		/// </summary>
		public string Path
		{
			get
			{
				using (RegistryKeyOrIniFile Key = AppKeyLM_R)
				{
					if (Key == null) return String.Empty;

					String Result = Key.GetValue("Path", String.Empty);
					if (System.IO.Directory.Exists(Result))
					{
						System.IO.DirectoryInfo di = new System.IO.DirectoryInfo(Result);
						return di.FullName;
					}
					else
					{
						return Result;
					}
				}
			}
			// Write failures are only logged, unlike the Version, Updated and Type setters, which
			// let exceptions escape.
			set
			{
				try
				{
					using (RegistryKeyOrIniFile Key = AppKeyLM_RW)
					{
						if (Key == null)
						{
							return;
						}
						Key.SetValue("Path", value);
					}
				}
				catch (System.Exception ex)
				{
					SDCDebug.WriteLine(ex.Message + " when writing new path value");
				}
			}
		}

		/// <summary>
		/// Directory of the resolved executable when that file exists, otherwise the stored Path.
		/// </summary>
		public String PathJoined
		{
			get
			{				
				String ret = ExePath;
				if (ret == "" || !File.Exists(ret)) 
				{
					ret = Path;
				}

				else 
				{
					//use the exepath
					ret = (new FileInfo(ret)).Directory.FullName;
				}
				return ret;
			}
		}

		/// <summary>
		/// File name of the resolved executable when that file exists, otherwise the raw stored Exe
		/// value.
		/// </summary>
		public String ExeOnly
		{
			get
			{				
				String ret = ExePath;
				if (ret == "" || !File.Exists(ret)) 
				{
					ret = Exe;
				}
				else 
				{
					//use the exepath
					ret = (new FileInfo(ret)).Name;
				}
				return ret;
			}
		}



		public string Exe
		{
			get
			{
				using (RegistryKeyOrIniFile Key = AppKeyLM_R)
				{
					if (Key == null) return String.Empty;

					return Key.GetValue("Exe", String.Empty);
				}
			}
			set
			{
				try
				{
					using (RegistryKeyOrIniFile Key = AppKeyLM_RW)
					{
						if (Key == null)
						{
							SDCDebug.WriteLine("Could not find HKLM install key");
							return ;
						}
						SDCDebug.WriteLine("Correcting " + Key.ToString() + " to " + value);
						Key.SetValue("Exe", value);
					}
				}
				catch (System.Exception ex)
				{
					SDCDebug.WriteLine(ex.Message + " when writing new exe value");
				}
			}
		}

		/// <summary>
		/// Rescales a freshly loaded large image to SmallImageSize square with bicubic filtering;
		/// the large bitmap is disposed here, and the caller owns the returned one.
		/// </summary>
		public Bitmap ImageSmall_NoCache
		{
			get
			{
				if(!Valid)
				{
					return null;
				}
				if (SmallImageSize <= 0)
				{
					return null;//no images
				}
				Bitmap bmpResult = null;
				using (Bitmap bmpLarge = ImageLarge_NoCache)
				{
					if (bmpLarge != null && bmpLarge.Width > 0)
					{
						bmpResult = new Bitmap(SmallImageSize, SmallImageSize, System.Drawing.Imaging.PixelFormat.Format32bppArgb);

						using (System.Drawing.Graphics gfxSmallIcon = System.Drawing.Graphics.FromImage(bmpResult))
						{
							gfxSmallIcon.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.HighQualityBicubic;
							gfxSmallIcon.DrawImage(bmpLarge, new System.Drawing.Rectangle(0, 0, SmallImageSize, SmallImageSize), new System.Drawing.Rectangle(0, 0, bmpLarge.Width, bmpLarge.Height), System.Drawing.GraphicsUnit.Pixel);
						}

					}
				}
				return bmpResult;
			}
		}
		private int SmallImageSize = 48;
		private Bitmap _ImageSmall;
		private bool _ImageSmallLoadedTried = false;
		/// <summary>
		/// Loads at most once per instance: the tried flag keeps a null result from being retried,
		/// and this cache ignores ResetStatusCache.
		/// </summary>
		public Bitmap ImageSmall
		{
			get
			{
				if(!Valid)
				{
					return null;
				}
				if(!_ImageSmallLoadedTried)
				{
					_ImageSmallLoadedTried = true;
					_ImageSmall = ImageSmall_NoCache;
				}
				return _ImageSmall;
			}
		}

		/// <summary>
		/// User shortcuts with dock data get their image from ImageOverrideRoutine, converted to
		/// 32-bit ARGB. Other apps look for a PNG named after Icon, then ApplicationID, then
		/// NetworkID in IconsDataDir. Any load error yields null.
		/// </summary>
		public Bitmap ImageLarge_NoCache
		{
			get
			{
				if (this.Application.DockShortcutData != null && Application.IsUserShortcut == true)
				{
					Bitmap bmpResult = null;
					if (Application != null && Application.ImageOverrideRoutine != null)
					{
						bmpResult = Application.ImageOverrideRoutine(this.Application, Application.DockShortcutData);

						if (bmpResult != null)
						{
							bmpResult = bmpResult.Clone(new System.Drawing.Rectangle(0, 0, bmpResult.Width, bmpResult.Height), System.Drawing.Imaging.PixelFormat.Format32bppArgb);
						}
					}
					return bmpResult;
				}

				Bitmap bmpLarge = null;

				string Name = Application.Icon;

				string IconPath = Constants.Dirs.IconsDataDir + @"\" + Name + ".png";
				try
				{
					if (!System.IO.File.Exists(IconPath))
					{
						IconPath = Constants.Dirs.IconsDataDir + @"\" + Application.ApplicationID + ".png";
						if (!System.IO.File.Exists(IconPath))
						{
							IconPath = Constants.Dirs.IconsDataDir + @"\" + Application.NetworkID + ".png";
							if (!System.IO.File.Exists(IconPath))
							{
								IconPath = null;
							}
						}
					}
					if (IconPath != null)
					{

						using (System.IO.FileStream fs = new System.IO.FileStream(IconPath, System.IO.FileMode.Open, System.IO.FileAccess.Read, System.IO.FileShare.Read, 4096, System.IO.FileOptions.SequentialScan))
						{
							using (System.Drawing.Image imgLoaded = System.Drawing.Image.FromStream(fs))
							{
								// Copying into a new Bitmap detaches the image from the stream,
								// which is closed when the using block ends.
								bmpLarge = new Bitmap(imgLoaded);
							}
						}
					}
					
				}
				catch (System.Exception)
				{
				}
				if (bmpLarge != null && bmpLarge.Width == 0)
				{
					bmpLarge.Dispose();
					bmpLarge = null;
				}

				if (bmpLarge != null)
				{
					// Redraws into a 32-bit ARGB bitmap with SourceCopy so alpha values are copied
					// unchanged, whatever pixel format the PNG had.
					using (Bitmap bmpWorking = bmpLarge)
					{
						bmpLarge = new Bitmap(bmpWorking.Width, bmpWorking.Height, System.Drawing.Imaging.PixelFormat.Format32bppArgb);

						using (Graphics gfxLarge = Graphics.FromImage(bmpLarge))
						{
							gfxLarge.CompositingMode = System.Drawing.Drawing2D.CompositingMode.SourceCopy;
							gfxLarge.DrawImage(bmpWorking, new System.Drawing.Rectangle(0, 0, bmpWorking.Width, bmpWorking.Height), new System.Drawing.Rectangle(0, 0, bmpWorking.Width, bmpWorking.Height), System.Drawing.GraphicsUnit.Pixel);
						}
					}
				}

				return bmpLarge;
			}
		}
		private Bitmap _ImageLarge;
		private bool _ImageLargeLoadedTried = false;
		public Bitmap ImageLarge
		{
			get
			{
				if (!Valid)
				{
					return null;
				}
				if (!_ImageLargeLoadedTried)
				{
					_ImageLargeLoadedTried = true;
					_ImageLarge = ImageLarge_NoCache;
				}
				return _ImageLarge;
			}
		}

		/// <summary>
		/// Passes this pair's application and network IDs to the shared integrity check; invalid
		/// pairs fail.
		/// </summary>
		public bool VerifyApplcationIntegrety()
		{
			if(!Valid)
			{
				return false;
			}
			return Utils.VerifyApplcationIntegrety(Application.ApplicationID, Network.NetworkID);
		}
		private bool _InstallVerified = false;
		public bool InstallVerified
		{
			get
			{
				return _InstallVerified;
			}
			set
			{
				_InstallVerified = value;
			}
		}
		private bool _InstallValid = false;
		/// <summary>
		/// Only the class reads it; setting false also discards the cached NeedsUpdate so the next
		/// cached read sees the forced update.
		/// </summary>
		public bool InstallValid
		{
			private get
			{
				return _InstallValid;
			}
			set
			{
				if ((_InstallValid = value) == false)
				{
					NeedsUpdateValue = null;
				}
			}
		}
	}

	/// <summary>
	/// Pair stored with a beta flag and an optional OS version; the Version overload copies Major,
	/// Minor and Revision as strings.
	/// </summary>
	[Serializable()]
	public class ArchiveAppInfo : ApplicationNetworkPair
	{
		private bool _Beta = false;
		private VersionInfo _OSVersionInfo = null;
		public ArchiveAppInfo()
		{
		}
		public ArchiveAppInfo(NetworkInfo network, ApplicationInfo application, bool beta, Version oSVersion) : this(network, application, beta)
		{
			OSVersionInfo = new VersionInfo();
			OSVersionInfo.Major = oSVersion.Major.ToString();
			OSVersionInfo.Minor = oSVersion.Minor.ToString();
			OSVersionInfo.Revision = oSVersion.Revision.ToString();
		}

		public ArchiveAppInfo(NetworkInfo Network, ApplicationInfo Application, bool Beta) : base(Network, Application)
		{
			_Beta = Beta;
		}
		public bool Beta
		{
			get
			{
				return _Beta;
			}
			set
			{
				_Beta = value;
			}
		}
		public VersionInfo OSVersionInfo
		{
			get
			{
				return _OSVersionInfo;
			}
			set
			{
				_OSVersionInfo = value;
			}
		}
	}

	/// <summary>
	/// XML root of the catalog; items serialize as repeated "Application" elements with a Revision
	/// attribute.
	/// </summary>
	[Serializable()]
	[System.Xml.Serialization.XmlRoot("Applications")]
	public sealed class ApplicationsList
	{
		#region ListHelper
		private string _ApplicationIdToFind = null;
		private string _StringValueToFind = null;
		private string _PropertyNameToFind = null;
		/// <summary>
		/// FindAll and RemoveAll store their arguments in fields that FindAll_ then reads, so each
		/// call overwrites the previous search terms.
		/// </summary>
		public System.Collections.Generic.List<ApplicationInfo> FindAll(string propertyName, string value)
		{
			_StringValueToFind = value;
			_PropertyNameToFind = propertyName;
			return _Items.FindAll(FindAll_);
		}
		/// <summary>
		/// Matches only when the property name is "groupname" in any letter case and GroupName
		/// equals the value exactly; any other property name matches nothing.
		/// </summary>
		private bool FindAll_(ApplicationInfo application)
		{
			if (_PropertyNameToFind.Equals("groupname", StringComparison.OrdinalIgnoreCase) && application.GroupName == _StringValueToFind)
			{
				return true;
			}
			return false;
		}
		public int RemoveAll(string propertyName, string value)
		{
			_StringValueToFind = value;
			_PropertyNameToFind = propertyName;
			return _Items.RemoveAll(FindAll_);
		}
		public ApplicationInfo Find(string applicationID)
		{
			_ApplicationIdToFind = applicationID;
			return _Items.Find(FindApplicationID);
		}
		private bool FindApplicationID(ApplicationInfo application)
		{
			if (application.ApplicationID == _ApplicationIdToFind)
			{
				return true;
			}
			return false;
		}
		#endregion

		System.Collections.Generic.List<ApplicationInfo> _Items = new System.Collections.Generic.List<ApplicationInfo>();
		[System.Xml.Serialization.XmlElement("Application")]
		public System.Collections.Generic.List<ApplicationInfo> Items
		{
			get
			{
				return this._Items;
			}
			set
			{
				this._Items = value;
			}
		}

		private int _Revision = 0;
		[System.Xml.Serialization.XmlAttribute]
		public int Revision
		{
			get
			{
				return this._Revision;
			}
			set
			{
				this._Revision = value;
			}
		}

		/// <summary>
		/// Returns the first item with an exactly equal ApplicationID, or null, like Find.
		/// </summary>
		[XmlIgnore]
		public ApplicationInfo this[string ApplicationID]
		{
			get
			{
				ApplicationInfo Result = null;
				foreach(ApplicationInfo App in Items)
				{
					if(App.ApplicationID == ApplicationID)
					{
						Result = App;
						break;
					}
				}
				return Result;
			}
		}
		/// <summary>
		/// These comparers return 1 whenever either argument is null; otherwise they compare the
		/// field directly.
		/// </summary>
		public static int CompareDisplayOrder(ApplicationInfo x, ApplicationInfo y)
		{
			int result = 1;
			if (x != null && x != null && y != null && y != null)
			{
				result = x.DisplayOrder.CompareTo(y.DisplayOrder);
			}
			return result;
		}

		public static int CompareGroupName(ApplicationInfo x, ApplicationInfo y)
		{
			int result = 1;
			if (x != null && x != null && y != null && y != null)
			{
				result = x.GroupName.CompareTo(y.GroupName);
			}
			return result;
		}
		
		public static int CompareName(ApplicationInfo x, ApplicationInfo y)
		{
			int result = 1;
			if (x != null && x != null && y != null && y != null)
			{
				result = x.Name.CompareTo(y.Name);
			}
			return result;
		}

		/// <summary>
		/// Copies public properties, then gives the clone its own list holding the same
		/// ApplicationInfo objects, so adding or removing items is independent but editing an item
		/// affects both.
		/// </summary>
		public ApplicationsList Clone()
		{
			ApplicationsList result = new ApplicationsList();
			Utils.PropertyHelper.CopyClassPublicProperties(this, result);
			result.Items = new System.Collections.Generic.List<ApplicationInfo>(Items);
			return result;
		}
	}

	/// <summary>
	/// Compact XML record of an application's IDs, registry keys and versions; ActivationID
	/// serializes under the element name "ID".
	/// </summary>
	[Serializable()]
	[System.Xml.Serialization.XmlRoot("ApplicationLite")]
	public class ApplicationInfoLite
	{
		private string _ApplicationID = String.Empty;
		private string _RegistryKey = String.Empty;
		private string _NetworkRegistryKey = String.Empty;
		private VersionInfo _Ver = new VersionInfo();
		private VersionList _Versions = new VersionList();

		[System.Xml.Serialization.XmlElement("ID")]
		public int ActivationID { get; set; }
		public string ApplicationID
		{
			get
			{
				return _ApplicationID;
			}
			set
			{
				_ApplicationID = value;
			}
		}
		public string RegistryKey
		{
			get
			{
				return _RegistryKey;
			}
			set
			{
				_RegistryKey = value;
			}
		}
		public string NetworkRegistryKey
		{
			get
			{
				return _NetworkRegistryKey;
			}
			set
			{
				_NetworkRegistryKey = value;
			}
		}
		public VersionInfo Ver
		{
			get
			{
				return _Ver;
			}
			set
			{
				_Ver = value;
			}
		}
		public VersionList Versions
		{
			get
			{
				return _Versions;
			}
			set
			{
				_Versions = value;
			}
		}
	}
}
