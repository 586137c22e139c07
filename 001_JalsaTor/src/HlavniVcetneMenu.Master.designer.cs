namespace JalsaTor
{
    public partial class HlavniVcetneMenu
    {
        protected global::System.Web.UI.WebControls.ContentPlaceHolder ContentPlaceHolder1;
    }
}
