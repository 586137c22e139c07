using System.Web.UI.WebControls;

namespace Daltevo
{
    /// <summary>
    /// Offers the IDs of the page's controls for a TargetControl property in the designer.
    /// </summary>
    public class AssociatedHyperLinkConverter : ControlIDConverter
    {
    }
}
