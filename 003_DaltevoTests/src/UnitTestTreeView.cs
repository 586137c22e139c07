/*
 * Checks the exact markup HTreeView.Render produces: a div with the given CSS class around a ul
 * whose id is the collection id, and one li per node holding the node's text in a span and its
 * second constructor value in a hidden b.
 */
using Microsoft.VisualStudio.TestTools.UnitTesting;

namespace Daltevo.Tests
{
    [TestClass]
    public class UnitTestTreeView
    {

        [TestMethod()]
        public void Render_MultiLevelSingleNode_MarkupListItem()
        {
            string collectionID = "Editor1";
            string cssClass = "treeview";            
            var t = new HTreeView(collectionID, cssClass);

            HTreeNode childNodeA = new HTreeNode("A", "aNode");
            childNodeA.ChildNodes.Add(new HTreeNode("B", "bNode"));
            t.Nodes.Add(childNodeA);
            var actual = t.Render();
            // A node with children is a rootnode with an expand marker and a clickable span, its
            // children nested in a ul of class nodehide; a childless node gets leafnode and a
            // nonlink span.
            var expected = @"<div class=""treeview""><ul id=""Editor1""><li class=""rootnode""><b class=""nodeexpand"">&nbsp;</b><span class=""clickablenonlink""><span>A</span><b style=""display:none"">aNode</b></span><ul class=""nodehide""><li class=""leafnode""><span class=""nonlink""><span>B</span><b style=""display:none"">bNode</b></span></li></ul></li></ul></div>";
            Assert.AreEqual(actual, expected);
        }

        [TestMethod()]
        public void Render_SingleLevelSingleNode_MarkupListItem()
        {
            string collectionID = "Editor1";
            string cssClass = "treeview";
            var t = new HTreeView(collectionID, cssClass);
            // A top-level node with no children carries both rootnode and leafnode.
            t.Nodes.Add(new HTreeNode("A", "aNode"));
            var actual = t.Render();
            var expected = @"<div class=""treeview""><ul id=""Editor1""><li class=""rootnode leafnode""><span class=""nonlink""><span>A</span><b style=""display:none"">aNode</b></span></li></ul></div>";
            Assert.AreEqual(actual, expected);
        }
    }
}
