/*
 * Turns a tree of HTreeNode objects into an HTML string of nested ul and li elements inside a div.
 * Render writes the opening div, the node lists and the closing div into one StringBuilder, in
 * that order. BuildItems and BuildItem call each other down the tree, passing a depth that decides
 * between root and inner classes. Each li gets classes from the node's position, its children and
 * the selection state of the node, its descendants and its ancestors. A child list is marked
 * hidden unless its parent's Expanded is true, and node text, tooltip and Value are HTML-encoded
 * before they are written.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Text;

namespace Daltevo
{
    public class HTreeView
    {
        // Definitions ------------------------------

        #region Fields

        private string _clientID;
        /// <summary>
        /// Used as the div's class when not null or empty; otherwise RenderBeginTag falls back to
        /// "treeview".
        /// </summary>
        private string _cssSelectorClass;
        /// <summary>
        /// Created on the first read of Nodes, so the property never returns null.
        /// </summary>
        private HTreeNodeCollection _nodes;
        private bool _removeAllWhiteSpaces;
        private bool _useSpan = true;

        #endregion

        public HTreeView()
            : this(null, null)
        {
        }

        public HTreeView(string clientID, string cssSelectorClass)
        {
            _clientID = clientID;
            _cssSelectorClass = cssSelectorClass;
            this.CollapseAll();
        }

        #region ClientID

        public string ClientID
        {
            get
            {
                return _clientID;
            }
            set
            {
                _clientID = value;
            }
        }

        #endregion

        #region CssSelectorClass

        public string CssSelectorClass
        {
            get
            {
                return _cssSelectorClass;
            }
            set
            {
                _cssSelectorClass = value;
            }
        }

        #endregion

        #region Nodes

        public HTreeNodeCollection Nodes
        {
            get
            {
                if (_nodes == null)
                {
                    _nodes = new HTreeNodeCollection();
                }

                return _nodes;
            }
        }

        #endregion

        #region RemoveAllWhiteSpaces

        public bool RemoveAllWhiteSpaces
        {
            get
            {
                return _removeAllWhiteSpaces;
            }
            set
            {
                _removeAllWhiteSpaces = value;
            }
        }

        #endregion

        /// <summary>
        /// Only controls the title attribute: when false, WriteNodePlain writes no tooltip and the
        /// rest of the markup is unchanged.
        /// </summary>
        public bool UseSpan
        {
            get
            {
                return _useSpan;
            }
            set
            {
                _useSpan = value;
            }
        }

        #region CollapseAll

        /// <summary>
        /// Sets Expanded to false on every node at every level, so each nested ul renders with the
        /// nodehide class and each expander renders as nodeexpand.
        /// </summary>
        public void CollapseAll()
        {
            foreach (HTreeNode node in this.Nodes)
            {
                node.CollapseAll();
            }
        }

        #endregion

        #region ExpandAll

        /// <summary>
        /// Sets Expanded to true throughout the tree, so no nested list gets nodehide and every
        /// expander renders as nodecollapse.
        /// </summary>
        public void ExpandAll()
        {
            foreach (HTreeNode node in this.Nodes)
            {
                node.ExpandAll();
            }
        }

        #endregion

        /// <summary>
        /// The three steps must run in this order on the same builder, because the begin and end
        /// tags wrap the lists. For one childless root node and no CssSelectorClass, the result is
        /// a div with class treeview holding one ul whose only li has the class "rootnode
        /// leafnode".
        /// </summary>
        public string Render()
        {
            StringBuilder writer = new StringBuilder();

            this.RenderBeginTag(writer);
            this.RenderContents(writer);
            this.RenderEndTag(writer);

            return writer.ToString();
        }

        public virtual void RenderBeginTag(StringBuilder writer)
        {
            string cssClassName = "treeview";

            // A null or empty CssSelectorClass falls back to the fixed "treeview" class, so the
            // outer div always gets a class attribute.
            if (!String.IsNullOrEmpty(this.CssSelectorClass))
            {
                //Write Begin Div with specific Css Selector Class
                WriteBeginDiv(writer, this.CssSelectorClass);
            }
            else
            {
                //Write Begin Div with specific Css Selector Class
                WriteBeginDiv(writer, cssClassName);
            }
        }
        public virtual void RenderEndTag(StringBuilder writer)
        {
            //Write End Div
            WriteEndDiv(writer);
        }

        public void WriteBeginDiv(StringBuilder writer, string className)
        {
            writer.Append("<div");

            // An empty class name leaves the class attribute out entirely rather than writing an
            // empty one.
            if (!String.IsNullOrEmpty(className))
            {
                writer.AppendFormat(" class=\"{0}\"", className);
            }

            writer.Append(">");
        }

        public void WriteEndDiv(StringBuilder writer)
        {
            writer.Append("</div>");
        }

        /// <summary>
        /// Nothing is written for a null builder or an empty target. The value _blank, in any
        /// letter case, becomes onclick and onkeypress handlers that open the link in a new window
        /// and return false. Any other value is written as a plain target attribute.
        /// </summary>
        public void WriteTargetAttribute(StringBuilder writer, string targetValue)
        {
            if (writer != null && !String.IsNullOrEmpty(targetValue))
            {
                if (targetValue.Equals("_blank", StringComparison.OrdinalIgnoreCase))
                {
                    string blankTargetValue = "window.open(this.href, '_blank', ''); return false;";
                    writer.AppendFormat(" onclick=\"{0}\"", blankTargetValue);
                    writer.AppendFormat(" onkeypress=\"{0}\"", blankTargetValue);
                }
                else
                {
                    writer.AppendFormat(" target=\"{0}\"", targetValue);
                }
            }
        }

        protected void RenderContents(StringBuilder writer)
        {
            // Nodes is never null, so this always hands the top-level list to BuildItems as the
            // root, which gets the ClientID id and is never hidden.
            if (this.Nodes != null)
            {
                // Render the contents of this item, and it's child nodes

                this.BuildItems(Nodes, true, true, 0, writer);
            }
        }

        private void BuildItem(HTreeNode item, int depth, StringBuilder writer)
        {
            if (item != null && writer != null)
            {
                // Begin List Item Tag
                writer.Append("<li");
                // The class depends on depth, so depth must be the node's level, with 0 for
                // top-level nodes.
                writer.AppendFormat(" class=\"{0}\"", GetNodeClass(item, depth));
                writer.Append(">");

                // Only nodes with at least one child get the expander element. Reading ChildNodes
                // on a leaf allocates an empty collection for it as a side effect.
                if (IsExpandable(item))
                {
                    // Write Expander Markup
                    WriteNodeExpander(item, writer);
                }

                // Write Node
                WriteNodePlain(item, writer);

                if (HasChildren(item))
                {
                    // increment level & write children if necessary
                    depth++;
                    // Children are rendered one level deeper, and their ul gets nodehide unless
                    // Expanded is true. A null Expanded counts as collapsed, so the children of a
                    // never-expanded node start hidden.
                    this.BuildItems(item.ChildNodes, false, (item.Expanded.HasValue && item.Expanded.Value) ? true : false, depth, writer);
                }

                writer.Append("</li>");
            }
        }

        private void BuildItems(HTreeNodeCollection items, bool isRoot, bool isExpanded, int depth, StringBuilder writer)
        {
            // An empty collection writes no ul at all, so leaves produce no empty list.
            if (items.Count > 0)
            {
                // Begin UL tag
                writer.Append("<ul");
                if (isRoot)
                {
                    // A null ClientID is formatted as an empty string, which gives an empty id
                    // value.
                    writer.AppendFormat(" id=\"{0}\"", this.ClientID);
                }

                if (!isExpanded)
                {
                    writer.AppendFormat(" class=\"{0}\"", "nodehide");
                }

                writer.Append(">");

                foreach (HTreeNode node in items)
                {
                    // Build this item and child items
                    this.BuildItem(node, depth, writer);
                }

                // End UL tag
                writer.Append("</ul>");
            }
        }

        private void ClearSelectedNode(HTreeNodeCollection nodes)
        {
            if (nodes != null)
            {
                foreach (HTreeNode node in nodes)
                {
                    if (node.Selected)
                    {
                        //Clear the Node
                        node.Selected = false;
                    }

                    if (node.ChildNodes != null)
                    {
                        //Clear Selected node on Child node under recursive calls until eend of tree reached
                        ClearSelectedNode(node.ChildNodes);
                    }
                }
            }
        }

        /// <summary>
        /// Builds the li class from a position part (rootnode, rootnode leafnode, parentnode or
        /// leafnode) and at most one selection suffix. The suffix is checked in this order: own
        /// selection, then a selected descendant, then a selected ancestor. Example: a depth-2 node
        /// with children, with a selected grandparent and nothing selected below it, gets
        /// "parentnode parentnodeselected".
        /// </summary>
        private string GetNodeClass(HTreeNode item, int depth)
        {
            string returnCssClass = "leafnode";

            // Get parent or leaf node class

            if (item != null)
            {
                // Set the top node (0) as "rootnode"
                if (depth == 0)
                {
                    if (IsExpandable(item))
                    {
                        returnCssClass = "rootnode";
                    }
                    else
                    {
                        // A childless top-level node is marked as both root and leaf.
                        returnCssClass = "rootnode leafnode";
                    }
                }
                else
                {
                    // If this node has children, set it's class as "parentnode"
                    if (IsExpandable(item))
                    {
                        returnCssClass = "parentnode";
                    }
                }

                // Check for 'selected' state
                // -> 'selected' state
                if (item.Selected)
                {
                    returnCssClass = returnCssClass + " nodeselected";
                }
                else if (IsChildNodeSelected(item))
                {
                    returnCssClass = returnCssClass + " childnodeselected";
                }
                else if (IsParentNodeSelected(item))
                {
                    returnCssClass = returnCssClass + " parentnodeselected";
                }
            }

            return returnCssClass;
        }

        private bool HasChildren(HTreeNode item)
        {
            bool returnValue = false;
            if (item != null && item.ChildNodes != null)
            {
                returnValue = item.ChildNodes.Count > 0;
            }

            return returnValue;
        }

        /// <summary>
        /// Searches every descendant depth-first, not just the direct children, and stops at the
        /// first selected one.
        /// </summary>
        private bool IsChildNodeSelected(HTreeNode item)
        {
            bool returnValue = false;

            if (item != null && item.ChildNodes != null)
            {
                returnValue = IsChildNodeSelected(item.ChildNodes);
            }

            return returnValue;
        }

        private bool IsChildNodeSelected(HTreeNodeCollection nodes)
        {
            bool returnValue = false;

            if (nodes != null)
            {
                foreach (HTreeNode node in nodes)
                {
                    if (node.Selected || IsChildNodeSelected(node.ChildNodes))
                    {
                        returnValue = true;
                        break;
                    }
                }
            }

            return returnValue;
        }

        /// <summary>
        /// Expandability is defined purely as having children; the Expanded flag plays no part.
        /// </summary>
        private bool IsExpandable(HTreeNode item)
        {
            return HasChildren(item);
        }

        /// <summary>
        /// Walks the Parent chain upward and stops at the first selected ancestor or at a node
        /// whose Parent is null. HTreeNodeCollection.Add does not set Parent, so this only finds
        /// ancestors for nodes whose Parent was assigned.
        /// </summary>
        private bool IsParentNodeSelected(HTreeNode item)
        {
            bool returnValue = false;

            if (item != null && item.Parent != null)
            {
                if (item.Parent.Selected)
                {
                    returnValue = true;
                }
                else
                {
                    returnValue = IsParentNodeSelected(item.Parent);
                }
            }

            return returnValue;
        }

        /// <summary>
        /// add node markup that lets the user click to expand or collapse the child node ul
        /// </summary>
        /// <param name="item">item to build expander for</param>
        /// <param name="writer"></param>
        private void WriteNodeExpander(HTreeNode item, StringBuilder writer)
        {
            writer.Append("<b");
            // The class follows the current state: nodecollapse when Expanded is true, and
            // nodeexpand when it is false or null.
            writer.AppendFormat(" class=\"{0}\"", (item.Expanded.HasValue && item.Expanded.Value) ? "nodecollapse" : "nodeexpand");
            writer.Append(">");
            writer.Append("&nbsp;");
            writer.Append("</b>");
        }

        /// <summary>
        /// Write node markup that lets the user click navigate to the node href
        /// </summary>
        /// <param name="item">item to build node for</param>
        /// <param name="writer"></param>
        private void WriteNodePlain(HTreeNode item, StringBuilder writer)
        {
            writer.Append("<span");
            // Nodes with children get clickablenonlink and leaves get nonlink, using the same
            // expandability rule as BuildItem.
            if (IsExpandable(item))
            {
                writer.AppendFormat(" class=\"{0}\"", "clickablenonlink");
            }
            else
            {
                writer.AppendFormat(" class=\"{0}\"", "nonlink");
            }

            bool renderAsSpan = UseSpan;

            // write tooltip if there is one
            if (renderAsSpan && !String.IsNullOrEmpty(item.ToolTip))
            {
                writer.AppendFormat(" title=\"{0}\"", WebUtility.HtmlEncode(item.ToolTip));
            }
            writer.Append(">");

            // Text is HTML-encoded, so markup in a node label is shown as text rather than parsed.
            string linkTextForSpanOrAnchor = WebUtility.HtmlEncode(item.Text);

            writer.Append("<span");
            writer.Append(">");
            writer.Append(linkTextForSpanOrAnchor);
            writer.Append("</span>");

            // write a hidden inner span with the node value
            writer.Append("<b");
            // Value is written inside a hidden b element after the label, so it is present in the
            // markup but not displayed.
            writer.AppendFormat(" style=\"{0}\"", "display:none");
            writer.Append(">");
            writer.Append(WebUtility.HtmlEncode(item.Value));
            writer.Append("</b>");
            writer.Append("</span>");
        }

    }
}
