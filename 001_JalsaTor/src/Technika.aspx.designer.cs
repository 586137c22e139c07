namespace JalsaTor
{
    public partial class Technika
    {
        protected global::System.Web.UI.WebControls.SqlDataSource SqlDataSource1;
        protected global::System.Web.UI.WebControls.Repeater Repeater1;
    }
}
