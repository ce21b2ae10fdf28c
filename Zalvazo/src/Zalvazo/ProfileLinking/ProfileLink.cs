/*
 * Pairs a profile file path with a program path. The program setter resolves Windows shortcuts and
 * keeps only executable targets. Two links compare equal under == when both paths match, ignoring
 * case.
 */
using System;
using System.IO;
using System.Globalization;
using IWshRuntimeLibrary;

namespace Zalvazo.ProfileLinking
{
	public class ProfileLink
	{
		private string m_profile;
		private string m_program;

		public string Profile
		{
			get { return m_profile; }
			set { m_profile = value; }
		}

		public string Program
		{
			get { return m_program; }
			// A non-executable value stores null, so IsValidLink then reports false.
			set { m_program = GetExe(value); }
		}

		public bool IsValidLink
		{
			get
			{
				return System.IO.File.Exists(m_profile) && System.IO.File.Exists(m_program);
			}
		}

		public ProfileLink()
		{
		}

		public ProfileLink(string program, string profile)
		{
			Program = program;
			Profile = profile;
		}

		/// <summary>
		/// For example, tool.lnk whose shortcut target is tool.exe yields that target path, while
		/// notes.txt yields null.
		/// </summary>
		private string GetExe(string filename)
		{
			string shortcutFilename = null;

			if(String.Compare(Path.GetExtension(filename), ".lnk", true, CultureInfo.InvariantCulture) == 0)
			{
				filename = ((IWshShortcut)(new WshShell()).CreateShortcut(filename)).TargetPath;
			}

			if(String.Compare(Path.GetExtension(filename), ".exe", true, CultureInfo.InvariantCulture) == 0)
			{
				shortcutFilename = filename;
			}

			return shortcutFilename;
		}

		public static bool operator == (ProfileLink a, ProfileLink b)
		{
			if (Object.ReferenceEquals(a, b))
			{
				return true;
			}

			if (((object)a == null) || ((object)b == null))
			{
				return false;
			}
			
			// The comparison ignores case and uses the invariant culture, so two null Programs
			// also compare equal.
			if(String.Compare(a.Profile, b.Profile, true, CultureInfo.InvariantCulture) == 0    &&
				String.Compare(a.Program, b.Program, true, CultureInfo.InvariantCulture) == 0)
			{
				return true;
			}
			
			return false;
		}

		public static bool operator != (ProfileLink a, ProfileLink b)
		{
            return !(a == b);
		}
		
		/// <summary>
		/// Equals and GetHashCode use object reference identity rather than the path comparison
		/// used by ==.
		/// </summary>
		public override bool Equals(object obj) {
			return base.Equals(obj);
		}
		
		public override int GetHashCode() {
			return base.GetHashCode();
		}
	}
}
