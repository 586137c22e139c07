using System.Web.UI.Design;

namespace Daltevo
{
    /// <summary>
    /// Designer for Effects. The control renders no markup of its own, so the design surface shows
    /// a placeholder with the control's name and ID.
    /// </summary>
    public class EffectsControlDesigner : ControlDesigner
    {
        public override string GetDesignTimeHtml()
        {
            return CreatePlaceHolderDesignTimeHtml();
        }
    }
}
