namespace JalsaTor.Administrace
{
    public partial class MojeClanky
    {
        protected global::System.Web.UI.WebControls.SqlDataSource SqlDataSource2;

        protected global::System.Web.UI.WebControls.GridView GridView2;
    }
}
