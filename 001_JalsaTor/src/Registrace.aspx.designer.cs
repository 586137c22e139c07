namespace JalsaTor
{
    public partial class Registrace
    {
        protected global::System.Web.UI.WebControls.CreateUserWizard cuwRegistraceUzivatele;
        protected global::System.Web.UI.WebControls.CreateUserWizardStep CreateUserWizardStep1;
    }
}
