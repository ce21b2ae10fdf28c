/*
 * Defines the node classes of a print layout schema and the single schema object that creates them
 * from tag names. Every node class here derives from SchemaBase, so each one reports the same
 * shared print schema. Each registered class exposes a static tag string and a CreateNode factory,
 * which the schema records so that a tag can be turned into a new node under a given parent.
 * Attributes are read and written in the Persist overrides, which pass each field by ref to the
 * stream together with an attribute name and a default. The concrete classes then call the base
 * Persist, so inherited position, size or page fields are handled as well.
 */
using System;
using System.Reflection;

namespace BraveRia.Schema.Print
{
    /// <summary>
    /// Positioned print item that adds a Hid value and a vertical or horizontal flow setting to the
    /// box it inherits from PrintItem.
    /// </summary>
    public class FixedControl : PrintItem
    {
        private UInt32 m_hid;

        // options: vertical or horizontal
        public enum EnumFlow
        {
            Vertical,
            Horizontal,
        }

        /// <summary>
        /// Value table handed to the stream for the flow attribute; it pairs each EnumFlow value,
        /// cast to UInt32, with the text used for it.
        /// </summary>
        private class CFlowValues : BraveRia.ValidUInt32StringPairs
        {
            public CFlowValues() : base()
            {
                Add((UInt32)(EnumFlow.Vertical), "vertical");
                Add((UInt32)(EnumFlow.Horizontal), "horizontal");
            }
        }

        /// <summary>
        /// Static, so one table is built for the class and reused by every instance's Persist call.
        /// </summary>
        private static CFlowValues s_flow = new CFlowValues();

        /// <summary>
        /// Kept as UInt32 so it can be passed by ref next to s_flow; left at 0 it reads back as
        /// Vertical, the first enum member.
        /// </summary>
        private UInt32 m_flow;

        public FixedControl(BraveRia.Base parent) : base(parent)
        {
        }

        /// <summary>
        /// Factory registered with the schema under StaticTag; it matches the CreateHandler
        /// delegate, taking the parent node and returning the new child.
        /// </summary>
        public static FixedControl CreateNode(BraveRia.Base parent)
        {
            return new FixedControl(parent);
        }

        /// <summary>
        /// Static form of the tag, readable without an instance, which the schema registration
        /// needs.
        /// </summary>
        public static string StaticTag { get { return s_tag; } }
        public override string Tag { get { return s_tag; } }
        
        public UInt32 Hid
        {
            get { return m_hid; }
            set { m_hid = value; }
        }

        public EnumFlow Flow
        {
            // The cast is unchecked, so a stored number other than 0 or 1 comes back as an unnamed
            // EnumFlow value.
            get { return (EnumFlow)m_flow; }
            set { m_flow = (UInt32)value; }
        }

        protected override void Persist(BraveRia.IPersistAttributes stream, BraveRia.IMsgSink msgSink)
        {
            // The Hid value is keyed by Tag, so its attribute name is fixedcontrol rather than a
            // separate hid name; 0 is passed as the default.
            stream.Persist(this, Tag, ref m_hid, 0);
            stream.Persist(this, "flow", s_flow, ref m_flow, 0);

            // Chains to PrintItem, so x, y, width and height are persisted after this class's two
            // attributes.
            base.Persist(stream, msgSink);
        }

        private static string s_tag = "fixedcontrol";
    }

    /// <summary>
    /// Page variant with no attributes of its own; its Persist defers to Page, which handles
    /// maxshiftsperpage.
    /// </summary>
    public class FixedPage : Page
    {
        public FixedPage(BraveRia.Base parent) : base(parent)
        {
        }

        public static FixedPage CreateNode(BraveRia.Base parent)
        {
            return new FixedPage(parent);
        }

        public static string StaticTag { get { return s_tag; } }
        public override string Tag { get { return s_tag; } }
        protected override void Persist(BraveRia.IPersistAttributes stream, BraveRia.IMsgSink msgSink)
        {
            base.Persist(stream, msgSink);
        }

        private static string s_tag = "fixedpage";
   }

    /// <summary>
    /// Same layout as FixedControl but a separate type with its own nested enum and value table, so
    /// the two types are not interchangeable and this one registers under flowcontrol.
    /// </summary>
    public class FlowControl : PrintItem  
    {
        private UInt32 m_hid;

        // options: vertical or horizontal
        public enum EnumFlow
        {
            Vertical,
            Horizontal,
        }

        private class CFlowValues : BraveRia.ValidUInt32StringPairs
        {
            public CFlowValues() : base()
            {
                Add((UInt32)(EnumFlow.Vertical), "vertical");
                Add((UInt32)(EnumFlow.Horizontal), "horizontal");
            }
        }

        private static CFlowValues s_flow = new CFlowValues();

        private UInt32 m_flow;

        public FlowControl(BraveRia.Base parent) : base(parent)
        {
        }

        public static FlowControl CreateNode(BraveRia.Base parent)
        {
            return new FlowControl(parent);
        }

        public static string StaticTag { get { return s_tag; } }
        public override string Tag { get { return s_tag; } }
        
        public UInt32 Hid
        {
            get { return m_hid; }
            set { m_hid = value; }
        }

        public EnumFlow Flow
        {
            get { return (EnumFlow)m_flow; }
            set { m_flow = (UInt32)value; }
        }

        protected override void Persist(BraveRia.IPersistAttributes stream, BraveRia.IMsgSink msgSink)
        {
            // As in FixedControl, the Hid value is keyed by the tag, here flowcontrol.
            stream.Persist(this, Tag, ref m_hid, 0);
            stream.Persist(this, "flow", s_flow, ref m_flow, 0);

            base.Persist(stream, msgSink);
        }

        private static string s_tag = "flowcontrol";
    }

    /// <summary>
    /// Second registered page variant, matching FixedPage except for its flowpage tag.
    /// </summary>
    public class FlowPage : Page
    {
        public FlowPage(BraveRia.Base parent) : base(parent)
        {
        }

        public static FlowPage CreateNode(BraveRia.Base parent)
        {
            return new FlowPage(parent);
        }

        public static string StaticTag { get { return s_tag; } }
        public override string Tag { get { return s_tag; } }
        protected override void Persist(BraveRia.IPersistAttributes stream, BraveRia.IMsgSink msgSink)
        {
            base.Persist(stream, msgSink);
        }

        private static string s_tag = "flowpage";
   }

    /// <summary>
    /// Print item carrying two font name and size pairs, one labeled device and one profile.
    /// </summary>
    public class Header : PrintItem
    {
        /// <summary>
        /// A new Header starts with Arial at 18 for the device pair and Arial at 14 for the profile
        /// pair; these start values are separate from the empty string and 0 that Persist passes to
        /// the stream.
        /// </summary>
        private string m_devicefont = "Arial";

        private UInt32 m_devicesize = 18;

        private string m_profilefont = "Arial";

        private UInt32 m_profilesize = 14;


        public Header(BraveRia.Base parent) : base(parent)
        {
        }

        public static Header CreateNode(BraveRia.Base parent)
        {
            return new Header(parent);
        }

        public static string StaticTag { get { return s_tag; } }

        public override string Tag { get { return s_tag; } }

        public string DeviceFont
        {
            get { return m_devicefont; }
            set { m_devicefont = value; }
        }

        public UInt32 DeviceFontSize
        {
            get { return m_devicesize; }
            set { m_devicesize = value; }
        }

        public string ProfileFont
        {
            get { return m_profilefont; }
            set { m_profilefont = value; }
        }

        public UInt32 ProfileFontSize
        {
            get { return m_profilesize; }
            set { m_profilesize = value; }
        }

        protected override void Persist(BraveRia.IPersistAttributes stream, BraveRia.IMsgSink msgSink)
        {
            // Unlike the other items, this class has the inherited box attributes handled first
            // and its font attributes after them.
            base.Persist(stream, msgSink);
            stream.Persist(this, "devicefont", ref m_devicefont, "");
            stream.Persist(this, "devicefontsize", ref m_devicesize, 0);
            stream.Persist(this, "profilefont", ref m_profilefont, "");
            stream.Persist(this, "profilefontsize", ref m_profilesize, 0);
        }


        private static string s_tag = "header";
    }

    /// <summary>
    /// Print item that refers to an image by a numeric resource id.
    /// </summary>
    public class Image : PrintItem
    {
        public Image(BraveRia.Base parent) : base(parent)
        {
        }

        public static Image CreateNode(BraveRia.Base parent)
        {
            return new Image(parent);
        }

        public static string StaticTag { get { return s_tag; } }

        public override string Tag { get { return s_tag; } }

        public UInt32 ResourceId
        {
            get { return m_image; }
            set { m_image = value; }
        }

        protected override void Persist(BraveRia.IPersistAttributes stream, BraveRia.IMsgSink msgSink)
        {
            // Keyed by the tag, so the resource id appears as the image attribute.
            stream.Persist(this, Tag, ref m_image, 0);

            base.Persist(stream, msgSink);
        }

        private static string s_tag = "image";

        private UInt32 m_image;
    }

    /// <summary>
    /// Shared base for FixedPage and FlowPage; it has a tag of its own but is not registered, so
    /// the schema does not create it from a tag.
    /// </summary>
    public class Page : SchemaBase
    {
        public Page(BraveRia.Base parent) : base(parent)
        {
        }

        public override string Tag { get { return s_tag; } }

        public UInt32 MaxShiftsPerPage
        {
            get { return m_maxshifts; }
            set { m_maxshifts = value; }
        }

        /// <summary>
        /// Calls no base Persist, so for both page variants the attribute chain ends here.
        /// </summary>
        protected override void Persist(BraveRia.IPersistAttributes stream, BraveRia.IMsgSink msgSink)
        {
            stream.Persist(this, "maxshiftsperpage", ref m_maxshifts, 0);
        }

        private static string s_tag = "page";

        private UInt32 m_maxshifts;
    }

    /// <summary>
    /// Registered node whose Persist reads and writes no attributes.
    /// </summary>
    public class Print : SchemaBase
    {
        public Print(BraveRia.Base parent) : base(parent)
        {
        }

        public static Print CreateNode(BraveRia.Base parent)
        {
            return new Print(parent);
        }

        public static string StaticTag { get { return s_tag; } }

        public override string Tag { get { return s_tag; } }

        protected override void Persist(BraveRia.IPersistAttributes stream, BraveRia.IMsgSink msgSink)
        {
        }

        private static string s_tag = "print";
    }

    /// <summary>
    /// Base for the positioned elements FixedControl, FlowControl, Header and Image, holding their
    /// common box.
    /// </summary>
    public class PrintItem : SchemaBase
    {

        public PrintItem(BraveRia.Base parent) : base(parent)
        {
        }

        public override string Tag { get { return s_tag; } }

        public UInt32 Left
        {
            get { return m_left; }
            set { m_left = value; }
        }

        public UInt32 Top
        {
            get { return m_top; }
            set { m_top = value; }
        }

        public UInt32 Width
        {
            get { return m_width; }
            set { m_width = value; }
        }

        public UInt32 Height
        {
            get { return m_height; }
            set { m_height = value; }
        }

        /// <summary>
        /// Writes the box as x, y, width and height, each with default 0; it calls no base Persist,
        /// so this ends the chain for every item.
        /// </summary>
        protected override void Persist(BraveRia.IPersistAttributes stream, BraveRia.IMsgSink msgSink)
        {
            stream.Persist(this, "x", ref m_left, 0);
            stream.Persist(this, "y", ref m_top, 0);
            stream.Persist(this, "width", ref m_width, 0);
            stream.Persist(this, "height", ref m_height, 0);
        }

        private static string s_tag = "printitem";

        private UInt32 m_left;
        private UInt32 m_top;
        private UInt32 m_width;
        private UInt32 m_height;
    }

    public class PrintNode
    {
        public PrintNode()
        {
        }
    }

    /// <summary>
    /// Root of this schema's node classes; its only override points each subclass at the shared
    /// print schema.
    /// </summary>
    public abstract class SchemaBase : BraveRia.Base
    {
        protected SchemaBase(BraveRia.Base parent) : base(parent)
        {
        }

        /// <summary>
        /// The name is written in full because inside this class a bare Schema would bind to this
        /// property rather than to the Schema class.
        /// </summary>
        public override BraveRia.ISchema Schema { get { return BraveRia.Schema.Print.Schema.Instance; } }
    }

    /// <summary>
    /// Holder for the one print schema; the private constructor keeps it from being instantiated,
    /// so it is reached only through Instance.
    /// </summary>
    public sealed class Schema
    {
        private Schema()
        {
        }
        public static BraveRia.ISchema Instance
        {
            get
            {
                return s;
            }
        }

        /// <summary>
        /// Maps each registered tag to the factory that builds that node type; seven types are
        /// registered, while Page, PrintItem and PrintNode are left out.
        /// </summary>
        private static void RegisterNodes(BraveRia.Schema.QuickerSchema sc)
        {

            sc.Register(Print.            StaticTag,    new BraveRia.CreateHandler(Print.        CreateNode));
            sc.Register(FixedPage.        StaticTag,    new BraveRia.CreateHandler(FixedPage.    CreateNode));
            sc.Register(FlowPage.         StaticTag,    new BraveRia.CreateHandler(FlowPage.     CreateNode));
            sc.Register(Header.           StaticTag,    new BraveRia.CreateHandler(Header.       CreateNode));
            sc.Register(Image.            StaticTag,    new BraveRia.CreateHandler(Image.        CreateNode));
            sc.Register(FixedControl.     StaticTag,    new BraveRia.CreateHandler(FixedControl. CreateNode));
            sc.Register(FlowControl.      StaticTag,    new BraveRia.CreateHandler(FlowControl.  CreateNode));
        }

        /// <summary>
        /// Set by the static field initializer before Instance returns it: the validator gets this
        /// assembly and the name schema_print.pr0, and RegisterNodes is passed in so the schema can
        /// fill its tag table.
        /// </summary>
        private static readonly BraveRia.Schema.QuickerSchema s = new BraveRia.Schema.QuickerSchema(new BraveRia.Validator.ValidatorInContext(Assembly.GetExecutingAssembly(), "schema_print.pr0"), RegisterNodes);
    }
}
