using System.Collections.Generic;

namespace Siemens.Automation.Setup.SIALib.BaseClasses
{
    /// <summary>
    /// Class represents item of the tree, which is used in <see cref="TreeElements">TreeElements</see> class
    /// </summary>
    public class TreeElement : NamedElement
    {
        /// <summary>
        /// Parent is not kept in step with Children; adding a child does not set its Parent, and
        /// the reverse is not done either.
        /// </summary>
        TreeElement m_Parent = null;
        /// <summary>
        /// The parent element
        /// </summary>
        public TreeElement Parent
        {
            get { return m_Parent; }
            set { m_Parent = value; }
        }


        /// <summary>
        /// Each element owns its own child collection; children are keyed by Name and a duplicate
        /// name throws on Add.
        /// </summary>
        TreeElements m_Children = new TreeElements();
        /// <summary>
        /// List of children
        /// </summary>
        public TreeElements Children
        {
            get { return m_Children; }
        }



        /// <summary>
        /// Standard constructor, without parameters
        /// </summary>
        public TreeElement()
            : base()
        {
        }

        /// <summary>
        /// Constructor - this element gets the provided parent
        /// </summary>
        /// <param name="parent"></param>
        public TreeElement(TreeElement parent)
        {
            // Only the link to the parent is stored; this element is not added to parent.Children.
            m_Parent = parent;
        }
    }
}
