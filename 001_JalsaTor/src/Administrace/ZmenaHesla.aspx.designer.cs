namespace JalsaTor.Administrace
{
    public partial class ZmenaHesla
    {
        protected global::System.Web.UI.WebControls.Label lblNadpisStranky;
        protected global::System.Web.UI.WebControls.ChangePassword ChangePassword1;
    }
}
