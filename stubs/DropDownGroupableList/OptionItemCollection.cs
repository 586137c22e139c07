// Stands in for the item collection of Koutny.Web.UI.WebControls.DropDownGroupableList
// (its Items property): the groups and the items, in the order they were added.
using System;
using System.Collections.Generic;

namespace Koutny.Web.UI.WebControls
{
    public class OptionItemCollection
    {
        private readonly List<OptionGroupItem> groups = new List<OptionGroupItem>();
        private readonly List<OptionListItem> items = new List<OptionListItem>();

        internal List<OptionGroupItem> Groups
        {
            get { return groups; }
        }

        internal List<OptionListItem> Items
        {
            get { return items; }
        }

        public OptionGroupItem AddGroup(string text, string id)
        {
            OptionGroupItem group = new OptionGroupItem(text, id);
            groups.Add(group);
            return group;
        }

        public OptionListItem AddItem(string text, string value, string groupId)
        {
            OptionListItem item = new OptionListItem(text, value, groupId);
            items.Add(item);
            return item;
        }

        /// <summary>Every item with that value, in any group.</summary>
        public OptionListItem[] FindByValue(string value, bool ignoreCase)
        {
            StringComparison comparison = ignoreCase ? StringComparison.OrdinalIgnoreCase : StringComparison.Ordinal;
            return items.FindAll(item => String.Equals(item.Value, value, comparison)).ToArray();
        }

        public OptionGroupItem[] FindGroupByID(string id)
        {
            return groups.FindAll(group => group.ID == id).ToArray();
        }
    }
}
