/*
 * Implements IFile by passing Root and every call on to one Pr0file instance. After either Open
 * overload succeeds, Profile.SetCommandReferences runs over the newly loaded root. A failed open
 * skips that step and just returns false.
 */
using BraveRia;
using RalroRo;
using System.Windows.Forms;
using System.IO;

namespace Zalvazo.File
{
    /// <summary>
    /// Base class for 'File Access'.
    /// </summary>
    public class SDFile: IFile
    {
        // -------------------------------------------------------------------------------------
        // Interfaces
        // -------------------------------------------------------------------------------------
        // IFile - Implementation.
        public Base Root
        {
            get { return m_profile.Root; }
            set { m_profile.Root = value; }
        }

        public void Close()
        {
            m_profile.Close();
        }

        public bool New()
        {
            return m_profile.New();
        }

        public bool Open(string path)
        {
            bool opened = m_profile.Open(path);
            if (opened == true)
            {
                // This runs only when loading succeeded, so it always sees the tree that was just
                // read.
                BraveRia.Schema.SD.Profile.SetCommandReferences(m_profile.Root);
            }

            return opened;
        }

        public bool Open(Stream data)
        {
            bool opened = m_profile.Open(data);
            if (opened == true)
            {
                BraveRia.Schema.SD.Profile.SetCommandReferences(m_profile.Root);
            }

            return opened;
        }
        
        
        public void Print(Control control)
        {
            m_profile.Print(control);
        }

        public bool Save(string path)
        {
            return  m_profile.Save(path);
        }

        /// <summary>
        /// Created with the object, so every member can use it without a null check.
        /// </summary>
        private Pr0file m_profile = new Pr0file();
    }
}
