// Stands in for Koutny.Web.UI.WebControls.OptionListItem: one <option> of a
// DropDownGroupableList, standing in the group whose ID it names (or outside any group).
namespace Koutny.Web.UI.WebControls
{
    public class OptionListItem
    {
        internal OptionListItem(string text, string value, string groupId)
        {
            Text = text;
            Value = value;
            GroupID = groupId;
        }

        public string Text { get; private set; }

        public string Value { get; private set; }

        public string GroupID { get; private set; }

        /// <summary>The text, as the page puts the selected item into a message.</summary>
        public override string ToString()
        {
            return Text;
        }
    }
}
