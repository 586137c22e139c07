using System.Web.UI;
using System.Web.UI.WebControls;
using System.ComponentModel;

namespace Daltevo
{
    /// <summary>
    /// Subclasses the base TextBox. It does no html encoding. This
    /// is to allow html to render on the page.
    /// </summary>
    [ToolboxItem(false)]
    internal class TextBoxNoEncode : TextBox
    {
        public TextBoxNoEncode()
        {

        }

        protected override void Render(HtmlTextWriter writer)
        {
            RenderBeginTag(writer);
            // Text is written raw between the tags, so any markup in it renders as HTML.
            writer.Write(this.Text);
            RenderEndTag(writer);
        }
    }
}
