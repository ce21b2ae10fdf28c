/*
 * Schema node for a cycle entry: a command Guid plus an unsigned parameter. They are persisted as
 * the command and parameter attributes, with Guid.Empty and 0 as defaults, and exposed through
 * plain get and set properties with no checks.
 */
using System;

namespace BraveRia.Schema.SD { 

	public class Cycle : SchemaBase {
		#region Static Tag
		private static string s_tag = "cycle";
		
		public static string StaticTag {
			get { return s_tag;	}		
		}
		#endregion
		
		#region Construction
		public Cycle(Base parent) : base(parent) {
		}
		
		public static Cycle CreateNode(Base parent) {
			return new Cycle(parent);
		}
		#endregion
		
		#region Tag
		public override String Tag {
			get { return s_tag; }		
		}		
		#endregion
		
		#region Properties
		public Guid Command {
			get { return m_command; }
			set { m_command = value; }
		}
		
		public uint Parameter {
			get { return m_parameter; }
			set { m_parameter = value; }
		}
		#endregion
		#region Attributes

		private Guid m_command;
		private uint m_parameter;
		
		protected override void Persist(IPersistAttributes stream, IMsgSink msgSink) {
			stream.Persist(this, "command", ref m_command, Guid.Empty);
			stream.Persist(this, "parameter", ref m_parameter, 0);
		}
		#endregion	
	}
}
