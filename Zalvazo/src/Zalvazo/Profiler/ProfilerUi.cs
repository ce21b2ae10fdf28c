/*
 * Shows one device as a tray icon whose context menu lists the profile files under a profile
 * directory, with subfolders and folder shortcuts as submenus. The icon switches between the
 * profiled and unprofiled images according to IsProfileActive, which a background thread polls
 * every 500 ms between Start and Stop. Subclasses supply IsProfileActive, CurrentProfile,
 * SetProfile and ClearProfile, and the menu items and the poll call them. Each time the menu opens
 * it is rebuilt and the current profile is marked, and a one-shot timer repeats the marking 500 ms
 * later. m_contextMenus holds the root strip and every submenu strip, and it is locked while it is
 * rebuilt or walked.
 */
using System;
using System.ComponentModel;
using System.Collections.Generic;

using A = System.Windows.Forms;
using S = Zalvazo.Devices;

namespace Zalvazo.Profiler
{
	/// <summary>
	/// This class captures the types of Profiler UI that exist and allows for standardisation to occur.
	/// </summary>
	internal abstract class ProfilerUi
	{
		#region Member Data
		/// <summary>
		/// Timeout of each WaitOne in Thread_Work, so it sets both the poll rate and how soon Stop
		/// is noticed.
		/// </summary>
		private const int ThreadSleepTime = 500;
		const int SelectedProfileTimer = 500;
		private A.NotifyIcon m_notifyIcon = new System.Windows.Forms.NotifyIcon();
		private Helpers.Threading m_threadHelper = new Helpers.Threading();
		private System.Drawing.Icon m_profiledIcon;
		private System.Drawing.Icon m_unprofiledIcon;
		private string m_profileDirectory;
		private string m_userInterface;
        /// <summary>
        /// The root strip plus every folder submenu built so far; ResetExplorerContextMenu disposes
        /// all but the root.
        /// </summary>
        private List<System.Windows.Forms.ContextMenuStrip> m_contextMenus = new List<System.Windows.Forms.ContextMenuStrip>();
		/// <summary>
		/// Unsignalled while running; Stop signals it to end the Thread_Work loop. It is also the
		/// lock object for Start and Stop.
		/// </summary>
		private System.Threading.ManualResetEvent m_runThread = new System.Threading.ManualResetEvent(false);
		private A.ToolStripMenuItem m_clear;
		/// <summary>
		/// Replaced each time a file named Default is met during a build, so it refers to the last
		/// one found.
		/// </summary>
		private A.ToolStripMenuItem m_default;
		/// <summary>
		/// One-shot, since the constructors set AutoReset to false; it is restarted on every menu
		/// opening.
		/// </summary>
		private System.Timers.Timer m_timer = new System.Timers.Timer(SelectedProfileTimer);
		/// <summary>
		/// Stays null with the first constructor, and then no HID or XInput items are added.
		/// </summary>
		private S.XInputControl m_xinputCtrl = null;
		#endregion

		#region Constructor
		/// <summary>
		/// The menu is built at the end of the constructor, so m_profileDirectory,
		/// IsDefaultProfileEnabled and m_clear must be set before SetupContextMenu runs.
		/// </summary>
		public ProfilerUi(string deviceName, string profileDirectory, System.Drawing.Icon unprofiledIcon, System.Drawing.Icon profiledIcon, string userInterface)
		{
            // The first menu build uses this value; a later change takes effect when the next menu
            // opening rebuilds the menu.
            IsDefaultProfileEnabled = true;
			m_profiledIcon = profiledIcon;
			m_unprofiledIcon = unprofiledIcon;
			m_profileDirectory = profileDirectory;
			this.DisplayName = deviceName;
			m_userInterface = userInterface;

			//  Used to manually timeout the selected profile.
			m_timer.Elapsed += Event_Timer_Elapsed;
            m_timer.AutoReset = false;

			m_clear = new System.Windows.Forms.ToolStripMenuItem();
			m_clear.Text = Pr0fileEditorForms.Localize.Clear;
			m_clear.Click += Event_ClearProfile_Click;

            SetupNotifyIcon();
            SetupContextMenu();
		}

		/// <summary>
		/// Same as the other constructor, but it also creates an XInputControl from linkDeviceName,
		/// which enables the HID and XInput menu items.
		/// </summary>
		public ProfilerUi(string deviceName, string linkDeviceName, string profileDirectory, System.Drawing.Icon unprofiledIcon, System.Drawing.Icon profiledIcon, string userInterface)
		{
            IsDefaultProfileEnabled = true;
			m_profiledIcon = profiledIcon;
			m_unprofiledIcon = unprofiledIcon;
			m_profileDirectory = profileDirectory;
			this.DisplayName = deviceName;
			m_userInterface = userInterface;

			m_xinputCtrl = new S.XInputControl(linkDeviceName);

			//  Used to manually timeout the selected profile.
			m_timer.Elapsed += Event_Timer_Elapsed;
            m_timer.AutoReset = false;

			m_clear = new System.Windows.Forms.ToolStripMenuItem();
			m_clear.Text = Pr0fileEditorForms.Localize.Clear;
			m_clear.Click += Event_ClearProfile_Click;

            SetupNotifyIcon();
            SetupContextMenu();
		}
		#endregion

		#region Member Properties
        /// <summary>
        /// Only BuildExplorerContextMenu reads this.
        /// </summary>
        public bool IsDefaultProfileEnabled { private get; set; }

        public string DisplayName
        {
            get { return this.m_notifyIcon.Text; }
            // The name is stored as the tray tooltip and cut to 63 characters; an 80-character
            // name keeps its first 63.
            set
            {
                const int MaxHardwareNameSize = 63;
                if (value.Length > MaxHardwareNameSize)
                    value = value.Substring(0, MaxHardwareNameSize);
                this.m_notifyIcon.Text = value;
            }
        }
        /// <summary>
        /// Gets a bool indicating if the UI is running
        /// </summary>
        public bool IsRunning { get; private set; }

        /// <summary>
        /// The list itself is returned, not a copy, so subclass changes affect rebuilding and
        /// marking.
        /// </summary>
        protected List<A.ContextMenuStrip> ContextMenu
        {
            get { return m_contextMenus; }
        }
		#endregion

		#region Member Functions
		public void Start()
		{
            // A second Start while running does nothing; otherwise each Start creates a new worker
            // thread.
            if (IsRunning)
                return;

            lock (m_runThread)
            {
                // Reset before the thread starts so that its WaitOne times out and polls instead
                // of returning at once.
                m_runThread.Reset();
                this.IsRunning = true;

                System.Threading.Thread thread = new System.Threading.Thread(Thread_Work);
                thread.Start();
            }
		}

		public void Stop()
		{
            if (!IsRunning)
                return;

            lock (m_runThread)
            {
                // The worker sees this on its next WaitOne, within 500 ms, and leaves its loop.
                m_runThread.Set();
                this.IsRunning = false;
            }
		}

		/// <summary>
		/// Close and clean up any resources and dispose of any ui elements.
		/// </summary>
		public virtual void Close()
		{
			/*This is around the entire method here to cover off CA1062:Validate arguments of 
			* public methods retrun value m_notifyIcon.ContextMenuStrip could ever be null*/
			try
			{
                // m_notifyIcon is set to null below, so a second Close skips this block and goes
                // straight to Stop.
                if (this.m_notifyIcon != null)
                {
                    if (this.m_notifyIcon.ContextMenuStrip != null)
                    {
                        this.m_notifyIcon.ContextMenuStrip.Opening -= Event_ContextMenuStrip_Opening;
                        // Disposes every submenu strip and empties the root strip.
                        this.ResetExplorerContextMenu();
                    }

                    this.m_notifyIcon.MouseClick -= Event_NotifyIcon_MouseClick;
                    this.m_notifyIcon.Visible = false;
                    this.m_notifyIcon.Icon = null;
                    this.m_notifyIcon = null;
                }

				this.Stop();
			}
			catch (System.NullReferenceException)
			{
				//  Not sure why but sometimes the ContextMenuStrip is null despite the fact is should never be.
			}
		}

		/// <summary>
		/// The default reports no active profile, so the icon stays on the unprofiled image.
		/// </summary>
		public virtual bool IsProfileActive()
		{
			return false;
		}

		/// <summary>
		/// An empty result means no menu item is marked as current.
		/// </summary>
		public virtual string CurrentProfile()
		{
			return string.Empty;
		}

		public virtual void ClearProfile()
		{
		}
		public virtual void SetProfile(string profile)
		{
		}

		/// <summary>
		/// Update the context menu with the current list of profiles.
		/// </summary>
		public virtual void UpdateTheContextMenuProfileList()
		{
			// The resulting order is: folder submenus and profile files sorted as
			// BuildExplorerContextMenu sorts them, then a separator, Clear, and, with XInput
			// support, another separator, HID and XInput.
			try
			{
				// The same lock is taken in UpdateSelectedProfile and UpdateXInputMenu, so they
				// never walk m_contextMenus while it is being rebuilt.
				lock (m_contextMenus)
				{
					ResetExplorerContextMenu();

					A.ContextMenuStrip explorerContextMenu = BuildExplorerContextMenu(m_profileDirectory);

					// Each item is taken off the temporary strip before it is added (Mono's strips
					// do not give it up on adding), so index 0 always points to the next item to move.
					while (explorerContextMenu.Items.Count > 0)
					{
						A.ToolStripItem item = explorerContextMenu.Items[0];
						explorerContextMenu.Items.RemoveAt(0);
						m_notifyIcon.ContextMenuStrip.Items.Add(item);
					}

					// Only the now-empty temporary strip is disposed; its submenus stay attached
					// to the moved items and are tracked in m_contextMenus.
					explorerContextMenu.Dispose();
				}

				m_notifyIcon.ContextMenuStrip.Items.Add(new A.ToolStripSeparator());

				// The text is read again on every rebuild, so a language change shows up.
				m_clear.Text = Pr0fileEditorForms.Localize.Clear;
				m_notifyIcon.ContextMenuStrip.Items.Add(m_clear);

				AppendTheContextMenuXInput();
			}
			catch (System.NullReferenceException)
			{
				// Once Close has set m_notifyIcon to null, a rebuild throws here and closes again.
				Close();
			}
		}
        
		/// <summary>
		/// Append X input menu items to the context menu
		/// </summary>
    	protected virtual void AppendTheContextMenuXInput()
		{
			try
			{
				// Any exception is swallowed, so a failing XInputControl check only affects these
				// extra items.
				if (m_xinputCtrl != null && m_xinputCtrl.IsSupported)
				{
					m_notifyIcon.ContextMenuStrip.Items.Add(new A.ToolStripSeparator());

					A.ToolStripMenuItem toolStripMenuItem;

					toolStripMenuItem = new A.ToolStripMenuItem();
					toolStripMenuItem.Text = Pr0fileEditorForms.Localize.HID;
					// Both items share one handler, which tells them apart by their Text.
					toolStripMenuItem.Click += Event_ToolStripItem_XInput_Click;
					m_notifyIcon.ContextMenuStrip.Items.Add(toolStripMenuItem);

					toolStripMenuItem = new A.ToolStripMenuItem();
					toolStripMenuItem.Text = Pr0fileEditorForms.Localize.XInput;
					toolStripMenuItem.Click += Event_ToolStripItem_XInput_Click;
					m_notifyIcon.ContextMenuStrip.Items.Add(toolStripMenuItem);
				}

			}
			catch (Exception)
			{
			}
			return;
		}

		protected virtual void Event_NotifyIcon_MouseClick(object sender, A.MouseEventArgs e)
		{
			// A right click is left to the NotifyIcon, which opens the context menu.
			if (e.Button == System.Windows.Forms.MouseButtons.Left)
			{
				try
				{
					System.Diagnostics.Process[] processList = System.Diagnostics.Process.GetProcesses();
					bool start = true;
					foreach (System.Diagnostics.Process process in processList)
					{
						try
						{
							// The editor is found by comparing m_userInterface with each process's
							// main module path, ignoring case. Reading Modules can throw for
							// processes this one may not inspect, and the inner catch skips those.
							if (string.Compare(m_userInterface, process.Modules[0].FileName, true, System.Globalization.CultureInfo.InvariantCulture) == 0)
							{
								SafeNativeMethods.SetForegroundWindow(process.MainWindowHandle);
								start = false;
								break;
							}
						}
						catch { }
					}

					if (start)
					{
						StartUiProcess();
					}
				}
				catch (Exception)
				{
				}
				// The event is recorded on every left click, whether the editor was focused,
				// started, or failed.
				Analytics.Instance.AddEvent(AnalyticsEvent.NamedEvent.ProfilerLaunchSmartTechnology, null);
			}
		}

		protected virtual void StartUiProcess()
		{
			System.Diagnostics.Process.Start(m_userInterface);
		}

		/// <summary>
		/// The root strip is taken out first so that the loop disposes only submenus; afterwards
		/// the list holds just the root.
		/// </summary>
		protected void ResetExplorerContextMenu()
		{
			m_contextMenus.Remove(m_notifyIcon.ContextMenuStrip);

			foreach (A.ContextMenuStrip contextMenu in m_contextMenus)
			{
				contextMenu.Items.Clear();
				contextMenu.Dispose();
			}

			m_contextMenus.Clear();

			m_contextMenus.Add(m_notifyIcon.ContextMenuStrip);

			if (this.m_notifyIcon != null)
			{
				if (this.m_notifyIcon.ContextMenuStrip != null)
				{
					this.m_notifyIcon.ContextMenuStrip.Items.Clear();
				}
			}
		}

		/// <summary>
		/// Builds the menu recursively, with the full file path in each profile item's Tag. A
		/// missing path yields an empty strip, and a folder with no profiles anywhere beneath it
		/// gets no submenu. Example: a Games folder holding a.ext next to Default.ext gives a Games
		/// submenu with an item a, plus the localized default item.
		/// </summary>
		protected A.ContextMenuStrip BuildExplorerContextMenu(string path)
		{
			A.ContextMenuStrip explorerContextMenu = new A.ContextMenuStrip();

			if (!System.IO.Directory.Exists(path))
			{
				return explorerContextMenu;
			}

			// These are full paths, and shortcut targets are sorted with them, so the order
			// follows whole paths. A target on D:\ comes after folders under C:\Profiles whatever
			// its name.
			List<string> names = new List<string>(System.IO.Directory.GetDirectories(path));

			// Shortcuts are followed only when they point to an existing folder, and are then
			// treated like subfolders. Links to this folder or one of its parents are skipped.
			foreach (var file in new List<string>( System.IO.Directory.GetFiles(path, "*.lnk")))
			{
				var sinfo = Zalvazo.File.Shortcut.GetShortcutInformation(file);
				// Skipping the profile folder itself and its parents keeps the recursion from
				// looping back into a folder it is already inside.
				if (sinfo != null && System.IO.Directory.Exists(sinfo.TargetPath)
					&& !IsSameOrParentFolder(sinfo.TargetPath, path))
					names.Add(sinfo.TargetPath);
			}

			names.Sort();

			A.ToolStripMenuItem t_item;
			A.ContextMenuStrip t_newMenu;

			foreach (var name in names)
			{
				t_newMenu = BuildExplorerContextMenu(name);
				if (t_newMenu != null && t_newMenu.Items.Count > 0)
				{
					t_item = new A.ToolStripMenuItem();
					t_item.Text = new System.IO.DirectoryInfo(name).Name;
					t_item.DropDown = t_newMenu;
					t_item.ImageScaling = A.ToolStripItemImageScaling.None;
					t_item.Image = Zalvazo.Properties.Resources.Folder;
					explorerContextMenu.Items.Add(t_item);

					// Registered so that marking walks its items and the next reset disposes it.
					m_contextMenus.Add(t_newMenu);
				}

			}

			// Only files directly in this folder are read here; subfolders were handled by the
			// recursion above.
			string[] profileFiles = System.IO.Directory.GetFiles(path, "*." + Folders.Pr0fileExtension);

			foreach (string file in profileFiles)
			{
				t_item = new System.Windows.Forms.ToolStripMenuItem();

				string label = System.IO.Path.GetFileNameWithoutExtension(file);

				// A file named Default in any case gets the localized default text instead of its
				// own name, but only while the default profile is enabled.
				if( IsDefaultProfileEnabled && string.Compare(label, "Default", true, System.Globalization.CultureInfo.InvariantCulture) == 0)
				{
					m_default = new System.Windows.Forms.ToolStripMenuItem();
					m_default.Text = Pr0fileEditorForms.Localize.CalbeliaDefault;
					// SetProfile receives this full path, and UpdateSelectedProfile compares it
					// with CurrentProfile.
					m_default.Tag = file;
					m_default.Click += Event_ToolStripItem_Click;
					explorerContextMenu.Items.Add(m_default);
				}
				else
				{
					t_item.Text = label;
					t_item.Tag = file;
					t_item.Click += Event_ToolStripItem_Click;
					explorerContextMenu.Items.Add(t_item);
				}
			}
			return explorerContextMenu;
		}

		/// <summary>
		/// Both paths are made full and given exactly one trailing separator before the prefix
		/// test. With folder C:\P and path C:\P\Sub, "C:\P\" starts "C:\P\Sub\", so the result is
		/// true. With C:\Pro and C:\Profiles, "C:\Pro\" does not start "C:\Profiles\", so the
		/// result is false.
		/// </summary>
		private static bool IsSameOrParentFolder(string folder, string path)
		{
			char sep = System.IO.Path.DirectorySeparatorChar;
			string f = System.IO.Path.GetFullPath(folder).TrimEnd(sep, System.IO.Path.AltDirectorySeparatorChar) + sep;
			string p = System.IO.Path.GetFullPath(path).TrimEnd(sep, System.IO.Path.AltDirectorySeparatorChar) + sep;
			return p.StartsWith(f, StringComparison.OrdinalIgnoreCase);
		}

		void SetupNotifyIcon()
		{
			m_notifyIcon.MouseClick += Event_NotifyIcon_MouseClick;
			// The first image is given here, on the creating thread, so that the tray window
			// (made when a visible icon gets an image) belongs to the thread that pumps its events.
			m_notifyIcon.Icon = m_unprofiledIcon;
			m_notifyIcon.Visible = true;
		}

		/// <summary>
		/// Creates the root strip, hooks the Opening handler, and fills the menu once straight
		/// away.
		/// </summary>
		void SetupContextMenu()
		{
			this.m_notifyIcon.ContextMenuStrip = new A.ContextMenuStrip();
			this.m_notifyIcon.ContextMenuStrip.Opening += Event_ContextMenuStrip_Opening;
			this.m_notifyIcon.ContextMenuStrip.Visible = false;
			UpdateTheContextMenuProfileList();
		}

		void ApplyLocalizationStrings()
		{
			m_clear.Text = Pr0fileEditorForms.Localize.Clear;
			// Null until a build has met a Default file.
			if (m_default != null)
			{
				m_default.Text = Pr0fileEditorForms.Localize.CalbeliaDefault;
			}
		}

		/// <summary>
		/// The item whose Tag equals CurrentProfile, ignoring case, is disabled and given the dot
		/// image, and all other items are enabled. Folders, separators and Clear have no string
		/// Tag, so they never match.
		/// </summary>
		void UpdateSelectedProfile()
		{
			string profile = this.CurrentProfile();
			bool found = true;

			// With no current profile, every item is enabled.
			if (string.IsNullOrEmpty(profile))
				found = false;

			lock (m_contextMenus)
			{
				foreach (System.Windows.Forms.ContextMenuStrip contextMenu in m_contextMenus)
				{
					foreach (System.Windows.Forms.ToolStripItem item in contextMenu.Items)
					{
						if (found)
						{
							if (string.Compare(item.Tag as string, profile, true, System.Globalization.CultureInfo.InvariantCulture) != 0)
							{
								item.Enabled = true;
							}
							else
							{
								item.Enabled = false;
								item.Image = Zalvazo.Properties.Resources.Dot;
							}
						}
						else
						{
							item.Enabled = true;
						}
					}
				}
			}
		}

		/// <summary>
		/// Update the state of the context menu for switching X input "active" (bold)
		/// </summary>
		void UpdateXInputMenu()
		{
			lock (m_contextMenus)
			{
				foreach (System.Windows.Forms.ContextMenuStrip contextMenu in m_contextMenus)
				{
					foreach (System.Windows.Forms.ToolStripItem item in contextMenu.Items)
					{
						// Items are found by their localized text; the active mode is shown
						// disabled with the dot image.
						if (item.Text == Pr0fileEditorForms.Localize.HID)
						{
							if (m_xinputCtrl.HidEnable)
							{
								item.Enabled = false;
								item.Image = Zalvazo.Properties.Resources.Dot;
							}
							else
							{
								item.Enabled = true;
							}
						}
						else if (item.Text == Pr0fileEditorForms.Localize.XInput)
						{
							if (m_xinputCtrl.XUsbEnable)
							{
								item.Enabled = false;
								item.Image = Zalvazo.Properties.Resources.Dot;
							}
							else
							{
								item.Enabled = true;
							}
						}
					}
				}
			}
			return;
		}
		#endregion

		#region Threading Functions
		void Thread_Work()
		{
            System.Threading.Thread.CurrentThread.Name = "ProfilerUI: Thread_Work()";
			System.Threading.Thread.CurrentThread.IsBackground = true;

			// Also delays the first icon update after each Start.
			System.Threading.Thread.Sleep(2000); //Wait for any changes in control list to settle down.

			// A bool never equals a null bool?, so the first poll always sets the icon.
			bool? lastState = null;
			bool isProfileActive = false;
			// A timeout returns false and the loop polls again; a signal from Stop returns true
			// and ends the loop.
			while (!m_runThread.WaitOne(ThreadSleepTime))
			{
				try
				{
					isProfileActive = IsProfileActive();
					if(isProfileActive != lastState)
					{
						// The icon is changed only when the state flips, not on every poll.
						m_notifyIcon.Icon = isProfileActive ? this.m_profiledIcon : this.m_unprofiledIcon;
					}
					lastState = isProfileActive;
				}
				catch
				{
					// Any failure closes the UI through m_threadHelper. Close calls Stop, which
					// signals the event and ends this loop.
					m_threadHelper.MakeThreadSafe(this.Close);
				}
			}
		}
		#endregion

		#region Event Functions
		void Event_ClearProfile_Click(object sender, EventArgs e)
		{
			this.ClearProfile();
		}

		void Event_ToolStripItem_Click(object sender, EventArgs e)
		{
			A.ToolStripMenuItem item = sender as A.ToolStripMenuItem;
			if (item == null)
			{
				return;
			}

			// Items without a file path in Tag are ignored.
			string filename = item.Tag as string;
			if (string.IsNullOrEmpty(filename))
			{
				return;
			}

			this.SetProfile(filename);
			// Recorded only if SetProfile returned without throwing.
			Analytics.Instance.AddEvent(AnalyticsEvent.NamedEvent.ProfilerLoadProfile, null);
		}

		void Event_ToolStripItem_XInput_Click(object sender, EventArgs e)
		{
			A.ToolStripMenuItem item = sender as A.ToolStripMenuItem;
			if (item == null)
			{
				return;
			}

			if (item.Text == Pr0fileEditorForms.Localize.HID)
			{
				m_xinputCtrl.HidEnable = true;
			}
			else if (item.Text == Pr0fileEditorForms.Localize.XInput)
			{
				m_xinputCtrl.XUsbEnable = true;
			}
		}

		void Event_ContextMenuStrip_Opening(object sender, CancelEventArgs e)
		{
			// Restored first, so the rebuild and the marking below see the current language texts.
			Zalvazo.Localization.Language.RestoreLocalization();

			UpdateTheContextMenuProfileList();

			UpdateSelectedProfile();

			UpdateXInputMenu();

			ApplyLocalizationStrings();

			//  Fire the 500ms timer that will force the selected profile update regardless of whether it changes or not.
			m_timer.Start();


			e.Cancel = false;
		}

		/// <summary>
		/// System.Timers.Timer raises Elapsed on a thread-pool thread, so the menu updates are
		/// passed through m_threadHelper instead of being run directly.
		/// </summary>
		void Event_Timer_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
		{
			//  In case the user has clicked the context menu within 500ms.
			m_threadHelper.MakeThreadSafe(this.UpdateSelectedProfile);
			m_threadHelper.MakeThreadSafe(this.UpdateXInputMenu);
		}
		#endregion
	}
}
