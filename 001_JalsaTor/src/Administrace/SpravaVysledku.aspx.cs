/*
 * Code-behind for a page with two grids: GridView2 over SqlDataSource2 works on Zavod rows, and
 * GridView1 over SqlDataSource1 shows results. GridView2 row commands insert a new Zavod row, or
 * delete one and fall back to disabling it. The insert inputs are read from the footer row, or
 * from the empty-data row when the grid is empty. Type codes become short labels at PreRender, and
 * a non-empty Poznamka replaces the result text in red.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Drawing;
using System.Data.SqlClient;
using AjaxControlToolkit;

namespace JalsaTor.Administrace
{
    public partial class SpravaVysledku : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// This is a shared PreRender handler for type labels, so it sees the bound value: 1, 2 and
        /// 3 become MSR, MMČR and Ostatní, and any other text stays.
        /// </summary>
        protected void lblTyp_PreRender(object sender, EventArgs e)
        {
            Label lblTyp = (Label)sender;

            if (lblTyp.Text.Equals("1"))
            {
                lblTyp.Text = "MSR";
                return;
            }

            if (lblTyp.Text.Equals("2"))
            {
                lblTyp.Text = "MMČR";
                return;
            }

            if (lblTyp.Text.Equals("3"))
            {
                lblTyp.Text = "Ostatní";
                return;
            }
        }

        protected void GridView2_RowCommand(object sender, GridViewCommandEventArgs e)
        {
            // With rows present, the input controls live in the footer row; their values become
            // insert DefaultValues and Insert runs at once.
            if (e.CommandName.Equals("Insert"))
            {
                TextBox txtNazev = (TextBox)GridView2.FooterRow.FindControl("txtNazev");
                TextBox txtDatumOd = (TextBox)GridView2.FooterRow.FindControl("txtDatumOd");
                TextBox txtDatumDo = (TextBox)GridView2.FooterRow.FindControl("txtDatumDo");
                DropDownList ddlTyp = (DropDownList)GridView2.FooterRow.FindControl("ddlTyp");

                SqlDataSource2.InsertParameters["Nazev"].DefaultValue = txtNazev.Text;
                SqlDataSource2.InsertParameters["DatumOd"].DefaultValue = txtDatumOd.Text;
                SqlDataSource2.InsertParameters["DatumDo"].DefaultValue = txtDatumDo.Text;
                SqlDataSource2.InsertParameters["Typ"].DefaultValue = ddlTyp.SelectedValue;
                SqlDataSource2.Insert();
            }

            // An empty grid renders no footer, so the same inputs are looked up in the first row
            // of the grid's child table, where the empty-data template is rendered.
            if (e.CommandName.Equals("Empty"))
            {
                TextBox txtNazev = (TextBox)GridView2.Controls[0].Controls[0].FindControl("txtNazev");
                TextBox txtDatumOd = (TextBox)GridView2.Controls[0].Controls[0].FindControl("txtDatumOd");
                TextBox txtDatumDo = (TextBox)GridView2.Controls[0].Controls[0].FindControl("txtDatumDo");
                DropDownList ddlTyp = (DropDownList)GridView2.Controls[0].Controls[0].FindControl("ddlTyp");

                SqlDataSource2.InsertParameters["Nazev"].DefaultValue = txtNazev.Text;
                SqlDataSource2.InsertParameters["DatumOd"].DefaultValue = txtDatumOd.Text;
                SqlDataSource2.InsertParameters["DatumDo"].DefaultValue = txtDatumDo.Text;
                SqlDataSource2.InsertParameters["Typ"].DefaultValue = ddlTyp.SelectedValue;
                SqlDataSource2.Insert();
            }

            if (e.CommandName == "TryDeleteElseDeactivate")
            {
                // The command argument is the ZavodID; if the delete throws, the command is
                // swapped for an UPDATE setting Enabled to False with the same parameter.
                SqlDataSource2.DeleteParameters["ZavodID"].DefaultValue = e.CommandArgument.ToString();

                try
                {
                    SqlDataSource2.Delete();
                }
                catch
                {
                    SqlDataSource2.DeleteCommand = "UPDATE [Zavod] SET [Enabled] = 'False' WHERE [ZavodID] = @ZavodID";
                    SqlDataSource2.Delete();
                }
            }
        }

        /// <summary>
        /// Switches off the footer's four required-field validators when this button is clicked;
        /// this assumes GridView2 has a footer row, because FindControl is called on it directly.
        /// </summary>
        protected void imgbtnUlozitZmeny_Click(object sender, EventArgs e)
        {
            RequiredFieldValidator rfvTyp = (RequiredFieldValidator)GridView2.FooterRow.FindControl("rfvTyp");
            RequiredFieldValidator rfvDatumDo = (RequiredFieldValidator)GridView2.FooterRow.FindControl("rfvDatumDo");
            RequiredFieldValidator rfvDatumOd = (RequiredFieldValidator)GridView2.FooterRow.FindControl("rfvDatumOd");
            RequiredFieldValidator rfvNazev = (RequiredFieldValidator)GridView2.FooterRow.FindControl("rfvNazev");

            rfvTyp.Enabled = false;
            rfvDatumDo.Enabled = false;
            rfvDatumOd.Enabled = false;
            rfvNazev.Enabled = false;
        }

        protected void GridView1_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            if (e.Row.RowType == DataControlRowType.DataRow)
            {
                Label lblVysledek = (Label)e.Row.FindControl("lblVysledek");
                // For data rows with a non-empty Poznamka, that note replaces the result text in
                // #d22622; otherwise lblVysledek keeps its bound value.
                if (!String.IsNullOrEmpty(DataBinder.Eval(e.Row.DataItem, "Poznamka").ToString()))
                {
                    lblVysledek.Text = DataBinder.Eval(e.Row.DataItem, "Poznamka").ToString();
                    lblVysledek.ForeColor = ColorTranslator.FromHtml("#d22622");
                }
            }
        }
    }
}
