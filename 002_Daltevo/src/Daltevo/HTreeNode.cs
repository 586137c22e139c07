namespace Daltevo
{
    /// <summary>
    /// Represents a node of a HTreeView control.
    /// It is recommended that you use the AddNode methods to programmatically populate a HTreeView control.
    /// </summary>
    public class HTreeNode
    {
        // Definitions ------------------------------

        #region Fields

        private HTreeNodeCollection _childNodes;
        /// <summary>
        /// Parent-selection styling in HTreeView reads this link. Adding a node to ChildNodes
        /// leaves it unchanged, because HTreeNodeCollection adds no logic on insert.
        /// </summary>
        private HTreeNode _parent;

        #endregion

        #region Constructors

        /// <summary>
        /// Default Constructor
        /// </summary>
        public HTreeNode()
        {
        }

        /// <summary>
        /// Constructor that takes a text
        /// </summary>
        public HTreeNode(string text)
        {
            // Value stays null here. HTreeView then writes an empty hidden element for it.
            this.Text = text;
        }

        /// <summary>
        /// Constructor that takes text and a value
        /// </summary>
        /// <param name="text"></param>
        /// <param name="value"></param>
        public HTreeNode(string text, string value)
        {
            // Both strings are stored as given, null included. They are written into the markup
            // without change.
            this.Text = text;
            this.Value = value;
        }

        #endregion

        // Properties -------------------------------


        #region Checked

        /// <summary>Gets or sets a value indicating whether the node has been checked.</summary>
        /// <returns>true if the check box next to the node is checked; otherwise, false.</returns>
        /// <filterpriority>2</filterpriority>
        public bool Checked { get; set; }

        #endregion

        #region ChildNodes

        /// <summary>Gets the child nodes of the System.Web.UI.WebControls.TreeNode node.</summary>
        /// <returns>A System.Web.UI.WebControls.TreeNodeCollection of child nodes that belong to the node.</returns>
        /// <filterpriority>1</filterpriority>
        public HTreeNodeCollection ChildNodes
        {
            // Created lazily on first read, so ChildNodes never returns null. Merely reading it
            // gives a node that had none an empty collection, and HTreeView reads it for every
            // node it renders.
            get
            {
                if (this._childNodes == null)
                {
                    this._childNodes = new HTreeNodeCollection();
                }
                return this._childNodes;
            }
        }

        #endregion

        #region Expanded

        /// <summary>Gets or sets a value indicating whether the child nodes of the System.Web.UI.WebControls.TreeNode node are displayed.</summary>
        /// <returns>true if the child nodes are displayed; otherwise, false.</returns>
        /// <filterpriority>2</filterpriority>
        public bool? Expanded { get; set; }

        #endregion

        #region Parent

        /// <summary>Gets the parent node of the System.Web.UI.WebControls.TreeNode object.</summary>
        /// <returns>A System.Web.UI.WebControls.TreeNode object that represents the parent node of the TreeNode node.</returns>
        /// <filterpriority>1</filterpriority>
        public HTreeNode Parent
        {
            get
            {
                return this._parent;
            }
            // Internal, so outside code can read the link but cannot rewire it.
            internal set
            {
                this._parent = value;
            }
        }

        #endregion

        #region Selected

        /// <summary>
        /// Gets or sets a value indicating whether the HTreeNode object is selected.
        /// </summary>
        /// <returns>true if the node is selected; otherwise, false.</returns>
        /// <filterpriority>2</filterpriority>
        public bool Selected { get; set; }

        #endregion

        #region Text

        /// <summary>Gets or sets the text label for the HTreeNode node.</summary>
        /// <returns>The text label for the HTreeNode node. The default value is an empty string ("").</returns>
        /// <filterpriority>1</filterpriority>
        public string Text { get; set; }

        #endregion

        #region ToolTip

        /// <summary>Gets or sets the ToolTip text for the System.Web.UI.WebControls.TreeNode object.</summary>
        /// <returns>The ToolTip text for the System.Web.UI.WebControls.TreeNode object.</returns>
        /// <filterpriority>1</filterpriority>
        public string ToolTip { get; set; }

        #endregion

        #region Value

        /// <summary>Gets or sets a non-displayed value to use when storing data related to the HTreeNodeHDB object.</summary>
        /// <returns>The non-displayed value for the System.Web.UI.WebControls.TreeNode object. The default value is an empty string ("").</returns>
        /// <filterpriority>1</filterpriority>
        public string Value { get; set; }

        #endregion

        // Methods ----------------------------------

        #region Collapse

        /// <summary>
        /// Collapses the tree node.
        /// </summary>
        /// <example>
        /// This code example demonstrates the Collapse method with the rest of the HTreeNode
        /// members. For a complete listing, see the HTreeNode Class Members topic.
        /// <code>
        ///    HTreeNode node = new HTreeNode("root");
        ///    node.ChildNodes.Add(new HTreeNode("Node1"));
        ///    node.ChildNodes.Add(new HTreeNode("Node2"));
        ///    node.ChildNodes.Add(new HTreeNode("Node3"));
        ///    node.Collapse();
        /// 
        ///    textBox1.Text = "Child nodes count: " +
        ///                                node.ChildNodes.Count.ToString() +
        ///                                ". Is node expanded: " +
        ///                                node.Expanded.ToString();
        /// 
        /// </code>
        /// The following is the output if a root node with three child nodes is collapsed.
        /// <code>
        /// Child nodes count: 3. Is node expanded: false
        /// </code>
        /// </example>
        public void Collapse()
        {
            // Affects only this node; the children keep their own Expanded values. Expanded is
            // nullable, and HTreeView treats null the same as false: the child list gets nodehide
            // and the expander gets nodeexpand.
            this.Expanded = false;
        }

        #endregion

        #region CollapseAll

        /// <summary>
        /// Collapses all the child nodes of the current node.
        /// </summary>
        /// <example>
        /// This code example demonstrates the CollapseAll method with the rest of the HTreeNode
        /// members. For a complete listing, see the HTreeNode Class Members topic.
        /// <code>
        ///    HTreeNode node = new HTreeNode("root");
        ///    node.ChildNodes.Add(new HTreeNode("Node1"));
        ///    node.ChildNodes.Add(new HTreeNode("Node2"));
        ///    node.ChildNodes.Add(new HTreeNode("Node3"));
        /// 
        ///    // Collapses the root node and all the child nodes.
        ///    node.CollapseAll();
        /// 
        ///    textBox1.Text =
        ///       "Child nodes: " + node.ChildNodes.Count.ToString() +
        ///       ". Is node expanded: " + node.Expanded.ToString();
        /// </code>
        /// The following is the output if a root node and all its child nodes are
        /// collapsed.
        /// <code>
        /// Child nodes: 3.Is node expanded: false
        /// </code>
        /// </example>
        public void CollapseAll()
        {
            // Covers the whole subtree. For a root with child A that has child A1, the root, A and
            // A1 all end up false, with no null left anywhere.
            SetExpandedRecursive(false);
        }

        #endregion

        #region Expand

        /// <summary>
        /// Expands the tree node.
        /// </summary>
        /// <example>
        /// This code example demonstrates the Expand method with the rest of the HTreeNode
        /// members. For a complete listing, see the HTreeNode Class Members topic.
        /// <code>
        ///    HTreeNode node = new HTreeNode("root");
        ///    node.ChildNodes.Add(new HTreeNode("Node1"));
        ///    node.ChildNodes.Add(new HTreeNode("Node2"));
        ///    node.ChildNodes.Add(new HTreeNode("Node3"));
        ///    node.Expand();
        /// 
        ///    textBox1.Text = "Is node expanded: " +
        ///                     node.Expanded.ToString() +
        ///                     ". Child nodes count: " +
        ///                     node.ChildNodes.Count.ToString();
        /// </code>
        /// The following is the output after you expand a root node with three child nodes.
        /// <code>
        /// Is node expanded: true. Child nodes count: 3
        /// </code>
        /// </example>
        public void Expand()
        {
            // Affects only this node, so a deeper list still renders hidden unless its own node is
            // expanded as well.
            this.Expanded = true;
        }

        #endregion

        #region ExpandAll

        /// <summary>
        /// Expands all the child nodes of the current node.
        /// </summary>
        /// <example>
        /// This code example demonstrates the ExpandAll method with the rest of the HTreeNode
        /// members. For a complete listing, see the HTreeNode Class Members topic.
        /// <code>
        ///    HTreeNode node = new HTreeNode("root");
        ///    node.ChildNodes.Add(new HTreeNode("Node1"));
        ///    node.ChildNodes.Add(new HTreeNode("Node2"));
        ///    node.ChildNodes.Add(new HTreeNode("Node3"));
        /// 
        ///    // Expands the root node and all the child nodes.
        ///    node.ExpandAll();
        /// 
        ///    textBox1.Text =
        ///    "Child nodes: " + node.ChildNodes.Count.ToString() +
        ///    ". Is node expanded: " + node.Expanded.ToString();
        /// </code>
        /// The following is the output if a root node and all its child nodes are
        /// selected.
        /// <code>
        /// Child nodes: 3. Is node expanded: true
        /// </code>
        /// </example>
        public void ExpandAll()
        {
            // Sets true on every descendant, so HTreeView renders every nested list without the
            // nodehide class.
            SetExpandedRecursive(true);
        }

        #endregion

        #region SetExpandedRecursive

        /// <summary>
        /// Depth first, one stack frame per level. It assumes the nodes form a tree: a node that
        /// appears inside its own subtree would recurse without end.
        /// </summary>
        private void SetExpandedRecursive(bool value)
        {
            this.Expanded = value;

            // Set the child nodes too.
            if (this.ChildNodes.Count > 0)
            {
                for (int i = 0; i < ChildNodes.Count; i++)
                {
                    // The recursion goes through ChildNodes, which also gives each visited leaf an
                    // empty collection.
                    this.ChildNodes[i].SetExpandedRecursive(value);
                }
            }
        }

        #endregion
    }
}
