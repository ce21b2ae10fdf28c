using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Xml.Serialization;

namespace Zalvazo.ProfileLinking
{
	/// <summary>
	/// The program-to-profile links of a links file: an XML list of ProfileLink
	/// (&lt;ArrayOfProfileLink&gt;&lt;ProfileLink&gt;&lt;Profile/&gt;&lt;Program/&gt;...).
	/// Loaded by one thread and searched by another, so both lock.
	/// </summary>
	public class ProfileLinkCollection
	{
		private List<ProfileLink> m_links = new List<ProfileLink>();

		public string Filename { get; set; }

		/// <summary>
		/// Replaces the links with those of the file; a missing or unreadable file leaves none.
		/// </summary>
		public void Load(string filename)
		{
			List<ProfileLink> links = new List<ProfileLink>();
			try
			{
				using (FileStream stream = System.IO.File.OpenRead(filename))
				{
					links = (List<ProfileLink>)new XmlSerializer(typeof(List<ProfileLink>)).Deserialize(stream);
				}
			}
			catch (IOException)
			{
			}
			catch (InvalidOperationException)
			{
			}
			lock (m_links)
			{
				m_links.Clear();
				m_links.AddRange(links);
			}
		}

		/// <summary>
		/// The first link for this executable path, compared without case; null when none.
		/// </summary>
		public ProfileLink FindProgram(string program)
		{
			lock (m_links)
			{
				return m_links.Find(link => link.Program != null && String.Compare(link.Program, program, true, CultureInfo.InvariantCulture) == 0);
			}
		}
	}
}
