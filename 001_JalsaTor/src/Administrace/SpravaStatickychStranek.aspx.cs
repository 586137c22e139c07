/*
 * Code-behind whose Page_Load is empty, so all of the page's behaviour comes from the GridView1
 * and SqlDataSource1 controls.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

namespace JalsaTor.Administrace
{
    public partial class SpravaStatickychStranek : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {

        }
    }
}
