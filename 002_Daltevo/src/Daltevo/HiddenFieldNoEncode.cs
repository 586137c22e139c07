/*
 * Renders a hidden input like the standard hidden field but writes its value attribute without
 * HTML encoding; it checks the server form, registers event validation, then adds the type, name,
 * id and value attributes.
 */
namespace Daltevo
{
    using System;
    using System.ComponentModel;
    using System.Web.UI;
    using System.Web.UI.WebControls;

    [ToolboxItem(false)]
    internal class HiddenFieldNoEncode : System.Web.UI.WebControls.HiddenField
    {
        protected override void Render(HtmlTextWriter writer)
        {
            string uniqueID = this.UniqueID;
            if (base.Page != null)
            {
                base.Page.VerifyRenderingInServerForm(this);
                // Registering the UniqueID lets postbacks from this field pass event validation.
                base.Page.ClientScript.RegisterForEventValidation(uniqueID);
            }
            writer.AddAttribute(HtmlTextWriterAttribute.Type, "hidden");
            if (uniqueID != null)
            {
                writer.AddAttribute(HtmlTextWriterAttribute.Name, uniqueID);
            }
            if (base.ID != null)
            {
                writer.AddAttribute(HtmlTextWriterAttribute.Id, base.ClientID);
            }
            string text = base.Value;
            // An empty value leaves out the value attribute entirely.
            if (text.Length > 0)
            {
                // Passing false writes the text as-is, without encoding.
                writer.AddAttribute(HtmlTextWriterAttribute.Value, text, false);
            }
            writer.RenderBeginTag(HtmlTextWriterTag.Input);
            writer.RenderEndTag();
        }
    }
}
