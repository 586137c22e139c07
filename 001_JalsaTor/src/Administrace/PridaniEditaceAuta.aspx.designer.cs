namespace JalsaTor.Administrace
{
    public partial class PridaniEditaceAuta
    {
        protected global::AjaxControlToolkit.ToolkitScriptManager ToolkitScriptManager1;
        protected global::System.Web.UI.WebControls.Label lblNadpisStranky;
        protected global::System.Web.UI.WebControls.SqlDataSource SqlDataSource1;
        protected global::System.Web.UI.WebControls.FormView FormView1;
    }
}
