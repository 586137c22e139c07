/*
 * Manages photo galleries through two grid and data source pairs. When a gallery row is deleted,
 * its folder under Galerie in the application's physical path is removed as well. While the first
 * grid binds, each row's bound assignment value is shown as a checkbox with no caption.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

using System.IO;

namespace JalsaTor.Administrace
{
    public class SpravaFotogalerii : System.Web.UI.Page
    {
        protected SqlDataSource SqlDataSource1;
        protected GridView GridView1;
        protected SqlDataSource SqlDataSource2;
        protected GridView GridView2;

        protected void Page_Load(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Runs before the data source deletes the record, so the folder name can still be read
        /// from the row's Slozka data key; if the folder does not exist, nothing is removed.
        /// </summary>
        protected void GridView1_RowDeleting(object sender, GridViewDeleteEventArgs e)
        {
            //smaže složku, včetně fotek
            string folderName = GridView1.DataKeys[e.RowIndex]["Slozka"].ToString();

            if (Directory.Exists(Request.PhysicalApplicationPath + "Galerie\\" + folderName))
            {
                // Directory.Delete with recursive=true removes the photos and "miniatury" with them.
                Directory.Delete(Request.PhysicalApplicationPath + "Galerie\\" + folderName, true);
            }
        }

        protected void GridView1_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            if (e.Row.RowType == DataControlRowType.DataRow)
            {
                CheckBox chckbxJePrirazen = (CheckBox)e.Row.FindControl("chkbxJePrirazen");

                // The bound value arrives in the checkbox Text: "0" or empty means unchecked, and
                // any other value means checked; e.g. "3" gives a ticked box.
                if ((chckbxJePrirazen.Text == "0") || (chckbxJePrirazen.Text.Length == 0))
                {
                    chckbxJePrirazen.Checked = false;
                    // Clearing Text stops the raw value from rendering as the checkbox caption.
                    chckbxJePrirazen.Text = null;
                }
                else
                {
                    chckbxJePrirazen.Checked = true;
                    chckbxJePrirazen.Text = null;
                }
            }
        }
    }
}
