/*
 * Holds one shortcut record: IDs, desktop folder, name, target, working directory and target
 * parameters, plus Deleted and Dirty flags. The class only stores values. No member here sets the
 * flags or checks the fields against each other.
 */
using System;

namespace Jalmetro.Central.Common
{
    [Serializable]
    public sealed class ShortCutInfo
    {
        /// <summary>
        /// Both flags start false and change only when a caller assigns them.
        /// </summary>
        private bool _Deleted = false;
        private bool _Dirty = false;

        /// <summary>
        /// IDs default to 0 and every string to empty rather than null, so a new instance can be
        /// read without null checks.
        /// </summary>
        private int _ShortCutID = 0;
        private int _ModerationShortCutID = 0;

        private string _DesktopFolder = string.Empty;
        private string _Name = string.Empty;
        private string _TargetDir = string.Empty;
        private string _WorkingDir = string.Empty;
        private string _TargetDirParms = string.Empty;

        public bool Deleted
        {
            get { return _Deleted; }
            set { _Deleted = value; }
        }

        public bool Dirty
        {
            get { return _Dirty; }
            set { _Dirty = value; }
        }

        public int ShortCutID
        {
            get { return _ShortCutID; }
            set { _ShortCutID = value; }
        }

        public int ModerationShortCutID
        {
            get { return _ModerationShortCutID; }
            set { _ModerationShortCutID = value; }
        }

        public string DesktopFolder
        {
            get { return _DesktopFolder; }
            set { _DesktopFolder = value; }
        }

        public string Name
        {
            get { return _Name; }
            set { _Name = value; }
        }

        public string TargetDir
        {
            get { return _TargetDir; }
            set { _TargetDir = value; }
        }

        public string WorkingDir
        {
            get { return _WorkingDir; }
            set { _WorkingDir = value; }
        }

        public string TargetDirParms
        {
            get { return _TargetDirParms; }
            set { _TargetDirParms = value; }
        }
    }
}
