using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace BraveRia
{
    /// <summary>
    /// Base represents a node in the tree that makes up a profile.
    /// The base class also acts as a factory since only Base knows
    /// about the each type of sub-class that represents a specific 
    /// node type.
    /// Base is also a composite.
    /// </summary>
    public abstract class Base
    {
        /// <summary>
        /// The Tag property identifies the node
        /// </summary>
        public abstract string Tag { get; }

        /// <summary>
        /// Clone this object.  Save the clone in the parent.
        /// </summary>
        /// <param name="parent">
        /// Under which node should the clone be appended?
        /// </param>
        /// <returns>
        /// The clone.
        /// </returns>
        public Base Clone(Base parent)
        {
            // Each clone keeps the Save flag of the node it was copied from.
            return CloneImp(parent, true, false);
        }

        /// <summary>
        /// Clone this object.  Don't save the clone in the parent.
        /// </summary>
        /// <param name="parent">
        /// Under which node should the clone be appended?
        /// </param>
        /// <returns>
        /// The clone.
        /// </returns>
        public Base CloneNoSave(Base parent)
        {
            // Every node in the cloned tree gets Save = false.
            return CloneImp(parent, false, false);
        }

        /// <summary>
        /// Clone this tree, but ensure that it will be saved.
        /// </summary>
        /// <param name="parent"></param>
        /// <returns></returns>
        public Base CloneEnsureSave(Base parent)
        {
            // Every node in the cloned tree gets Save = true, whatever the original held.
            return CloneImp(parent, false, true);
        }

        /// <summary>
        /// Clone this tree.
        /// </summary>
        /// <param name="parent"></param>
        /// <param name="fromOriginal"></param>
        /// <param name="save"></param>
        /// <returns></returns>
        private Base CloneImp(Base parent, bool fromOriginal, bool save)
        {
            // The result is null when there is no Schema or the creator returns null. The base
            // Schema is null, so such nodes and their subtrees are not cloned.
            Base clone = null;

            ISchema schema = Schema;
            if (null != schema)
            {
                clone = schema.Creator.Create(Tag, parent);

                if (null != clone)
                {
                    // If fromOriginal is true, the source flag is copied. If it is false, the save
                    // argument is used for every node.
                    clone.Save = fromOriginal ? Save : save;

                    // Clone the childern of the original node...
                    foreach (Base child in this)
                    {
                        // The returned clone is dropped. A child reaches clone's child list only
                        // through the parent passed to Create, so child order follows this node's
                        // order.
                        child.CloneImp(clone, fromOriginal, save);
                    }

                    // Copy the node's attributes to the clone...
                    PersistAttributes copyFrom =
                        new PersistAttributes(PersistAttributes.Flag.WriteDefaults, false);
                    // The stream is first filled by writing this node's attributes, defaults
                    // included. It is then switched to reading and replayed into the clone.
                    // Flipping Reading before this write would leave the clone with nothing to
                    // read.
                    Persist(copyFrom, null);
                    copyFrom.Reading = true;
                    clone.Persist(copyFrom, null);
                }
            }

            return clone;
        }

        /// <summary>
        /// Provide access to the schema.
        /// </summary>
        public virtual ISchema Schema
        {
            get
            {
                return null;
            }
        }

        /// <summary>
        /// Retrieves a child node.
        /// </summary>
        /// <param name="Index"></param>
        /// <returns></returns>
        public Base GetChild(int Index)
        {
            // An out-of-range index returns null instead of throwing.
            if ((Index >= 0) && (Index < NChildren))
            {
                return _children[Index] as Base;
            }
            else
            {
                return null;
            }
        }

        List<Base> _children = new List<Base>();

        /// <summary>
        /// A null parent leaves the node detached. Otherwise the Parent setter appends it to the
        /// end of the parent's child list.
        /// </summary>
        protected Base(Base parent)
        {
            if (parent != null)
            {
                Parent = parent;
            }
        }
        #region collection manipulation

        /// <summary>
        /// This enumerates the live child list. Changing a child's Parent inside the loop modifies
        /// the list and makes the enumerator throw.
        /// </summary>
        public IEnumerator GetEnumerator()
        {
            return (_children as IEnumerable).GetEnumerator();
        }

        /// <summary>
        /// List Extensions :-)
        /// </summary>
        /// <param name="action"></param>
        public void ForEach(Action<Base> action)
        {
            // List.ForEach throws InvalidOperationException if the action adds or removes children
            // of this node.
            _children.ForEach(action);
        }

        #endregion

        public Base Parent
        {
            get
            {
                return _parent;
            }
            set
            {
                // Assigning the node itself or its current parent does nothing. Otherwise the node
                // is removed from the old parent's list before being appended to the new one, so
                // it is never in two lists.
                if (this != value && _parent != value)
                {
                    if (_parent != null)
                    {
                        _parent._children.Remove(this);
                    }
                    _parent = value;
                    if (_parent != null)
                    {
                        _parent._children.Add(this);
                    }
                }
            }
        }


        /// <summary>
        /// HasChildren
        /// </summary>
        public bool HasChildren
        {
            get
            {
                return _children.Count > 0;
            }
        }

        /// <summary>
        /// NChildren
        /// </summary>
        public int NChildren
        {
            get
            {
                return _children.Count;
            }
        }

        /// <summary>
        /// A null sorter is ignored. List.Sort is not stable, so children that compare equal may
        /// change order.
        /// </summary>
        public void SortChildren(Comparison<Base> sorter)
        {
            if (sorter != null)
            {
                _children.Sort(sorter);
            }
        }

        /// <summary>
        /// Searches for the first child matching the predicate.
        /// </summary>
        /// <param name="searcher">Predicate a child has to match.</param>
        /// <returns>The matching child or null.</returns>
        public Base FindChild(Predicate<Base> searcher)
        {
            // A null predicate returns null instead of throwing.
            if (searcher == null)
            {
                return null;
            }
            return _children.Find(searcher);
        }

        /// <summary>
        /// Searches for matching child.
        /// </summary>
        /// <param name="path">Path of the child.</param>
        /// <returns>Pointer to the matching child.</returns>
        public Base FindChild(string path)
        {
            Base returnNode = null;

            // Search for matching child...
            if (path != null)
            {
                if (path.Contains("\\"))
                {
                    // The path contains multiple tags...
                    string[] list = path.Split('\\');
                    // "A\\B" becomes {"A","B"}. At each level the first child with that tag is
                    // taken, and the other branches are not tried.
                    returnNode = FindChild(list);
                }
                else
                {
                    // Tag comparison is ordinal. Comment and InvisibleParent throw from Tag, so if
                    // one is met before the match, the search throws.
                    foreach (Base child in _children)
                    {
                        if (child.Tag == path)
                        {
                            returnNode = child;
                            break;
                        }
                    }
                }
            }

            return returnNode;
        }

        /// <summary>
        /// Searches for matching child.  The path is divided into separate
        /// tags before searching.  This is useful for paths stored in the 
        /// registry, environment variables, etc.
        /// </summary>
        /// <param name="elements">Tags along the path of the child.</param>
        /// <returns>Pointer to the matching child.</returns>
        public Base FindChild(string[] elements)
        {
            Base returnNode = null;

            if (elements == null)
            {
                throw new ArgumentNullException("elements");
            }

            // An empty array returns null, not this node.
            if (elements.Length != 0)
            {
                returnNode = this;

                foreach (string childTag in elements)
                {
                    returnNode = returnNode.FindChild(childTag);
                    if (returnNode == null)
                    {
                        break;
                    }
                }
            }

            return returnNode;
        }

        /// <summary>
        /// Searches for a node with the name tag.  The search is 
        /// recursive so be careful!
        /// </summary>
        /// <param name="tag"></param>
        /// <returns></returns>
        public Base FindChildRecursive(string tag)
        {
            // This node's own children are checked before any deeper level. After that, the first
            // subtree holding a match wins, even if another subtree has a shallower one.
            Base returnNode = null;
            if (tag != null)
            {
                foreach (Base child in _children)
                {
                    if (child.Tag == tag)
                    {
                        // Found it!  That's enough.
                        return child;
                    }
                }

                // Search each child and look recursively...
                foreach (Base child in _children)
                {
                    returnNode = child.FindChildRecursive(tag);
                    if (returnNode != null)
                    {
                        break;
                    }
                }
            }
            return returnNode;
        }

        /// <summary>
        /// Search up the tree for an ancestor with a certain tag.
        /// </summary>
        public Base FindAncestor(string tag)
        {
            // The search starts with this node, so a node whose own tag matches returns itself.
            for (Base returnNode = this; returnNode != null; returnNode = returnNode.Parent)
            {
                if (returnNode.Tag == tag)
                {
                    return returnNode;
                }
            }
            return null;
        }

        /// <summary>
        /// Retrieve a collection of child nodes.
        /// </summary>
        /// <param name="selectChild">Callback that's responsible for indicating which
        /// nodes should be added to the collection.</param>
        /// <param name="collection">The collection object that nodes will be added to.</param>
        public void SelectChildren(ChildSelector selectChild, Collection<Base> collection)
        {
            const uint selectChildSelect = (uint)EnumChildSelectorResults.Select;
            // Select adds the node. QuitEarly or BailOut stops the loop. If the last result
            // carries BailOut, the whole caller collection is cleared, including nodes added
            // before this call.
            const uint selectChildBailOut = (uint)(EnumChildSelectorResults.QuitEarly | EnumChildSelectorResults.BailOut);
            const uint selectChildBail = (uint)EnumChildSelectorResults.BailOut;
            uint selectChildResults = (uint)EnumChildSelectorResults.None;

            foreach (Base node in _children)
            {
                selectChildResults = (uint)(selectChild == null ?
                    EnumChildSelectorResults.Select : selectChild(node));

                if ((selectChildSelect & selectChildResults) != 0)
                {
                    collection.Add(node);
                }
                if ((selectChildBailOut & selectChildResults) != 0)
                {
                    break;
                }
            }
            // Only the result for the last node examined decides whether the collection is
            // cleared.
            if ((selectChildBail & selectChildResults) != 0)
            {
                // Indicate that we should bail out...
                collection.Clear();
            }
        }

        /// <summary>
        /// Retrieve a collection of match child nodes.
        /// </summary>
        /// <param name="path">String to indicate which node names to recursively search for.
        /// If this string it terminated with a "/" or if any of the levels are
        /// represented by an "*" then matching is done regardless of a node's name.</param>
        /// <param name="selectChild">Callback that's responsible for indicating which
        /// nodes should be added to the collection.</param>
        /// <param name="collection">The collection object that nodes will be added to.</param>
        public void SelectChildren(string path, ChildSelector selectChild, Collection<Base> collection)
        {
            if (path != null)
            {
                // A path with a leading '/' (index 0) selects nothing.
                int index = path.IndexOf('/');
                // With no '/', "*" runs the selector over this node's children. Any other name
                // runs it over the children of each child with that tag. "A/B" therefore selects
                // among the children of every B under every A.
                if (-1 == index)
                {
                    // We've matched all levels, so select these nodes...
                    if ("*" == path)
                    {
                        SelectChildren(selectChild, collection);
                    }
                    else
                    {
                        foreach (Base child in _children)
                        {
                            if ("*" == path ||
                                child.Tag == path)
                            {
                                child.SelectChildren(selectChild, collection);
                            }
                        }
                    }
                }
                else if (index > 0)
                {
                    // We've got some things to parse...
                    string node = path.Substring(0, index);

                    // Move to the next node...
                    path = path.Remove(0, index + 1);

                    foreach (Base child in _children)
                    {
                        if (child.Tag == node)
                        {
                            child.SelectChildren(path, selectChild, collection);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Retrieve a collection of matching child nodes.
        /// </summary>
        /// <param name="path">String to indicate which node names to recursively search for, the way to
        /// use this is similar to folders w/files:
        /// "This Node" \ Child Nodes ... \ Child Node
        /// </param>
        /// <param name="selectChild">Callback that's responsible for indicating which nodes should be 
        /// added to the collection.</param>
        /// <param name="collection">The collection object that nodes will be added to.</param>
        public void SelectChildren2(string path, ChildSelector selectChild, Collection<Base> collection)
        {
            if (path != null)
            {
                // Segments are split on '/', and "*" matches any tag. Once the path is used up,
                // the selector is run over the children of the node reached.
                Collection<string> childrenToSelect = Split(path);
                SelectChildren(childrenToSelect, this, selectChild, collection);
            }
        }

        /// <summary>
        /// Does the job of SelectChildren2.
        /// </summary>
        /// <param name="elements"></param>
        /// <param name="root"></param>
        /// <param name="selectChild"></param>
        /// <param name="collection"></param>
        public void SelectChildren(Collection<string> elements, Base root,
            ChildSelector selectChild, Collection<Base> collection)
        {
            // elements is the caller's collection. Its first entry is removed, and each matching
            // branch descends with its own copy of the rest.
            if (elements.Count == 0)
            {
                // No more levels in the path so add all child nodes
                // to the list...
                root.SelectChildren(selectChild, collection);
            }
            else
            {
                string child = elements[0];
                elements.Remove(child);

                // Search for any nodes matching the next name in the path.
                foreach (Base node in root)
                {
                    if ("*" == child ||
                        node.Tag == child)
                    {
                        SelectChildren(new Collection<string>(new List<string>(elements)), node, selectChild, collection);
                    }
                }
            }
        }


        /// <summary>
        /// Process each node in the tree recursively.  This function returns
        /// after processing all nodes.  To stop the recursion early, raise an
        /// exception from the processChild callback.
        /// </summary>
        /// <param name="root">The root of the tree to process - usually this.</param>
        /// <param name="processChild">The callback that's responsible for
        /// doing whatever</param>
        public void ProcessChildren(Base root, ProcessChild processChild)
        {
            if (root == null)
            {
                throw new ArgumentNullException("root");
            }
            if (processChild == null)
            {
                throw new ArgumentNullException("processChild");
            }

            // This is pre-order: root is handled before its children. An exception from
            // processChild ends the walk at that node.
            processChild(root);

            foreach (Base child in root)
            {
                ProcessChildren(child, processChild);
            }
        }

        /// <summary>
        /// Process children from a collection we create using SelectChildren.
        /// </summary>
        /// <param name="selectChild"></param>
        /// <param name="processChild"></param>
        public void ProcessChildren(ChildSelector selectChild, ProcessChild processChild)
        {
            // The selector decides which direct children are processed. A BailOut result empties
            // the collection, so nothing is processed.
            Collection<Base> collection = new Collection<Base>(new List<Base>());

            SelectChildren(selectChild, collection);
            if (collection != null)
            {
                foreach (Base child in collection)
                {
                    processChild(child);
                }
            }
        }

        /// <summary>
        /// Process children from a collection we create using SelectChildren.
        /// </summary>
        /// <param name="path"></param>
        /// <param name="selectChild"></param>
        /// <param name="processChild"></param>
        public void ProcessChildren(string path, ChildSelector selectChild, ProcessChild processChild)
        {
            Collection<Base> collection = new Collection<Base>(new List<Base>());

            SelectChildren(path, selectChild, collection);
            if (collection != null)
            {
                foreach (Base child in collection)
                {
                    processChild(child);
                }
            }
        }

        /// <summary>
        /// The first entry of path is removed, and each branch walks down with its own copy of the
        /// rest. Unlike SelectChildren, an empty path processes
        /// root itself rather than its children. "A/B" processes every B under every A.
        /// </summary>
        public static void ProcessPathImmediate(Collection<string> path, Base root, ProcessChild processor)
        {
            if (path.Count == 0)
            {
                processor(root);
            }
            else
            {
                string child = path[0];
                path.Remove(child);

                // Search for any nodes matching the next name in the path.
                foreach (Base node in root)
                {
                    if ("*" == child || node.Tag == child)
                    {
                        ProcessPathImmediate(new Collection<string>(new List<string>(path)), node, processor);
                    }
                }
            }
        }

        public void ProcessPathImmediate(Collection<string> path, ProcessChild processor)
        {
            ProcessPathImmediate(path, this, processor);
        }

        public void ProcessPathImmediate(string path, ProcessChild processor)
        {
            if (path != null)
            {
                ProcessPathImmediate(Split(path), this, processor);
            }
        }

        /// <summary>
        /// String.Split keeps empty segments. "A//B" gives {"A","","B"}, and "" gives {""}, which
        /// only matches a child whose tag is empty.
        /// </summary>
        private static Collection<string> Split(string path)
        {
            List<string> l = new List<string>();
            foreach (string child in path.Split('/'))
            {
                l.Add(child);
            }
            return new Collection<string>(l);
        }


        /// <summary>
        /// Move this node before another node.  This function only
        /// works for nodes that have a parent.
        /// </summary>
        /// <param name="other"></param>
        public void InsertBefore(Base other)
        {
            if (other != null && other.Parent != null)
            {
                List<Base> collection = other.Parent._children;

                // Detaching first means IndexOf is taken after this node left any shared list, so
                // the position is right even between siblings. _parent is set directly afterwards,
                // because the Parent setter would append the node at the end.
                Parent = null;

                // Insert this node in front of the other node.
                collection.Insert(collection.IndexOf(other), this);

                _parent = other._parent;
            }
        }

        public virtual bool Save
        {
            get
            {
                // When the subclass enables DontSaveIfNoChildrenMarkedAsSave, a marked node
                // reports Save only if some child reports Save. This applies recursively.
                if (m_save && DontSaveIfNoChildrenMarkedAsSave)
                {
                    return AnyChildrenMarkedAsSave;
                }
                else
                {
                    return m_save;
                }
            }
            set
            {
                m_save = value;
            }
        }

        protected virtual bool DontSaveIfNoChildrenMarkedAsSave
        {
            get
            {
                return false;
            }
        }

        public bool AnyChildrenMarkedAsSave
        {
            get
            {
                foreach (Base child in this)
                {
                    if (child.Save)
                    {
                        return true;
                    }
                }
                return false;
            }
        }


        /// <summary>
        /// Set the save flag on this node and all its children.
        /// </summary>
        /// <param name="save">Save enable or disable.</param>
        public virtual void DownSaveFlag(bool save)
        {
            // A NotSavedNode and everything below it keep their flags.
            if (!(this is NotSavedNode))
            {
                Save = save;

                foreach (Base child in this)
                {
                    child.DownSaveFlag(save);
                }
            }
        }

        /// <summary>
        /// Set the save flag on this node and all its parents
        /// </summary>
        /// <param name="save"></param>
        public virtual bool UpSaveFlag(bool save)
        {
            // Flags are set from this node upward. The walk stops at the first NotSavedNode, which
            // returns false, and nodes below it have already been changed.
            bool rVal = true;
            for (Base node = this; node != null; node = node.Parent)
            {
                if (node is NotSavedNode)
                {
                    rVal = false;
                    break;
                }
                node.Save = save;
            }
            return rVal;
        }

        public virtual bool StartElement(ParseParams pp)
        {
            return true;
        }

        public virtual bool EndElement(ParseParams pp)
        {
            return true;
        }

        public virtual bool ValidateAttributes(IAttributesMap attributes)
        {
            return true;
        }

        public virtual bool ValidateNode()
        {
            return true;
        }

        /// <summary>
        /// Reads/writes the state of the object to/from an XML node.
        /// </summary>
        /// <param name="stream"></param>
        public bool PersistNode(IPersistAttributes stream, IMsgSink msgSink)
        {
            // A null stream throws. Only InvalidNodeException is turned into false, and every
            // other exception propagates.
            bool rVal = true;

            if (stream == null)
            {
                throw new ArgumentNullException("stream");
            }

            try
            {
                Persist(stream, msgSink);
            }
            catch (InvalidNodeException)
            {
                rVal = false;
            }

            return rVal;
        }

        /// <summary>
        /// Override this function to persist attributes.
        /// </summary>
        protected virtual void Persist(IPersistAttributes stream, IMsgSink msgSink)
        {
        }

        /// <summary>
        /// Retrieves a dictionary of the node's attributes.
        /// Use this function to make a clone of a node.
        /// </summary>
        /// <param name="flag">Controls how attributes are written.</param>
        /// <param name="throwExceptions">Controls exception handling.</param>
        /// <returns></returns>
        public IAttributesMap GetAttributes(PersistAttributes.Flag flag, bool throwExceptions)
        {
            // The flag and throwExceptions control how the subclass Persist writes into the
            // stream. With no Persist override, the map is whatever a fresh PersistAttributes
            // holds.
            PersistAttributes stream = new PersistAttributes(flag, throwExceptions);
            Persist(stream, null);

            return stream.Attributes;
        }

        public delegate EnumChildSelectorResults ChildSelector(Base child);

        /// <summary>
        /// The values are bit flags, so a selector may return Select | QuitEarly to take a node and
        /// stop.
        /// </summary>
        [Flags]
        public enum EnumChildSelectorResults
        {
            None = 0x0,
            Select = 0x1,
            QuitEarly = 0x2,
            BailOut = 0x4,
        };

        public delegate void ProcessChild(Base child);

        #region Private Members
        private Base _parent;
        private bool m_save;
        #endregion
    }
}
