namespace JalsaTor
{
    public partial class Galerie
    {
        protected global::System.Web.UI.WebControls.Label lblJmenoGalerie;
        protected global::System.Web.UI.WebControls.SqlDataSource SqlDataSource1;
        protected global::System.Web.UI.WebControls.Repeater Repeater1;
        protected global::System.Web.UI.WebControls.SqlDataSource SqlDataSource2;
        protected global::System.Web.UI.WebControls.GridView GridView1;
        protected global::System.Web.UI.WebControls.Label lblJmenoVidea;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl YouTubePlayer;
        protected global::System.Web.UI.WebControls.SqlDataSource SqlDataSource3;
        protected global::System.Web.UI.WebControls.GridView GridView2;
    }
}
