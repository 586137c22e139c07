namespace JalsaTor.Administrace
{
    public partial class HlavniVcetneAdminMenu
    {
        protected global::System.Web.UI.WebControls.ContentPlaceHolder ContentPlaceHolder1;

        protected global::System.Web.UI.WebControls.LoginView LoginView1;

        protected global::System.Web.UI.WebControls.LoginView LoginView2;

        protected global::System.Web.UI.WebControls.LoginView LoginView3;

        protected global::System.Web.UI.WebControls.LoginView LoginView4;

        protected global::System.Web.UI.WebControls.LoginView LoginView5;

        protected global::System.Web.UI.WebControls.LoginView LoginView8;

        protected global::System.Web.UI.WebControls.LoginView LoginView6;

        protected global::System.Web.UI.WebControls.LoginView LoginView7;
    }
}
