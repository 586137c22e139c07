namespace JalsaTor.Administrace
{
    public partial class SpravaUzivatelu
    {
        protected global::System.Web.UI.WebControls.RadioButtonList rblSkrytZobrazit;

        protected global::System.Web.UI.WebControls.GridView GridView1;
    }
}
