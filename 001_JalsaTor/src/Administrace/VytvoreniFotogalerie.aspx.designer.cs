namespace JalsaTor.Administrace
{
    public partial class VytvoreniFotogalerie
    {
        protected global::System.Web.UI.WebControls.Label lblNadpisStranky;
        protected global::System.Web.UI.WebControls.TextBox txtNazevFotogalerie;
        protected global::System.Web.UI.WebControls.CheckBox chkbxPriraditKRally;
        protected global::System.Web.UI.WebControls.Label lblPriraditKRally;
        protected global::System.Web.UI.WebControls.DropDownList ddlVyberRally;
        protected global::System.Web.UI.WebControls.Label lblNazevAlba;
        protected global::System.Web.UI.WebControls.Label lblNazevAlbaZprava;
        protected global::System.Web.UI.WebControls.HiddenField hfAlbumVytvoreno;
        protected global::System.Web.UI.WebControls.HiddenField hfNazevAlba;
        protected global::System.Web.UI.WebControls.HiddenField hfNazevNeboZavod;
        protected global::System.Web.UI.WebControls.HiddenField hfZavodID;
        protected global::System.Web.UI.WebControls.HiddenField hfSeznamVsechGalerii;
        protected global::System.Web.UI.WebControls.HiddenField hfSeznamAktualneNahranychSouboru;
        protected global::System.Web.UI.WebControls.CheckBox chkbxPriraditJezdce;
        protected global::System.Web.UI.WebControls.DropDownList ddlJezdec;
        protected global::System.Web.UI.WebControls.CheckBox chkbxPriraditSpolujezdce;
        protected global::System.Web.UI.WebControls.DropDownList ddlSpolujezdec;
        protected global::System.Web.UI.WebControls.TextBox txtPoznamka;
        protected global::System.Web.UI.WebControls.Label lblTip;
        protected global::AjaxControlToolkit.AsyncFileUpload AsyncFileUpload1;
        protected global::System.Web.UI.WebControls.Label lblValidace;
        protected global::System.Web.UI.HtmlControls.HtmlTableCell BunkaPridaneFotografie1;
        protected global::System.Web.UI.HtmlControls.HtmlTableCell BunkaPridaneFotografie2;
        protected global::System.Web.UI.WebControls.HiddenField hfSmazatFotografii;
        protected global::AjaxControlToolkit.ToolkitScriptManager ToolkitScriptManager1;
        protected global::System.Web.UI.UpdatePanel UpdatePanel1;
        protected global::System.Web.UI.WebControls.Table tblVypisNahrane;
        protected global::System.Web.UI.WebControls.SqlDataSource SqlDataSource1;
        protected global::System.Web.UI.WebControls.Repeater Repeater1;
        protected global::System.Web.UI.WebControls.Button btnDokoncitNahravani;
    }
}
