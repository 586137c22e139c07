// Stands in for Koutny.Web.UI.WebControls.OptionGroupItem: one <optgroup> of a
// DropDownGroupableList.
namespace Koutny.Web.UI.WebControls
{
    public class OptionGroupItem
    {
        internal OptionGroupItem(string text, string id)
        {
            Text = text;
            ID = id;
        }

        public string Text { get; private set; }

        public string ID { get; private set; }
    }
}
