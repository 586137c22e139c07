namespace JalsaTor.Administrace
{
    public partial class SpravaJezdcuSpolujezdcu
    {
        protected global::System.Web.UI.WebControls.SqlDataSource SqlDataSource1;
        protected global::System.Web.UI.WebControls.GridView GridView1;
    }
}
