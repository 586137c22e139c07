namespace JalsaTor.Administrace
{
    public partial class NastaveniUzivatele
    {
        protected global::System.Web.UI.WebControls.LoginName LoginName1;
        protected global::System.Web.UI.WebControls.Label lblEmail;
        protected global::System.Web.UI.WebControls.Label lblRole;
        protected global::System.Web.UI.WebControls.Label lblDoplnujiInformace;
        protected global::System.Web.UI.WebControls.Label lblJmeno;
        protected global::System.Web.UI.WebControls.Label lblPrijmeni;
    }
}
