using System;

namespace BraveRia
{
        /// <summary>
        /// State lives in the instance between calls and during a walk. One instance must not run
        /// two enumerations at once or be re-entered from its own callbacks.
        /// </summary>
        public class EnumNodes
        {

            #region member variables

            private EnumNodesState m_state;
            private string[] m_path;
            private int m_pathIndex;

            #endregion

            /// <summary>
            /// property returns true if the last enum ended early.
            /// </summary>
            public bool QuitEarly
            {
                get { return EnumNodesState.QuitEarly == m_state; }
            }

            /// <summary>
            /// Call enum method on root node, start called for each node in the tree
            /// </summary>
            /// <param name="root">the node to start enuming from, usually the root of the tree.</param>
            /// <param name="startNode">the function called for each node</param>
            /// <returns></returns>
            public EnumNodesState Enum(Base root, EnumNodesProc startNode)
            {
                if (root == null)
                {
                    throw new ArgumentNullException("root");
                }
                if (startNode == null)
                {
                    throw new ArgumentNullException("startNode");
                }
                
                // Don't search for specific node...
                m_path = null;

                // Result rules: QuitEarly stops the whole walk, and SkipNode skips that node's
                // children. The returned value is the state left by the last callback.
                InternalEnum(root, startNode);
                return m_state;
            }

            /// <summary>
            /// Call enum method on root node, start called for each node in the specified path
            /// </summary>
            /// <param name="root">the node to start enuming from, usually the root of the tree.</param>
            /// <param name="startNode">the function called for each node in the path</param>
            /// <param name="path">string describing nodes that startNode should be called for</param>
            /// <returns></returns>
            public EnumNodesState Enum(Base root, EnumNodesProc startNode, string path)
            {
                if (root == null)
                {
                    throw new ArgumentNullException("root");
                }
                if (startNode == null)
                {
                    throw new ArgumentNullException("startNode");
                }
                if (path == null)
                {
                    throw new ArgumentNullException("path");
                }

                // Search only specific nodes...
                m_path = path.Split('/');
                // Split always yields at least one element. For root "R", both "R/A" and "A" reach
                // A, because the first element may name either the root or a child.
                m_pathIndex = 0;

                if (root.Tag == m_path[0])
                {
                    // Our first path element is the root element...
                    InternalEnumPath(root, startNode);
                }
                else
                {
                    // Search the children nodes...
                    m_state = EnumNodesState.Continue;
                    // m_state is reset so that a root with no children on the path returns
                    // Continue, not a state left from an earlier call.
                    foreach (Base child in root)
                    {
                        if (OnPath(child))
                        {
                            InternalEnumPath(child, startNode);
                            if (QuitEarly)
                            {
                                break;
                            }
                        }
                    }
                }

                return m_state;
            }

            /// <summary>
            /// The two argument version: used to call actions associated with entering a node and exiting a node each time
            /// a node is entered or exited.  If startNode or final node throw an exceptions the exception gets propogated
            /// up and enum ends there.
            /// Make sure you understand what this means *before* you decide to use it.
            /// this is not just a way to scan over the complete tree; use the scan function.
            /// Partly this is so enum works like every other one.
            /// </summary>
            /// <param name="root">Root of tree to enum.</param>
            /// <param name="startNode">Called for each node when first entered (potentially many times from one enum start)</param>
            /// <param name="endNode">Nodes that agree to enum return true for each child are called on endNode after they
            /// return false for all children (ie once).</param>
            /// <returns></returns>
            public EnumNodesState Enum(Base root, EnumNodesProc startNode, EnumNodesProc endNode)
            {
                if (root == null)
                {
                    throw new ArgumentNullException("root");
                }
                if (endNode == null)
                {
                    throw new ArgumentNullException("endNode");
                }

                // Don't search for specific node...
                m_path = null;

                // A null startNode is allowed only in the overloads taking endNode. It gives a
                // post-order walk that calls endNode alone.
                if (startNode == null)
                {
                    InternalEnumEnds(root, endNode);
                }
                else
                {
                    InternalEnum(root, startNode, endNode);
                }

                return m_state;
            }

            public EnumNodesState Enum(Base root, EnumNodesProc startNode, EnumNodesProc endNode, string path)
            {
                if (root == null)
                {
                    throw new ArgumentNullException("root");
                }
                if (endNode == null)
                {
                    throw new ArgumentNullException("endNode");
                }
                if (path == null)
                {
                    throw new ArgumentNullException("path");
                }

                // Search only specific nodes...
                m_path = path.Split('/');
                m_pathIndex = 0;

                if (root.Tag == m_path[0])
                {
                    if (startNode == null)
                    {
                        InternalEnumEndsPath(root, endNode);
                    }
                    else
                    {
                        InternalEnumPath(root, startNode, endNode);
                    }
                }
                else
                {
                    // Search the children nodes...
                    if(null == startNode)
                    {
                        m_state = EnumNodesState.Continue;
                        foreach(Base child in root)
                        {
                            if(OnPath(child))
                            {
                                InternalEnumEndsPath(child, endNode);
                                if(QuitEarly)
                                {
                                    break;
                                }
                            }
                        }
                    }
                    else
                    {
                        m_state = EnumNodesState.Continue;
                        foreach(Base child in root)
                        {
                            if (OnPath(child))
                            {
                                InternalEnumPath(child, startNode, endNode);
                                if (QuitEarly)
                                {
                                    break;
                                }
                            }
                        }
                    }
                }

                return m_state;
            }

            bool SkipNode
            {
                get { return EnumNodesState.SkipNode == m_state; }
            }

            /// <summary>
            /// This is pre-order. After a SkipNode, the next sibling's callback overwrites the
            /// state, so a skip does not end the walk.
            /// </summary>
            void InternalEnum(Base root, EnumNodesProc startNode)
            {
                m_state = startNode(root);
                if (QuitEarly || SkipNode)
                {
                    return;
                }

                foreach (Base child in root)
                {
                    InternalEnum(child, startNode);
                    if (QuitEarly)
                    {
                        return;
                    }
                }
            }

            /// <summary>
            /// This is post-order: children finish before endNode(root). A QuitEarly from any child
            /// returns before endNode runs for the ancestors.
            /// </summary>
            void InternalEnumEnds(Base root, EnumNodesProc endNode)
            {
                foreach (Base node in root)
                {
                    InternalEnumEnds(node, endNode);
                    if (QuitEarly)
                    {
                        return;
                    }
                }
                m_state = endNode(root);
            }

            /// <summary>
            /// endNode runs only for nodes whose startNode did not return SkipNode or QuitEarly and
            /// whose subtree did not quit.
            /// </summary>
            void InternalEnum(Base root, EnumNodesProc startNode, EnumNodesProc endNode)
            {
                m_state = startNode(root);
                if (QuitEarly || SkipNode)
                {
                    return;
                }

                foreach (Base child in root)
                {
                    InternalEnum(child, startNode, endNode);
                    if (QuitEarly)
                    {
                        return;
                    }
                }
                m_state = endNode(root);
            }

            /// <summary>
            /// Past the last path element nothing matches, so the path length limits how deep the
            /// walk goes. "*" matches any tag.
            /// </summary>
            private bool OnPath(Base root)
            {
                return m_pathIndex < m_path.Length &&
                    ("*" == m_path[m_pathIndex] || (root.Tag == m_path[m_pathIndex]) );
            }

            private void InternalEnumPath(Base root, EnumNodesProc startNode)
            {
                m_state = startNode(root);
                if (QuitEarly || SkipNode)
                {
                    return;
                }

                // Search deeper into the graph...
                m_pathIndex++;
                // m_pathIndex is the depth into m_path. It is raised before the children and
                // lowered after them. An early QuitEarly return leaves it raised, which is
                // harmless because every path Enum resets it to 0.
                foreach (Base child in root)
                {
                    if (OnPath(child))
                    {
                        InternalEnumPath(child, startNode);
                        if (QuitEarly)
                        {
                            return;
                        }
                    }
                }
                m_pathIndex--;
            }

            private void InternalEnumEndsPath(Base root, EnumNodesProc endNode)
            {
                // Search deeper into the graph...
                m_pathIndex++;
                // endNode runs for every node on the path, even when no child matches the next
                // element.
                foreach (Base child in root)
                {
                    if (OnPath(child))
                    {
                        InternalEnumEndsPath(child, endNode);
                        if (QuitEarly)
                        {
                            return;
                        }
                    }
                }
                m_pathIndex--;
                m_state = endNode(root);
            }

            private void InternalEnumPath(Base root, EnumNodesProc startNode, EnumNodesProc endNode)
            {
                m_state = startNode(root);
                if (QuitEarly || SkipNode)
                {
                    return;
                }

                // Search deeper into the graph...
                m_pathIndex++;
                foreach (Base child in root)
                {
                    if (OnPath(child))
                    {
                        InternalEnumPath(child, startNode, endNode);
                        if (QuitEarly)
                        {
                            return;
                        }
                    }
                }
                m_pathIndex--;
                m_state = endNode(root);
            }
        }
}
