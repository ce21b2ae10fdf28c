/*
 * Holds the program's persisted settings as static members of one class, mostly reading and
 * writing named values under one registry root. Each property getter calls a SettingsHelp Load
 * helper with a fallback default, and each setter calls the matching Save or DeleteValue helper,
 * so no value is cached and every read goes back to storage. Some values fall back from one store
 * to another, with the CU helpers overriding LM defaults or LM legacy values. A few members keep
 * state elsewhere: an INI file for the edition type, global reboot markers and a marker file for
 * pending updates, and the Run key for fast start. The account GUID and validated flag share one
 * encrypted value, so their setters must keep each other's half intact.
 */
namespace Jalmetro.Central.Common 
{
	using System;
	using System.Collections.Generic;
	using System.Drawing;
	using Microsoft.Win32;
	using System.IO;
	using System.Windows.Forms;

	using SettingsHelp = Utils.SettingsHelp;
    using Jalmetro.Central.Common.Security;
    using System.Runtime.InteropServices;
    /// <summary>
    /// Has no instance state; every member is static, and values are read from storage on each
    /// access rather than cached.
    /// </summary>
    public sealed class Settings
	{
		/// <summary>
		/// Root key for most values here: per-user options sit under its Settings subkey, proxy
		/// values under Settings\Proxy, download-size records under UpdateSizes, and registration
		/// data under per-network subkeys.
		/// </summary>
		private const string SDCRegPath = @"SOFTWARE\Jalmetro\ComponentManager";

		/// <summary>
		/// Plain static field with no storage behind it, so it keeps the value 3 only until code in
		/// this process assigns another, and it resets on the next start.
		/// </summary>
		public static int MaxConcurrentDownloadThreads = 3;

		/// <summary>
		/// One-shot latch for the DisableAutoSelfUpdates getter: that getter clears it on the first
		/// read, so the modifier-key check and its dialog happen at most once per process.
		/// </summary>
		public static bool AllowAskAutoSelfUpdateQuestion = true;

		/// <summary>
		/// Win32 INI-file functions; in this class only InstalledODNTType uses them, to read and
		/// write odnt.ini.
		/// </summary>
		[DllImport("kernel32")]
		private static extern int WritePrivateProfileString(string section, string key, string val, string filePath);
		[DllImport("kernel32")]
		private static extern int GetPrivateProfileInt(string section, string key, int def, string filePath);

		/// <summary>
		/// Reads false while the value is missing, so a fresh profile counts as not yet
		/// initialized.
		/// </summary>
		public static bool Initialized
		{
			get
			{
				return SettingsHelp.LoadCU(SDCRegPath + @"\Settings", "Initialized", false);
			}
			set
			{
				SettingsHelp.SaveCU(SDCRegPath + @"\Settings", "Initialized", value);
			}
		}

        /// <summary>
        /// Stored under UseImpulseBetas; it is separate from the "View Beta" value behind UseBetas.
        /// </summary>
        public static bool AllowBetaVersionsOfImpulse
		{
			get
			{
				return SettingsHelp.LoadCU(SDCRegPath + @"\Settings", "UseImpulseBetas", false);
			}
			set
			{
				SettingsHelp.SaveCU(SDCRegPath + @"\Settings", "UseImpulseBetas", value);
			}
		}

        /// <summary>
        /// A missing value reads as false, so clearing the flag deletes the value rather than
        /// storing false, and the key holds the value only while the flag is set.
        /// </summary>
        public static bool NeedsActivateAll
		{
			get
			{
				return SettingsHelp.LoadCU(SDCRegPath + @"\Settings", "NeedsActivateAll", false);
			}
			set
			{
				// Only true is written; false removes the value, which the getter's false default
				// then reports.
				if (value == true)
					SettingsHelp.SaveCU(SDCRegPath + @"\Settings", "NeedsActivateAll", value);
				else
					SettingsHelp.DeleteValueCU(SDCRegPath + @"\Settings", "NeedsActivateAll");
			}
		}

		/// <summary>
		/// Integer index of the last tab, 0 when nothing has been stored yet.
		/// </summary>
		public static int LastTab
		{
			get
			{
				return SettingsHelp.LoadCU(SDCRegPath + @"\Settings", "LastTab", 0);
			}
			set
			{
				SettingsHelp.SaveCU(SDCRegPath + @"\Settings", "LastTab", value);
			}
		}

		public static bool UseBitsDownloader
		{
			get
			{
				return SettingsHelp.LoadCU(SDCRegPath + @"\Settings", "UseBitsDownloader", false);
			}
			set
			{
				SettingsHelp.SaveCU(SDCRegPath + @"\Settings", "UseBitsDownloader", value);
			}
		}

		/// <summary>
		/// Reads an empty string until a value has been saved.
		/// </summary>
		public static string LastCommunityTab
		{
			get
			{
				return SettingsHelp.LoadCU(SDCRegPath + @"\Settings", "LastCommunityTab", String.Empty);
			}
			set
			{
				SettingsHelp.SaveCU(SDCRegPath + @"\Settings", "LastCommunityTab", value);
			}
		}

		/// <summary>
		/// Shares the Debug value with ShowDebugOutputStr, under SOFTWARE\Jalmetro itself rather
		/// than the ComponentManager root; each property reads it with its own default.
		/// </summary>
		public static bool ShowDebugOutput
		{
			get
			{
				return SettingsHelp.LoadCU(@"SOFTWARE\Jalmetro", "Debug", false);
			}
			set
			{
				SettingsHelp.SaveCU(@"SOFTWARE\Jalmetro", "Debug", value);
			}
		}

		/// <summary>
		/// String view of the same Debug value that ShowDebugOutput reads as a bool; a missing
		/// value reads as "0".
		/// </summary>
		public static String ShowDebugOutputStr
		{
			get
			{
				return SettingsHelp.LoadCU(@"SOFTWARE\Jalmetro", "Debug", "0");
			}
			set
			{
				SettingsHelp.SaveCU(@"SOFTWARE\Jalmetro", "Debug", value);
			}
		}

        public static bool DisableCustomSkin
		{
			get
			{
                return SettingsHelp.LoadCU(SDCRegPath + @"\Settings", "DisableCustomSkin", false);
			}
			set
			{
                SettingsHelp.SaveCU(SDCRegPath + @"\Settings", "DisableCustomSkin", value);
			}
		}

		/// <summary>
		/// Binary value; a missing one reads as an empty array, not null.
		/// </summary>
		public static byte[] LastSubTab
		{
			get
			{
				return SettingsHelp.LoadCU(SDCRegPath + @"\Settings", "LastSubTab", new byte[0]);
			}
			set
			{
				SettingsHelp.SaveCU(SDCRegPath + @"\Settings", "LastSubTab", value);
			}
		}

		public static string DefaultServer
		{
			get
			{
				return SettingsHelp.LoadCU(SDCRegPath + @"\Settings", "DefaultServer", String.Empty);
			}
			set
			{
				SettingsHelp.SaveCU(SDCRegPath + @"\Settings", "DefaultServer", value);
			}
		}

		/// <summary>
		/// Read-only, from the LM helper, falling back to "Impulse" when nothing is stored.
		/// </summary>
		public static string AffiliateID
		{
			get
			{
				return SettingsHelp.LoadLM(SDCRegPath, "AffiliateID", "Impulse");
			}
		}

		/// <summary>
		/// Reads an empty string while no update path has been recorded.
		/// </summary>
		public static string ReadyForUpdatePath
		{
			get
			{
				return SettingsHelp.LoadCU(SDCRegPath + @"\Settings", "ReadyForUpdatePath", String.Empty);
			}
			set
			{
				SettingsHelp.SaveCU(SDCRegPath + @"\Settings", "ReadyForUpdatePath", value);
			}
		}
		/// <summary>
		/// Uses the network's stored install path when NetworkRegistryPath finds one, and otherwise
		/// the system Program Files folder, so it returns a non-empty path even for a null network.
		/// </summary>
		public static string ProgramFilesPath(NetworkInfo Network)
		{
			string path = NetworkRegistryPath(Network);
			// NetworkRegistryPath signals "no stored path" with null, not an empty string.
			if (path == null)
				path = System.Environment.GetFolderPath(System.Environment.SpecialFolder.ProgramFiles);
			return path;
		}

		/// <summary>
		/// Looks up the Path value under the network's RegKey subkey of the root, for example
		/// SOFTWARE\Jalmetro\ComponentManager\&lt;RegKey&gt;.
		/// </summary>
		public static string NetworkRegistryPath(NetworkInfo network)
		{
			string path = string.Empty;
			// A null network skips the lookup, leaving path empty so that the check below returns
			// null.
			if (network != null)
			{
				path = SettingsHelp.LoadLM(SDCRegPath + @"\" + network.RegKey, "Path", string.Empty);
			}
			// A missing or empty Path value reads as empty and is turned into null, so callers
			// only need to test for null.
			if (path.Length == 0)
				return null;

			return path;
		}

		/// <summary>
		/// Read-only machine value; false unless it is stored as true.
		/// </summary>
		public static bool PromptForInstallDirectory()
		{
			bool val = SettingsHelp.LoadLM(SDCRegPath, "PromptForInstallDirectory", false);
			return val;
		}

		#region public static DesktopIconAutoCreate_Setting DesktopIconAutoCreate
		/// <summary>
		/// Stored as its integer value: Ask = 0, Always = 1, Never = 2.
		/// </summary>
		public enum DesktopIconAutoCreate_Setting
		{
			Ask,
			Always,
			Never
		}

		/// <summary>
		/// A missing value reads as Never.
		/// </summary>
		public static DesktopIconAutoCreate_Setting DesktopIconAutoCreate
		{
			get
			{
				// The stored int is cast without a range check, so a value outside 0–2 comes back
				// as an unnamed enum value.
				return (DesktopIconAutoCreate_Setting)SettingsHelp.LoadCU(SDCRegPath + @"\Settings", "DesktopIconAutoCreate", (int)DesktopIconAutoCreate_Setting.Never);
			}
			set
			{
				SettingsHelp.SaveCU(SDCRegPath + @"\Settings", "DesktopIconAutoCreate", (int)value);
			}
		}
		#endregion

		#region public enum InstalledODNTType_Setting
		/// <summary>
		/// Unknown covers both "no odnt.ini file" and "file present but neither edition flag is 1".
		/// </summary>
		public enum InstalledODNTType_Setting
		{
			Unknown,
			Basic,
			Ultimate
		}
		#endregion
		#region public static InstalledODNTType_Setting InstalledODNTType
		/// <summary>
		/// Kept in odnt.ini in the installed-XML directory, not in the registry, under the
		/// ApplicationInformation section.
		/// </summary>
		public static InstalledODNTType_Setting InstalledODNTType
		{
			get
			{
				string filePath = Path.Combine(Constants.Dirs.InstalledXMLDir, "odnt.ini");
				// A missing file means Unknown without reading anything.
				if (!File.Exists(filePath)) return InstalledODNTType_Setting.Unknown;
				// Ultimate is tested first, so a file with both flags set to 1 reads as Ultimate.
				if (GetPrivateProfileInt("ApplicationInformation", "UltimateEdition", 0, filePath) == 1) return InstalledODNTType_Setting.Ultimate;
				if (GetPrivateProfileInt("ApplicationInformation", "BasicEdition", 0, filePath) == 1) return InstalledODNTType_Setting.Basic;
				return InstalledODNTType_Setting.Unknown;
			}
			set
			{
				// Writes to the same odnt.ini that the getter reads.
				string filePath = Path.Combine(Constants.Dirs.InstalledXMLDir, "odnt.ini");
				// Unknown is stored by deleting the file, which the getter reports as Unknown; a
				// failed delete is ignored, so the old edition may still read back.
				if (value == InstalledODNTType_Setting.Unknown)
				{
					try
					{
						if (File.Exists(filePath)) File.Delete(filePath);
					}
					catch { }
				}
				else
				{
					// Both keys are always written, so exactly one flag is "1" and the other is
					// reset to "0"; the return values of the writes are not checked.
					WritePrivateProfileString("ApplicationInformation", "BasicEdition", value == InstalledODNTType_Setting.Basic ? "1" : "0", filePath);
					WritePrivateProfileString("ApplicationInformation", "UltimateEdition", value == InstalledODNTType_Setting.Ultimate ? "1" : "0", filePath);
				}
			}

		}
		#endregion


		/// <summary>
		/// Defaults to true, the reverse of most flags here: the value is present only when
		/// grouping is switched off.
		/// </summary>
		public static bool AllowGrouping
		{
			get
			{
				return SettingsHelp.LoadCU(SDCRegPath + @"\Settings", "AllowGrouping", true);
			}
			set
			{
				// True deletes the value so the true default applies; only false is actually
				// written.
				if (value == true)
					SettingsHelp.DeleteValueCU(SDCRegPath + @"\Settings", "AllowGrouping");
				else
					SettingsHelp.SaveCU(SDCRegPath + @"\Settings", "AllowGrouping", value);
			}
		}

		/// <summary>
		/// Per-user value wins when present; otherwise the machine value, itself false when
		/// missing, becomes the default.
		/// </summary>
		public static bool UseBetas
		{
			get
			{
				// we need to be able to default to beta from registry so we can deploy apps, but still allow user to override with command line
				bool useBeta = SettingsHelp.LoadLM(SDCRegPath, "View Beta", false);
				return SettingsHelp.LoadCU(SDCRegPath + @"\Settings", "View Beta", useBeta);
			}
			set
			{
				// Writes only the per-user value, so after any set the machine default no longer
				// affects this user.
				SettingsHelp.SaveCU(SDCRegPath + @"\Settings", "View Beta", value);
			}
		}

		/// <summary>
		/// Same two-level lookup as UseBetas, using the TestServer value name in both places.
		/// </summary>
		public static bool UsePrivate
		{
			get
			{
				// allow a software default
				bool usePrivate = SettingsHelp.LoadLM(SDCRegPath, "TestServer", false);
				// allow user to override test server judgement call
				return SettingsHelp.LoadCU(SDCRegPath + @"\Settings", "TestServer", usePrivate);
			}
			set
			{
				SettingsHelp.SaveCU(SDCRegPath + @"\Settings", "TestServer", value);
			}
		}

		public static bool ShowHiddenApplications
		{
			get
			{
				return SettingsHelp.LoadCU(SDCRegPath + @"\Settings", "ShowHiddenApplications", false);
			}
			set
			{
				SettingsHelp.SaveCU(SDCRegPath + @"\Settings", "ShowHiddenApplications", value);
			}
		}

		public static bool ShowHiddenUpdates
		{
			get
			{
				return SettingsHelp.LoadCU(SDCRegPath + @"\Settings", "ShowHiddenUpdates", false);
			}
			set
			{
				SettingsHelp.SaveCU(SDCRegPath + @"\Settings", "ShowHiddenUpdates", value);
			}
		}

		public static bool ArchivingEnabled
		{
			get
			{
				return SettingsHelp.LoadCU(SDCRegPath + @"\Settings", "ArchivingEnabled", false);
			}
			set
			{
				SettingsHelp.SaveCU(SDCRegPath + @"\Settings", "ArchivingEnabled", value);
			}
		}

		/// <summary>
		/// Read-only machine value; the program gives no way to change it from here.
		/// </summary>
		public static bool ArchiveOnUpdate
		{
			get
			{
				return SettingsHelp.LoadLM(SDCRegPath, "Archive Auto", false);
			}
		}

		public static bool OverwriteUpdateArchives
		{
			get
			{
				// Machine value that defaults to true when missing.
				return SettingsHelp.LoadLM(SDCRegPath, "Archive Overwrite", true);
			}
		}

		/// <summary>
		/// Per-user and defaults to true, so archives are protected unless a user turns it off.
		/// </summary>
		public static bool PasswordProtectArchives
		{
			get
			{
				return SettingsHelp.LoadCU(SDCRegPath + @"\Settings", "ProtectArchives", true);
			}
			set
			{
				SettingsHelp.SaveCU(SDCRegPath + @"\Settings", "ProtectArchives", value);
			}
		}

		public static bool PromptOnImpulseUpdate
		{
			get
			{
				return SettingsHelp.LoadCU(SDCRegPath + @"\Settings", "PromptOnUpdate", false);
			}
			set
			{
				SettingsHelp.SaveCU(SDCRegPath + @"\Settings", "PromptOnUpdate", value);
			}
		}

		/// <summary>
		/// Machine value "Path Backup", falling back to the archive data directory.
		/// </summary>
		public static string ArchiveFolder
		{
			get
			{
				return SettingsHelp.LoadLM(SDCRegPath, "Path Backup", Constants.Dirs.ArchiveDataDir);
			}
		}

        public static bool FixFilePermissionsNextRun
        {
            get
            {
                return SettingsHelp.LoadCU(SDCRegPath + @"\Settings", "FixPermissionsNextRun", false);
            }
            set
            {
                SettingsHelp.SaveCU(SDCRegPath + @"\Settings", "FixPermissionsNextRun", value);
            }
        }

		#region public enum IgnoreElevatedResponse
		public enum IgnoreElevatedResponse
		{
			None,
			AlwaysAllow,
			AlwaysDeElevate
		}
		#endregion
		#region public static IgnoreElevatedResponse IgnoreRunningAsElevatedWarning
		/// <summary>
		/// Stored as the enum's int value: None = 0, AlwaysAllow = 1, AlwaysDeElevate = 2.
		/// </summary>
		public static IgnoreElevatedResponse IgnoreRunningAsElevatedWarning
		{
			get
			{
				// Any exception from the load is turned into None, so this getter does not throw.
				try
				{
					return (IgnoreElevatedResponse)SettingsHelp.LoadCU(SDCRegPath + @"\Settings", "IgnoreElevatedWarning", (int)IgnoreElevatedResponse.None);
				}
				catch (Exception) 
				{
					return IgnoreElevatedResponse.None;
				}
			}
			set
			{
				SettingsHelp.SaveCU(SDCRegPath + @"\Settings", "IgnoreElevatedWarning", (int)value);
			}
		}
		#endregion

		#region public static bool DisableAutoSelfUpdates
		/// <summary>
		/// On the first read in a process, holding Ctrl+Alt+Shift shows a dialog whose answer is
		/// saved before the stored value is read.
		/// </summary>
		public static bool DisableAutoSelfUpdates
		{
			get
            {
                // Tested and cleared before the key check, so later reads in the same process skip
                // the dialog even if the keys were not held.
                if (AllowAskAutoSelfUpdateQuestion)
                {
                    AllowAskAutoSelfUpdateQuestion = false;
                    // All three modifier keys must be down at the moment of the read; any other
                    // combination, or none, skips the dialog.
                    if (((Control.ModifierKeys & Keys.Alt) == Keys.Alt) &&
                     ((Control.ModifierKeys & Keys.Shift) == Keys.Shift) &&
                     ((Control.ModifierKeys & Keys.Control) == Keys.Control))
                    {
                        // Yes clears the setting, deleting the value so auto-self-updates are on;
                        // No stores true. Either way the read below returns the answer just saved.
                        if (MessageBox.Show(null, "Enable auto-self-updates? (Setting will be remembered)", "Impulse", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
                        {
                            DisableAutoSelfUpdates = false;
                        }
                        else
                            DisableAutoSelfUpdates = true;
                    }
                }
				// A missing value reads as false, meaning auto-self-updates are enabled.
				return SettingsHelp.LoadCU(SDCRegPath + @"\Settings", "DisableAutoSelfUpdates", false);
			}
			set
			{
				// Only true is written; false deletes the value, and the getter reads its absence
				// as false.
				if (value == true)
					SettingsHelp.SaveCU(SDCRegPath + @"\Settings", "DisableAutoSelfUpdates", value);
				else
					SettingsHelp.DeleteValueCU(SDCRegPath + @"\Settings", "DisableAutoSelfUpdates");
			}
		}
		#endregion

		#region public static bool AutoRestart
		public static bool AutoRestart
		{
			get
			{
				return SettingsHelp.LoadCU(SDCRegPath + @"\Settings", "AutoRestart", false);
			}
			set
			{
				SettingsHelp.SaveCU(SDCRegPath + @"\Settings", "AutoRestart", value);
			}
		}
		#endregion

		#region public static int DownloadQueueMaxSize
		/// <summary>
		/// Per-user value, 3 when missing; it is separate from the MaxConcurrentDownloadThreads
		/// field.
		/// </summary>
		public static int DownloadQueueMaxSize
		{
			get
			{
				return SettingsHelp.LoadCU(SDCRegPath + @"\Settings", "DownloadQueueMaxSize", 3);
			}
			set
			{
				SettingsHelp.SaveCU(SDCRegPath + @"\Settings", "DownloadQueueMaxSize", value);
			}
		}
		#endregion

        #region public static bool FastLoadDefaultSet
        public static bool FastLoadDefaultSet
        {
            get
            {
                return SettingsHelp.LoadCU(SDCRegPath + @"\Settings", "FastStartDefaultSet", false);
            }
            set
            {
                SettingsHelp.SaveCU(SDCRegPath + @"\Settings", "FastStartDefaultSet", value);
            }
        }
        #endregion

		#region public static bool FastLoad
		/// <summary>
		/// Backed by the ImpulseFastStart entry in the per-user Run key rather than a setting of
		/// its own, so the flag and the start-at-logon entry cannot drift apart.
		/// </summary>
		public static bool FastLoad
		{
			get
			{
				// Any non-empty entry counts as enabled; the command it holds is not checked.
				return SettingsHelp.LoadCU(@"Software\Microsoft\Windows\CurrentVersion\Run", "ImpulseFastStart", "") != "";
			}
			set
			{
				// Failures to write or delete the Run entry are ignored, so the getter may still
				// report the old state.
				try
				{
					// Stores the executable path in quotes followed by /fastload, so paths that
					// contain spaces still run as one program with that argument.
					if (value == true)
						SettingsHelp.SaveCU(@"Software\Microsoft\Windows\CurrentVersion\Run", "ImpulseFastStart", @"""" + Application.ExecutablePath + @""" /fastload");
					else
						SettingsHelp.DeleteValueCU(@"Software\Microsoft\Windows\CurrentVersion\Run", "ImpulseFastStart");
				}
				catch { }
			}
		}
		#endregion

		#region public static bool ImpulseMarkedForUpdate_Now
		/// <summary>
		/// Reads only NeedUpdateFull and ignores the reboot marker, unlike ImpulseMarkedForUpdate,
		/// which also counts a pending reboot.
		/// </summary>
		public static bool ImpulseMarkedForUpdate_Now
		{
			get
			{
                if (SettingsHelp.LoadCU(SDCRegPath + @"\Settings", "NeedUpdateFull", false))
				    return true;

				return false;
			}
			set
			{
				SettingsHelp.SaveCU(SDCRegPath + @"\Settings", "NeedUpdateFull", value);
			}
		}
		#endregion

		#region public static string ImpulseInstallDirectory
		/// <summary>
		/// Read-only machine Path value under SOFTWARE\Jalmetro\Impulse, falling back to
		/// Constants.Dirs.SDCDir.
		/// </summary>
		public static string ImpulseInstallDirectory
		{
			get
			{
				return SettingsHelp.LoadLM(@"SOFTWARE\Jalmetro\Impulse", "Path", Constants.Dirs.SDCDir);
			}
		}
		#endregion

		#region public static bool ImpulseMarkedForUpdate
		/// <summary>
		/// True when either the NeedUpdateFull flag is set or the impulse_main reboot marker
		/// exists.
		/// </summary>
		public static bool ImpulseMarkedForUpdate
		{
			get
			{
				if (SettingsHelp.LoadCU(SDCRegPath + @"\Settings", "NeedUpdateFull", false))
					return true;
				else if (ImpulseMarkedForUpdate_NeedsReboot)
					return true;

				return false;
			}
			// Writes only NeedUpdateFull, so setting false leaves any reboot marker in place and
			// the getter can still return true.
			set
			{
				SettingsHelp.SaveCU(SDCRegPath + @"\Settings", "NeedUpdateFull", value);
			}
		}
		#endregion

		#region public static bool ImpulseMarkedForUpdate_NeedsReboot
		/// <summary>
		/// Backed by the global "impulse_main" reboot marker in Utils, not by a registry value in
		/// this class.
		/// </summary>
		public static bool ImpulseMarkedForUpdate_NeedsReboot
		{
			get
			{
				return Utils.CheckNeedsRebootGlobalMarker("impulse_main");
			}
			set
			{
				// Setting true adds the marker and, when the temp folder exists, also creates a
				// reboot_locked file there and schedules it for reboot.
				if (value == true)
				{
					Utils.AddNeedsRebootGlobalMarker("impulse_main");
					// Temp folder that the reboot_locked file is written into.
					string tempDir = Utils.GetApplicationTempDirectory("impulse", "impulse_main");
					string filePath = Path.Combine(tempDir, "reboot_locked");
					// Only the first set creates and schedules the file; once it exists, later
					// sets only add the marker again.
					if (Directory.Exists(tempDir) && !File.Exists(filePath))
					{
						try
						{
							// The atom add and the file write share one try, so if the atom call
							// throws the file is not written; the scheduling call below runs
							// either way.
							Utils.GlobalAddAtom("impulse_extracteddata_locked");

							// write out a file we'll check for later in case a system restart occurs so we can remove our temp folder
							File.WriteAllText(filePath, "Folder locked until reboot");
						}
						catch { }
						// make sure our temp file is included in this reboot so the files do not remain locked
						Utils.MoveFileOnReboot(filePath, null);
					}
				}
				else
					Utils.RemoveNeedsRebootGlobalMarker("impulse_main");
			}
		}
		#endregion

		#region public static bool LastBoundsMaximized
		public static bool LastBoundsMaximized
		{
			get
			{
				return SettingsHelp.LoadCU(SDCRegPath + @"\Settings", "Maximized", false);
			}
			set
			{
				SettingsHelp.SaveCU(SDCRegPath + @"\Settings", "Maximized", value);
			}
		}
		#endregion

		#region public static bool HideStore
		public static bool HideStore
		{
			get
			{
				return SettingsHelp.LoadCU(SDCRegPath + @"\Settings", "HideStore", false);
			}
			set
			{
				SettingsHelp.SaveCU(SDCRegPath + @"\Settings", "HideStore", value);
			}
		}
		#endregion

		#region public static bool HideCommunity
		public static bool HideCommunity
		{
			get
			{
				return SettingsHelp.LoadCU(SDCRegPath + @"\Settings", "HideCommunity", false);
			}
			set
			{
				SettingsHelp.SaveCU(SDCRegPath + @"\Settings", "HideCommunity", value);
			}
		}
		#endregion

		#region public static Size StandardMinimumSize


		/// <summary>
		/// Builds a new 625×480 Size on each read; it is a constant and not stored anywhere.
		/// </summary>
		public static Size StandardMinimumSize
		{
			get
			{
                return new Size(625, 480);
			}
		}
		#endregion

		#region Default size
		public static Size DefaultSize
		{
			get
			{
                return new Size(640, 535);
			}
		}
		#endregion

		#region LastBounds
		/// <summary>
		/// Stored as a "left,top,width,height" string; the -1,-1 position in the default marks
		/// "never saved" and tells the getter to center the window.
		/// </summary>
		public static Rectangle LastBounds
		{
			get
			{
				// Starting value at 0,0; it is kept only if parsing below fails.
				Rectangle bounds
					= new Rectangle(0, 0, DefaultSize.Width, DefaultSize.Height);
				// With the default 640×535 size this is "-1,-1,640,535".
				String defaults = "-1,-1," + bounds.Width + "," + bounds.Height;

				String stored = SettingsHelp.LoadCU(SDCRegPath + @"\Settings", "LastBounds", defaults);

				String[] parts = stored.Split(',');
				// Any stored string that does not split into exactly four parts is replaced by the
				// defaults.
				if (parts.Length != 4) parts = defaults.Split(',');

				// All four numbers are parsed before the Rectangle is built, so one bad number
				// leaves bounds at 0,0 with the default size, and the window is not centered
				// because the position is not -1,-1.
				try
				{
					bounds = new Rectangle(Int32.Parse(parts[0]), Int32.Parse(parts[1]), Int32.Parse(parts[2]), Int32.Parse(parts[3]));
				}
				catch (Exception) { }


				// start the app in the middle of the screen on first run
				if ((bounds.X == -1) && (bounds.Y == -1))
				{
					// Centers on the primary screen's full bounds: on a 1920×1080 screen with the
					// default size, X = (1920 − 640) / 2 = 640 and Y = (1080 − 535) / 2 = 272,
					// using integer division.
					Rectangle workingArea = Screen.PrimaryScreen.Bounds;
					bounds.X = (workingArea.Width - bounds.Width) / 2;
					bounds.Y = (Screen.PrimaryScreen.Bounds.Height - bounds.Height) / 2;
				}

				return bounds;
			}
			set
			{
				// Writes the same comma format that the getter parses; a window at 10,20 sized
				// 800×600 becomes "10,20,800,600".
				string stored = value.Left + "," + value.Top + "," + value.Width + "," + value.Height;
				SettingsHelp.SaveCU(SDCRegPath + @"\Settings", "LastBounds", stored);
			}
		} 
		#endregion

        /// <summary>
        /// The getter builds a new list on each read, so changing the returned list saves nothing;
        /// assign a list back to persist it.
        /// </summary>
        public static List<string> DownloadQueueOrder
		{
			get
			{
                string[] items = SettingsHelp.LoadCU(SDCRegPath + @"\Settings", "DownloadQueueOrder", new String[0]);

                List<string> ret = new List<string>();
                // A null from the load gives an empty list rather than null.
                if (items != null)
                    ret.AddRange(items);

                return ret;
			}
			set
			{
                // Stored as a string array; the list must not be null here, because ToArray is
                // called on it directly.
                SettingsHelp.SaveCU(SDCRegPath + @"\Settings", "DownloadQueueOrder", value.ToArray());
			}
		}

        /// <summary>
        /// Works like DownloadQueueOrder: a fresh copy on each read, saved only by assignment.
        /// </summary>
        public static List<string> HiddenApplications
        {
            get
            {
                string[] items = SettingsHelp.LoadCU(SDCRegPath + @"\Settings", "HiddenApplications", new String[0]);

                List<string> ret = new List<string>();
                if (items != null)
                    ret.AddRange(items);

                return ret;
            }
            set
            {
                SettingsHelp.SaveCU(SDCRegPath + @"\Settings", "HiddenApplications", value.ToArray());
            }
        }

        /// <summary>
        /// Same read-copy and write-back pattern, under the HiddenUpdates value.
        /// </summary>
        public static List<string> HiddenUpdates
        {
            get
            {
                string[] items = SettingsHelp.LoadCU(SDCRegPath + @"\Settings", "HiddenUpdates", new String[0]);

                List<string> ret = new List<string>();
                if (items != null)
                    ret.AddRange(items);

                return ret;
            }
            set
            {
                SettingsHelp.SaveCU(SDCRegPath + @"\Settings", "HiddenUpdates", value.ToArray());
            }
        }
        #region public static List<String> AutoUpdateDirectories
        /// <summary>
        /// Like the other list properties, except that assigning null deletes the stored value
        /// instead of saving it.
        /// </summary>
        public static List<String> AutoUpdateDirectories
		{
			get
			{
				String[] paths = SettingsHelp.LoadCU(SDCRegPath + @"\Settings", "AutoUpdateDirectories", new String[0]);
				List<String> retVal = new List<String>();
				if (paths != null)
					retVal.AddRange(paths);

				return retVal;
			}
			set
			{
				// After the delete, the getter returns an empty list.
				if (value == null)
					SettingsHelp.DeleteValueCU(SDCRegPath + @"\Settings", "AutoUpdateDirectories");
				else
                    SettingsHelp.SaveCU(SDCRegPath + @"\Settings", "AutoUpdateDirectories", value.ToArray());
			}
		}
		#endregion
		#region public static int InstalledImpulseRevision
		/// <summary>
		/// Unlike most writable settings here, this one both reads and writes through the LM
		/// helpers; it is 0 when missing.
		/// </summary>
		public static int InstalledImpulseRevision
		{
			get
			{
				return SettingsHelp.LoadLM(SDCRegPath, "ImpulseVersion", 0);
			}
			set
			{
				SettingsHelp.SaveLM(SDCRegPath, "ImpulseVersion", value);
			}
		} 
		#endregion

		#region SERVER USER ACCOUNT
		#region public static bool Registered
		public static bool Registered
		{
			get
			{
				return SettingsHelp.LoadCU(SDCRegPath + @"\Settings", "Registered", false);
			}
			set
			{
				SettingsHelp.SaveCU(SDCRegPath + @"\Settings", "Registered", value);
			}
		}
		#endregion
		#region public static bool Validating
		public static bool Validating
		{
			get
			{
				return SettingsHelp.LoadCU(SDCRegPath + @"\Settings", "Validating", false);
			}
			set
			{
				SettingsHelp.SaveCU(SDCRegPath + @"\Settings", "Validating", value);
			}
		}
		#endregion
		#region public static string Username
		/// <summary>
		/// Stored encrypted per user; when that value is empty, a plain-text Email value from the
		/// LM helper is returned instead, without decryption.
		/// </summary>
		public static string Username
		{
			get
			{
				string encData = String.Empty;
				string decData = String.Empty;
				encData = SettingsHelp.LoadCU(SDCRegPath + @"\Settings", "Username", String.Empty);
				// Both null and empty count as "no per-user value" and trigger the fallback.
				if (String.IsNullOrEmpty(encData))
				{
					// attempt to load old info to reset new info
					decData = SettingsHelp.LoadLM(SDCRegPath, "Email", String.Empty);
					// With neither value present the result is an empty string.
					if (String.IsNullOrEmpty(decData)) return String.Empty;
				}
				else
					decData = Encryptor.Decrypt(encData);

				return decData;
			}
			set
			{
				string encData = String.Empty;
				
				// An empty or null name is stored as an empty string without encryption, which the
				// getter reads as missing and so falls back to Email.
				if (!String.IsNullOrEmpty(value))
                    encData = Encryptor.Encrypt(value);
				
				SettingsHelp.SaveCU(SDCRegPath + @"\Settings", "Username", encData);
			}
		}
		#endregion
		#region public static string Password
		/// <summary>
		/// Same layout as Username, but the fallback value Password2 is itself encrypted and needs
		/// a separate decrypt routine.
		/// </summary>
		public static string Password
		{
			get
			{
				string encData = String.Empty;
				string decData = String.Empty;
				encData = SettingsHelp.LoadCU(SDCRegPath + @"\Settings", "Password", String.Empty);
				// The fallback is chosen by length, so an empty stored string uses Password2.
				if (encData.Length == 0)
				{
					// attempt to load old info to reset new info
					encData = SettingsHelp.LoadLM(SDCRegPath, "Password2", String.Empty);
					if (String.IsNullOrEmpty(encData)) return String.Empty;

                    // The legacy value is decrypted with DecryptSDC2Password, not the Decrypt
                    // routine used for the per-user value.
                    decData = Encryptor.DecryptSDC2Password(encData);
				}
				else
					decData = Encryptor.Decrypt(encData);

				return decData;
			}
			set
			{
				string encData = String.Empty;
				
				if (!String.IsNullOrEmpty(value))
                    encData = Encryptor.Encrypt(value);

				SettingsHelp.SaveCU(SDCRegPath + @"\Settings", "Password", encData);
			}
		}
		#endregion
		#region public static string AccountGuid
		/// <summary>
		/// The AccountData value holds "guid|flag", encrypted; this property owns the part before
		/// the bar, and AccountValidated owns the flag.
		/// </summary>
		public static string AccountGuid
		{
			get
			{
				string encData = String.Empty;
				encData = SettingsHelp.LoadCU(SDCRegPath + @"\Settings", "AccountData", String.Empty);

                // Decrypts and splits on '|'; the first part is the GUID, for example "abc|1"
                // gives "abc".
                string[] data = Encryptor.Decrypt(encData).Split('|');
                if (String.IsNullOrEmpty(data[0])) return String.Empty;

				return data[0];
			}
			set
			{
				string encData = String.Empty;
				// Keeps the currently stored validated flag, so changing the GUID does not reset
				// validation.
				if (AccountValidated)
					encData = String.Format("{0}|{1}", value, 1);
				else
					encData = String.Format("{0}|{1}", value, 0);
				
				string compressedData = String.Empty;

				if (!String.IsNullOrEmpty(encData))
                    compressedData = Encryptor.Encrypt(encData);
				
				SettingsHelp.SaveCU(SDCRegPath + @"\Settings", "AccountData", compressedData);
			}
		}
		#endregion
		#region public static bool AccountValidated
		/// <summary>
		/// True only when the decrypted AccountData has a second part equal to "1"; anything else,
		/// including a missing part, reads as false.
		/// </summary>
		public static bool AccountValidated
		{
			get
			{
				string encData = String.Empty;
				encData = SettingsHelp.LoadCU(SDCRegPath + @"\Settings", "AccountData", String.Empty);
                string[] data = Encryptor.Decrypt(encData).Split('|');

				// A value with no bar gives a single part and so reads as false.
				if (data.Length <= 1) return false;

				if (String.IsNullOrEmpty(data[1])) return false;
                
				// Only the exact string "1" counts; "0" or any other text gives false.
				if (data[1] == "1") return true;

				return false;
			}
			set
			{
				string encData = String.Empty;

				// update guid and validated settings
				AccountGuid = AccountGuid;
				
				// Rebuilds "guid|1" or "guid|0" from the GUID just written back and encrypts it
				// into the same AccountData value.
				if (value)
					encData = String.Format("{0}|{1}", AccountGuid, 1);
				else
					encData = String.Format("{0}|{1}", AccountGuid, 0);

				string compressedData = String.Empty;

				if (!String.IsNullOrEmpty(encData))
                    compressedData = Encryptor.Encrypt(encData);

				SettingsHelp.SaveCU(SDCRegPath + @"\Settings", "AccountData", compressedData);
			}
		} 
		#endregion
		#endregion

		#region GetRegistrationEmail / SetRegistrationEmail
		/// <summary>
		/// Builds the key as root\network, or root\network\application when an application id is
		/// given, for example ...\ComponentManager\Net\App; an empty network path gives an empty
		/// string without a read.
		/// </summary>
		public static string GetRegistrationEmail(string networkRegistryPath, string applicationId)
		{
			if (string.IsNullOrEmpty(networkRegistryPath))
				return string.Empty;

			string path;

			// An empty application id reads the network-level key.
			if (string.IsNullOrEmpty(applicationId))
				path = SDCRegPath + @"\" + networkRegistryPath;
			else
				path = SDCRegPath + @"\" + networkRegistryPath + @"\" + applicationId;
			return SettingsHelp.LoadLM(path, "Email", String.Empty);
		}

		/// <summary>
		/// Uses the same key layout as GetRegistrationEmail; an empty network path makes this a
		/// no-op.
		/// </summary>
		public static void SetRegistrationEmailInternal(string networkRegistryPath, string applicationId, string email)
		{
			if (String.IsNullOrEmpty(networkRegistryPath))
				return;

            string path;

            if (string.IsNullOrEmpty(applicationId))
                path = SDCRegPath + @"\" + networkRegistryPath;
            else
                path = SDCRegPath + @"\" + networkRegistryPath + @"\" + applicationId;

			// A whitespace-only address deletes the value instead of storing it. The email must
			// not be null, because Trim is called on it directly.
			if (email.Trim().Length == 0)
			{
				SettingsHelp.DeleteValueLM(path, "Email");
			}
			else
			{
				// Stored in lower case, so "User@Host" reads back as "user@host".
				SettingsHelp.SaveLM(path, "Email", email.ToLower());
			}
		}
		#endregion

		#region GetRegistrationSN / SetRegistrationSN
		/// <summary>
		/// Same key layout as the email lookup, reading the "Serial No" value.
		/// </summary>
		public static string GetRegistrationSerial(string networkRegistryPath, string applicationId)
		{
			if (string.IsNullOrEmpty(networkRegistryPath))
				return string.Empty;

            string path;

            if (string.IsNullOrEmpty(applicationId))
                path = SDCRegPath + @"\" + networkRegistryPath;
            else
                path = SDCRegPath + @"\" + networkRegistryPath + @"\" + applicationId;
            return SettingsHelp.LoadLM(path, "Serial No", String.Empty);
		}

		/// <summary>
		/// Like SetRegistrationEmailInternal: empty network path is a no-op, whitespace-only
		/// deletes, and serial must not be null.
		/// </summary>
		public static void SetRegistrationSerialInternal(string networkRegistryPath, string applicationId, string serial)
		{
			if (String.IsNullOrEmpty(networkRegistryPath))
				return;

            string path;

            if (string.IsNullOrEmpty(applicationId))
                path = SDCRegPath + @"\" + networkRegistryPath;
            else
                path = SDCRegPath + @"\" + networkRegistryPath + @"\" + applicationId;

			if (serial.Trim().Length == 0)
			{
				SettingsHelp.DeleteValueLM(path, "Serial No");
			}
			else
			{
                // Stored in upper case, unlike the email, which is stored in lower case.
                SettingsHelp.SaveLM(path, "Serial No", serial.ToUpper());
			}
		}
		#endregion

		#region GetRegistrationInformationGenericInternal / SetRegistrationInformationGenericInternal
		/// <summary>
		/// General form of the email and serial getters: the same key layout, with any value name,
		/// returning empty when the network path is empty.
		/// </summary>
		public static string GetRegistrationInformationGenericInternal(string networkRegistryPath, string applicationRegistryPath, string valuename)
		{
			if (string.IsNullOrEmpty(networkRegistryPath))
				return string.Empty;

			string path;
			if (string.IsNullOrEmpty(applicationRegistryPath))
				path = SDCRegPath + @"\" + networkRegistryPath;
			else
				path = SDCRegPath + @"\" + networkRegistryPath + @"\" + applicationRegistryPath;

			return SettingsHelp.LoadLM(path, valuename, String.Empty);
		}
		/// <summary>
		/// General setter with no case change: whitespace-only deletes the value, otherwise the
		/// value is stored as given.
		/// </summary>
		public static void SetRegistrationInformationGenericInternal(string networkRegistryPath, string applicationRegistryPath, string valuename, string value)
		{
			if (String.IsNullOrEmpty(networkRegistryPath))
				return;

			string path;
			if (string.IsNullOrEmpty(applicationRegistryPath))
				path = SDCRegPath + @"\" + networkRegistryPath;
			else
				path = SDCRegPath + @"\" + networkRegistryPath + @"\" + applicationRegistryPath;

			// Trim is called directly, so value must not be null.
			if (value.Trim().Length == 0)
			{
				SettingsHelp.DeleteValueLM(path, valuename);
			}
			else
			{
				SettingsHelp.SaveLM(path, valuename, value);
			}
		}

        #endregion

     

		#region GetLocalizationLanguage
		/// <summary>
		/// Unlike the registration methods, this key sits under SOFTWARE\Jalmetro rather than the
		/// ComponentManager root.
		/// </summary>
		public static string GetLocalizationLanguage(ApplicationInfo application, NetworkInfo network)
		{
            string path = String.Empty;
            // network is dereferenced without a null check, so callers must pass one. An empty
            // RegKey means the application's key sits directly under SOFTWARE\Jalmetro.
            if (!String.IsNullOrEmpty(network.RegKey))
            {
                path = @"SOFTWARE\Jalmetro\" + network.RegKey + @"\" + application.RegistrationKey;
            }
            else
            {
                path = @"SOFTWARE\Jalmetro\" + application.RegistrationKey;
            }

            // The default language is passed as the fallback and is also returned when the stored
            // value is empty.
            string retVal = SettingsHelp.LoadLM(path, "Language", application.DefaultLanguage);
            if (String.IsNullOrEmpty(retVal))
                return application.DefaultLanguage;

            return retVal;
		}
		#endregion

        #region GenerateUpdateSizesString
        /// <summary>
        /// Builds the value name that keys one application's download-size record: ID, installed
        /// version, installed-beta mark, current version, beta mark, each followed by '$'. ID
        /// "app", installed 5 beta, current 6 non-beta gives "app$5$[b]$6$$".
        /// </summary>
        public static string GenerateUpdateSizesString(ApplicationInfoEx application)
        {
            string retVal = "";

            // The ID comes first because RemoveRegistryUpdateSizes matches records by the text
            // before the first '$'.
            retVal += application.Application.ApplicationID + "$";
            retVal += application.InstalledVersion_Cached.ToString() + "$";
            // An empty field between the '$' separators means not beta, so beta and non-beta
            // builds of the same version get different names.
            retVal += (application.IsInstalledBeta_Cached ? "[b]" : "") + "$";

            retVal += application.Application.VersionCurrent.ToString() + "$";
            retVal += (application.Application.UseBeta ? "[b]" : "") + "$";

            return retVal;
        }
        #endregion
        #region SetRegistryUpdateSize
        /// <summary>
        /// Records sizes under a name that includes both versions, so a record only applies while
        /// the installed and current versions stay the same.
        /// </summary>
        public static void SetRegistryUpdateSize(ApplicationInfoEx application, long totalDownloadSize, long downloadFileCount, long appDownloadSize, long appFileCount)
        {
            string keyName = GenerateUpdateSizesString(application);
            
            // Value format "total|count|appSize|appCount", for example "1048576|3|524288|1";
            // GetPartialUpdateSizeData reads only the first two fields back.
            SettingsHelp.SaveCU(SDCRegPath + @"\" + "UpdateSizes", keyName, totalDownloadSize + "|" + downloadFileCount + "|" + appDownloadSize + "|" + appFileCount);
        }
        #endregion
        #region RemoveRegistryUpdateSize
        /// <summary>
        /// Deletes every size record whose name starts with this application's ID; failures,
        /// including a missing key, are ignored.
        /// </summary>
        public static void RemoveRegistryUpdateSizes(ApplicationInfo application)
        {
            try
            {
                // Opens the key for writing so values can be deleted; a missing key gives null and
                // the loop is skipped.
                using (RegistryKey RK = Registry.CurrentUser.OpenSubKey(SDCRegPath + @"\" + "UpdateSizes", true))
                {
                    if (RK != null)
                    {
                        String[] names = RK.GetValueNames(); 

                        // The names are read into an array first, so deleting inside the loop does
                        // not change what is being iterated.
                        foreach (String s in names)
                        {
                            string[] cachedParts = s.Split(new char[] { '$' });

                            // for names that don't have the '$', we will just delete them, surely they'll be read off disk later, if necessary, properly. (versions < 84)
                            if (cachedParts != null && cachedParts.Length > 1)
                            {
                                // Compared exactly, so another application whose ID only shares a
                                // prefix is kept.
                                string id = cachedParts[0];
                                if (id != application.ApplicationID)
                                    continue;
                            }

                            // Reached both for this application's records and for names with no
                            // '$', which are removed no matter which application they belong to.
                            RK.DeleteValue(s);
                        }
                    }
                }
            }
            catch { }
        }
        #endregion

        #region GetPartialUpdateSizeData
        /// <summary>
        /// Both ref outputs are reset to 0 first, so a missing record or one in another format
        /// leaves them at 0.
        /// </summary>
        public static void GetPartialUpdateSizeData(ApplicationInfoEx application, ref long individualDownloadsSize, ref long individualDownloadsCount)
        {
            string keyName = GenerateUpdateSizesString(application);

            // Set before the lookup, so callers never see their old values.
            individualDownloadsSize = 0;
            individualDownloadsCount = 0;
            String ret = SettingsHelp.LoadCU(SDCRegPath + @"\" + "UpdateSizes", keyName, "");
            if (ret != "")
            {
                string[] parts = ret.Split(new char[] { '|' });
                // Requires exactly four fields, the format that SetRegistryUpdateSize writes; a
                // failed TryParse also leaves 0.
                if (parts.Length == 4)
                {
                    Int64.TryParse(parts[0], out individualDownloadsSize);
                    Int64.TryParse(parts[1], out individualDownloadsCount);
                }
            }
        }
        #endregion 

        #region SetTabFilters
        /// <summary>
        /// Filters are kept per GUID under the value name "Filters_" followed by the GUID.
        /// </summary>
        public static List<string> GetTabFilters(string GUID)
        {
            
                String[] paths = SettingsHelp.LoadCU(SDCRegPath + @"\Settings", "Filters_" + GUID, new String[0]);
                return new List<String>(paths);
            
        }

        /// <summary>
        /// Null deletes this GUID's filters; any array, even an empty one, is stored.
        /// </summary>
        public static void SetTabFilters(string GUID, string[] List)
        {
            if (List == null)
                SettingsHelp.DeleteValueCU(SDCRegPath + @"\Settings", "Filters_" + GUID);
            else
                SettingsHelp.SaveCU(SDCRegPath + @"\Settings", "Filters_" + GUID, List);
        }
        #endregion
        #region Tab Stuff
        #region public static bool IsTabOverrideEnabled(string tabKey)
        /// <summary>
        /// The tab key is used directly as a value name in Settings; a null or empty key gives
        /// false without a read.
        /// </summary>
        public static bool IsTabOverrideEnabled(string tabKey)
		{
			if (String.IsNullOrEmpty(tabKey)) return false;

			return Utils.SettingsHelp.LoadCU(SDCRegPath + @"\Settings", tabKey, false);
		}
        #endregion
        #endregion

        #region SetupType
        /// <summary>
        /// Both setter branches store a string, so null is saved as an empty string and never
        /// deletes the value.
        /// </summary>
        public static string SetupType
        {
            get
            {
                return SettingsHelp.LoadCU(SDCRegPath + @"\Settings", "SetupType", string.Empty);
            }
            set
            {
                if (String.IsNullOrEmpty(value))
                    SettingsHelp.SaveCU(SDCRegPath + @"\Settings", "SetupType", string.Empty);
                else
                    SettingsHelp.SaveCU(SDCRegPath + @"\Settings", "SetupType", value);
            }
        }

        #endregion

        #region PrimaryFontName
        /// <summary>
        /// Fixed font name; nothing is stored.
        /// </summary>
        public static string PrimaryFontName
        {
            get
            {
                return "Segoe UI";
            }
        }
        #endregion
        #region SecondaryFontName
        public static string SecondaryFontName
        {
            get
            {
                return "Microsoft Sans Serif";
            }
        }
        #endregion

        #region GetScreenDPI
		/// <summary>
		/// Reads the DPI from a Graphics created for the form and disposed right away; X is
		/// horizontal and Y vertical, with fractional values truncated, for example 96.0 gives 96.
		/// </summary>
		public static Point GetScreenDPI(Form obj)
		{
			Point retVal = new Point(0);

			using (Graphics graph = obj.CreateGraphics())
			{
				retVal.Y = (int)graph.DpiY;
				retVal.X = (int)graph.DpiX;
			}

			return retVal;
		}
        #endregion
        #region Proxy Settings
        //"SOFTWARE\Jalmetro\ComponentManager\Settings\Proxy"
        public static string ProxyAddress
        {
            // Empty when no proxy address has been saved.
            get
            {
                return SettingsHelp.LoadCU(SDCRegPath + @"\Settings\Proxy", "Address", String.Empty);
            }
            set
            {
                // Null is turned into empty before ToLower, and the address is always stored in
                // lower case.
                if(String.IsNullOrEmpty(value))
                    value = String.Empty;

                SettingsHelp.SaveCU(SDCRegPath + @"\Settings\Proxy", "Address", value.ToLower());
            }
        }

        /// <summary>
        /// Defaults to 80 when no port is stored.
        /// </summary>
        public static int ProxyPort
        {
            get
            {
                return SettingsHelp.LoadCU(SDCRegPath + @"\Settings\Proxy", "Port", 80);
            }
            set
            {
                SettingsHelp.SaveCU(SDCRegPath + @"\Settings\Proxy", "Port", value);
            }
        }

        /// <summary>
        /// Stored encrypted; the getter decrypts whatever is present, including an empty string
        /// when nothing is saved.
        /// </summary>
        public static string ProxyUserName
        {
            get
            {
                string encData = String.Empty;
                encData = SettingsHelp.LoadCU(SDCRegPath + @"\Settings\Proxy", "Username", string.Empty);
                
                return Encryptor.Decrypt(encData);
            }
            set
            {
                string encData = String.Empty;
                
                // An empty name is stored as an empty string without encryption.
                if (!String.IsNullOrEmpty(value))
                    encData = Encryptor.Encrypt(value);
                
                SettingsHelp.SaveCU(SDCRegPath + @"\Settings\Proxy", "UserName", encData);
            }
        }

        /// <summary>
        /// Same encrypt-on-write, decrypt-on-read pattern as ProxyUserName, under the Password
        /// value.
        /// </summary>
        public static string ProxyPassword
        {
            get
            {
                string encData = String.Empty;
                encData = SettingsHelp.LoadCU(SDCRegPath + @"\Settings\Proxy", "Password", string.Empty);

                return Encryptor.Decrypt(encData);
            }
            set
            {
                string encData = String.Empty;

                if (!String.IsNullOrEmpty(value))
                    encData = Encryptor.Encrypt(value);

                SettingsHelp.SaveCU(SDCRegPath + @"\Settings\Proxy", "Password", encData);
            }
        }

        /// <summary>
        /// Stored under an empty value name in the Proxy key, separate from the named Address,
        /// Port, Username and Password values; it is false when missing.
        /// </summary>
        public static bool ProxySettingsEnabled
        {
            get
            {
                return SettingsHelp.LoadCU(SDCRegPath + @"\Settings\Proxy", string.Empty, false);
            }
            set
            {
                SettingsHelp.SaveCU(SDCRegPath + @"\Settings\Proxy", string.Empty, value);
            }
        }
        #endregion

    }
}
