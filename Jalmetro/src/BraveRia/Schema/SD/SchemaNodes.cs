/*
 * Defines the node types of the SD schema tree: band and blast containers, GUID-identified
 * commands and command assignments, HID-addressed controls, mouse and sensitivity settings, events
 * and mappings. Each node has a tag and a Persist override that reads or writes its fields as
 * attributes of an IPersistAttributes stream, giving a default for each. Derived overrides call
 * the base Persist first, so attributes of Command, BaseHid and NodeControl come before those of
 * their subclasses. Programmable controls resolve role, envelope and mapping through fallback
 * endpoints when a template is set and their own setting is the fallback value. Static Find
 * helpers search a subtree depth-first by HID.
 */
namespace BraveRia.Schema.SD
{
#region class Bands
	/// <summary>
	/// Container tagged "bands"; ControlProgrammable.Command scans its Band children for a matching
	/// value.
	/// </summary>
	public sealed class Bands : SchemaBase
	{
		#region ctor
		public Bands( Base parent )
			: base( parent )
		{
		}
		public static Bands CreateNode( Base parent )
		{
			return new Bands( parent );
		}
		#endregion
		#region instance variables
		static string s_tag = "bands";
		#endregion
		#region accessors
		public static string StaticTag { get { return s_tag; } }
		#endregion
		#region Id override
		public override string Tag { get { return s_tag; } }
		/// <summary>
		/// Returning true lets the base save logic drop this container when none of its children
		/// are marked for saving.
		/// </summary>
		protected override bool DontSaveIfNoChildrenMarkedAsSave { get { return true; } }
		#endregion
	}
#endregion class Bands
#region class Blast
	/// <summary>
	/// Node identified by a GUID, with a string payload written as a blob.
	/// </summary>
	public sealed class Blast : SchemaBase
	{
		#region ctor
		public Blast( Base parent )
			: base( parent )
		{
		}
		public static Blast CreateNode( Base parent )
		{
			return new Blast( parent );
		}
		#endregion
		#region Accessors
		public static string StaticTag { get { return s_tag; } }
		public override string Tag { get { return s_tag; } }
		public string Data { get { return m_Data; } set { m_Data = value; } }
		public System.Guid Guid { get { return m_guid; } set { m_guid = value; } }
		#endregion
		#region Persist Override
		protected override void Persist(	IPersistAttributes			stream,	IMsgSink msgSink )
		{
			// The GUID is written under the attribute named by Tag ("blast"), with Guid.Empty as
			// the default.
			stream.Persist( this, Tag, ref m_guid, System.Guid.Empty );
			// Data goes through PersistBlob rather than the plain string Persist overload.
			stream.PersistBlob( this, "data", ref m_Data );
		}
		#endregion
		#region instance variables
		static string s_tag = "blast";
		string m_Data;
		System.Guid	m_guid = System.Guid.Empty;
		#endregion
	}
#endregion class Blast
#region class BlastList
	public class BlastList : SchemaBase
	{
		#region ctor
		public BlastList( Base parent )
			: base( parent )
		{
		}
		public static BlastList CreateNode( Base parent )
		{
			return new BlastList( parent );
		}
		#endregion
		#region instance variables
		static string s_tag = "blasts";
		#endregion
		/// <summary>
		/// FindChild gets a predicate that accepts only Blast children with this Guid; the as cast
		/// yields null when no Blast comes back.
		/// </summary>
		public Blast GetBlast( System.Guid blastGuid )
		{
			return FindChild( 
				delegate( Base b )
				{
					Blast blast = b as Blast;
					return blast != null && blastGuid == blast.Guid;
				} ) as Blast;
		}
		#region accessors
		public static string StaticTag { get { return s_tag; } }
		#endregion
		#region Id override
		public override string Tag { get { return s_tag; } }
		protected override bool DontSaveIfNoChildrenMarkedAsSave { get { return true; } }
		#endregion
	}
#endregion class BlastList
#region class NodeCommandAssignment
	/// <summary>
	/// Base for nodes that bind a command GUID and a numeric parameter; the GUID is written under
	/// the subclass's own tag name.
	/// </summary>
	public abstract class NodeCommandAssignment : SchemaBase
	{
		#region ctor
		public NodeCommandAssignment( Base parent )
			: base( parent )
		{
		}
		#endregion
		#region accessors
		#region Command
		public System.Guid Command {
			get { return m_command; }
			set { m_command = value; }
		}
		#endregion
		#region Parameter
		public uint Parameter {
			get { return m_parameter; }
			set { m_parameter = value; }
		}
		#endregion
		#endregion
		#region Persistence Override
		protected override void Persist(	IPersistAttributes			stream,
											IMsgSink msgSink )
		{
			stream.Persist( this, Tag, ref m_command, System.Guid.Empty );
			stream.Persist( this, "parameter", ref m_parameter, (uint) 0 );
		}
		#endregion
		#region accessors

		#region CommandNode
		/// <summary>
		/// Setting the node also copies its Guid into m_command (Guid.Empty for null), so Persist
		/// writes the new value; setting Command directly leaves this reference unchanged.
		/// </summary>
		public Command CommandNode
		{
			get { return m_commandNode; }
			set
			{
				m_commandNode = value;
				m_command = m_commandNode != null ? m_commandNode.Guid : System.Guid.Empty;
			}
		}
		#endregion
		#endregion
		#region instance variables
		/// <summary>
		/// Written as "parameter" with default 0.
		/// </summary>
		protected uint m_parameter;

		protected System.Guid m_command = System.Guid.Empty;
		Command m_commandNode;
		#endregion
	}
#endregion class NodeCommandAssignment
#region class Command
	/// <summary>
	/// Base for command nodes: a GUID written under the subclass tag, plus an optional "name"
	/// attribute whose default is null.
	/// </summary>
	public abstract class Command : SchemaBase
	{
		#region ctor
		protected Command( Base parent )
			: base( parent )
		{
		}
		#endregion
		#region accessors
		#region Name
		public string Name {
			get { return m_name; }
			set { m_name = value; }
		}
		#endregion
		#region Guid
		public System.Guid Guid {
			get { return m_guid; }
			set { m_guid = value; }
		}
		#endregion

		#endregion
		#region Persistence Override
		protected override void Persist(	IPersistAttributes			stream,	IMsgSink msgSink )
		{
			stream.Persist( this, Tag, ref m_guid, System.Guid.Empty );
			stream.Persist( this, "name", ref m_name, null );
		}
		#endregion
		#region instance variables
		string m_name= null;
		System.Guid	m_guid = System.Guid.Empty;
		#endregion
	}
#endregion class Command
#region class CommandString
	/// <summary>
	/// Command tagged "stringcommand" that adds a type GUID and a data string.
	/// </summary>
	public sealed class CommandString : Command
	{
		public static System.Guid AppLaunch = new System.Guid( 0xc9a025f1, 0xb461, 0x4e9d, 0xa6, 0x0a, 0x91, 0x1e, 0x02, 0xe0, 0x80, 0xeb );
		#region ctor
		public CommandString( Base parent )
			: base( parent )
		{
		}
		public static CommandString CreateNode( Base parent )
		{
			return new CommandString( parent );
		}
		#endregion
		#region accessors
		public static string StaticTag { get { return s_tag; } }
		#region Id
		public override string Tag { get { return s_tag; } }
		#endregion
		#region Type
		public System.Guid Type {
			get { return m_type; }
			set { m_type = value; }
		}
		#endregion
		#region Data
		public string Data {
			get { return m_data; }
			set { m_data = value; }
		}
		#endregion
		#endregion
		#region Persistence Override
		protected override void	Persist(	IPersistAttributes			stream, IMsgSink msgSink )
		{
			// Command's GUID and name are handled first, then "type" and "data".
			base.Persist( stream, msgSink );
			stream.Persist( this, "type", ref m_type, System.Guid.Empty );
			stream.Persist( this, "data", ref m_data, null );
		}
		#endregion
		#region instance variables
		static string s_tag = "stringcommand";
		System.Guid	m_type;
		string	m_data = string.Empty;
		#endregion
	}
#endregion class CommandString
#region class BaseHid
	/// <summary>
	/// Control addressed by a 32-bit HID whose high 16 bits are read as Page and low 16 bits as
	/// Usage.
	/// </summary>
	public abstract class BaseHid : SchemaBase
	{
		#region ctor
		protected BaseHid( Base  parent )
			: base( parent )
		{
		}
		#endregion
		#region accessors
		#region BogusHid
		public virtual bool BogusHid { get { return false; } }
		#endregion
		#region Usage
		/// <summary>
		/// Example: Hid 0x10030 gives Usage 0x30 and Page 0x1.
		/// </summary>
		public uint Usage { get { return m_hid & 0x0000ffff; } }
		#endregion
		#region Page
		public uint Page { get { return ( m_hid & 0xffff0000 ) >> 16; } }
		#endregion
		#region Hid
		public uint Hid {
			get { return m_hid; }
			set { m_hid = value; }
		}
		#endregion
		#endregion
		#region Persist Override
		protected override void Persist( IPersistAttributes		stream,	IMsgSink msgSink )
		{
			// The HID is written under the subclass tag, with default 0.
			stream.Persist( this, Tag, ref m_hid, (uint) 0 );
		}
		#endregion
		#region FindHid

		/// <summary>
		/// Preorder depth-first search: root is tested before its children, which are searched in
		/// enumeration order, and the first BaseHid with a matching Hid is returned, otherwise
		/// null. root must be non-null because it is enumerated.
		/// </summary>
		public static BaseHid FindHid( uint hid, Base root )
		{
			BaseHid	ctl;
			if ( ( ctl = root as BaseHid ) != null  &&  hid == ctl.Hid )
				return ctl;
			foreach( Base b in root )
				if ( ( ctl = FindHid( hid, b ) ) != null  &&  hid == ctl.Hid )
					return ctl;
			return null;
		}

		#endregion
		#region instance variables
		uint m_hid;	
		#endregion
	}
#endregion class BaseHid
#region class NodeControl
	/// <summary>
	/// Named HID control that may point to a template control, from which it inherits its Index.
	/// </summary>
	public abstract class NodeControl : BaseHid
	{
		#region ctor
		protected NodeControl( Base parent )
			: base( parent )
		{
		}
		#endregion
		#region accessors
		#region Template
		public NodeControl Template {
			get { return m_Template; }
			set { m_Template = value; }
		}
		#endregion
		#region Index
		/// <summary>
		/// With a template set, Index reads through the template (and so along its whole template
		/// chain), and writes are ignored. Only a control without a template keeps its own index.
		/// Example: if A's template is T with Index 5, then A.Index is 5, and setting A.Index = 2
		/// changes nothing.
		/// </summary>
		public int Index {
			get { return m_Template == null ? m_Index : m_Template.Index; }
			set { if ( m_Template == null ) m_Index = value; }
		}
		#endregion
		#endregion
		#region FindControl
		/// <summary>
		/// Like FindHid, but only NodeControl nodes match and a null root returns null; preorder
		/// and depth-first.
		/// </summary>
		public static NodeControl FindControl( uint hid,  Base root )
		{
			if ( root != null )
			{
				NodeControl node = root as NodeControl;
				if ( node != null && hid == node.Hid )
					return node;
				foreach( Base b in root )
				{
					node = FindControl( hid, b );
					if ( node != null )
						return node;
				}
			}
			return null;
		}
		#endregion
		/// <summary>
		/// Walks the Parent links from the direct parent upward; the node itself is never tested.
		/// </summary>
		protected bool InControllist {
			get {
				Base b = Parent;
				while( b != null )
				{
					if ( b is ControlList )
						return true;
					b = b.Parent;
				}
				return false;
			}
		}
		public string Name {
			get { return m_name; }
			set { m_name = value; }
		}
		#region Persist
		/// <summary>
		/// Writes the HID first, then "name" with default null.
		/// </summary>
		protected override void Persist( IPersistAttributes	stream, IMsgSink msgSink )
		{
			base.Persist( stream, msgSink );
			stream.Persist( this, "name", ref m_name, null );
		}
		#endregion

		/// <summary>
		/// Under an AssignmentList ancestor, the control may be dropped when no child is marked for
		/// saving; anywhere else this returns false.
		/// </summary>
		protected override bool DontSaveIfNoChildrenMarkedAsSave {
			get { return FindAncestor( AssignmentList.StaticTag ) != null; }
		}

		#region instance variables
		NodeControl m_Template;

		int m_Index;
		string m_name;
		#endregion

		/// <summary>
		/// FindProgrammableControl returns only controls that report true here.
		/// </summary>
		public abstract bool Programable { get; }
}
#endregion class NodeControl
#region class ControlMousePointer
/// <summary>
/// Pointer control whose X and Y sensitivity and limits are kept in the "sensitivity" child of its
/// ControlMouseAxis children. Those children are picked by Hid: 0x10030 for the X properties and
/// 0x10031 for the Y properties.
/// </summary>
public class ControlMousePointer : NodeControl, IMousePointer
{
	#region ctor
	public ControlMousePointer( Base parent )
		: base( parent )
	{
	}
	public override bool Programable { get { return false; } }
	public static ControlMousePointer CreateNode( Base parent )
	{
		return new ControlMousePointer( parent );
	}
	#endregion
	#region instance variables
	static string s_tag = "mousepointer";
	/// <summary>
	/// Plain stored value; this class does not persist it.
	/// </summary>
	int m_middleHandlePosition = 1;
	#endregion
	#region accessors
	public static string StaticTag { get { return s_tag; } }
	#region id
	public override string Tag { get { return s_tag; } }
	#endregion
	#endregion
	#region Sensitivity
	public int MiddleHandlePosition {
        get { return m_middleHandlePosition; }
        set { m_middleHandlePosition = value; }
    }

    public uint XSensitivity { get { return GetSensitivity( 0x10030 ); } set { SetSensitivity( 0x10030, value); } }
    public uint YSensitivity { get { return GetSensitivity( 0x10031 ); } set { SetSensitivity( 0x10031, value); } }

    public uint XMin { get { return GetMinMax( 0x10030, true ); } set { SetMinMax( 0x10030, value, true ); } }
    public uint XMax { get { return GetMinMax( 0x10030, false ); } set { SetMinMax( 0x10030, value, false ); } }
    public uint YMin { get { return GetMinMax( 0x10031, true ); } set { SetMinMax( 0x10031, value, true ); } }
    public uint YMax { get { return GetMinMax( 0x10031, false ); } set { SetMinMax( 0x10031, value, false ); } }

    /// <summary>
    /// Only direct children are scanned, and the search stops at the first ControlMouseAxis with
    /// this Hid. The result is 1 when there is no such axis or it has no sensitivity child.
    /// </summary>
    uint GetSensitivity( uint hid )
	{
		uint valueToReturn = 1;
		foreach( Base b in this )
		{
			ControlMouseAxis mAxis = b as ControlMouseAxis;
			if ( mAxis != null && hid == mAxis.Hid )
			{
				EnvelopeSensitivity sense = mAxis.FindChild( EnvelopeSensitivity.StaticTag ) as EnvelopeSensitivity;
				valueToReturn = sense == null ? 1 : sense.Sensitivity;
				break;
			}
		}
		return valueToReturn;
	}
    /// <summary>
    /// Defaults are 1 for a minimum and 100 for a maximum. Example: with no 0x10031 axis, YMin
    /// returns 1 and YMax returns 100.
    /// </summary>
    private uint GetMinMax( uint hid, bool minValue)
	{
		uint valueToReturn = minValue ? 1u : 100u;
		foreach( Base b in this )
		{
			ControlMouseAxis mAxis = b as ControlMouseAxis;
			if ( mAxis != null && hid == mAxis.Hid )
			{
				EnvelopeSensitivity sense = mAxis.FindChild( EnvelopeSensitivity.StaticTag ) as EnvelopeSensitivity;
				// Reads as: no sensitivity node ? (min ? 1 : 100) : (min ? sense.Min : sense.Max).
				valueToReturn = sense == null ? minValue ? 1u : 100u : minValue ? sense.Min : sense.Max;
				break;
			}
		}
		return valueToReturn;
	}
	/// <summary>
	/// Does nothing when the axis or its sensitivity child is missing; no node is created.
	/// </summary>
	void SetSensitivity( uint hid, uint value )
	{
		foreach( Base b in this )
		{
			ControlMouseAxis mAxis = b as ControlMouseAxis;
			if ( mAxis != null && hid == mAxis.Hid )
			{
				EnvelopeSensitivity sense = mAxis.FindChild( EnvelopeSensitivity.StaticTag ) as EnvelopeSensitivity;
				if ( sense != null )
					sense.Sensitivity = value;
				break;
			}
		}
	}
	/// <summary>
	/// Changes only Min or Max on the first matching axis, and does nothing when the axis or its
	/// sensitivity child is missing.
	/// </summary>
	void SetMinMax( uint hid, uint value, bool minValue )
	{
		foreach( Base b in this )
		{
			ControlMouseAxis mAxis = b as ControlMouseAxis;
			if ( mAxis != null && hid == mAxis.Hid )
			{
				EnvelopeSensitivity sense = mAxis.FindChild( EnvelopeSensitivity.StaticTag ) as EnvelopeSensitivity;
				if ( sense != null )
				{
					if ( minValue )
						sense.Min = value;
					else
						sense.Max = value;
				}
				break;
			}
		}
	}
	#endregion
	#region Envelopes
	/// <summary>
	/// The getter reads only the 0x10030 axis and gives EnvelopeFallback if that axis is absent.
	/// The setter writes every ControlMouseAxis child, whatever its Hid.
	/// </summary>
	public PersistEnvelopes.EnumEnvelopeType EnvelopeType {
		get
		{
			PersistEnvelopes.EnumEnvelopeType valueToReturn = PersistEnvelopes.EnumEnvelopeType.EnvelopeFallback;
			foreach( Base b in this )
			{
				ControlMouseAxis mAxis = b as ControlMouseAxis;
				if ( mAxis != null && 0x10030 == mAxis.Hid )
				{
					valueToReturn = mAxis.EnvelopeType;
					break;
				}
			}
			return valueToReturn;
		}
		set
		{
			foreach( Base b in this )
			{
				ControlMouseAxis mAxis = b as ControlMouseAxis;
				if ( mAxis != null )
				{
					mAxis.EnvelopeType = value;
				}
			}
		}
	}
	#endregion
}
#endregion class ControlMousePointer
#region class ControlProgrammable
	/// <summary>
	/// Control that owns role, mapping and envelope settings, each of which can fall back to an
	/// endpoint assigned from outside.
	/// </summary>
	public abstract class ControlProgrammable : NodeControl
	{
		#region ctor
		protected ControlProgrammable( Base parent )
			: base( parent )
		{
		}
		#endregion
		public override bool Programable { get { return true; } }
#region accessors
		#region RoleType
		public PersistRole.EnumRoleType RoleType {
			get { return m_role.RoleType; }
			set { m_role.RoleType = value; }
		}
		#endregion
		/// <summary>
		/// These three predicates also act as keys: FallbackEndPointFor tells them apart by
		/// delegate equality.
		/// </summary>
		public static bool RoleFallback( ControlProgrammable control )
		{
			return control.RoleType == PersistRole.EnumRoleType.RoleFallback;
		}
		public static bool EnvelopeFallback( ControlProgrammable control )
		{
			return control.EnvelopeType == PersistEnvelopes.EnumEnvelopeType.EnvelopeFallback;
		}
		public static bool MappingFallback( ControlProgrammable control )
		{
			return control.MappingType == PersistMappings.EnumMappingType.MappingFallback;
		}

		public delegate bool IsFallingBackDelegate( ControlProgrammable control );
		/// <summary>
		/// With no template, returns null when AllowNull is set and this otherwise. With a template
		/// and FallingBack(this) true, returns the matching stored endpoint, which may be null.
		/// When AllowNull is false, a null result turns into this, so the result is never null.
		/// Example: a template is set, the role is fallback and m_RoleFallbackEndPoint is T: both
		/// the endpoint and the programming getter return T. With no endpoint stored, they return
		/// null and this.
		/// </summary>
		ControlProgrammable Fallback( IsFallingBackDelegate FallingBack, bool AllowNull )
		{
			 ControlProgrammable valueToReturn = AllowNull ? null : this;

			if ( Template != null )
				valueToReturn = FallingBack( this ) ? FallbackEndPointFor( FallingBack ) : valueToReturn;

			if ( valueToReturn == null && !AllowNull)
				return this;

			return valueToReturn;
		}
		/// <summary>
		/// Delegates built from the same static method compare equal. Any predicate other than the
		/// envelope and mapping ones, including RoleFallback, selects the role endpoint.
		/// </summary>
		ControlProgrammable FallbackEndPointFor( IsFallingBackDelegate FallingBack )
		{
			if ( FallingBack == (IsFallingBackDelegate) EnvelopeFallback )
				return m_EnvelopeFallbackEndPoint;
			if ( FallingBack == (IsFallingBackDelegate) MappingFallback )
				return m_MappingFallbackEndPoint;
			return m_RoleFallbackEndPoint;
		}
		#region RoleFallbackEndPoint
		/// <summary>
		/// returns null when no fall-back.  The template endpoint "this" when "this" falls back to the template.  
		/// Or the endpoint when this falls back to a template.
		/// </summary>
		public ControlProgrammable RoleFallbackEndPoint {
			// The setter stores the endpoint, but the getter computes its result through Fallback,
			// so it can return null even after a non-null value was set.
			get { return Fallback( RoleFallback, true ); }
			set { m_RoleFallbackEndPoint = value; }
		}
		#endregion
		#region RoleProgramming
		/// <summary>
		/// returns null when no fall-back.  The template endpoint "this" when "this" falls back to the template.  
		/// Or the programming endpoint when this falls back to a template.
		/// </summary>
		public ControlProgrammable RoleProgramming
		{
			get { return Fallback( RoleFallback, false ); }
		}
		#endregion
		#region EnvelopeFallbackEndPoint
		/// <summary>
		/// returns null when no fall-back.  The template endpoint "this" when "this" falls back to the template.  
		/// Or the endpoint when this falls back to a template.
		/// </summary>
		public ControlProgrammable EnvelopeFallbackEndPoint {
			get { return Fallback( EnvelopeFallback, true ); }
			set { m_EnvelopeFallbackEndPoint = value; }
		}
		#endregion
		#region EnvelopeProgramming
		/// <summary>
		/// returns null when no fall-back.  The template endpoint "this" when "this" falls back to the template.  
		/// Or the programming endpoint when this falls back to a template.
		/// </summary>
		public ControlProgrammable EnvelopeProgramming
		{
			get { return Fallback( EnvelopeFallback, false ); }
		}
		#endregion
		#region MappingFallbackEndPoint
		/// <summary>
		/// returns null when no fall-back.  The template endpoint "this" when "this" falls back to the template.  
		/// Or the endpoint when this falls back to a template.
		/// </summary>
		public ControlProgrammable MappingFallbackEndPoint {
			get { return Fallback( MappingFallback, true ); }
			set { m_MappingFallbackEndPoint = value; }
		}
		#endregion
		#region MappingProgramming
		/// <summary>
		/// returns null when no fall-back.  The template endpoint "this" when "this" falls back to the template.
		/// Or the programming endpoint when this falls back to a template.
		/// </summary>
		public ControlProgrammable MappingProgramming
		{
			get { return Fallback( MappingFallback, false ); }
		}

		/// <summary>
		/// True only when the role is RoleBands.
		/// </summary>
		public bool Programmed { get{ return PersistRole.EnumRoleType.RoleBands == RoleType || false;} }

		/// <summary>
		/// Used only with the RoleBands role. It searches every Bands child and returns the Command
		/// of the first Band whose Value equals bandValue, otherwise Guid.Empty. Example: a band
		/// with Value 3 is hit by Command(3).
		/// </summary>
		public virtual System.Guid Command( uint bandValue )
		{
			if (PersistRole.EnumRoleType.RoleBands == RoleType)
			{
				foreach( Base b in this )
				{
					Bands bands = b as Bands;
					if ( bands != null )
					{
						foreach( Base band in bands )
						{
							Band childBand = band as Band;
							if ( childBand != null && bandValue == childBand.Value )
							{
								return childBand.Command;
							}
						}
					}
				}
			}
			return System.Guid.Empty;
		}
		
		#endregion
	#region MappingType
	public PersistMappings.EnumMappingType MappingType {
		get { return m_mapping.MappingType; }
		set { m_mapping.MappingType = value; }
	}
	#endregion
	#region EnvelopeType
	/// <summary>
	/// Backed by the envelope helper; this is the per-control value that the fallback predicates
	/// test.
	/// </summary>
	public PersistEnvelopes.EnumEnvelopeType EnvelopeType {
		get { return m_envelope.EnvelopeType; }
		set { m_envelope.EnvelopeType = value; }
	}
	#endregion
	#endregion
	#region Persistence Override
	/// <summary>
	/// Attribute order is HID, name, role, mapping, envelope.
	/// </summary>
	protected override void Persist(	IPersistAttributes	stream, IMsgSink msgSink )
	{
		base.Persist( stream,  msgSink );
		m_role.Persist( this, stream, msgSink );
		m_mapping.Persist( this, stream, msgSink );
		m_envelope.Persist( this, stream, msgSink );
	}
	#endregion
#region FindProgrammableControl

	/// <summary>
	/// Preorder depth-first search. It matches only a ControlProgrammable whose Hid equals hid and
	/// whose Programable is true, and a null root returns null.
	/// </summary>
	public static ControlProgrammable FindProgrammableControl( uint hid, Base root )
	{
		if ( root != null )
		{
			ControlProgrammable	ctl;
			if ( ( ctl = root as ControlProgrammable ) != null  &&  hid == ctl.Hid && ctl.Programable )
				return ctl;
			foreach( Base b in root )
			{
				ctl = FindProgrammableControl( hid, b );
				if ( ctl != null )
					return ctl;
			}
		}
		return null;
	}

#endregion

		/// <summary>
		/// Omittable only under an AssignmentList when the envelope, mapping and role are all still
		/// at their fallback values.
		/// </summary>
		protected override bool DontSaveIfNoChildrenMarkedAsSave {
		get { return FindAncestor( AssignmentList.StaticTag ) != null && 
			PersistEnvelopes.EnumEnvelopeType.EnvelopeFallback == EnvelopeType &&
			PersistMappings.EnumMappingType.MappingFallback == MappingType &&
			PersistRole.EnumRoleType.RoleFallback == RoleType; }
	}
	#region instance variables
	/// <summary>
	/// Each control owns its own helper instances, which write their attributes onto this node.
	/// </summary>
	PersistRole	m_role = new PersistRole();
	PersistMappings	m_mapping = new PersistMappings();
	PersistEnvelopes m_envelope = new PersistEnvelopes();

	/// <summary>
	/// Not persisted; set only through the endpoint setters.
	/// </summary>
	ControlProgrammable m_RoleFallbackEndPoint;
	ControlProgrammable m_EnvelopeFallbackEndPoint;
	ControlProgrammable m_MappingFallbackEndPoint;
	#endregion
}
#endregion class ControlProgrammable
#region class Directional
/// <summary>
/// Holds two command GUIDs and a sensitivity, written as "increment", "decrement" and a decimal
/// under the tag name.
/// </summary>
public class Directional : SchemaBase
{
	#region ctor
	public Directional( Base parent )
		: base( parent )
	{
	}
	public static Directional CreateNode( Base parent )
	{
		return new Directional( parent );
	}
	#endregion
	#region instance variables
	static string s_tag = "directional";
	System.Guid m_up;
	System.Guid m_down;
	uint m_sensitivity = 1;
	#endregion
	#region accessors
	public static string StaticTag { get { return s_tag; } }
	#region id
	public override string Tag { get { return s_tag; } }
	#endregion
	#region Save
	/// <summary>
	/// Saved only when the base allows it and some value differs from its default. Example: Up and
	/// Down empty with Sensitivity 1 gives false.
	/// </summary>
	public override bool Save {
		get {
			if ( !base.Save )
				return false;
			return Up != System.Guid.Empty || Down != System.Guid.Empty || Sensitivity != 1;
		}
		set { base.Save = value; }
	}
	#endregion
	#region Up
	public System.Guid Up {
		get { return m_up; }
		set { m_up = value; }
	}
	#endregion
	#region Down
	public System.Guid Down {
		get { return m_down; }
		set { m_down = value; }
	}
	#endregion
	#region Sensitivity
	public uint Sensitivity {
		get { return m_sensitivity; }
		set { m_sensitivity = value; }
	}
	#endregion
	#endregion
	#region Persistence Override
	protected override void Persist( IPersistAttributes		stream, IMsgSink msgSink )
	{
		stream.PersistDecimal( this, Tag, ref m_sensitivity, (uint) 1 );
		stream.Persist( this, "increment", ref m_up, System.Guid.Empty );
		stream.Persist( this, "decrement", ref m_down, System.Guid.Empty );
	}
	#endregion
}
#endregion class Directional
#region class SensitivityNode
/// <summary>
/// Base for sensitivity nodes with defaults sensitivity 1, min 1 and max 30; CurPos is not
/// persisted.
/// </summary>
public abstract class SensitivityNode : SchemaBase
{
	#region ctor
	protected SensitivityNode( Base parent )
		: base( parent )
	{
	}
	#endregion
	#region instance variables
	int m_curPos;
	uint m_sensitivity = 1;
	uint m_min = 1;
	uint m_max = 30;
	#endregion
	#region accessors
	#region CurPos
	public int CurPos {
		get { return m_curPos; }
		set { m_curPos= value; }
	}
	#endregion
	#region Save
	/// <summary>
	/// Only the sensitivity is checked, so a node whose min or max changed while the sensitivity is
	/// still 1 reports false.
	/// </summary>
	public override bool Save {
		get {
			if ( !base.Save )
				return false;
			return m_sensitivity != 1;
		}
		set { base.Save = value; }
	}
	#endregion
	#region Sensitivity
	public uint Sensitivity
	{
		get { return m_sensitivity; }
		set { m_sensitivity = value; }
	}
	#endregion
	#region Min
	public uint Min
	{
		get { return m_min; }
		set { m_min = value; }
	}
	#endregion
	#region Max
	public uint Max
	{
		get { return m_max; }
		set { m_max = value; }
	}
	#endregion
	#endregion
	#region Persist Override
	protected override void	Persist(	IPersistAttributes			stream, IMsgSink msgSink )
	{
		// The sensitivity is written under the subclass tag; min and max keep fixed names.
		stream.PersistDecimal( this, Tag, ref m_sensitivity, (uint) 1 );
		stream.PersistDecimal( this, "min", ref m_min, (uint) 1 );
		stream.PersistDecimal( this, "max", ref m_max, (uint) 30 );
	}
	#endregion
}
#endregion class SensitivityNode
#region class EnvelopeSensitivity
/// <summary>
/// Tagged "sensitivity"; ControlMousePointer looks up this tag under each axis.
/// </summary>
public sealed class EnvelopeSensitivity : SensitivityNode
{
	#region ctor
	public EnvelopeSensitivity( Base parent )
		: base( parent )
	{
	}
	public static EnvelopeSensitivity CreateNode( Base parent )
	{
		return new EnvelopeSensitivity( parent );
	}
	#endregion
	#region instance variables
	static string s_tag = "sensitivity";
	#endregion
	#region accessors
	public static string StaticTag { get { return s_tag; } }
	#region Id
	public override string Tag { get { return s_tag; } }
	#endregion
	#endregion
}
#endregion class EnvelopeSensitivity
#region class Event
/// <summary>
/// Base for recorded events that carry a source device type and a time value.
/// </summary>
public abstract class Event : SchemaBase
{
	#region ctor
		/// <summary>
		/// Values run from 0 to 6; DevInvalid gets no text in the table below.
		/// </summary>
		public enum EnumDeviceType { DevSelf, DevKeyboard, DevMouse, DevHotKey, DevJoystick, DevStringCommand, DevInvalid };
	protected class CDeviceTypeValues : ValidUInt32StringPairs
	{
		public CDeviceTypeValues()
		{
			Add( (uint) EnumDeviceType.DevSelf, "self" );
			Add( (uint) EnumDeviceType.DevKeyboard, "keyboard" );
			Add( (uint) EnumDeviceType.DevMouse, "mouse" );
			Add( (uint) EnumDeviceType.DevHotKey, "hotkey" );
			Add( (uint) EnumDeviceType.DevJoystick, "joystick" );
			Add( (uint) EnumDeviceType.DevStringCommand, "string" );
		}
	}
	protected static CDeviceTypeValues	s_deviceType = new CDeviceTypeValues();
	protected uint m_deviceType;
	protected uint m_time;

	public Event( Base parent )
		: base( parent )
	{
	}
	#endregion
	#region accessors

	#region DeviceType
	public EnumDeviceType DeviceType {
		get { return (EnumDeviceType) m_deviceType; }
		set { m_deviceType = (uint) value; }
	}
	#endregion
	#region Time
	public uint Time {
		get { return m_time; }
		set { m_time = value; }
	}
	#endregion
	#endregion
	#region Persistence Override
	protected override void Persist(	IPersistAttributes			stream,	IMsgSink msgSink )
	{
		// Device defaults to DevSelf and time defaults to 0.
		stream.Persist( this, "device", s_deviceType, ref m_deviceType, (uint) EnumDeviceType.DevSelf );
		stream.Persist( this, "time", ref m_time, (uint) 0 );
	}
	#endregion
}
#endregion class Event
#region class MappingBase
public abstract class MappingBase : SchemaBase
{
	#region ctor
	public MappingBase( Base parent )
		: base( parent )
	{
	}
	#endregion
}
#endregion class MappingBase
#region class Map
/// <summary>
/// Mapping to a single target number, written under the "map" attribute.
/// </summary>
public sealed class Map : MappingBase
{
	#region ctor
	public Map( Base parent )
		: base( parent )
	{
	}
	#region CreateNode
	public static Map CreateNode( Base parent )
	{
		return new Map( parent );
	}
	#endregion
	#endregion
	#region instance variables
	static string s_tag = "map";
	uint m_to;
	#endregion
	#region accessors
	public static string StaticTag { get { return s_tag; } }
	#region Id
	public override string Tag { get { return s_tag; } }
	#endregion
	#region To
	public uint To {
		get { return m_to; }
		set { m_to = value; }
	}
	#endregion
	#endregion
	#region Persist Override
	protected override void Persist(	IPersistAttributes			stream, IMsgSink msgSink )
	{
		stream.Persist( this, Tag, ref m_to, (uint) 0 );
	}
	#endregion
}
#endregion class Map
#region class MapHat
/// <summary>
/// Mapping with separate horizontal and vertical targets, each defaulting to 0.
/// </summary>
public sealed class MapHat : MappingBase
{
	#region ctor
	public MapHat( Base parent )
		: base( parent )
	{
	}
	public static MapHat CreateNode( Base parent )
	{
		return new MapHat( parent );
	}
	#endregion
	#region instance variables
	static string s_tag = "map-hat";
	uint m_horz;
	uint m_vert;
	#endregion
	#region accessors
	public static string StaticTag { get { return s_tag; } }
	#region Id
	public override string Tag { get { return s_tag; } }
	#endregion
	#region Horz
	public uint Horz {
		get { return m_horz; }
		set { m_horz = value; }
	}
	#endregion
	#region Vert
	public uint Vert {
		get { return m_vert; }
		set { m_vert = value; }
	}
	#endregion
	#endregion
	#region Persistence Override
	protected override void Persist(	IPersistAttributes stream, IMsgSink msgSink )
	{
		stream.Persist( this, "horz", ref m_horz, (uint) 0 );
		stream.Persist( this, "vert", ref m_vert, (uint) 0 );
	}
	#endregion
}
#endregion class MapHat
/// <summary>
/// Mapping with gas and brake targets, each defaulting to 0.
/// </summary>
internal class MapPedal : MappingBase
{
	#region ctor
	public MapPedal( Base parent )
		: base( parent )
	{
	}
	public static MapPedal CreateNode( Base parent )
	{
		return new MapPedal( parent );
	}
	#endregion
	#region instance variables
	static string s_tag = "map-pedal";
	uint m_gas;
	uint m_brake;
	#endregion
	#region accessors
	public static string StaticTag { get { return s_tag; } }
	#region Id
	public override string Tag { get { return s_tag; } }
	#endregion
	#region Gas
	public uint Gas {
		get { return m_gas; }
		set { m_gas= value; }
	}
	#endregion
	#region Brake
	public uint Brake {
		get { return m_brake; }
		set { m_brake = value; }
	}
	#endregion

	#endregion
	#region Persistence Override
	protected override void	Persist(	IPersistAttributes	stream, IMsgSink msgSink )
	{
		stream.Persist( this, "gas", ref m_gas, (uint) 0 );
		stream.Persist( this, "brake", ref m_brake, (uint) 0 );
	}
	#endregion
}
#region class Mouse
/// <summary>
/// Keeps X and Y sensitivity and limits directly in fields, with defaults of 1 for sensitivity and
/// min and 30 for max.
/// </summary>
public sealed class Mouse : SchemaBase, IMousePointer
{
	#region ctor
	public Mouse( Base parent )
		: base( parent )
	{
	}
	public static Mouse CreateNode( Base parent )
	{
		return new Mouse( parent );
	}
	#endregion
	#region instance variables
	static string s_tag = "mouse";
	int m_middleHandlePosition = 1;
	uint m_x_sensitivity = 1;
	uint m_y_sensitivity = 1;
	uint m_x_min = 1;
	uint m_x_max = 30;
	uint m_y_min = 1;
	uint m_y_max = 30;
	#endregion
	#region Accessors
	public int MiddleHandlePosition {
		get { return m_middleHandlePosition; }
		set { m_middleHandlePosition = value; }
	}
	public static string StaticTag { get { return s_tag; } }
	#region Id
	public override string Tag { get { return s_tag; } }
	#endregion
	#region XSensitivity
	public uint XSensitivity {
		get { return m_x_sensitivity; }
		set { m_x_sensitivity = value; }
	}
	#endregion
	#region YSensitivity
	public uint YSensitivity {
		get { return m_y_sensitivity; }
		set { m_y_sensitivity = value; }
	}
	#endregion
	#region XMin
	public uint XMin {
		get { return m_x_min; }
		set { m_x_min = value; }
	}
	#endregion
	#region XMax
	public uint XMax {
		get { return m_x_max; }
		set { m_x_max = value; }
	}
	#endregion
	#region YMin
	public uint YMin {
		get { return m_y_min; }
		set { m_y_min = value; }
	}
	#endregion
	#region YMax
	public uint YMax {
		get { return m_y_max; }
		set { m_y_max = value; }
	}
	#endregion
	#endregion
	#region Persist Override
	protected override void	Persist(	IPersistAttributes stream, IMsgSink msgSink )
	{
		stream.PersistDecimal( this, "x-sensitivity", ref m_x_sensitivity, (uint)1 );
		// On read only, the middle handle position is seeded from the loaded x-sensitivity.
		// Example: x-sensitivity 4 gives MiddleHandlePosition 4.
		if ( stream.IsReading )
			m_middleHandlePosition = (int)m_x_sensitivity;
		stream.PersistDecimal( this, "x-min", ref m_x_min, (uint)1 );
		stream.PersistDecimal( this, "x-max", ref m_x_max, (uint)30 );
		stream.PersistDecimal( this, "y-sensitivity", ref m_y_sensitivity, (uint)1 );
		stream.PersistDecimal( this, "y-min", ref m_y_min, (uint)1 );
		stream.PersistDecimal( this, "y-max", ref m_y_max, (uint)30 );
	}
	#endregion
}
#endregion class Mouse
#region class MouseX
/// <summary>
/// Sensitivity node tagged "mouse-x", so its sensitivity is written under that name.
/// </summary>
public sealed class MouseX : SensitivityNode
{
	#region ctor
	public MouseX( Base parent )
		: base( parent )
	{
	}
	public static MouseX CreateNode( Base parent )
	{
		return new MouseX( parent );
	}
	#endregion
	#region instance variables
	static string s_tag = "mouse-x";
	#endregion
	#region accessors
	public static string StaticTag { get { return s_tag; } }
	#region Id
	public override string Tag { get { return s_tag; } }
	#endregion
	#endregion
}
#endregion class MouseX
#region class MouseY
/// <summary>
/// Sensitivity node tagged "mouse-y", so its sensitivity is written under that name.
/// </summary>
public sealed class MouseY : SensitivityNode
{
	#region ctor
	public MouseY( Base parent )
		: base( parent )
	{
	}
	public static MouseY CreateNode( Base parent )
	{
		return new MouseY( parent );
	}
	#endregion
	#region instance variables
	static string s_tag = "mouse-y";
	#endregion
	#region accessors
	public static string StaticTag { get { return s_tag; } }
	#region Id
	public override string Tag { get { return s_tag; } }
	#endregion
	#endregion
}
#endregion class MouseY
}
