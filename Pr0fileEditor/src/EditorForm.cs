using System;
using System.IO;
using System.Windows.Forms;
using Zalvazo.CustomArgs;
using Zalvazo.Interfaces;
using Zalvazo.ProfileEditorControl;
using Zalvazo.ProfileEvents;

namespace Pr0fileEditorForms
{
    /// <summary>
    /// The editor window: a File menu for the document operations and, below it, the views the
    /// controller DLL offers, one tab each.
    /// </summary>
    public class EditorForm : Form
    {
        private MenuStrip m_menu;
        private Panel m_viewArea;
        private System.Collections.ObjectModel.ReadOnlyCollection<IProfileView> m_views;

        public EditorForm(IProfileDevice device, string dll)
        {
            // Must run first, because ShowViews adds into m_viewArea, which InitializeComponent
            // creates.
            InitializeComponent();
            // Unregistered in OnFormClosed; both handlers run until then.
            EventsInstance.Events.NewProfileData.Register(Event_NewProfileData);
            EventsInstance.Events.SetViewById.Register(Event_SetViewById);
            ShowViews(device, dll);
            UpdateTitle();
        }

        private void ShowViews(IProfileDevice device, string dll)
        {
            m_views = device == null ? null : device.Views();
            // Without views the area shows one label, for one of three cases: no DLL named, the
            // named DLL giving no device, or a device with no views.
            if (m_views == null || m_views.Count == 0)
            {
                Label none = new Label();
                none.Dock = DockStyle.Fill;
                none.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
                none.Text = dll == null ? Localize.ControllerNone
                    : device == null ? string.Format(Localize.ControllerDllNotFound, dll)
                    : Localize.ControllerDllNoViews;
                m_viewArea.Controls.Add(none);
                return;
            }
            TabControl tabs = new TabControl();
            tabs.Dock = DockStyle.Fill;
            foreach (IProfileView view in m_views)
            {
                // Each view gets the current profile document and controller before it is shown.
                view.InitData(ProfileDoc.Instance.Root, ProfileDoc.Instance.Controller);
                TabPage page = new TabPage(view.ViewName);
                // A view that is not a Control still gets a tab, left empty.
                Control control = view as Control;
                if (control != null)
                {
                    control.Dock = DockStyle.Fill;
                    page.Controls.Add(control);
                }
                // Pages are added in m_views order, so tab index i is view i; Event_SetViewById
                // relies on this.
                tabs.TabPages.Add(page);
            }
            m_viewArea.Controls.Add(tabs);
        }

        private void UpdateTitle()
        {
            ValnoVio.ITitle title = ProfileDoc.Instance.Doc.Title;
            Text = string.Format(Localize.ProfileEditorTitle, title.HasTitle ? Path.GetFileNameWithoutExtension(title.Path) : Localize.Untitled);
        }

        private void Event_NewProfileData(NewProfileDataArgs args)
        {
            UpdateTitle();
        }

        /// <summary>
        /// A view asks for another (the bitmap view's change-view buttons): its tab is selected.
        /// </summary>
        private void Event_SetViewById(SetViewByIdArgs args)
        {
            // The view area holds exactly one child. When it is the label, the cast gives null and
            // the request is ignored.
            TabControl tabs = m_viewArea.Controls[0] as TabControl;
            for (int i = 0; tabs != null && i < m_views.Count; i++)
            {
                if (m_views[i].Id == args.Id)
                {
                    // No break: if two views share an Id, the later tab is selected.
                    tabs.SelectedIndex = i;
                }
            }
        }

        private void Event_New_Click(object sender, EventArgs e)
        {
            ProfileDoc.Instance.New();
        }

        private void Event_Open_Click(object sender, EventArgs e)
        {
            ProfileDoc.Instance.Open();
        }

        private void Event_Save_Click(object sender, EventArgs e)
        {
            ProfileDoc.Instance.Save();
            // Saving may give the document a path, so the title is refreshed after it.
            UpdateTitle();
        }

        private void Event_SaveAs_Click(object sender, EventArgs e)
        {
            ProfileDoc.Instance.SaveAs();
            UpdateTitle();
        }

        private void Event_Close_Click(object sender, EventArgs e)
        {
            Close();
        }

        /// <summary>
        /// Closing the window closes the profile, which asks to save changes; Cancel keeps both.
        /// </summary>
        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            e.Cancel = !ProfileDoc.Instance.Close();
            // Cancel is set before the base call so FormClosing handlers see the outcome.
            base.OnFormClosing(e);
        }

        protected override void OnFormClosed(FormClosedEventArgs e)
        {
            EventsInstance.Events.NewProfileData.Unregister(Event_NewProfileData);
            EventsInstance.Events.SetViewById.Unregister(Event_SetViewById);
            // Null when there was no device.
            if (m_views != null)
            {
                foreach (IProfileView view in m_views)
                {
                    view.Close();
                }
            }
            base.OnFormClosed(e);
        }

        /// <summary>
        /// The view area, docked Fill, is added before the menu. So the menu docks first at the top
        /// and the area takes what is left.
        /// </summary>
        private void InitializeComponent()
        {
            m_menu = new MenuStrip();
            m_viewArea = new Panel();
            ToolStripMenuItem file = new ToolStripMenuItem(Localize.MenuFile);
            file.DropDownItems.Add(new ToolStripMenuItem(Localize.MenuNew, null, Event_New_Click, Keys.Control | Keys.N));
            file.DropDownItems.Add(new ToolStripMenuItem(Localize.MenuOpen, null, Event_Open_Click, Keys.Control | Keys.O));
            file.DropDownItems.Add(new ToolStripMenuItem(Localize.MenuSave, null, Event_Save_Click, Keys.Control | Keys.S));
            file.DropDownItems.Add(new ToolStripMenuItem(Localize.MenuSaveAs, null, Event_SaveAs_Click));
            file.DropDownItems.Add(new ToolStripSeparator());
            file.DropDownItems.Add(new ToolStripMenuItem(Localize.MenuClose, null, Event_Close_Click));
            m_menu.Items.Add(file);
            m_viewArea.Dock = DockStyle.Fill;
            Controls.Add(m_viewArea);
            Controls.Add(m_menu);
            MainMenuStrip = m_menu;
            ClientSize = new System.Drawing.Size(900, 600);
            StartPosition = FormStartPosition.CenterScreen;
        }
    }
}
