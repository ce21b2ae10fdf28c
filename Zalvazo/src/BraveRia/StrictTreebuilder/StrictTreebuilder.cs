/*
 * Builds a tree of Base nodes from the element events of a reader such as Read_Pr0, checking each
 * step against an optional validator. It throws as soon as a node is misplaced, unknown or rejects
 * its attributes. m_cur follows the element being parsed and becomes the parent of the next node.
 * The validator is moved in step: MoveToChild and StartElement on entry, EndElement and
 * ReturnToParent on exit. LoadSchemaProperties must be called before parsing.
 */
using System;
using System.Text;
using BraveRia;
using BraveRia.Schema;

namespace BraveRia.StrictTreebuilder
{
    /// <summary>
    /// Builder of a tree of Nodes (Bases) that is strict about the validity of nodes
    /// </summary>
    public class StrictTreebuilder : IElementHandler
    {
        Base m_root;
        Base m_cur;
        ICreateNodes m_creator;
        IValidateNodes m_validator;

        public void LoadSchemaProperties(ISchema schema)
        {
            m_creator = schema.Creator;
            m_validator = schema.Validator; 
        }
        public Base Root { get { return m_root; } }

        #region IElementHandler INTERFACE
        public void Starting()
        {   // (Re)initialise for use.
            m_root = null;
            m_cur = null;
            if (null != m_validator) m_validator.Starting();
        }

        public bool StartElement(string tag, IAttributesMap attributes)
        {
            // MoveToChild sees only the parent and the tag; pp.Node is filled in after creation so
            // that StartElement can inspect the new node.
            ParseParams pp = new ParseParams(m_cur, tag, attributes, null);
            if (InvalidInContext(pp))
            {
                // These exceptions leave Read_Pr0 at once, so Finished is not called for that
                // parse.
                throw new InvalidNodeException("Invalid in context. Node '" + tag + "' is in the wrong place");
            }
            m_cur = pp.Node = m_creator.Create(tag, m_cur);
            if (null == m_cur)
                throw new UnknownNodeException("Cannot build '" + tag + "'");
            if (InvalidStartElement(pp))
            {
                throw new InvalidNodeException("Invalid start element");
            }
            if (m_root == null)
            {   // Must be first node!!!
                m_root = m_cur;
            }
            // Now to perform validation on my attributes
            m_cur.Save = true;
            // A node whose element has no attributes never gets PersistNode, so it keeps its
            // constructed values. The PersistAttributes starts in reading mode over the reader's
            // shared map, with exceptions turned on.
            if (0 < attributes.Count)
            {
                PersistAttributes pa = new PersistAttributes(attributes, true);
                if (!m_cur.PersistNode(pa, null))
                {
                    StringBuilder sb = new StringBuilder();
                    foreach (System.Collections.Generic.KeyValuePair<string, IAttributeString> kvp in attributes)
                    {
                        sb.Append(kvp.Key + "=" + kvp.Value.String + " ");
                    }
                    throw new InvalidNodeException("Persist attributes fail. Attribs = '" + sb.ToString() + "'");
                }
            }



            return true;
        }

        public bool EndElement()
        {   // finished
            // The end check runs on the closed element, the root included, while the validator
            // still sits on it; then both move up.
            if (InValidEndElement())
            {
                throw new InvalidNodeException("Invalid end element.");
            }
            m_cur = m_cur.Parent;

            if (null != m_validator)
                m_validator.ReturnToParent();

            return true;
        }
        public void Finished()
        {
            if (null != m_validator)
                m_validator.Finishing();
        }
        #endregion

        private bool InvalidInContext(ParseParams pp)
        {
            return ((null != m_validator) && !m_validator.MoveToChild(pp));
        }
        private bool InvalidStartElement(ParseParams pp)
        {
            return ((null != m_validator) && !m_validator.StartElement(pp));
        }
        private bool InValidEndElement()
        {
            return ((null != m_validator) && !m_validator.EndElement(new ParseParams(m_cur, m_cur.Tag, null)));
        }
    }
}
