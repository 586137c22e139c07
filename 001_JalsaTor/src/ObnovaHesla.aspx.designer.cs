namespace JalsaTor
{
    public partial class ObnovaHesla
    {
        protected global::System.Web.UI.WebControls.PasswordRecovery PasswordRecovery1;
    }
}
