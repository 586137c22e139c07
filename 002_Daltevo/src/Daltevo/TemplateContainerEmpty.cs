using System.Web.UI;

namespace Daltevo
{
    /// <summary>
    /// The container UpdatePanelProgress instantiates its DisplayTemplate in.
    /// </summary>
    public class TemplateContainerEmpty : Control, INamingContainer
    {
    }
}
