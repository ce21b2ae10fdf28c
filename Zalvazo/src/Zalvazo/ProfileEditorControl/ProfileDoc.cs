using System;
using System.IO;
using System.Windows.Forms;
using BraveRia;
using BraveRia.Schema.SD;
using ValnoVio;
using Zalvazo.CustomArgs;
using Zalvazo.DeviceSeeds;
using Zalvazo.File;
using Zalvazo.ProfileControl;
using Zalvazo.ProfileEvents;

namespace Zalvazo.ProfileEditorControl
{
    /// <summary>
    /// The profile the editor holds: a Doc over an SDFile whose New, Open, Save, Save As and Close
    /// go through DocFileOps. Any change to the profile marks it dirty, and each profile that opens
    /// or is created is announced through NewProfileData.
    /// </summary>
    public class ProfileDoc : IDocFileOpsParams, IFileDialogSettings
    {
        private static readonly ProfileDoc s_instance = new ProfileDoc();

        private readonly SDFile m_file = new SDFile();
        private readonly Doc m_doc;
        private string m_openPath;
        private Base m_closedRoot;
        private bool m_closedDirty;

        private ProfileDoc()
        {
            m_doc = new Doc(m_file);
            EventsInstance.Events.ShiftStateAdded.Register(delegate { m_doc.Dirty(); });
            EventsInstance.Events.ShiftStateDeleted.Register(delegate { m_doc.Dirty(); });
            EventsInstance.Events.ShiftStateDataChange.Register(delegate { m_doc.Dirty(); });
            EventsInstance.Events.ControlDataChange.Register(delegate { m_doc.Dirty(); });
        }

        public static ProfileDoc Instance
        {
            get { return s_instance; }
        }

        /// <summary>
        /// The editor holds one document, its profile.
        /// </summary>
        public ProfileDoc Profile
        {
            get { return this; }
        }

        public IDoc Doc
        {
            get { return m_doc; }
        }

        public bool IsDirty
        {
            get { return m_doc.Title.IsDirty; }
        }

        public BraveRia.Schema.SD.Profile Root
        {
            get { return m_file.Root as BraveRia.Schema.SD.Profile; }
        }

        /// <summary>
        /// The first controller of the profile, the one the editor shows.
        /// </summary>
        public Controller Controller
        {
            get { return Root == null ? null : Root.FindChildRecursive(Controller.StaticTag) as Controller; }
        }

        public IFileDialogSettings FileDialogSettings
        {
            get { return this; }
        }

        public bool New()
        {
            return DocFileOps.New(this);
        }

        public bool Open()
        {
            return DocFileOps.Open(this);
        }

        /// <summary>
        /// Opens a named file without a dialog (the command line); a file that is not a profile
        /// leaves the current document as it was.
        /// </summary>
        public bool Open(string path)
        {
            if (m_doc.Open(path))
            {
                OnNewDoc();
                return true;
            }
            NotAProfile(path);
            return false;
        }

        public bool Save()
        {
            return DocFileOps.Save(this);
        }

        public bool SaveAs()
        {
            return DocFileOps.SaveAs(this);
        }

        public bool Close()
        {
            return DocFileOps.Close(this);
        }

        public DialogResult PromptWantSaveDirtyDoc()
        {
            string name = m_doc.Title.HasTitle ? Path.GetFileName(m_doc.Title.Path) : Pr0fileEditorForms.Localize.Untitled;
            return MessageBox.Show(string.Format(Pr0fileEditorForms.Localize.SaveChangesTo, name), Pr0fileEditorForms.Localize.ProfileEditor, MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question);
        }

        public bool FileSaveFailed()
        {
            MessageBox.Show(Pr0fileEditorForms.Localize.ProfileNotSaved, Pr0fileEditorForms.Localize.ProfileEditor, MessageBoxButtons.OK, MessageBoxIcon.Error);
            return false;
        }

        /// <summary>
        /// DocFileOps has closed the current profile before trying the new file, so it is put
        /// back as it was, path and changes included.
        /// </summary>
        public bool FileOpenFailed()
        {
            NotAProfile(m_openPath);
            if (m_closedRoot == null)
            {
                return false;
            }
            string path = m_doc.Title.Path;
            m_doc.New();
            m_doc.Title.Path = path;
            m_file.Root = m_closedRoot;
            if (m_closedDirty)
            {
                m_doc.Dirty();
            }
            return true;
        }

        /// <summary>
        /// A new document has no profile yet: it gets one, with the seed's controller when the
        /// controller DLL installed one, which Save writes.
        /// </summary>
        public void OnNewDoc()
        {
            if (Root == null)
            {
                m_file.Root = BraveRia.Schema.SD.Profile.CreateNode(null);
                if (Seeds.Instance.CurSeed.Controller != null)
                {
                    Seeds.Instance.CurSeed.AddTo(m_file.Root);
                }
                // The new profile, with a list for the commands the grid gives it, is marked so
                // that it is saved whole.
                CommandList.CreateNode(m_file.Root);
                m_file.Root.DownSaveFlag(true);
            }
            ProfileParts.Instance.Profile = Root;
            EventsInstance.Events.NewProfileData.Broadcast(new NewProfileDataArgs(Root, Controller));
            // The profile put back after a failed open was not opened.
            if (Root != m_closedRoot)
            {
                ReportOpened();
            }
        }

        /// <summary>
        /// Analytics drops what comes before it is open: the start, which opens it for the
        /// profile it opened, reports that profile then.
        /// </summary>
        public void ReportOpened()
        {
            Analytics.Instance.AddEvent(m_doc.Title.HasTitle ? AnalyticsEvent.NamedEvent.AppOpenProfile : AnalyticsEvent.NamedEvent.AppNewProfile, m_doc.Title.Path);
        }

        /// <summary>
        /// Save writes to the document's path, Save As to the one chosen.
        /// </summary>
        public void OnSavingDoc(string path)
        {
            Analytics.Instance.AddEvent(path == m_doc.Title.Path ? AnalyticsEvent.NamedEvent.AppSaveProfile : AnalyticsEvent.NamedEvent.AppSaveProfileAs, path);
        }

        public void OnClosingDoc()
        {
            m_closedRoot = m_file.Root;
            m_closedDirty = m_doc.Title.IsDirty;
        }

        public void BeforeShowFileOpenDialog(OpenFileDialog ofd)
        {
            ofd.Filter = FileFilter;
        }

        public void AfterShowFileOpenDialog(OpenFileDialog ofd)
        {
            m_openPath = ofd.FileName;
        }

        public void BeforeShowFileSaveDialog(SaveFileDialog sfd)
        {
            sfd.Filter = FileFilter;
            sfd.DefaultExt = Folders.Pr0fileExtension;
        }

        public void AfterShowFileSaveDialog(SaveFileDialog sfd)
        {
        }

        private static string FileFilter
        {
            get { return string.Format(Pr0fileEditorForms.Localize.ProfileFileFilter, Folders.Pr0fileExtension); }
        }

        private static void NotAProfile(string path)
        {
            MessageBox.Show(string.Format(Pr0fileEditorForms.Localize.NotAProfile, Path.GetFileName(path)), Pr0fileEditorForms.Localize.NotAProfileCaption, MessageBoxButtons.OK, MessageBoxIcon.Warning);
        }
    }
}
