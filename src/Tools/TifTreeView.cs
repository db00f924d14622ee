/*
 * Exposes a tree view's nodes to accessibility clients as one flat, depth-first list. TifTreeView
 * installs TifTreeViewAccessibleObject, whose GetChild indexes that list and returns each
 * TifTreeNode's own TifTreeNodeAccessibleObject. A TifTreeNode is created with its accessible
 * object, binds it to itself, and forwards every IAccessible call to it. The accessible object
 * reads state, bounds, depth and actions from the live node, and GetNodeId finds its place in the
 * flat list so Next and Previous can step across levels. Plain TreeNode items are counted but
 * reported as null.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;

namespace Siemens.Automation.Setup.SIALib.Tools
{
    public class TifTreeView : TreeView
    {
        /// <summary>
        /// GetNodeId casts the tree's AccessibilityObject to this type, so flat indexing only works
        /// in a tree that returns it.
        /// </summary>
        protected override AccessibleObject CreateAccessibilityInstance()
        {
            return new TifTreeViewAccessibleObject(this);
        }
    }

    public class TifTreeViewAccessibleObject : System.Windows.Forms.Control.ControlAccessibleObject
    {
        private static object s_SyncRoot = new object();
        private TreeView m_tree;

        public TifTreeViewAccessibleObject(TreeView owner)
            : base(owner)
        {
            m_tree = owner;
        }

        /// <summary>
        /// Rebuilt on every read, so each GetChild or GetNodeId call walks the whole tree. Order is
        /// preorder: roots A (children A1, A2) and B give [A, A1, A2, B].
        /// </summary>
        public List<TreeNode> AllNodes
        {
            get
            {
                List<TreeNode> nodes = new List<TreeNode>();
                AddNodesToListRecursive(nodes, m_tree.Nodes);
                return nodes;
            }
        }

        private void AddNodesToListRecursive(List<TreeNode> list, TreeNodeCollection nodes)
        {
            if (list == null) list = new List<TreeNode>();
            foreach (TreeNode node in nodes)
            {
                list.Add(node);
                // Children of collapsed nodes are listed too, so a node's index does not change
                // when branches expand or collapse.
                if (node.Nodes.Count > 0)
                {
                    AddNodesToListRecursive(list, node.Nodes);
                }
            }
        }

        public override AccessibleObject GetChild(int index)
        {
            List<TreeNode> nodes = AllNodes;
            // Out-of-range indexes and plain TreeNode items return null; Previous from the first
            // node, for instance, asks for index -1.
            if (index >= 0 && index < nodes.Count)
            {
                TifTreeNode tifTreeNode = nodes[index] as TifTreeNode;

                if (tifTreeNode != null)
                {
                    return tifTreeNode.AccessibleObject;
                }
            }

            return null;
        }

        public override int GetChildCount()
        {
            // Counts nodes in all subtrees, matching the length of AllNodes, so valid indexes run
            // from 0 to count minus one.
            return m_tree.GetNodeCount(true);
        }
    }

    public class TifTreeNodeAccessibleObject : AccessibleObject
    {
        /// <summary>
        /// Set by Initialize rather than the constructor; the members below dereference it, so
        /// Initialize must run first, as the TifTreeNode constructor does.
        /// </summary>
        private TifTreeNode m_Node;
        private string m_Name;

        public TifTreeNode TifNode
        {
            get 
            {
                return m_Node;
            }
        }

        public TifTreeNodeAccessibleObject() : base()
        {
        }

        public void Initialize(TifTreeNode nod)
        {
            m_Node = nod;
        }

        public int GetNodeId()
        {
            // m_Node.TreeView is null until the node is added to a tree, so this needs an attached
            // node; a tree with another accessible object gives -1.
            TifTreeViewAccessibleObject tifTree = (m_Node.TreeView.AccessibilityObject as TifTreeViewAccessibleObject);
            if (tifTree != null)
            {
                // In [A, A1, A2, B], A1 gets 1.
                return tifTree.AllNodes.IndexOf(m_Node);
            }

           return -1;
        }

        public override AccessibleObject Navigate(AccessibleNavigation navdir)
        {
            TifTreeNode tifTreeNodeForNavigating;
            // Up and Down move between siblings, Left to the parent, Right to the first child; a
            // missing target or plain TreeNode yields null.
            switch (navdir)
            {
                case AccessibleNavigation.Down:
                    tifTreeNodeForNavigating = m_Node.NextNode as TifTreeNode;
                    if (tifTreeNodeForNavigating != null) return tifTreeNodeForNavigating.AccessibleObject;
                    break;
                case AccessibleNavigation.Up:
                    tifTreeNodeForNavigating = m_Node.PrevNode as TifTreeNode;
                    if (tifTreeNodeForNavigating != null) return tifTreeNodeForNavigating.AccessibleObject;
                    break;
                case AccessibleNavigation.Left:
                    tifTreeNodeForNavigating = m_Node.Parent as TifTreeNode;
                    if (tifTreeNodeForNavigating != null) return tifTreeNodeForNavigating.AccessibleObject;
                    break;
                case AccessibleNavigation.Right:
                    if (m_Node.Nodes != null && m_Node.Nodes.Count > 0)
                    {
                        tifTreeNodeForNavigating = m_Node.Nodes[0] as TifTreeNode;
                        if (tifTreeNodeForNavigating != null) return tifTreeNodeForNavigating.AccessibleObject;
                    }
                    break;
                case AccessibleNavigation.Next:
                    // Next and Previous follow the flat list across levels: from A2 (index 2) Next
                    // returns B (index 3); from B, index 4 is out of range and gives null.
                    return m_Node.TreeView.AccessibilityObject.GetChild(GetNodeId() + 1);
                case AccessibleNavigation.Previous:
                    return m_Node.TreeView.AccessibilityObject.GetChild(GetNodeId() - 1);
                default:
                    break;
            }

            return null;
        }

        public override string Value
        {
            get
            {
                // Reports depth: root nodes give "0", their children "1"; writes are ignored.
                return m_Node.Level.ToString();
            }
            set
            {
            }
        }

        public override string DefaultAction
        {
            get
            {
                // Leaves have no default action, and DoDefaultAction does nothing for them.
                if (m_Node.Nodes.Count > 0)
                {
                    if (m_Node.IsExpanded)
                    {
                        return "Collapse";
                    }
                    else
                    {
                        return "Expand";
                    }
                }
                else
                {
                    return null;
                }
            }
        }

        public override void DoDefaultAction()
        {
            // Toggles expansion, matching the verb DefaultAction reports for the current state.
            if (m_Node.Nodes.Count > 0)
            {
                if (m_Node.IsExpanded)
                {
                    m_Node.Collapse();
                }
                else
                {
                    m_Node.Expand();
                }
            }
        }

        public override AccessibleStates State
        {
            get 
            {
                // Selectable is always set; a node with IsVisible false gets only Invisible added,
                // with no expansion or selection flags.
                AccessibleStates states = AccessibleStates.Selectable;
                if (m_Node.IsVisible)
                {
                    if (m_Node.Nodes.Count > 0)
                    {
                        if (m_Node.IsExpanded)
                            states |= AccessibleStates.Expanded;
                        else
                            states |= AccessibleStates.Collapsed;
                    }
                    if (m_Node.IsSelected)
                    {
                        states |= AccessibleStates.Selected;
                        // Focused is added only for the selected node and only while the tree
                        // itself has keyboard focus.
                        if (m_Node.TreeView.Focused)
                        {
                            states |= AccessibleStates.Focused;
                        }
                    }
                }
                else
                {
                    states |= AccessibleStates.Invisible;
                }
                return states;
            }
        }

        /// <summary>
        /// Nodes are leaves here; every node hangs directly off the tree's flat child list.
        /// </summary>
        public override AccessibleObject GetChild(int index)
        {
            return null;
        }

        public override int GetChildCount()
        {
            return 0;
        }

        public override Rectangle Bounds
        {
            get 
            {
                // Node bounds are in the tree's client coordinates and are converted to screen
                // ones: a node at (10, 20) in a tree whose client origin is at screen (100, 200)
                // reports (110, 220).
                Point p = m_Node.TreeView.PointToScreen(new Point(m_Node.Bounds.Left, m_Node.Bounds.Top));
                return new Rectangle(p, m_Node.Bounds.Size);
            }
        }

        public override string Description
        {
            get
            {
                // Uses the same "Text=" prefix that TifLib writes into control descriptions.
                return String.Format("Text={0}", m_Node.Text);
            }
        }

        public override AccessibleObject Parent
        {
            get
            {
                // Even nested nodes report the tree as parent, matching the flat child list.
                return m_Node.TreeView.AccessibilityObject;
            }
        }

        public override string Name
        {
            get
            {
                // Holds the name given to the TifTreeNode constructor or set later; it is not
                // taken from the node's text.
                return m_Name;
            }
            set
            {
                m_Name = value;
            }
        }

        public override AccessibleRole Role
        {
            get
            {
                return AccessibleRole.OutlineItem;
            }
        }
    }

    public class TifTreeNode : TreeNode, Accessibility.IAccessible
    {
        private TifTreeNodeAccessibleObject m_AccObject;
        /// <summary>
        /// Same object as m_AccObject, held as the IAccessible interface so calls reach that
        /// interface's implementation.
        /// </summary>
        private Accessibility.IAccessible m_Iface;

        public AccessibleObject AccessibleObject
        {
            get
            {
                return m_AccObject;
            }
        }

        /// <summary>
        /// Each node needs its own accessible object: Initialize points it at this node, so sharing
        /// one between nodes would leave it bound to the last.
        /// </summary>
        public TifTreeNode(TifTreeNodeAccessibleObject accObject, string accessibleName)
            : base()
        {
            m_AccObject = accObject;
            m_Iface = m_AccObject;
            m_AccObject.Initialize(this);
            m_AccObject.Name = accessibleName;
        }

        #region IAccessible Members

        public string AccessibleName
        {
            get
            {
                return m_AccObject.Name;
            }
            set
            {
                // Child id 0 addresses the accessible object itself, so this sets the same Name
                // the getter reads.
                m_Iface.set_accName(0, value);
            }
        }

        public AccessibleRole AccessibleRole
        {
            get
            {
                return m_AccObject.Role;
            }
        }

        public int accChildCount
        {
            get 
            {
                // Reaches GetChildCount through the interface, which returns 0 for these nodes.
                return m_Iface.accChildCount;
            }
        }

        public void accDoDefaultAction(object varChild)
        {
            // This and each following member pass their arguments straight to the accessible
            // object, so behaviour changes belong there.
            m_Iface.accDoDefaultAction(varChild);
        }

        public object accFocus
        {
            get 
            {
                return m_Iface.accFocus;
            }
        }

        public object accHitTest(int xLeft, int yTop)
        {
            return m_Iface.accHitTest(xLeft, yTop);
        }

        public void accLocation(out int pxLeft, out int pyTop, out int pcxWidth, out int pcyHeight, object varChild)
        {
            m_Iface.accLocation(out pxLeft, out pyTop, out pcxWidth, out pcyHeight, varChild);
        }

        public object accNavigate(int navDir, object varStart)
        {
            return m_Iface.accNavigate(navDir, varStart);
        }

        public object accParent
        {
            get 
            {
                return m_Iface.accParent;
            }
        }

        public void accSelect(int flagsSelect, object varChild)
        {
            m_Iface.accSelect(flagsSelect, varChild);
        }

        public object accSelection
        {
            get 
            {
                return m_Iface.accSelection; 
            }
        }

        public object get_accChild(object varChild)
        {
            return m_Iface.get_accChild(varChild);
        }

        public string get_accDefaultAction(object varChild)
        {
            return m_Iface.get_accDefaultAction(varChild);
        }

        public string get_accDescription(object varChild)
        {
            return m_Iface.get_accDescription(varChild);
        }

        public string get_accHelp(object varChild)
        {
            return m_Iface.get_accHelp(varChild);
        }

        public int get_accHelpTopic(out string pszHelpFile, object varChild)
        {
            return m_Iface.get_accHelpTopic(out pszHelpFile, varChild);
        }

        public string get_accKeyboardShortcut(object varChild)
        {
            return m_Iface.get_accKeyboardShortcut(varChild);
        }

        public string get_accName(object varChild)
        {
            return m_Iface.get_accName(varChild);
        }

        public object get_accRole(object varChild)
        {
            return m_Iface.get_accRole(varChild);
        }

        public object get_accState(object varChild)
        {
            return m_Iface.get_accState(varChild);
        }

        public string get_accValue(object varChild)
        {
            return m_Iface.get_accValue(varChild);
        }

        public void set_accName(object varChild, string pszName)
        {
            m_Iface.set_accName(varChild, pszName);
        }

        public void set_accValue(object varChild, string pszValue)
        {
            m_Iface.set_accValue(varChild, pszValue);
        }

        #endregion
    }
}
