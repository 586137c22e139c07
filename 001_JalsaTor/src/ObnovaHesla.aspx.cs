/*
 * Code-behind for a password recovery page; Page_Load is empty and all of the work is done by the
 * PasswordRecovery1 control.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

namespace JalsaTor
{
    public partial class ObnovaHesla : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {

        }
    }
}
