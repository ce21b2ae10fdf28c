/*
 * Shows one system tray icon for one HID device and builds its right-click menu of profiles. Setup
 * stores the icons, profile directory and interface path, creates the Clear item, and shows the
 * icon with the unprofiled image. It then builds the menu through BuildContextMenu; each time the
 * menu opens, the saved locale is restored and the item texts are refreshed. GetContextMenu turns
 * a directory into nested menus whose items carry a profile file path in Tag. A click on one of
 * those items reaches the overridable SetProfile, Clear reaches ClearProfile, and a left click on
 * the icon brings the interface program forward or launches it.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Windows.Forms;
using System.Drawing;
using System.IO;
using Zalvazo.Devices;
using Zalvazo.File;
using Zalvazo.Helpers;
using Zalvazo.Properties;

namespace Zalvazo.StoredProfiler
{
    public abstract class ProfilerUi : IProfilerUi
    {
        // Used to keep track of the selected profile
        private ToolStripItem s_selectedProfile = null;


        public ProfilerUi()
        {
        }


        /// <summary>
        /// Reads the device given to Setup, so it throws NullReferenceException if Setup has not
        /// run.
        /// </summary>
        public string LinkName
        {
            get { return this.DeviceLock.LinkName; }
        }

        public string DisplayName
        {
            get
            {
                return this.m_notifyIcon.Text;
            }
            // The value is cut to its first 63 characters, so a 70-character name loses its last
            // 7; a null value throws at value.Length.
            set
            {
                // Make sure the name we give for the device is never too long.
                if (value.Length > 63)
                {
                    value = value.Substring(0, 63);
                }
                this.m_notifyIcon.Text = value;
            }
        }

        public bool IsRunning { get; private set; }

        protected NotifyIcon NotifyIcon
        {
            get { return this.m_notifyIcon; }
        }

        /// <summary>
        /// Returns the same NotifyIcon as the NotifyIcon property; both return null after Close.
        /// </summary>
        protected NotifyIcon SystemTrayIcon
        {
            get { return this.m_notifyIcon; }
        }

        protected HidDevice DeviceLock { get; private set; }


        protected System.Windows.Forms.ToolStripItem SelectedProfile
        {
            get { return this.s_selectedProfile; }
            // Runs under the same lock as ClearFileListContextMenus. The previous item is always
            // re-enabled first, but only top-level items of the tray menu are searched. A value
            // inside a folder submenu, or null, therefore leaves no item marked while
            // s_selectedProfile still points at the old one.
            set
            {
                lock (this.m_fileListContextMenus)
                {
                    // Set the previous profile back to normal, if it was set
                    if (this.s_selectedProfile != null)
                    {
                        this.s_selectedProfile.Enabled = true;
                        this.s_selectedProfile.Image = null;
                    }

                    // Find the new profile and set it
                    foreach (ToolStripItem item in this.m_notifyIcon.ContextMenuStrip.Items)
                    {
                        if (item == value)
                        {
                            item.Enabled = false;
                            item.Image = Zalvazo.Properties.Resources.Dot;
                            this.s_selectedProfile = value;
                            break;
                        }
                    }
                }
            }
        }

        protected Boolean IsProfiled
        {
            get
            {
                // Compares object references, so it is true only while the exact Icon passed as
                // profiledIcon is shown; if both icons are the same object it is always true.
                return this.m_notifyIcon.Icon == this.m_profiledIcon;
            }
            set
            {
                this.m_notifyIcon.Icon = value ? this.m_profiledIcon : this.m_unprofiledIcon;
            }
        }

        public virtual void Setup(String deviceName, HidDevice device, string profileDirectory,
            Icon unprofiledIcon, Icon profiledIcon, string userInterface)
        {
            this.m_profiledIcon = profiledIcon;
            this.m_unprofiledIcon = unprofiledIcon;
            this.m_profileDirectory = profileDirectory;
            this.DisplayName = deviceName;
            this.DeviceLock = device;
            this.m_userInterface = userInterface;
            // m_clear must exist before SetupContextMenu, since the base BuildContextMenu adds it
            // to the tray menu.
            this.m_clear = new ToolStripMenuItem();
            this.m_clear.Click += Event_ClearProfile_Click;

            // m_notifyIcon is created with the object, so setting DisplayName above already works;
            // SetupNotifyIcon hooks the click and shows the icon before the menu is attached.
            this.SetupNotifyIcon();
            this.SetupContextMenu();
        }

        /// <summary>
        /// Start and Stop only flip IsRunning; the icon and menu stay as they are.
        /// </summary>
        public void Start()
        {
            if (IsRunning)
            {
                return;
            }
            IsRunning = true;
        }

        public void Stop()
        {
            if (!IsRunning)
            {
                return;
            }
            IsRunning = false;
        }

        /// <summary>
        /// Detaches the handlers, hides the icon and disposes the tracked submenus, then nulls
        /// m_notifyIcon so a second call only runs Stop. After this, DisplayName, IsProfiled and
        /// setting SelectedProfile all throw.
        /// </summary>
        public virtual void Close()
        {
            try
            {
                if (m_notifyIcon != null)
                {
                    // Remove our context menu
                    if (this.m_notifyIcon.ContextMenuStrip != null)
                    {
                        this.m_notifyIcon.ContextMenuStrip.Opening -= Event_ContextMenuStrip_Opening;
                        ClearFileListContextMenus();
                    }

                    this.m_notifyIcon.MouseClick -= this.Event_NotifyIcon_MouseClick;
                    this.m_notifyIcon.Visible = false;
                    this.m_notifyIcon.Icon = null;
                    this.m_notifyIcon = null;
                }
                Stop();
            }
            catch (NullReferenceException)
            {
            }
        }

        public virtual void ClearProfile()
        {
        }

        public virtual void SetProfile(String profile)
        {
        }

        protected virtual void Event_NotifyIcon_MouseClick(Object sender, MouseEventArgs e)
        {
            // Only the left button acts here; the right click that opens the attached menu is not
            // handled by this method.
            if (e.Button == MouseButtons.Left)
            {
                try
                {
                    // Bring a running instance of the profiler to the front
                    Process[] processes = Process.GetProcesses();
                    bool start = true;
                    foreach (Process p in processes)
                    {
                        try
                        {
                            // Compares the full path of each process's first module with
                            // m_userInterface, ignoring case. A process whose modules cannot be
                            // read throws and is skipped, so the search goes on. A relative
                            // m_userInterface never matches, so each click then starts a new
                            // process.
                            if (String.Compare(m_userInterface, p.Modules[0].FileName,
                                    true, System.Globalization.CultureInfo.InvariantCulture) == 0)
                            {
                                SafeNativeMethods.SetForegroundWindow(p.MainWindowHandle);
                                start = false;
                                break;
                            }
                        }
                        catch { }
                    }
                    if (start)
                    {
                        StartUiProcess(m_userInterface);
                    }
                }
                catch (Exception) { }
            }
        }

        protected virtual void StartUiProcess(string userInterfaceFilename)
        {
            // Start up the external UI process.
            System.Diagnostics.Process.Start(userInterfaceFilename);
        }

        protected virtual void UpdateContextMenu()
        {
            this.m_clear.Text = Pr0fileEditorForms.Localize.Clear;
        }
        
        /// <summary>
        /// Builds a menu from one directory, recursing into each subfolder. A missing directory
        /// yields an empty menu, and a folder entry is added only when its submenu has items, so
        /// folders with no profile files at any depth do not appear. Each kept submenu is recorded
        /// in m_fileListContextMenus for later disposal.
        /// </summary>
        protected ContextMenuStrip GetContextMenu(String path)
        {
            ContextMenuStrip menu = new ContextMenuStrip();
            if (!Directory.Exists(path))
            {
                return menu;
            }

            // Retrieve a list of all the sub directories, and all the shortcuts.
            List<String> subDirectories = new List<String>(Directory.GetDirectories(path));
            List<String> lnkFiles = new List<String>(Directory.GetFiles(path,
                        "*.lnk"));

            // Only shortcuts whose target is an existing directory are used; shortcuts to files
            // are ignored.
            foreach (String lnk in lnkFiles)
            {
                ShortcutInformation info = Zalvazo.File.Shortcut.GetShortcutInformation(lnk);
                // A shortcut that points to this folder or an ancestor folder would make this
                // recurse without end, so it is skipped.
                if (info != null && Directory.Exists(info.TargetPath)
                    && !IsSameOrAncestor(info.TargetPath, path))
                {
                    subDirectories.Add(info.TargetPath);
                }
            }

            // Sort the subdirectories
            subDirectories.Sort();

            // The sort above is on full paths with the default string comparer, so a shortcut
            // target outside this folder is ordered by its whole path, not by its folder name.
            foreach (String subDirectory in subDirectories)
            {
                ContextMenuStrip subMenu = GetContextMenu(subDirectory);
                if (subMenu != null && subMenu.Items.Count > 0)
                {
                    ToolStripMenuItem folder = new ToolStripMenuItem();
                    folder.Text = new DirectoryInfo(subDirectory).Name;
                    folder.DropDown = subMenu;
                    folder.ImageScaling = ToolStripItemImageScaling.None;
                    folder.Image = Zalvazo.Properties.Resources.Folder;
                    menu.Items.Add(folder);
                    m_fileListContextMenus.Add(subMenu);
                }
            }

            foreach (String file in Directory.GetFiles(path,
                "*." + Folders.Pr0fileExtension))
            {
                ToolStripMenuItem item = new ToolStripMenuItem();
                string name = System.IO.Path.GetFileNameWithoutExtension(file);

                // A file named Default in any case, such as DEFAULT, is shown under the localized
                // default text instead of its name. m_default keeps the last such item built, and
                // ApplyLocalizationStrings updates it.
                if (String.Compare(name, "Default", true,
                    System.Globalization.CultureInfo.InvariantCulture) == 0)
                {
                    m_default = new ToolStripMenuItem();
                    m_default.Text = Pr0fileEditorForms.Localize.CalbeliaDefault;
                    m_default.Tag = file;
                    m_default.Click += Event_ToolStripItem_Click;
                    menu.Items.Add(m_default);
                }
                else
                {
                    item.Text = name;
                    item.Tag = file;
                    item.Click += Event_ToolStripItem_Click;
                    menu.Items.Add(item);
                }
            }

            return menu;
        }

        /// <summary>
        /// The base version ignores both parameters and only adds m_clear to the tray menu; a
        /// missing tray menu or icon closes the control and returns false.
        /// </summary>
        protected virtual bool BuildContextMenu(ContextMenuStrip menuStrip, String path)
        {
            bool built = false;
            try
            {
                this.m_notifyIcon.ContextMenuStrip.Items.Add(this.m_clear);
                built = true;
            }
            catch (NullReferenceException)
            {
                Close();
            }
            return built;
        }

        /// <summary>
        /// Empties and disposes every recorded submenu, under the lock that SelectedProfile also
        /// takes.
        /// </summary>
        protected void ClearFileListContextMenus()
        {
            lock (m_fileListContextMenus)
            {
                foreach (ContextMenuStrip menu in m_fileListContextMenus)
                {
                    menu.Items.Clear();
                    menu.Dispose();
                }
                m_fileListContextMenus.Clear();
            }
        }


        #region Implementation


        protected static readonly Bitmap FolderImage = Zalvazo.Properties.Resources.Folder;

        private Icon m_profiledIcon;        // Image used for a programmed profile
        private Icon m_unprofiledIcon;       // Image used for an unprogrammed profile
        private NotifyIcon m_notifyIcon = new NotifyIcon();
        private Threading m_threadHelper = new Threading();
        private List<ContextMenuStrip> m_fileListContextMenus = new List<ContextMenuStrip>();
        private String m_profileDirectory;       // The directory to look for pr0files.
        private String m_userInterface;          // The external application to shell()

        private ToolStripMenuItem m_clear;
        private ToolStripMenuItem m_default;

        private void SetupNotifyIcon()
        {
            this.m_notifyIcon.MouseClick += this.Event_NotifyIcon_MouseClick;
            this.m_notifyIcon.Icon = this.m_unprofiledIcon;
            this.m_notifyIcon.Visible = true;
        }

        private void SetupContextMenu()
        {
            this.m_notifyIcon.ContextMenuStrip = new ContextMenuStrip();
            this.m_notifyIcon.ContextMenuStrip.Opening += Event_ContextMenuStrip_Opening;
            this.m_notifyIcon.ContextMenuStrip.Visible = false;
            this.BuildContextMenu(this.m_notifyIcon.ContextMenuStrip,
                this.m_profileDirectory);
        }


        /// <summary>
        /// Both paths are made full and given exactly one trailing separator before the
        /// case-insensitive prefix test. So D:\A counts as an ancestor of D:\A\B, because D:\A\
        /// prefixes D:\A\B\, but not of D:\AB.
        /// </summary>
        private static bool IsSameOrAncestor(string directory, string path)
        {
            string dir = Path.GetFullPath(directory).TrimEnd(Path.DirectorySeparatorChar)
                + Path.DirectorySeparatorChar;
            string current = Path.GetFullPath(path).TrimEnd(Path.DirectorySeparatorChar)
                + Path.DirectorySeparatorChar;
            return current.StartsWith(dir, StringComparison.OrdinalIgnoreCase);
        }

        private void ApplyLocalizationStrings()
        {
            m_clear.Text = Pr0fileEditorForms.Localize.Clear;

            // m_default stays null until GetContextMenu finds a Default profile file.
            if (m_default != null)
            {
                m_default.Text = Pr0fileEditorForms.Localize.CalbeliaDefault;
            }
        }

        private void Event_ClearProfile_Click(object sender, System.EventArgs e)
        {
            ClearProfile();
        }

        private void Event_ToolStripItem_Click(Object sender, EventArgs e)
        {
            // Get the pr0file from the Tag, and send it to the device
            ToolStripMenuItem item = sender as ToolStripMenuItem;
            if (item == null)
            {
                return;
            }
            // Only items whose Tag is a non-empty string, the profile path set in GetContextMenu,
            // reach SetProfile.
            String obj = item.Tag as String;
            if (String.IsNullOrEmpty(obj))
            {
                return;
            }
            SetProfile(obj);
        }

        private void Event_ContextMenuStrip_Opening(Object sender, CancelEventArgs e)
        {
            // Attempt to restore the current Language settings before player
            //	attempts to edit the UI
            Localization.Language.RestoreLocalization();

            // Runs after RestoreLocalization has set this thread's UI culture from the saved
            // registry value, when one exists, so the texts are fetched after that change.
            UpdateContextMenu();
            ApplyLocalizationStrings();
            e.Cancel = false;
        }

        #endregion Implementation
    }
}
