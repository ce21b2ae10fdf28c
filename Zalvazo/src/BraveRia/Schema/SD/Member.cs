/*
 * Holds a named schema node with a short name and a guid, and moves all three through a persist
 * stream in which the node's tag attribute carries the guid. After a read, an empty name or short
 * name is filled from the other one, so a stored node that has only one of them still shows both.
 */
namespace BraveRia.Schema.SD
{
	using System;

	/// <summary>
	/// Summary description for Member.
	/// </summary>
	public class Member: SchemaBase
	{
		private static string s_tag = "member";
		public static string StaticTag { get { return s_tag; } }

		private string m_name;
		private string m_shortName;

		private Guid m_guid = Guid.Empty;

		public Member(Base parent) :
			base(parent)
		{
		}

		public static Member CreateNode(Base parent)
		{
			return new Member(parent);
		}
		public override string		Tag { get { return s_tag; } }

		public string Name
		{
			get { return m_name; }
			set { m_name = value; }
		}

		public string ShortName
		{
			get { return m_shortName; }
			set { m_shortName = value; }
		}

		public Guid Guid
		{
			get { return m_guid; }
			set { m_guid = value; }
		}

		/// <summary>
		/// Persist for this node.
		/// </summary>
		/// <param name="stream">The input or output stream.</param>
		/// <param name="msgSink">The place to send error messages.</param>
		protected override void Persist(IPersistAttributes stream, IMsgSink msgSink)
		{
			stream.Persist(this, Tag, ref m_guid, Guid.Empty);

			stream.Persist(this, "name", ref m_name, null);

			stream.Persist(this, "shortname", ref m_shortName, null);

			if (stream.IsReading)
			{
				// This order matters: with name empty and shortname "Fire", name becomes "Fire"
				// and the second test then finds shortname already set. If both are empty, both
				// stay as read.
				if (null == m_name || m_name.Length < 1)
					m_name = m_shortName;

				if (null == m_shortName || m_shortName.Length < 1)
					m_shortName = m_name;
			}
		}
	}
}
