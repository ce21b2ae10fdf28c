/*
 * Loads a .pr0 document into a tree of Base nodes and writes it back, with node types and
 * validation supplied by an ISchema. Open feeds the Read_Pr0 events into a StrictTreebuilder
 * configured from the schema. It keeps the built root and the encoding detected on the stream only
 * when the whole read succeeds. Save writes the root with WritePr0 in that encoding. QuickerSchema
 * is an ISchema that creates nodes from a tag-to-delegate table and passes validation calls to an
 * optional IValidateNodes.
 */
using System.IO;
using BraveRia;
using BraveRia.Schema;
using BraveRia.StrictTreebuilder;
using System.Text;
using System.Windows.Forms;
using System.Collections.Generic;

namespace BraveRia.Schema {
    /// <summary>
    /// Generic class to handle reading a .pr0 file that follows a schema and to be strict about content.
    /// Note schema used defines whether the content is strict and whether it is validated or not
    /// </summary>
    public class GenericSchemaReader : RalroRo.IFile
    {
        Base m_root;
        ISchema m_schema;
        /// <summary>
        /// Save uses UTF-16 until an Open succeeds and replaces it with the encoding the
        /// StreamReader detected.
        /// </summary>
        Encoding m_encoding = Encoding.Unicode;

        public GenericSchemaReader(ISchema inSchema)
        {
            this.Schema = inSchema;
        }
        public Base Root
        {
            get
            {
                return m_root;
            }
            set
            {
                m_root = value;
            }
        }

        public ISchema Schema
        {
            get
            {
                return m_schema;
            }
            set
            {
                m_schema = value;
            }
        }
        #region IFile INTERFACE
        public bool New()
        {   // Don't actually create .pr0 root record anymore.
            // This is because a root node has only an optional name tag
            // Attributes are associated with other child records and that
            // way *no* child of the root node is saved!
            m_root = null;
            return true;
        }

        public bool Open(string path)
        {   // Read Pr0
            using (FileStream fs = File.Open(path, FileMode.Open, FileAccess.Read))
            {
                return Open(fs);
            }
        }
        /// <summary>
        /// Validation and unknown-tag failures thrown by the tree builder become false, and other
        /// exceptions propagate. On failure m_root and m_encoding keep their earlier values.
        /// </summary>
        public bool Open(Stream input)
        {
            // read the .pr0 file
            bool retVal = false;
            Read_Pr0 rdr = new Read_Pr0();
            // The reader picks the encoding from a byte order mark if there is one. It is not
            // disposed, so the caller's stream is not closed here.
            StreamReader sr = new StreamReader(input, true);
            StrictTreebuilder.StrictTreebuilder treeBuilder = new StrictTreebuilder.StrictTreebuilder();
            // The builder must get the schema's creator and validator before reading, because
            // StartElement uses the creator without a null check.
            treeBuilder.LoadSchemaProperties(m_schema);
            try
            {                
                retVal = rdr.Read(sr, treeBuilder);
            }
            catch (InvalidNodeException)
            {
                retVal = false;
            }
            catch (UnknownNodeException)
            {
                retVal = false;
            }
            if (retVal)
            {
                // CurrentEncoding reflects byte order mark detection only after reading has
                // started, so it is taken after the read.
                m_encoding = sr.CurrentEncoding;
                m_root = treeBuilder.Root;
            }

            return retVal;
        }

        /// <summary>
        /// FileMode.Create truncates an existing file. With a null m_root WritePr0 writes nothing
        /// and the file is left empty; true is returned unless an exception is thrown.
        /// </summary>
        public bool Save(string path)
        {
            using (FileStream fs = File.Open(path, FileMode.Create))
            {
                StreamWriter sw = new StreamWriter(fs, m_encoding);
                WritePr0 wr = new WritePr0();
                wr.Write(m_root, sw);
            }
            return true;
        }
        public virtual void Print(Control control)
        {
        }
        public void Close()
        {
            m_root = null;
        }
        #endregion IFile INTERFACE
    }

    /// <summary>
    /// Quicker Schema class.
    /// </summary>
    public sealed class QuickerSchema : ISchema, ICreateNodes, IValidateNodes
    {

        private IValidateNodes m_validator;

        /// <summary>
        /// Maps a tag to the delegate that builds its node; tags are exact, case-sensitive keys.
        /// </summary>
        Dictionary<string, CreateHandler> m_createHandlers = new Dictionary<string, CreateHandler>();
        public QuickerSchema(IValidateNodes validator)
        {
            m_validator = validator;
        }
        /// <summary>
        /// The optional callback receives this schema so it can call Register for each tag during
        /// construction.
        /// </summary>
        public QuickerSchema(IValidateNodes validator, RegisterNodeHandler registerNodeHandler)
        {
            m_validator = validator;
            if (null != registerNodeHandler)
                registerNodeHandler(this);
        }
        /// <summary>
        /// Registering the same tag twice throws from Dictionary.Add.
        /// </summary>
        public void Register(string tag, CreateHandler createHandler)
        {
            m_createHandlers.Add(tag, createHandler);
        }
        /// <summary>
        /// Unknown tags give null, which StrictTreebuilder turns into an UnknownNodeException.
        /// </summary>
        public Base Create(string tag, Base parent)
        {
            Base ret = null;
            if (m_createHandlers.ContainsKey(tag))
            {
                ret = m_createHandlers[tag](parent);
            }
            return ret;
        }
        public bool IsKnown(string tag)
        {
            return m_createHandlers.ContainsKey(tag);
        }
        public ICreateNodes Creator { get { return this; } }
        /// <summary>
        /// Validator exposes the wrapped validator and not this object, so with no validator the
        /// tree builder skips validation itself; the forwarding methods below serve callers that
        /// use this schema directly as an IValidateNodes.
        /// </summary>
        public IValidateNodes Validator { get { return m_validator; } }


        /// <summary>
        /// Each of these methods forwards to the wrapped validator when there is one.
        /// </summary>
        public void Starting()
        {
            if (null != m_validator)
            {
                m_validator.Starting();
            }
        }

        public bool MoveToChild(ParseParams pp)
        {
            if (null == m_validator)
            {   // allow all moves !!
                return true;
            }
            return m_validator.MoveToChild(pp);
        }


        public bool StartElement(ParseParams pp)
        {
            if (null == m_validator)
            {   // allow all moves !!
                return true;
            }
            return m_validator.StartElement(pp);
        }


        public bool EndElement(ParseParams pp)
        {
            if (null == m_validator)
            {   // allow all moves !!
                return true;
            }
            return m_validator.EndElement(pp);
        }


        public void ReturnToParent()
        {
            if (null != m_validator)
            {
                m_validator.ReturnToParent();
            }
        }

        public void Finishing()
        {
            if (null != m_validator)
            {
                m_validator.Finishing();
            }
        }
    }

}
