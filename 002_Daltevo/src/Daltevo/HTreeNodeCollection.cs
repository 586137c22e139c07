/*
 * Collection of HTreeNode items with an extra lookup by node Value. The string indexer checks
 * items from first to last and returns the first whose Value matches the key under ordinal
 * case-insensitive comparison, or null when none matches or the collection is empty.
 */
using System;
using System.Collections.ObjectModel;

namespace Daltevo
{
    public class HTreeNodeCollection : Collection<HTreeNode>
    {
        // Definitions ------------------------------

        #region Constructors


        public HTreeNodeCollection()
        {
        }

        #endregion

        #region MyRegion

        public HTreeNode this[string value]
        {
            get
            {
                HTreeNode node = null;

                //Find the Node in the Collection
                for (int i = 0; i < this.Items.Count; i++)
                {
                    node = this.Items[i];

                    if (string.Equals(node.Value, value, StringComparison.OrdinalIgnoreCase))
                        return node;
                }

                return null;
            }
        }

        #endregion
    }
}
