/*
 * Validates a document's structure against a schema that is itself a .pr0 file. That file is read
 * with Read_Pr0 and a StrictTreebuilder using the VD schema, and its root must be a
 * ValidNodeRecord. During a parse m_cur walks the schema tree in step with the document.
 * MoveToChild descends to the child record with the element's tag, that record answers
 * StartElement and EndElement, and ReturnToParent climbs back. Starting clears the cursor and
 * calls Reset on every record reached through ValidNodeRecord children.
 */
using System;
using System.Reflection;
using BraveRia.StrictTreebuilder;
using System.IO;
using BraveRia.Schema.VD;

namespace BraveRia.Validator
{
    public class ValidatorInContext : IValidateNodes
    {
        ValidNodeRecord m_root;
        ValidNodeRecord m_cur;
        private bool m_verbose;
        /// <summary>
        /// Uses the first manifest resource whose name ends with resID. With no match or a null
        /// assembly no schema is loaded, m_root stays null, and MoveToChild rejects every element.
        /// </summary>
        public ValidatorInContext(Assembly assembly, string resID)
        {
            if (null != assembly)
            {
                foreach (string name in assembly.GetManifestResourceNames())
                {
                    if (name.EndsWith(resID))
                    {
                        Stream s = assembly.GetManifestResourceStream(name);
                        if (s != null)
                            ReadSchema(s);
                        return;
                    }
                }
            }
        }
        public ValidatorInContext(string path)
        {
            ReadSchema(path);
        }
        public ValidatorInContext(Stream stream)
        {
            ReadSchema(stream);
        }

        public bool Verbose { get { return m_verbose; } set { m_verbose = value; } }

        /// <summary>
        /// Exceptions from the tree builder, such as one for an unknown tag in the schema file, are
        /// not caught here. m_root is not cleared first, so after a failed read the return value
        /// reflects any schema loaded earlier.
        /// </summary>
        public bool ReadSchema(string path)
        {   // Called Schema.file because it takes a .pr0 file which contains valid
            // tags that would appear in an actual file to be validated
            using (FileStream fs = new FileStream(path, FileMode.Open, FileAccess.Read))
            {
                StrictTreebuilder.StrictTreebuilder treeBuilder = new StrictTreebuilder.StrictTreebuilder();
                treeBuilder.LoadSchemaProperties(BraveRia.Schema.VD.Schema.Instance);
                Read_Pr0 rdr = new Read_Pr0();             
                StreamReader sr = new StreamReader(fs, true);
                if (rdr.Read(sr, treeBuilder))
                {
                    // A root of any other node type gives null.
                    m_root = treeBuilder.Root as ValidNodeRecord;
                }
            }
            return null != m_root;
        }
        public bool ReadSchema(Stream stream)
        {   // Called Schema.file because it takes a .pr0 file which contains valid
            // tags that would appear in an actual file to be validated
            StrictTreebuilder.StrictTreebuilder treeBuilder = new StrictTreebuilder.StrictTreebuilder();
            treeBuilder.LoadSchemaProperties(BraveRia.Schema.VD.Schema.Instance);
            Read_Pr0 rdr = new Read_Pr0();
            StreamReader sr = new StreamReader(stream, true);
            if (rdr.Read(sr, treeBuilder))
            {
                m_root = treeBuilder.Root as ValidNodeRecord;
            }
            return null != m_root;
        }
        /// <summary>
        /// Only ValidNodeRecord children are descended into; other nodes and their subtrees are
        /// left alone.
        /// </summary>
        private static void RecurseResetChild(ValidNodeRecord child)
        {
            if (null != child)
            {
                child.Reset();
                foreach (Base c in child)
                {
                    ValidNodeRecord vnr = c as ValidNodeRecord;
                    if (null != vnr)
                        RecurseResetChild(vnr);
                }
            }
        }

        #region IValidateNodes INTERFACE
        public void Starting()
        {
            m_cur = null;
            RecurseResetChild(m_root);
        }
        public bool MoveToChild(ParseParams pp)
        {
            bool ret = false;
            if (null == pp)
                throw new ArgumentNullException("pp");
            else
            {
                // The first element must match the schema root's tag.
                if (null == m_cur)
                {
                    if (null != m_root && m_root.Tag == pp.Tag)
                    {
                        ret = true;
                        m_cur = m_root;
                    }
                }
                else
                {
                    // The first schema child with the same tag is taken; tags compare
                    // case-sensitively with ==.
                    foreach (Base x in m_cur)
                    {
                        ValidNodeRecord y = x as ValidNodeRecord;
                        if ((null != y) && (y.Tag == pp.Tag))
                        {
                            ret = true;
                            m_cur = y;
                            break;
                        }
                    }
                }
            }
            // On failure m_cur is left where it was and StrictTreebuilder throws; on success
            // MovedTo is called on the record just entered.
            if (!ret)
            {
                if (null != pp.MsgList)
                    pp.MsgList.AppendError(null, pp.Tag + " doesn't belong here");
            }
            else
            {
                m_cur.MovedTo();
            }
            return ret;
        }
        /// <summary>
        /// Relies on a preceding successful MoveToChild having set m_cur.
        /// </summary>
        public bool StartElement(ParseParams pp)
        {
            return m_cur.StartElement(pp);
        }
        public bool EndElement(ParseParams pp)
        {
            return m_cur.EndElement(pp);
        }
        public void ReturnToParent()
        {
            // m_cur becomes null if the parent is not a ValidNodeRecord.
            m_cur = m_cur.Parent as ValidNodeRecord;
        }
        public void Finishing()
        {
        }
        #endregion
    }
}
