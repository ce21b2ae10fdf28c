/*
 * Reads, edits and writes one Windows file-type class in the registry: the class key's DefaultIcon
 * value, the verbs under its shell subkey, and the extension keys whose default value names the
 * class. The constructor calls Refresh, which reads the icon and, when asked, rebuilds the verb
 * and extension lists from the registry. AddVerb, RemoveVerb, AddExtension and RemoveExtension
 * change only the in-memory lists, and the Remove methods queue dropped items on stacks. Save
 * writes the class key and then calls SaveVerbs and SaveExtensions, which first delete the queued
 * keys and then write the current lists. RefreshIconCache is separate and must be called by the
 * caller for the shell to notice the changes.
 */
using System;
using System.Collections.Generic;

using Microsoft.Win32;

namespace Jalmetro.Shell {
    /// <summary>
    /// Instances sort by class name through CompareTo, so a list of associations can be ordered
    /// alphabetically by class.
    /// </summary>
    public class FileAssociation : System.IComparable {
        /// <summary>
        /// Name is the subkey under shell, MenuText is that subkey's default value, and Command is
        /// the default value of its command subkey.
        /// </summary>
        public class Verb {
            private string _Name;
            private string _Command;
            private string _MenuText;

            /// <summary>
            /// Fields start empty rather than null because SaveVerbs and RemoveVerb call Trim and
            /// ToLower on them.
            /// </summary>
            public Verb() {
                _Name = string.Empty;
                _Command = string.Empty;
                _MenuText = string.Empty;
            }

            public string Name {
                get { return _Name; }
                set { _Name = value; }
            }

            public string Command {
                get { return _Command; }
                set { _Command = value; }
            }

            public string MenuText {
                get { return _MenuText; }
                set { _MenuText = value; }
            }
        }

        /// <summary>
        /// Name is the extension key under the root (for example ".txt"), ClassName is the class
        /// its default value points to, and ContentType is its "Content Type" value.
        /// </summary>
        public class Extension {
            private string _Extension;
            private string _ClassName;
            private string _ContentType;

            public Extension() {
                _Extension = string.Empty;
                _ClassName = string.Empty;
                _ContentType = string.Empty;
            }

            public string Name {
                get { return _Extension; }
                set { _Extension = value; }
            }

            public string ClassName {
                get { return _ClassName; }
                set { _ClassName = value; }
            }

            public string ContentType {
                get { return _ContentType; }
                set { _ContentType = value; }
            }
        }

        private string _ClassName;
        private string _DefaultIcon;
        private bool _IsDirty;
        private BaseRegistryKeys _BaseKey;
        private List<Verb> _Verbs;
        private List<Extension> _Extensions;
        /// <summary>
        /// Removed verbs wait here until SaveVerbs deletes their subkeys; Refresh does not empty
        /// this stack.
        /// </summary>
        private Stack<Verb> _RemoveVerbList; // Used in SaveVerbs
        private Stack<Extension> _RemoveExtensionList; // Used in SaveExtensions

        public FileAssociation(BaseRegistryKeys BaseKey, string ClassName, bool LoadKeys) {
            _ClassName = string.Empty;
            _DefaultIcon = string.Empty;
            _IsDirty = false;
            _Verbs = new List<Verb>();
            _Extensions = new List<Extension>();
            _RemoveVerbList = new Stack<Verb>();
            _RemoveExtensionList = new Stack<Extension>();

            // The check ignores case and runs before any registry access, so "TypeLib" or "CLSID"
            // is rejected just like the lower-case form.
            if (ClassName.ToLower().Equals("clsid") || ClassName.ToLower().Equals("typelib")) {
                throw new System.InvalidOperationException("Class name may not be CLSID or TypeLib");
            }

            _BaseKey = BaseKey;
            _ClassName = ClassName;
            // With LoadKeys false only DefaultIcon is read and both lists stay empty.
            Refresh(LoadKeys);
        }

        /// <summary>
        /// Anything that is not a FileAssociation, null included, gives -1, so this instance sorts
        /// before it.
        /// </summary>
        public virtual int CompareTo(object obj) {
            if (!(obj is FileAssociation)) {
                return -1;
            }

            return _ClassName.CompareTo(((FileAssociation)obj).ClassName);
        }

        public BaseRegistryKeys BaseKey {
            get { return _BaseKey; }
        }

        public string ClassName {
            get { return _ClassName; }
        }

        public string DefaultIcon {
            get { return _DefaultIcon; }
            set {
                _DefaultIcon = value;
                // Save writes the icon only when it is non-empty, so setting an empty string
                // leaves any existing DefaultIcon key in place.
                _IsDirty = true;
            }
        }

        public bool IsDirty {
            get { return _IsDirty; }
        }

        public void Refresh(bool RefreshLists) {
            string CurName = _ClassName.ToUpper();
            using (var rootKey = GetRootKey(_BaseKey)) {
                RegistryKey key;
                try {
                    key = rootKey.OpenSubKey(_ClassName);
                } catch (System.Security.SecurityException ex) {
                    throw new Exception("Jalmetro.Shell.FileAssociation.Refresh - Could not open rootKey", ex);
                }

                // A missing class key leaves DefaultIcon at its previous value and marks the
                // object dirty, meaning it exists only in memory until Save creates it.
                if (key != null) {
                    using (RegistryKey defaultIconKey = key.OpenSubKey("DefaultIcon")) {
                        if (defaultIconKey != null) {
                            // GetValue with an empty-string default yields "" when the key has no
                            // default value.
                            _DefaultIcon = defaultIconKey.GetValue(string.Empty, string.Empty).ToString();
                        } else {
                            _DefaultIcon = string.Empty;
                        }
                    }

                    _IsDirty = false;
                } else {
                    _IsDirty = true;
                }
            }

            // Both list refreshes clear their list first, so verbs or extensions added but not yet
            // saved are discarded.
            if (RefreshLists) {
                RefreshVerbs();
                RefreshExtensions();
            }
        }

        /// <summary>
        /// The class key must exist before SaveVerbs runs, because SaveVerbs opens it and uses it
        /// directly; Save itself does not reset IsDirty.
        /// </summary>
        public void Save() {
            RegistryKey key;
            var rootKey = GetWritableRootKey(_BaseKey);

            key = rootKey.CreateSubKey(_ClassName);
            if (key == null) throw new InvalidOperationException("Could not create or open class key " + _ClassName);

            // An empty icon skips the DefaultIcon key entirely instead of writing an empty value.
            if (_DefaultIcon.Length > 0) {
                RegistryKey defaultIconKey = key.CreateSubKey("DefaultIcon");
                if (defaultIconKey == null) throw new InvalidOperationException("Could not create or open DefaultIcon key for class key " + _ClassName);
                defaultIconKey.SetValue(string.Empty, _DefaultIcon);
                defaultIconKey.Close();
            }

            key.Close();

            SaveVerbs();
            SaveExtensions();
        }

        /// <summary>
        /// Deletes the class key tree and every extension key currently in _Extensions; extensions
        /// already queued for removal and the in-memory lists are left untouched.
        /// </summary>
        public void Remove() {
            using (var rootKey = GetWritableRootKey(_BaseKey)) {
                using (var key = rootKey.OpenSubKey(_ClassName)) {
                    if (key != null)
                        rootKey.DeleteSubKeyTree(_ClassName);

                    foreach (var ext in _Extensions)  {
                        using (var extensionKey = rootKey.OpenSubKey(ext.Name)) {
                            if (extensionKey != null)
                                rootKey.DeleteSubKeyTree(ext.Name);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// LocalMachine is opened read-only, ClassesRoot returns the shared root key, and
        /// CurrentUser uses CreateSubKey, which creates SOFTWARE\Classes if it is missing. An enum
        /// value not listed here returns null.
        /// </summary>
        private RegistryKey GetRootKey(BaseRegistryKeys BaseKey) {
            RegistryKey rootKey = null;

            switch (BaseKey) {
                case BaseRegistryKeys.LocalMachine:
                    try {
                        rootKey = Registry.LocalMachine.OpenSubKey("SOFTWARE\\Classes");
                    } catch (System.Security.SecurityException ex) {
                        throw new Exception("Jalmetro.Shell.FileAssociation.GetRootKey - Could not open HKLM\\SOFTWARE\\Classes", ex);
                    }
                    break;
                case BaseRegistryKeys.ClassesRoot:
                    try {
                        rootKey = Registry.ClassesRoot;
                    } catch (System.Security.SecurityException ex) {
                        throw new Exception("Jalmetro.Shell.FileAssociation.GetRootKey - Could not open HKCR", ex);
                    }
                    break;

                case BaseRegistryKeys.CurrentUser:
                    try {
                        rootKey = Registry.CurrentUser.CreateSubKey("SOFTWARE\\Classes");
                    } catch (System.Security.SecurityException ex) {
                        throw new Exception("Jalmetro.Shell.FileAssociation.GetRootKey - Could not open HKCU\\SOFTWARE\\Classes", ex);
                    }
                    break;
            }
            return rootKey;
        }

        /// <summary>
        /// Only LocalMachine needs a second, writable open; the other bases reuse GetRootKey.
        /// </summary>
        private RegistryKey GetWritableRootKey(BaseRegistryKeys BaseKey) {
            switch (BaseKey) {
                case BaseRegistryKeys.LocalMachine:
                    return Registry.LocalMachine.OpenSubKey("SOFTWARE\\Classes", true);
                default:
                    return GetRootKey(BaseKey);
            }
        }

        // Verb methods
        public void AddVerb(Verb FileVerb) {
            // No duplicate check: two verbs with the same name write the same subkey in SaveVerbs,
            // so the later one in the list wins.
            _Verbs.Add(FileVerb);
            _IsDirty = true;
        }

        public void AddVerb(string Name, string Command, string MenuText) {
            Verb v = new Verb();

            v.Name = Name;
            v.Command = Command;
            v.MenuText = MenuText;

            _Verbs.Add(v);
            _IsDirty = true;
        }

        public void RemoveVerb(Verb FileVerb) {
            // Verb does not override Equals, so IndexOf matches only this exact instance, not an
            // equal-looking copy.
            int CurVerbIndex = _Verbs.IndexOf(FileVerb);

            if (CurVerbIndex < 0) return;

            _Verbs.RemoveAt(CurVerbIndex);
            _RemoveVerbList.Push(FileVerb);
            _IsDirty = true;
        }

        public void RemoveVerb(string Name) {
            int CurVerbIndex = -1;

            Verb v;

            // Name matching ignores case, and only the first match is removed.
            for (int i = 0; i <= _Verbs.Count - 1; i++) {
                if (_Verbs[i].Name.ToLower().Equals(Name.ToLower())) {
                    CurVerbIndex = i;
                    break;
                }
            }

            if (CurVerbIndex < 0) return;

            v = _Verbs[CurVerbIndex];
            _Verbs.RemoveAt(CurVerbIndex);
            _RemoveVerbList.Push(v);
            _IsDirty = true;
        }

        private void SaveVerbs() {
            using (var rootKey = GetWritableRootKey(_BaseKey)) {
                using (var classKey = rootKey.OpenSubKey(_ClassName, true)) {
                    // The shell key is opened writable and is created only when there are verbs to
                    // write.
                    var shellOpenKey = classKey.OpenSubKey("shell", true);

                    if (shellOpenKey == null && _Verbs.Count > 0) {
                        shellOpenKey = classKey.CreateSubKey("shell");
                        if (shellOpenKey == null)
                            throw new InvalidOperationException("Unable to create shell key");
                    }

                    // With no shell key and no verbs there is nothing to delete, so queued
                    // removals are simply dropped.
                    if (shellOpenKey == null) {
                        _RemoveVerbList.Clear();
                        return;
                    }

                    // Deletions run before writes, so RemoveVerb("open") followed by
                    // AddVerb("open", ...) first deletes the old subkey and then recreates it with
                    // the new values.
                    while (_RemoveVerbList.Count > 0) {
                        var verbToRemove = _RemoveVerbList.Pop();
                        // Passing false means a verb whose subkey is already gone raises no error.
                        shellOpenKey.DeleteSubKeyTree(verbToRemove.Name, false);
                    }

                    for (int i = 0; i <= _Verbs.Count - 1; i++) {
                        var v = _Verbs[i];
                        // A verb whose MenuText is blank or whitespace is not written, although it
                        // stays in _Verbs.
                        if (v.MenuText.Trim().Length > 0) {
                            using (RegistryKey verbKey = shellOpenKey.CreateSubKey(v.Name)) {
                                if (verbKey == null)
                                    throw new InvalidOperationException("Unable to create verb key " + v.Name);

                                verbKey.SetValue(string.Empty, v.MenuText);

                                using (RegistryKey commandKey = verbKey.CreateSubKey("command")) {
                                    if (commandKey == null)
                                        throw new InvalidOperationException("Unable to create command key for " + v.Command);

                                    commandKey.SetValue(string.Empty, v.Command);
                                }
                            }
                        }
                    }

                    shellOpenKey.Close();
                }
            }
        }

        /// <summary>
        /// Every subkey of shell becomes a Verb; a verb without a command subkey gets an empty
        /// Command. If the root, class or shell key is missing, the list stays empty and IsDirty is
        /// unchanged.
        /// </summary>
        private void RefreshVerbs() {
            _Verbs.Clear();
            using (var rootKey = GetRootKey(_BaseKey)) {
                if (rootKey == null) {
                    return;
                }

                using (var classKey = rootKey.OpenSubKey(_ClassName)) {
                    if (classKey == null) {
                        return;
                    }

                    using (var shellKey = classKey.OpenSubKey("shell")) {
                        if (shellKey == null) {
                            return;
                        }
                        var verbSubKeys = shellKey.GetSubKeyNames();
                        for (int i = 0; i < verbSubKeys.Length; i++) {
                            string verbName = verbSubKeys[i];
                            string menuText = string.Empty;
                            string Command = string.Empty;

                            // The name comes straight from GetSubKeyNames, so the subkey is
                            // expected to exist when it is opened.
                            using (var verbCommandKey = shellKey.OpenSubKey(verbName)) {
                                using (var commandKey = verbCommandKey.OpenSubKey("command")) {
                                    if (verbCommandKey != null) {
                                        menuText = verbCommandKey.GetValue(string.Empty, string.Empty).ToString();
                                    }

                                    if (commandKey != null) {
                                        Command = commandKey.GetValue(string.Empty, string.Empty).ToString();
                                    }
                                }
                            }

                            var FileVerb = new Verb();
                            FileVerb.Command = Command;
                            FileVerb.Name = verbName;
                            FileVerb.MenuText = menuText;
                            _Verbs.Add(FileVerb);
                        }
                        // IsDirty is reset only when the shell key was found.
                        _IsDirty = false;
                    }
                }
            }
        }

        // Extension functions
        public void AddExtension(Extension FileExtension) {
            _Extensions.Add(FileExtension);
            _IsDirty = true;
        }

        /// <summary>
        /// The second argument is stored as ContentType, and the extension's ClassName is set to
        /// this class.
        /// </summary>
        public void AddExtension(string Extension, string Command) {
            Extension fe = new Extension();

            fe.Name = Extension;
            fe.ContentType = Command;
            fe.ClassName = _ClassName;

            _Extensions.Add(fe);
            _IsDirty = true;
        }

        public void RemoveExtension(Extension FileExtension) {
            // Matching is by instance, as Extension does not override Equals.
            int CurExtensionIndex = _Extensions.IndexOf(FileExtension);

            if (CurExtensionIndex < 0) {
                return;
            }

            _Extensions.RemoveAt(CurExtensionIndex);
            _RemoveExtensionList.Push(FileExtension);
            _IsDirty = true;
        }

        public void RemoveExtension(string Extension) {
            int CurExtensionIndex = -1;
            Extension fe;

            for (int i = 0; i <= _Extensions.Count - 1; i++) {
                // The first extension whose name matches ignoring case is removed; for example
                // ".TXT" finds ".txt".
                if (_Extensions[i].Name.ToLower().Equals(Extension.ToLower())) {
                    CurExtensionIndex = i;
                    break;
                }
            }

            if (CurExtensionIndex < 0) {
                return;
            }

            fe = _Extensions[CurExtensionIndex];
            _Extensions.RemoveAt(CurExtensionIndex);
            _RemoveExtensionList.Push(fe);
            _IsDirty = true;
        }

        private void SaveExtensions() {
            using (RegistryKey rootKey = GetWritableRootKey(_BaseKey)) {
                while (_RemoveExtensionList.Count > 0) {
                    var extension = _RemoveExtensionList.Pop();
                    // Only names that are non-blank and start with "." are deleted, so a queued
                    // entry with an empty or class-style name never removes that tree from the
                    // root.
                    if (extension.Name.Trim().Length > 0 && extension.Name.StartsWith(".")) {
                        rootKey.DeleteSubKeyTree(extension.Name, false);
                    }
                }

                for (int i = 0; i <= _Extensions.Count - 1; i++) {
                    var ext = _Extensions[i];
                    // Only the default value is written, set to this class name; ContentType is
                    // not saved. An existing extension key that pointed to another class now
                    // points to this one.
                    using (var assocKey = rootKey.CreateSubKey(ext.Name)) {
                        if (assocKey == null)
                            throw new InvalidOperationException("Could not open or create extension key " + ext.Name);

                        assocKey.SetValue(string.Empty, _ClassName);
                    }
                }
            }
        }

        /// <summary>
        /// Scans every root subkey that starts with "." and keeps those whose default value equals
        /// the class name, ignoring case. For example, ".txt" with default value "txtfile" matches
        /// ClassName "TxtFile".
        /// </summary>
        private void RefreshExtensions() {
            _Extensions.Clear();
            using (var rootKey = GetRootKey(_BaseKey)) {
                if (rootKey == null) {
                    // A null root leaves the list empty and IsDirty unchanged.
                    return; // Ok to leave if it isn't there...
                }

                string curName = _ClassName.ToLower();
                string[] subKeyNames;

                try {
                    subKeyNames = rootKey.GetSubKeyNames();
                } catch (System.Security.SecurityException ex) {
                    throw new Exception("Jalmetro.Shell.FileAssociation.RefreshExtensions - Could not get RootKey SubKey Names.", ex);
                }

                foreach (string extensionKeyName in subKeyNames) {
                    if (extensionKeyName.StartsWith(".")) {
                        RegistryKey assocKey;

                        try {
                            assocKey = rootKey.OpenSubKey(extensionKeyName);
                        } catch (System.Security.SecurityException ex) {
                            throw new Exception("Jalmetro.Shell.FileAssociation.RefreshExtensions - Could not open " + rootKey.Name + " SubKey (" + extensionKeyName + ")", ex);
                        }

                        string associatedApp = string.Empty;
                        string contentType = string.Empty;

                        if (assocKey != null) {
                            try {
                                associatedApp = assocKey.GetValue(string.Empty, string.Empty).ToString();
                                contentType = assocKey.GetValue("Content Type", string.Empty).ToString();
                            } catch (System.Security.SecurityException ex) {
                                throw new Exception("Jalmetro.Shell.FileAssociation.RefreshExtensions - Could not get AssocKey Values", ex);
                            } finally {
                                // The key is closed in finally, so it is released even when
                                // reading a value throws.
                                assocKey.Close();
                            }

                            // These checks turn a null result into "" before the Length test
                            // below.
                            if (associatedApp == null) associatedApp = string.Empty;
                            if (contentType == null) contentType = string.Empty;
                        }

                        if (associatedApp.Length > 0) {
                            if (associatedApp.ToLower().Equals(curName)) {
                                var fe = new Extension();
                                fe.ContentType = contentType;
                                fe.ClassName = associatedApp;
                                fe.Name = extensionKeyName;
                                _Extensions.Add(fe);
                            }
                        }
                    }
                }
            }
            // Reset after a full scan, even when no matching extensions were found.
            _IsDirty = false;
        }

        /// <summary>
        /// SHChangeNotify from shell32 tells the shell that registry state it caches has changed.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("shell32.dll")]
        private static extern void SHChangeNotify(int wEventId, int uFlags, IntPtr dwItem1, IntPtr dwItem2);
        /// <summary>
        /// SHCNE_ASSOCCHANGED reports that file associations changed, and with SHCNF_IDLIST both
        /// item pointers are passed as zero.
        /// </summary>
        private const int SHCNE_ASSOCCHANGED = 0x08000000;
        private const int SHCNF_IDLIST = 0x00000000;
        /// <summary>
        /// Save never calls this, so after saving, the caller must invoke it for Explorer to pick
        /// up new icons and verbs.
        /// </summary>
        public static void RefreshIconCache() {
            SHChangeNotify(SHCNE_ASSOCCHANGED, SHCNF_IDLIST, System.IntPtr.Zero, System.IntPtr.Zero);
        }
    }
}
