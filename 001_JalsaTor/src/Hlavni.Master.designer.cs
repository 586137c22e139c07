namespace JalsaTor
{
    public partial class Hlavni
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::System.Web.UI.WebControls.Image PartnerMichelin;
        protected global::System.Web.UI.WebControls.Image PartnerZStudio;
        protected global::System.Web.UI.WebControls.Image PartnerSkodaAuto;
        protected global::System.Web.UI.WebControls.HyperLink lnkVlajkaVelkaBritanie;
        protected global::System.Web.UI.WebControls.HyperLink lnkVlajkaNemecko;
        protected global::System.Web.UI.WebControls.HyperLink lnkVlajkaPolsko;
        protected global::System.Web.UI.WebControls.HyperLink lnkNaUvod;
        protected global::System.Web.UI.WebControls.ContentPlaceHolder ContentPlaceHolder1;
        protected global::System.Web.UI.WebControls.LoginView LoginView1;
    }
}
