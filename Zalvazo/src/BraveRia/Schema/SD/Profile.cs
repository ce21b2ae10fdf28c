/*
 * Describes the profile node, whose tag attribute holds its name, together with a version number.
 * The version is always written as 5 but read back as stored. A static helper walks a node tree
 * and links each band's command guid to the matching node in the first command list found under
 * the root, caching lookups by guid during one walk.
 */
namespace BraveRia.Schema.SD
{
	using System;
	using System.Collections.Generic;

	/// <summary>
	/// Summary description for Profile.
	/// </summary>
	public sealed class Profile: SchemaBase
	{
		private static string s_tag = "profile";
		public static string StaticTag { get { return s_tag; } }

		public override string Tag { get { return s_tag; } }

		private string m_name;
		private uint m_version;

		public Profile(Base parent) :
			base(parent)
		{
		}

		public static Profile CreateNode(Base parent)
		{
			return new Profile(parent);
		}

		public string Name
		{
			get { return m_name; }
			set { m_name = value; }
		}

		public uint Version
		{
			get { return m_version; }
			set { m_version = value; }
		}

		/// <summary>
		/// Persist for this node.
		/// </summary>
		/// <param name="stream">The input or output stream.</param>
		/// <param name="msgSink">The place to send error messages.</param>
		protected override void Persist(IPersistAttributes stream, IMsgSink msgSink)
		{
			stream.Persist(this, Tag, ref m_name, String.Empty);

			// Writing always emits 5 and leaves m_version untouched. Reading fills m_version from
			// the stream, or 0 when the attribute is absent.
			uint version = 5;
			if (stream.IsWriting)
			{
				stream.Persist(this, "version", ref version, 0);
			}
			else
			{
				stream.Persist(this, "version", ref m_version, 0);
			}
		}

		private class CommandReferenceSetter
		{
			private CommandList m_commandList = null;
			public void SetCommandReferences(Base root)
			{
				if (null == root)
				{
					return;
				}

				// If no command list exists below root, no band is touched.
				m_commandList = root.FindChildRecursive(CommandList.StaticTag) as CommandList;
				if (null == m_commandList)
				{
					return;
				}

				// The cache lives only for this walk. Clearing it afterwards means this object
				// holds no commands once the walk is done.
				m_dictionary.Clear();
				EnumNodes enumNodes = new EnumNodes();
				enumNodes.Enum(root, new EnumNodesProc(StartNode));

				m_dictionary.Clear();
			}
			private EnumNodesState StartNode(Base node)
			{
				if (node is CommandList)
				{
					// The command list is answered with SkipNode instead of being searched for
					// bands.
					return EnumNodesState.SkipNode;
				}
				Band band = node as Band;
				// Bands whose command guid is Guid.Empty keep their current CommandNode.
				if (null != band && Guid.Empty != band.Command)
				{
					Command command;
					// Bands sharing a guid reuse one lookup result, including a null one: three
					// bands with the same guid cost one GetCommand call.
					if (m_dictionary.ContainsKey(band.Command))
					{
						command = m_dictionary[band.Command];
					}
					else
					{
						command = m_commandList.GetCommand(band.Command);
						m_dictionary.Add(band.Command, command);
					}

					band.CommandNode = command;
				}

				return EnumNodesState.Continue;
			}

			private Dictionary<Guid, Command> m_dictionary = new Dictionary<Guid, Command>();
		}

		/// <summary>
		/// Resolves the command node of each band in the tree from the profile's command list.
		/// </summary>
		/// <param name="root"> The root profile node. </param>
		public static void SetCommandReferences(Base root)
		{
			CommandReferenceSetter commandReferenceSetter = new CommandReferenceSetter();
			commandReferenceSetter.SetCommandReferences(root);
		}
	}
}
