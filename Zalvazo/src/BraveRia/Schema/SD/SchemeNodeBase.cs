/*
 * Defines the node types of a profile schema tree: role data, actions and action blocks, command
 * definitions and lists, command assignments, bands, blasts and HID-addressed controls. Each node
 * class returns its element name through a static and an instance tag and is built by a static
 * CreateNode factory that takes the parent. Each class reads or writes its fields in a Persist
 * override that passes every field by ref to an IPersistAttributes stream, together with an
 * attribute name and a default. Enum-valued fields are kept as uint and turned into text through
 * static ValidUInt32StringPairs tables. Each override that chains to its base calls it before
 * persisting its own attributes. FindControl, FindHid and FindBands walk nodes by enumerating
 * them, and the command and blast lists find a child by its Guid.
 */
using System;

namespace BraveRia.Schema.SD
{
    #region Persistance
    /// <summary>
    /// Piece of data placed on hardwaremapping point
    /// </summary>
    public sealed class PersistRole : IPersist
    {
        #region types
        /// <summary>
        /// Pairs each EnumRoleType value, cast to uint, with the word used for the "role"
        /// attribute. A new enum member needs its own Add here to get a text form.
        /// </summary>
        private class CRoleTypeValues : ValidUInt32StringPairs
        {
            public CRoleTypeValues()
            {
                Add((uint)EnumRoleType.RoleFallback, "fallback");
                Add((uint)EnumRoleType.RoleUnprogrammed, "unprogrammed");
                Add((uint)EnumRoleType.RoleBands, "bands");
                Add((uint)EnumRoleType.RoleMouse, "mouse");
                Add((uint)EnumRoleType.RoleMouseX, "mouse-x");
                Add((uint)EnumRoleType.RoleMouseY, "mouse-y");
                Add((uint)EnumRoleType.RoleDirectional, "directional");
                Add((uint)EnumRoleType.RoleReportAs, "report-as");
            }
        }

        /// <summary>
        /// Ordinals start at 0, so the persistence default of 0 read back is RoleFallback. This
        /// enum is separate from BaseControl.EnumRoleType, and their members from 4 on differ: 4 is
        /// RoleMouseX here and RoleIncrement there. The numbers of one therefore cannot be cast
        /// into the other.
        /// </summary>
        public enum EnumRoleType
        {
            RoleFallback,
            RoleUnprogrammed,
            RoleBands,
            RoleMouse,
            RoleMouseX,
            RoleMouseY,
            RoleDirectional,
            RoleReportAs
        }
        #endregion

        #region public
        /// <summary>
        /// The role is held as a raw uint so it can be passed by ref to the stream. The getter
        /// casts back without checking the range.
        /// </summary>
        public EnumRoleType RoleType
        {
            get
            {
                return (EnumRoleType)m_roleType;
            }
            set
            {
                m_roleType = (uint)value;
            }
        }

        /// <summary>
        /// PersistRole is not a node itself, so the owning node is passed in and the "role"
        /// attribute is read from or written to that node. The stream is tested first because the
        /// call made on it below needs an instance.
        /// </summary>
        public void Persist(Base node, IPersistAttributes stream, IMsgSink msgSink)
        {
            if (null == stream)
            {
                throw new ArgumentNullException("stream");
            }
            // The s_roleType table turns the number into its word. The default 0 stands for
            // RoleFallback.
            stream.Persist(node, "role", s_roleType, ref m_roleType, 0);
        }
        #endregion

        #region private
        /// <summary>
        /// A single table is shared by every PersistRole and is built once, when the class is first
        /// used.
        /// </summary>
        private static CRoleTypeValues s_roleType = new CRoleTypeValues();
        private uint m_roleType;
        #endregion
    }
    #endregion

    #region Action
    /// <summary>
    /// An event node that adds a usage, page and value triple, persisted after the base Event's own
    /// attributes.
    /// </summary>
    public sealed class Action : Event
    {
        #region public
        public Action(Base parent)
            :
            base(parent)
        {
        }

        public static Action CreateNode(Base parent)
        {
            return new Action(parent);
        }

        public static string StaticTag
        {
            get
            {
                return s_tag;
            }
        }

        public override string Tag
        {
            get
            {
                return s_tag;
            }
        }

        public uint Usage
        {
            get
            {
                return m_usage;
            }

            set
            {
                m_usage = value;
            }
        }

        public uint Page
        {
            get
            {
                return m_page;
            }

            set
            {
                m_page = value;
            }
        }

        public uint Value
        {
            get
            {
                return m_value;
            }

            set
            {
                m_value = value;
            }
        }
        /// <summary>
        /// The Event-level values are copied first through base.CopyValues, then this class's three
        /// fields. target must not be null, since its setters are called directly.
        /// </summary>
        public void CopyValues(Action target)
        {
            base.CopyValues(target);
            target.Value = Value;
            target.Page = Page;
            target.Usage = Usage;
        }
        #endregion

        #region protected
        /// <summary>
        /// The hotkey fix runs before the base call so that a triple already held is written out
        /// corrected. It runs again at the end because, when the stream is reading, the ref calls
        /// in between may have just loaded a new triple into the fields.
        /// </summary>
        protected override void Persist(IPersistAttributes stream, IMsgSink msgSink)
        {
            FixBogusHotKey();
            base.Persist(stream, msgSink);
            stream.Persist(this, "usage", ref m_usage, 0);
            stream.Persist(this, "page", ref m_page, 0);
            stream.Persist(this, "value", ref m_value, 0);
            FixBogusHotKey();
        }
        #endregion

        #region private
        /// <summary>
        /// Only when DeviceType is DevHotKey, Page is 12 and Usage is 406 is the usage replaced,
        /// with 547. Page and value stay as they are. For example, page 12 with usage 405, or the
        /// same pair on another device type, is left unchanged.
        /// </summary>
        private void FixBogusHotKey()
        {
            if (DeviceType == EnumDeviceType.DevHotKey
                && Usage == 406
                && Page == 12)
            {
                Usage = 547;
            }
        }
        private static string s_tag = "action";
        private uint m_usage;
        private uint m_page;
        private uint m_value;
        #endregion
    }
    #endregion

    #region ActionBlock
    /// <summary>
    /// A node describing one block of an action sequence by its phase (press, repeat or release)
    /// and its playback kind.
    /// </summary>
    public sealed class ActionBlock : SchemaBase
    {
        #region public
        /// <summary>
        /// Stored as a uint ordinal. CBlockTypeValues spells the members "press", "repeat" and
        /// "release".
        /// </summary>
        public enum EnumBlockType
        {
            BlockMake,
            BlockRepeat,
            BlockBreak
        }

        public enum EnumPlaybackType
        {
            PlayRegular,
            PlayMacro
        }

        public ActionBlock(Base parent)
            :
            base(parent)
        {
        }

        public static ActionBlock CreateNode(Base parent)
        {
            return new ActionBlock(parent);
        }

        public static string StaticTag
        {
            get
            {
                return s_tag;
            }
        }

        public override string Tag
        {
            get
            {
                return s_tag;
            }
        }

        public EnumBlockType BlockType
        {
            get
            {
                return (EnumBlockType)m_blockType;
            }

            set
            {
                m_blockType = (uint)value;
            }
        }

        public EnumPlaybackType PlaybackType
        {
            get
            {
                return (EnumPlaybackType)m_playbackType;
            }

            set
            {
                m_playbackType = (uint)value;
            }
        }
        #endregion

        #region protected
        /// <summary>
        /// The block type goes to the "type" attribute. The playback type uses the element's own
        /// tag, "actionblock", as its attribute name. Both default to 0, which is BlockMake and
        /// PlayRegular.
        /// </summary>
        protected override void Persist(IPersistAttributes stream, IMsgSink msgSink)
        {
            stream.Persist(this, "type", s_blockType, ref m_blockType, 0);
            stream.Persist(this, Tag, s_playbackType, ref m_playbackType, 0);
        }
        #endregion

        #region private
        private class CBlockTypeValues : ValidUInt32StringPairs
        {
            public CBlockTypeValues()
            {
                Add((uint)EnumBlockType.BlockMake, "press");
                Add((uint)EnumBlockType.BlockRepeat, "repeat");
                Add((uint)EnumBlockType.BlockBreak, "release");
            }
        }

        private class CPlaybackTypeValues : ValidUInt32StringPairs
        {
            public CPlaybackTypeValues()
            {
                Add((uint)EnumPlaybackType.PlayRegular, "regular");
                Add((uint)EnumPlaybackType.PlayMacro, "macro");
            }
        }

        private static string s_tag = "actionblock";
        private static CBlockTypeValues s_blockType = new CBlockTypeValues();
        private static CPlaybackTypeValues s_playbackType = new CPlaybackTypeValues();
        private uint m_blockType;
        private uint m_playbackType;
        #endregion
    }
    #endregion

    #region AssignmentList
    /// <summary>
    /// A container with the tag "assignments". NodeControl looks for an ancestor with this tag to
    /// decide its own DontSaveIfNoChildrenMarkedAsSave answer.
    /// </summary>
    public class AssignmentList : SchemaBase
    {
        #region public
        public AssignmentList(Base parent)
            :
            base(parent)
        {
        }

        public static AssignmentList CreateNode(Base parent)
        {
            return new AssignmentList(parent);
        }

        public static string StaticTag
        {
            get
            {
                return s_tag;
            }
        }

        public override string Tag
        {
            get
            {
                return s_tag;
            }
        }
        #endregion

        #region protected
        protected override bool DontSaveIfNoChildrenMarkedAsSave
        {
            get
            {
                return true;
            }
        }
        #endregion

        #region private
        private static string s_tag = "assignments";
        #endregion
    }
    #endregion

    #region Band
    /// <summary>
    /// An assignment keyed by a numeric band value. The command Guid and parameter come from
    /// NodeCommandAssignment.
    /// </summary>
    public sealed class Band : NodeCommandAssignment
    {
        #region public
        public Band(Base parent)
            :
            base(parent)
        {
        }

        public static Band CreateNode(Base parent)
        {
            return new Band(parent);
        }

        public static string StaticTag
        {
            get
            {
                return s_tag;
            }
        }

        public override string Tag
        {
            get
            {
                return s_tag;
            }
        }

        public uint Value
        {
            get
            {
                return m_value;
            }
            set
            {
                m_value = value;
            }
        }
        #endregion

        #region protected
        /// <summary>
        /// The value is written in decimal form under the element's own tag, "band". The inherited
        /// command Guid and parameter follow under "command" and "parameter".
        /// NodeCommandAssignment.Persist is not called, because it would put the command Guid under
        /// the tag attribute that already holds the value.
        /// </summary>
        protected override void Persist(IPersistAttributes stream, IMsgSink msgSink)
        {
            stream.PersistDecimal(this, Tag, ref m_value, 0);
            stream.Persist(this, "command", ref m_command, Guid.Empty);
            stream.Persist(this, "parameter", ref m_parameter, 0);
        }
        #endregion

        #region private

        private static string s_tag = "band";
        private uint m_value;

        #endregion
    }
    #endregion

    #region Bands
    /// <summary>
    /// A container with the tag "bands". FindBands locates it among the items a node enumerates.
    /// </summary>
    public sealed class Bands : SchemaBase
    {
        #region public
        public Bands(Base parent)
            :
            base(parent)
        {
        }

        public static Bands CreateNode(Base parent)
        {
            return new Bands(parent);
        }

        public static string StaticTag
        {
            get
            {
                return s_tag;
            }
        }

        public override string Tag
        {
            get
            {
                return s_tag;
            }
        }

        #endregion

        #region protected
        protected override bool DontSaveIfNoChildrenMarkedAsSave
        {
            get
            {
                return true;
            }
        }
        #endregion

        #region static public
        /// <summary>
        /// Returns the first Bands among the items that node enumerates, with no recursion into
        /// deeper levels. result is reassigned on every pass, so a loop with no match ends with
        /// null, and so does a node that enumerates nothing. node itself must not be null, because
        /// foreach needs an instance.
        /// </summary>
        public static Bands FindBands(Base node)
        {
            Bands result = null;
            foreach (var o in node)
            {
                result = o as Bands;
                if (null != result)
                {
                    break;
                }
            }
            return result;
        }

        #endregion

        #region private
        private static string s_tag = "bands";

        #endregion

    }
    #endregion

    #region BaseControl
    /// <summary>
    /// A named HID control with a role. Its Persist adds the "role" attribute after the hid and
    /// name from BaseHidName.
    /// </summary>
    public abstract class BaseControl : BaseHidName
    {
        #region types
        /// <summary>
        /// This role table uses the spelling "reportas", whereas PersistRole's table uses
        /// "report-as". Each table converts only its own enum.
        /// </summary>
        private class CRoleTypeValues : ValidUInt32StringPairs
        {
            public CRoleTypeValues()
            {
                Add((uint)EnumRoleType.RoleFallback, "fallback");
                Add((uint)EnumRoleType.RoleUnprogrammed, "unprogrammed");
                Add((uint)EnumRoleType.RoleBands, "bands");
                Add((uint)EnumRoleType.RoleMouse, "mouse");
                Add((uint)EnumRoleType.RoleIncrement, "increment");
                Add((uint)EnumRoleType.RoleReportAs, "reportas");
            }
        }

        public enum EnumRoleType
        {
            RoleFallback,
            RoleUnprogrammed,
            RoleBands,
            RoleMouse,
            RoleIncrement,
            RoleReportAs
        }
        #endregion

        #region protected
        /// <summary>
        /// The base call handles the hid and name first, then the role is read or written. The
        /// default 0 is RoleFallback.
        /// </summary>
        protected override void Persist(IPersistAttributes stream, IMsgSink msgSink)
        {
            base.Persist(stream, msgSink);
            stream.Persist(this, "role", s_roleType, ref m_roleType, 0);
        }

        protected BaseControl(Base parent)
            : base(parent)
        {
        }
        #endregion

        #region public
        public EnumRoleType RoleType
        {
            get
            {
                return (EnumRoleType)m_roleType;
            }
            set
            {
                m_roleType = (uint)value;
            }
        }

        /// <summary>
        /// The instance form searches the subtree rooted at this control, and this control is
        /// tested first.
        /// </summary>
        public BaseControl FindControl(uint hid)
        {
            return FindControl(hid, this);
        }
        #endregion

        #region static public
        /// <summary>
        /// This is a pre-order depth-first search. root is tested first, then each enumerated child
        /// is searched recursively in turn, and the first match is returned. Nodes that are not a
        /// BaseControl are still searched through. With two controls sharing a hid, the one reached
        /// earlier wins. Example: a root with hid 5 and a child with hid 7; FindControl(7, root)
        /// fails at the root, recurses into the child and returns it. A null root, or a subtree
        /// without a match, yields null.
        /// </summary>
        public static BaseControl FindControl(uint hid, Base root)
        {
            if (null != root)
            {
                BaseControl bc = root as BaseControl;
                if (bc != null)
                {
                    if (hid == bc.Hid)
                    {
                        return bc;
                    }
                }

                foreach (Base n in root)
                {
                    bc = FindControl(hid, n);
                    if (bc != null)
                    {
                        if (hid == bc.Hid)
                        {
                            return bc;
                        }
                    }
                }
            }

            return null;
        }
        #endregion

        #region private
        private static CRoleTypeValues s_roleType = new CRoleTypeValues();
        private uint m_roleType;
        #endregion
    }
    #endregion

    #region BaseHid
    /// <summary>
    /// Base for nodes addressed by a 32-bit HID value that packs a page and a usage.
    /// </summary>
    public abstract class BaseHid : SchemaBase
    {
        #region protected
        protected BaseHid(Base parent)
            : base(parent)
        {
        }

        /// <summary>
        /// The hid is stored under whatever Tag the concrete class returns, so the attribute name
        /// changes with the element type. The default is 0.
        /// </summary>
        protected override void Persist(IPersistAttributes stream, IMsgSink msgSink)
        {
            stream.Persist(this, Tag, ref m_hid, 0);
        }
        #endregion

        #region public
        /// <summary>
        /// The base version always returns false, and derived classes can override it.
        /// </summary>
        public virtual bool BogusHid
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// The low 16 bits of the hid. For example, a hid of 0x00010030 gives Usage 0x0030.
        /// </summary>
        public uint Usage
        {
            get
            {
                return m_hid & 0xFFFF;
            }
        }

        /// <summary>
        /// The high 16 bits, shifted down. For the same 0x00010030, Page is 1.
        /// </summary>
        public uint Page
        {
            get
            {
                return (m_hid & 0xFFFF0000) >> 16;
            }
        }

        /// <summary>
        /// The raw packed value. Setting it changes both Page and Usage at once.
        /// </summary>
        public uint Hid
        {
            get
            {
                return m_hid;
            }
            set
            {
                m_hid = value;
            }
        }


        #endregion

        #region static public
        /// <summary>
        /// This is the same pre-order search as BaseControl.FindControl, but it accepts any
        /// BaseHid. There is no null test on root here, so root must not be null, or the foreach
        /// over it throws.
        /// </summary>
        public static BaseHid FindHid(uint hid, Base root)
        {
            BaseHid bc = root as BaseHid;
            if (bc != null)
            {
                if (hid == bc.Hid)
                {
                    return bc;
                }
            }

            foreach (Base n in root)
            {
                bc = FindHid(hid, n);
                if (bc != null)
                {
                    if (hid == bc.Hid)
                    {
                        return bc;
                    }
                }
            }

            return null;
        }

        #endregion

        #region private
        private uint m_hid;
        #endregion
    }
    #endregion

    #region BaseHidName
    /// <summary>
    /// Adds a "name" attribute, with a null default, after the hid from BaseHid.
    /// </summary>
    public abstract class BaseHidName : BaseHid
    {
        #region public
        public string Name
        {
            get
            {
                return m_name;
            }
            set
            {
                m_name = value;
            }
        }
        #endregion

        #region
        protected BaseHidName(Base parent)
            : base(parent)
        {
        }

        protected override void Persist(IPersistAttributes stream, IMsgSink msgSink)
        {
            base.Persist(stream, msgSink);
            stream.Persist(this, "name", ref m_name, null);
        }
        #endregion

        #region private
        private string m_name;
        #endregion
    }
    #endregion

    #region Blast
    /// <summary>
    /// A named data record identified by a Guid and collected under a BlastList.
    /// </summary>
    public sealed class Blast : SchemaBase
    {
        #region public
        public Blast(Base parent)
            :
            base(parent)
        {
        }

        public static Blast CreateNode(Base parent)
        {
            return new Blast(parent);
        }

        public static string StaticTag
        {
            get
            {
                return s_tag;
            }
        }

        public override string Tag
        {
            get
            {
                return s_tag;
            }
        }

        public string Name
        {
            get
            {
                return m_name;
            }
            set
            {
                m_name = value;
            }
        }

        public string Data
        {
            get
            {
                return m_Data;
            }
            set
            {
                m_Data = value;
            }
        }

        public Guid Guid
        {
            get
            {
                return m_guid;
            }
            set
            {
                m_guid = value;
            }
        }
        #endregion

        #region protected
        /// <summary>
        /// The Guid goes under the element's tag attribute, "blast", and then the name. The data
        /// goes through PersistBlob, which takes no default value.
        /// </summary>
        protected override void Persist(IPersistAttributes stream, IMsgSink msgSink)
        {
            stream.Persist(this, Tag, ref m_guid, Guid.Empty);
            stream.Persist(this, "name", ref m_name, null);
            stream.PersistBlob(this, "data", ref m_Data);
        }
        #endregion

        #region private
        private static string s_tag = "blast";
        private string m_name = null;
        private string m_Data = null;
        private Guid m_guid = Guid.Empty;
        #endregion
    }
    #endregion

    #region BlastList
    public class BlastList : SchemaBase
    {
        #region public
        public BlastList(Base parent)
            :
            base(parent)
        {
        }

        public static BlastList CreateNode(Base parent)
        {
            return new BlastList(parent);
        }

        public static string StaticTag
        {
            get
            {
                return s_tag;
            }
        }

        public override string Tag
        {
            get
            {
                return s_tag;
            }
        }
        /// <summary>
        /// FindChild is given a predicate that accepts only Blast children whose Guid equals
        /// blastGuid. The `as Blast` cast turns any other result, including null, into null.
        /// </summary>
        public Blast GetBlast(Guid blastGuid)
        {
            var result = FindChild((b) => {
                Blast ce = b as Blast;
                return ce != null && blastGuid == ce.Guid;
            }) as Blast;
            return result;
        }
        #endregion

        #region protected
        protected override bool DontSaveIfNoChildrenMarkedAsSave
        {
            get
            {
                return true;
            }
        }
        #endregion

        #region private
        private static string s_tag = "blasts";
        #endregion
    }
    #endregion

    #region ButtonCombo
    /// <summary>
    /// A container with the tag "buttoncombo". It has no attributes of its own.
    /// </summary>
    public sealed class ButtonCombo : SchemaBase
    {
        #region public
        public ButtonCombo(Base parent)
            :
            base(parent)
        {
        }

        public static ButtonCombo CreateNode(Base parent)
        {
            return new ButtonCombo(parent);
        }

        public static string StaticTag
        {
            get
            {
                return s_tag;
            }
        }

        public override string Tag
        {
            get
            {
                return s_tag;
            }
        }
        #endregion

        #region protected
        protected override bool DontSaveIfNoChildrenMarkedAsSave
        {
            get
            {
                return true;
            }
        }
        #endregion

        #region private
        private static string s_tag = "buttoncombo";
        #endregion
    }
    #endregion

    #region ButtonHid
    /// <summary>
    /// Holds a single uint, persisted under its own tag attribute, "buttonhid".
    /// </summary>
    public sealed class ButtonHid : SchemaBase
    {
        #region public
        public ButtonHid(Base parent)
            :
            base(parent)
        {
        }

        public static ButtonHid CreateNode(Base parent)
        {
            return new ButtonHid(parent);
        }

        public static string StaticTag
        {
            get
            {
                return s_tag;
            }
        }

        public override string Tag
        {
            get
            {
                return s_tag;
            }
        }

        public uint Value
        {
            get
            {
                return m_value;
            }
            set
            {
                m_value = value;
            }
        }
        #endregion

        #region protected
        /// <summary>
        /// The default is 0.
        /// </summary>
        protected override void Persist(IPersistAttributes stream, IMsgSink msgSink)
        {
            stream.Persist(this, Tag, ref m_value, 0);
        }
        #endregion

        #region private
        private static string s_tag = "buttonhid";
        private uint m_value;
        #endregion
    }
    #endregion

    #region Command
    /// <summary>
    /// Base for command definitions, each identified by a Guid. CommandList.GetCommand finds them
    /// by that Guid, and NodeCommandAssignment refers to them by it.
    /// </summary>
    public abstract class Command : SchemaBase
    {
        protected Command(Base parent)
            :
            base(parent)
        {
        }

        public string Name
        {
            get
            {
                return m_name;
            }
            set
            {
                m_name = value;
            }
        }

        public Guid Guid
        {
            get
            {
                return m_guid;
            }
            set
            {
                m_guid = value;
            }
        }

        public Guid Icon
        {
            get
            {
                return m_icon;
            }
            set
            {
                m_icon = value;
            }
        }

        /// <summary>
        /// The Guid goes under the concrete tag ("actioncommand", "cyclecommand", "stringcommand"
        /// or "temporalcommand"), followed by the name and the icon Guid. CommandString appends its
        /// type and data after this.
        /// </summary>
        protected override void Persist(IPersistAttributes stream, IMsgSink msgSink)
        {
            stream.Persist(this, Tag, ref m_guid, Guid.Empty);
            stream.Persist(this, "name", ref m_name, null);
            stream.Persist(this, "icon", ref m_icon, Guid.Empty);
        }

        private string m_name = null;
        private Guid m_guid = Guid.Empty;
        private Guid m_icon = Guid.Empty;
    }
    #endregion

    #region CommandAction
    public sealed class CommandAction : Command
    {
        #region public
        public CommandAction(Base parent)
            :
            base(parent)
        {
        }

        public static CommandAction CreateNode(Base parent)
        {
            return new CommandAction(parent);
        }

        public static string StaticTag
        {
            get
            {
                return s_tag;
            }
        }

        public override string Tag
        {
            get
            {
                return s_tag;
            }
        }
        #endregion

        #region private
        private static string s_tag = "actioncommand";
        #endregion
    }
    #endregion

    #region NodeCommandAssignment
    /// <summary>
    /// Links a node to a command by Guid plus a numeric parameter. The optional CommandNode object
    /// reference is kept in step with that Guid.
    /// </summary>
    public abstract class NodeCommandAssignment : SchemaBase
    {
        #region public
        public NodeCommandAssignment(Base parent)
            :
            base(parent)
        {
        }
        /// <summary>
        /// Setting this directly leaves CommandNode as it was. After a different Guid is assigned
        /// here, the two may refer to different commands.
        /// </summary>
        public Guid Command
        {
            get
            {
                return m_command;
            }
            set
            {
                m_command = value;
            }
        }

        public uint Parameter
        {
            get
            {
                return m_parameter;
            }
            set
            {
                m_parameter = value;
            }
        }
        #endregion
        #region protected
        /// <summary>
        /// The command Guid goes under the concrete Tag, and the parameter under "parameter". Band
        /// overrides this with its own attribute layout.
        /// </summary>
        protected override void Persist(IPersistAttributes stream, IMsgSink msgSink)
        {
            stream.Persist(this, Tag, ref m_command, Guid.Empty);
            stream.Persist(this, "parameter", ref m_parameter, 0);
        }
        #endregion
        #region protected

        /// <summary>
        /// Protected so that derived classes such as Band can persist these fields under their own
        /// attribute names.
        /// </summary>
        protected uint m_parameter;
        protected Guid m_command = Guid.Empty;

        /// <summary>
        /// The setter copies the node's Guid into m_command, or Guid.Empty when cleared with null.
        /// Only the Guid is persisted, so after a load this reference stays null until it is
        /// assigned.
        /// </summary>
        public Command CommandNode
        {
            get
            {
                return m_commandNode;
            }

            set
            {
                m_commandNode = value;
                m_command = value != null ? value.Guid : Guid.Empty;
            }
        }
        #endregion
        #region private
        private Command m_commandNode;
        #endregion
    }
    #endregion

    #region CommandCycle
    /// <summary>
    /// A command definition with the tag "cyclecommand". Everything else comes from Command.
    /// </summary>
    public sealed class CommandCycle : Command
    {
        #region public
        public CommandCycle(Base parent)
            :
            base(parent)
        {
        }

        public static CommandCycle CreateNode(Base parent)
        {
            return new CommandCycle(parent);
        }

        public static string StaticTag
        {
            get
            {
                return s_tag;
            }
        }

        public override string Tag
        {
            get
            {
                return s_tag;
            }
        }
        #endregion

        #region private
        private static string s_tag = "cyclecommand";
        #endregion
    }
    #endregion

    #region CommandList
    /// <summary>
    /// A container with the tag "commands" that holds Command children.
    /// </summary>
    public class CommandList : SchemaBase
    {
        #region public
        public CommandList(Base parent)
            :
            base(parent)
        {
        }

        public static CommandList CreateNode(Base parent)
        {
            return new CommandList(parent);
        }

        public static string StaticTag
        {
            get
            {
                return s_tag;
            }
        }

        public override string Tag
        {
            get
            {
                return s_tag;
            }
        }
        /// <summary>
        /// Follows the same pattern as BlastList.GetBlast. Any Command subclass whose Guid equals
        /// commandGuid can match. A result that is not a Command, or null, becomes null.
        /// </summary>
        public Command GetCommand(Guid commandGuid)
        {
            var result = FindChild((b) => {
                Command ce = b as Command;
                return ce != null && commandGuid == ce.Guid;
            }) as Command;
            return result;
        }
        #endregion
        #region protected
        protected override bool DontSaveIfNoChildrenMarkedAsSave
        {
            get
            {
                return true;
            }
        }
        #endregion
        #region private
        private static string s_tag = "commands";
        #endregion
    }
    #endregion

    #region CommandString
    /// <summary>
    /// A command that adds a type Guid and a string payload.
    /// </summary>
    public sealed class CommandString : Command
    {
        #region public
        public CommandString(Base parent)
            :
            base(parent)
        {
        }

        public static CommandString CreateNode(Base parent)
        {
            return new CommandString(parent);
        }

        public static string StaticTag
        {
            get
            {
                return s_tag;
            }
        }

        public override string Tag
        {
            get
            {
                return s_tag;
            }
        }

        public Guid Type
        {
            get
            {
                return m_type;
            }
            set
            {
                m_type = value;
            }
        }

        public string Data
        {
            get
            {
                return m_data;
            }
            set
            {
                m_data = value;
            }
        }
        #endregion

        #region protected
        /// <summary>
        /// Runs after the Command attributes: "type" with a default of Guid.Empty, then "data" with
        /// a default of null.
        /// </summary>
        protected override void Persist(IPersistAttributes stream, IMsgSink msgSink)
        {
            base.Persist(stream, msgSink);
            stream.Persist(this, "type", ref m_type, Guid.Empty);
            stream.Persist(this, "data", ref m_data, null);
        }
        #endregion

        #region private
        private static string s_tag = "stringcommand";
        private Guid m_type;
        private string m_data = String.Empty;
        #endregion
    }
    #endregion

    #region CommandTemporal
    /// <summary>
    /// A command definition with the tag "temporalcommand". Everything else comes from Command.
    /// </summary>
    public sealed class CommandTemporal : Command
    {
        #region public
        public CommandTemporal(Base parent)
            :
            base(parent)
        {
        }

        public static CommandTemporal CreateNode(Base parent)
        {
            return new CommandTemporal(parent);
        }

        public static string StaticTag
        {
            get
            {
                return s_tag;
            }
        }

        public override string Tag
        {
            get
            {
                return s_tag;
            }
        }
        #endregion

        #region private
        private static string s_tag = "temporalcommand";
        #endregion
    }
    #endregion

    #region NodeControl
    /// <summary>
    /// Base for named controls addressed by hid. It can borrow its Index from a template control.
    /// </summary>
    public abstract class NodeControl : BaseHid
    {
        #region public
        public NodeControl Template
        {
            get
            {
                return m_Template;
            }
            set
            {
                m_Template = value;
            }
        }

        /// <summary>
        /// With a Template set, reads come from the template's Index, followed through any chain of
        /// templates, and writes are dropped. Example: with a template whose Index is 3, this
        /// returns 3, and setting it to 8 changes nothing. Without a template the node's own field
        /// is used, and it starts at 0. Index is not persisted.
        /// </summary>
        public int Index
        {
            get
            {
                if (m_Template == null)
                {
                    return m_Index;
                }
                return m_Template.Index;
            }
            set
            {
                if (m_Template == null)
                {
                    m_Index = value;
                }
            }
        }
        public abstract bool Programable
        {
            get;
        }

        /// <summary>
        /// Delegates to BaseHid.FindHid and casts the result. If the first node found with that hid
        /// is another kind of BaseHid, the result is null, even if a NodeControl with the same hid
        /// comes later.
        /// </summary>
        public static NodeControl FindControl(uint hid, Base root)
        {
            return BaseHid.FindHid(hid, root) as NodeControl;
        }
        #endregion

        #region protected
        /// <summary>
        /// The walk starts at Parent, not at this node. So this is true only when some proper
        /// ancestor is a ControlList.
        /// </summary>
        protected bool InControllist
        {
            get
            {
                for (Base n = Parent; n != null; n = n.Parent)
                {
                    if (n is ControlList)
                    {
                        return true;
                    }
                }
                return false;
            }
        }

        protected NodeControl(Base parent)
            : base(parent)
        {
        }
        #endregion
        public string Name
        {
            get
            {
                return m_name;
            }
            set
            {
                m_name = value;
            }
        }

        #region protected
        /// <summary>
        /// The hid is handled through BaseHid first, then the name, with a null default.
        /// </summary>
        protected override void Persist(IPersistAttributes stream, IMsgSink msgSink)
        {
            base.Persist(stream, msgSink);
            stream.Persist(this, "name", ref m_name, null);
        }

        /// <summary>
        /// True only under an ancestor tagged "assignments" (AssignmentList.StaticTag). Anywhere
        /// else it is false.
        /// </summary>
        protected override bool DontSaveIfNoChildrenMarkedAsSave
        {
            get
            {
                return FindAncestor(AssignmentList.StaticTag) != null;
            }
        }

        #endregion
        #region private
        NodeControl m_Template;
        int m_Index;
        private string m_name = null;
        #endregion
    }
    #endregion

    #region ControlAxis
    /// <summary>
    /// A programmable axis control. It adds a drawing orientation to the inherited attributes.
    /// </summary>
    public sealed class ControlAxis : ControlProgrammable
    {
        #region types
        private class CEnumAxisOrientation : ValidUInt32StringPairs
        {
            public CEnumAxisOrientation()
            {
                Add((uint)EnumAxisOrientation.Horizontal, "horz");
                Add((uint)EnumAxisOrientation.Vertical, "vert");
                Add((uint)EnumAxisOrientation.InVertical, "invert");
            }
        }

        public enum EnumAxisOrientation
        {
            Horizontal,
            Vertical,
            InVertical
        }

        #endregion
        #region public
        public ControlAxis(Base parent)
            :
            base(parent)
        {
        }

        public static ControlAxis CreateNode(Base parent)
        {
            return new ControlAxis(parent);
        }

        public static string StaticTag
        {
            get
            {
                return s_tag;
            }
        }

        public override string Tag
        {
            get
            {
                return s_tag;
            }
        }

        public EnumAxisOrientation Orientation
        {
            get
            {
                return (EnumAxisOrientation)m_orientType;
            }
            set
            {
                m_orientType = (uint)value;
            }
        }

        #endregion
        #region protected
        /// <summary>
        /// After the base attributes, the orientation is stored under "draworientation" as "horz",
        /// "vert" or "invert". The default 0 is Horizontal.
        /// </summary>
        protected override void Persist(IPersistAttributes stream, IMsgSink msgSink)
        {
            base.Persist(stream, msgSink);
            stream.Persist(this, "draworientation", s_orientType, ref m_orientType, 0);
        }
        #endregion
        #region private
        private static string s_tag = "axis";
        private static CEnumAxisOrientation s_orientType = new CEnumAxisOrientation();
        private uint m_orientType;
        #endregion
    }
    #endregion

    #region ControlButton
    /// <summary>
    /// A programmable button with latch state. Its single command sits in slot 1 of the inherited
    /// assignments.
    /// </summary>
    public sealed class ControlButton : ControlProgrammable
    {
        #region public
        public ControlButton(Base parent)
            :
            base(parent)
        {
        }

        public static ControlButton CreateNode(Base parent)
        {
            return new ControlButton(parent);
        }

        public static string StaticTag
        {
            get
            {
                return s_tag;
            }
        }

        public override string Tag
        {
            get
            {
                return s_tag;
            }
        }

        public bool Latched
        {
            get
            {
                return m_latched;
            }
            set
            {
                m_latched = value;
            }
        }

        public bool Latchable
        {
            get
            {
                return m_latchable;
            }
            set
            {
                m_latchable = value;
            }
        }
        #endregion

        #region protected
        /// <summary>
        /// latched and latchable are read or written only when a ControlList is an ancestor.
        /// Elsewhere they keep their initial values, false and true. These equal the defaults
        /// passed here, so the two paths agree.
        /// </summary>
        protected override void Persist(IPersistAttributes stream, IMsgSink msgSink)
        {
            base.Persist(stream, msgSink);
            if (InControllist)
            {
                stream.Persist(this, "latched", ref m_latched, false);
                stream.Persist(this, "latchable", ref m_latchable, true);
            }
        }
        #endregion
        #region public
        /// <summary>
        /// Assigns to slot 1 of the inherited AssignCommand, passing true as its third argument.
        /// Command() reads back the same slot.
        /// </summary>
        public void AssignCommand(Command command, bool setRoleTobanded)
        {
            AssignCommand(1, command, true, setRoleTobanded);
        }

        public Guid Command()
        {
            return base.Command(1);
        }

        /// <summary>
        /// Resolves the Guid through ProfileOperations.FindCommand and hands the result to the
        /// overload above. What happens when no command matches depends on that lookup and on the
        /// inherited AssignCommand.
        /// </summary>
        public void AssignCommand(Guid guid, bool setRoleTobanded)
        {
            Command command = Zalvazo.ProfileControl.ProfileOperations.FindCommand(guid);
            AssignCommand(command, setRoleTobanded);
        }

        /// <summary>
        /// Same as the overload above, except that the Guid is looked up within the given command
        /// list.
        /// </summary>
        public void AssignCommand(CommandList commandList, Guid guid, bool setRoleTobanded)
        {
            Command command = Zalvazo.ProfileControl.ProfileOperations.FindCommand(commandList, guid);
            AssignCommand(command, setRoleTobanded);
        }

        #endregion
        #region private
        private static string s_tag = "button";
        private bool m_latched = false;
        private bool m_latchable = true;
        #endregion
    }
    #endregion
}
