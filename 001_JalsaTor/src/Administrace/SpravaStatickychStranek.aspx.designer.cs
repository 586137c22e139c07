namespace JalsaTor.Administrace
{
    public partial class SpravaStatickychStranek
    {
        protected global::System.Web.UI.WebControls.SqlDataSource SqlDataSource1;
        protected global::System.Web.UI.WebControls.GridView GridView1;
    }
}
