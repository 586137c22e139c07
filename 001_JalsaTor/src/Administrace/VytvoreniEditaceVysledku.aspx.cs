/*
 * Creates or edits one race result in a FormView. The presence of an id in the query string picks
 * edit mode, otherwise insert mode. On the first request Page_Load fills the race, driver,
 * co-driver and car lists with enabled entries and adds the yes/no finished radio items; in edit
 * mode PreRender then selects the stored values and adds a stored entry that is no longer enabled,
 * marked as deleted. Before a save, the handlers copy list selections into the data source
 * parameters, and when the co-driver value is "0" they switch off checking of one constraint.
 * After a successful save, checking is switched back on and the page goes to the results list.
 * Each list helper opens its own connection and appends to the control it finds inside FormView1.
 */
using System;
using System.Configuration;
using System.Data.SqlClient;
using System.Web.UI;
using System.Web.UI.WebControls;
using Koutny.Web.UI.WebControls;

namespace JalsaTor.Administrace
{
    public class VytvoreniEditaceVysledku : System.Web.UI.Page
    {
        protected Label lblNadpisStranky;
        protected SqlDataSource SqlDataSource1;
        protected FormView FormView1;

        /// <summary>
        /// The mode is set before the FormView binds, and only when it differs from the one the
        /// control state brought back: under Mono setting DefaultMode makes the FormView bind again,
        /// which after a refused save would drop the filled lists and the validators' messages.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {

            // Only whether an id is present is tested here; its value is not parsed.
            if (!String.IsNullOrEmpty(Request.QueryString["id"]))
            {
                if (FormView1.DefaultMode != FormViewMode.Edit)
                    FormView1.DefaultMode = FormViewMode.Edit;
                // Only edit mode changes the heading; in insert mode the label keeps the text it
                // has in the markup.
                lblNadpisStranky.Text = "...upravení výsledku";
            }
            else
            {
                if (FormView1.DefaultMode != FormViewMode.Insert)
                    FormView1.DefaultMode = FormViewMode.Insert;
            }


            // Lists are filled only on the first request; on postbacks their items come back from
            // view state, so filling them again would duplicate every entry.
            if (!IsPostBack)
            {
                // Under Mono the id parameter is otherwise stored only at LoadComplete, which counts
                // as a change and binds the FormView again, emptying the lists filled below.
                SqlDataSource1.SelectParameters.UpdateValues(Context, SqlDataSource1);

                // After the mode is set above, this test is always true, so the lists are filled
                // in both modes.
                if (FormView1.DefaultMode == FormViewMode.Insert || FormView1.DefaultMode == FormViewMode.Edit)
                {
                    //najde se a nastaví se RadioButtonList
                    RadioButtonList rbtnListDokonceno = (RadioButtonList)FormView1.FindControl("RadioButtonList1");

                    // The values "True" and "False" match the text form of Dokonceno that
                    // PreRender compares with. "ano" is preselected, so a new result starts as
                    // finished. The onclick handlers pass '0' for yes and '1' for no to the client
                    // function ZakazPovol.
                    ListItem listItemAno = new ListItem("ano", "True");
                    listItemAno.Selected = true;
                    listItemAno.Attributes.Add("onclick", "ZakazPovol('0')");
                    ListItem listItemNe = new ListItem("ne", "False");
                    listItemNe.Attributes.Add("onclick", "ZakazPovol('1')");

                    rbtnListDokonceno.Items.Add(listItemAno);
                    rbtnListDokonceno.Items.Add(listItemNe);
                    
                    // A null argument makes each helper load every enabled entry; PreRender later
                    // calls them again with a single id to add a disabled one.
                    VypisRokZavodu(null);
                    VypisJezdce(null);
                    VypisSpolujezdce(null);
                    VypisAuta(null);
                }
            }
        }

        /// <summary>
        /// Acts only on the first request in edit mode. At that point the FormView has bound the
        /// stored result, so DataItem holds the record and the lists filled in Page_Load can be
        /// preselected.
        /// </summary>
        protected void FormView1_PreRender(object sender, EventArgs e)
        {
            if ((FormView1.CurrentMode == FormViewMode.Edit) && (!this.Page.IsPostBack))
            {
                DropDownGroupableList ddlZavod = (DropDownGroupableList)FormView1.FindControl("ddlZavod");
                DropDownList ddlJezdec = (DropDownList)FormView1.FindControl("ddlJezdec");
                DropDownList ddlSpolujezdec = (DropDownList)FormView1.FindControl("ddlSpolujezdec");
                DropDownList ddlAuto = (DropDownList)FormView1.FindControl("ddlAuto");
                RadioButtonList rbtnListDokonceno = (RadioButtonList)FormView1.FindControl("RadioButtonList1");

                // The text form of Dokonceno, "True" or "False", matches a radio item value added
                // in Page_Load.
                rbtnListDokonceno.SelectedValue = DataBinder.Eval(FormView1.DataItem, "Dokonceno").ToString();

                // A result that is not finished has no placing, so the two placing boxes are
                // disabled and the withdrawal reason box is enabled, matching the yes/no choice.
                if (DataBinder.Eval(FormView1.DataItem, "Dokonceno").ToString() == "False")
                {
                    TextBox txtDuvodOdstoupeni = (TextBox)FormView1.FindControl("txtDuvodOdstoupeni");
                    txtDuvodOdstoupeni.Enabled = true;

                    TextBox txtUmisteniTrida = (TextBox)FormView1.FindControl("txtUmisteniTrida");
                    TextBox txtUmisteniCelkove = (TextBox)FormView1.FindControl("txtUmisteniCelkove");

                    txtUmisteniTrida.Enabled = false;
                    txtUmisteniCelkove.Enabled = false;
                }

                //zjisteni jestli je vysledek z deaktivovaneho auta a kontrola, jestli se auto muze zapsat do editace
                bool PesOdebranoAuto = false;
                string Auto = DataBinder.Eval(FormView1.DataItem, "AutoID").ToString();
                // The loop only proves membership before SelectedValue is set, which would fail on a
                // value missing from the list.
                for (int i = 0; i <= ddlAuto.Items.Count - 1; i++)
                {
                    if (ddlAuto.Items[i].Value == Auto)
                    {
                        PesOdebranoAuto = true;
                        break;
                    }
                }
                // When the stored car is not in the enabled list, VypisAuta adds just that car
                // with "(smazáno)" and the hint label is shown. For example, a stored AutoID of 7
                // that is missing from the list becomes one extra item with value 7.
                if (!PesOdebranoAuto)
                {
                    VypisAuta(Auto);
                    Label lblTipAuto = (Label)FormView1.FindControl("lblTipAuto");
                    lblTipAuto.Visible = true;
                }
                // Setting SelectedValue needs the value to be in the list, which the check and
                // re-add above provide.
                ddlAuto.SelectedValue = Auto;


                //zjisteni jestli je vysledek z deaktivovaneho jezdce a kontrola, jestli se jezdec muze zapsat do editace
                bool PesOdebranyJezdec = false;
                string Jezdec = DataBinder.Eval(FormView1.DataItem, "JezdecID").ToString();
                // Drivers get the same check: a stored driver who is no longer enabled is appended
                // with "(smazán)", and lblTipJezdec is shown.
                for (int i = 0; i <= ddlJezdec.Items.Count - 1; i++)
                {
                    if (ddlJezdec.Items[i].Value == Jezdec)
                    {
                        PesOdebranyJezdec = true;
                        break;
                    }
                }
                if (!PesOdebranyJezdec)
                {
                    VypisJezdce(Jezdec);
                    Label lblTipJezdec = (Label)FormView1.FindControl("lblTipJezdec");
                    lblTipJezdec.Visible = true;
                }
                ddlJezdec.SelectedValue = Jezdec;


                //zjisteni jestli je vysledek z deaktivovaneho spolujezdce a kontrola, jestli se spolujezdec muze zapsat do editace
                bool PesOdebranySpolujezdec = false;
                string Spolujezdec = DataBinder.Eval(FormView1.DataItem, "SpolujezdecID").ToString();
                // The first item is "0", no co-driver.
                for (int i = 0; i <= ddlSpolujezdec.Items.Count - 1; i++)
                {
                    if (ddlSpolujezdec.Items[i].Value == Spolujezdec)
                    {
                        PesOdebranySpolujezdec = true;
                        break;
                    }
                }
                // Co-drivers get the same check; a missing one is appended through
                // VypisSpolujezdce and lblTipSpolujezdec is shown.
                if (!PesOdebranySpolujezdec)
                {
                    VypisSpolujezdce(Spolujezdec);
                    Label lblTipSpolujezdec = (Label)FormView1.FindControl("lblTipSpolujezdec");
                    lblTipSpolujezdec.Visible = true;
                }
                ddlSpolujezdec.SelectedValue = Spolujezdec;


                //zjisteni jestli je vysledek z deaktivovaneho zavodu a kontrola, jestli se zavod muze zapsat do editace
                bool PesOdebranyZavod = false;
                string Zavod = DataBinder.Eval(FormView1.DataItem, "ZavodID").ToString();
                // FindByValue returns an array of candidate items across the year groups; the loop
                // confirms an exact value match before treating the race as present.
                OptionListItem[] listItems = ddlZavod.Items.FindByValue(Zavod, true);
                foreach (OptionListItem olistItem in listItems)
                {
                    if (olistItem.Value.Equals(Zavod))
                    {
                        PesOdebranyZavod = true;
                        break;
                    }
                }
                if (!PesOdebranyZavod)
                {
                    // A race that is no longer enabled is added again through VypisRokZavodu,
                    // which reuses or creates its year group and appends only that race.
                    VypisRokZavodu(Zavod);
                    Label lblTipZavod = (Label)FormView1.FindControl("lblTipZavod");
                    lblTipZavod.Visible = true;
                }
                ddlZavod.SelectedValue = Zavod;
            }
        }

        /// <summary>
        /// Fills ddlZavod grouped by year: for each year up to the current one, a group is created
        /// if none exists yet, and VypisZavody appends that year's races, newest year first. With a
        /// null id every enabled race is used. With an id, only that race's year is read and
        /// Enabled is ignored, so a disabled race can be shown.
        /// </summary>
        protected void VypisRokZavodu(string DeaktivovanyZavodID)
        {
            string con = ConfigurationManager.ConnectionStrings["JalsaTor"].ConnectionString;
            string db = String.Empty;

            if (string.IsNullOrEmpty(DeaktivovanyZavodID))
            {
                db = "SELECT DISTINCT YEAR(DatumOd) AS Rok FROM Zavod WHERE YEAR(DatumOd) <= YEAR(GETDATE()) AND Enabled='True' ORDER BY Rok DESC";
            }
            else
            {
                // The year filter still applies here, so a race whose year lies after the current
                // one gives no row and is not added.
                db = "SELECT DISTINCT YEAR(DatumOd) AS Rok FROM Zavod WHERE YEAR(DatumOd) <= YEAR(GETDATE()) AND ZavodID = @ZavodID ORDER BY Rok DESC";
            }

            using (SqlConnection conn = new SqlConnection(con))
            {
                conn.Open();
                using (SqlCommand command = new SqlCommand(db, conn))
                {
                    if (!string.IsNullOrEmpty(DeaktivovanyZavodID))
                    {
                        command.Parameters.AddWithValue("@ZavodID", DeaktivovanyZavodID);
                    }
                    // CloseConnection closes the connection together with the reader.
                    SqlDataReader Reader = command.ExecuteReader(System.Data.CommandBehavior.CloseConnection);
                    while (Reader.Read())
                    {
                        DropDownGroupableList ddlZavod = (DropDownGroupableList)FormView1.FindControl("ddlZavod");

                        // FindGroupByID returns an empty array when the year has no group yet. An
                        // existing group, such as the one a re-added race finds from Page_Load, is
                        // reused rather than added twice.
                        OptionGroupItem[] ogItem = ddlZavod.Items.FindGroupByID(Reader["Rok"].ToString());
                        if (ogItem.Length == 0)
                        {
                            ddlZavod.Items.AddGroup(Reader["Rok"].ToString(), Reader["Rok"].ToString());
                        }

                        // Each year's races are loaded over a second connection while this reader
                        // is still open.
                        VypisZavody(Reader["Rok"].ToString(), DeaktivovanyZavodID);
                    }
                    Reader.Close();
                    command.Dispose();
                }
            }
        }

        /// <summary>
        /// Appends the races of one year, ordered by DatumOd, keeping only races whose DatumOd is
        /// not later than now. The text is Nazev, a space, then the year; the year is also passed
        /// as the group id, so the item lands in the group made by VypisRokZavodu.
        /// </summary>
        protected void VypisZavody(string Rok, string DeaktivovanyZavodID)
        {
            string con = ConfigurationManager.ConnectionStrings["JalsaTor"].ConnectionString;
            string db = String.Empty;

            if (string.IsNullOrEmpty(DeaktivovanyZavodID))
            {
                db = "SELECT ZavodID, Nazev, YEAR(DatumOd) AS Rok FROM Zavod WHERE YEAR(DatumOd) = @Rok AND DatumOd <= GETDATE() AND Enabled='True' ORDER BY DatumOd";
            }
            else
            {
                // With an id, Enabled is not checked, so a disabled race can still be found.
                db = "SELECT ZavodID, Nazev, YEAR(DatumOd) AS Rok FROM Zavod WHERE YEAR(DatumOd) = @Rok AND DatumOd <= GETDATE() AND ZavodID = @ZavodID ORDER BY DatumOd";
            }

            using (SqlConnection conn = new SqlConnection(con))
            {
                conn.Open();
                using (SqlCommand command = new SqlCommand(db, conn))
                {
                    command.Parameters.AddWithValue("@Rok", (object)Rok ?? DBNull.Value);
                    if (!string.IsNullOrEmpty(DeaktivovanyZavodID))
                    {
                        command.Parameters.AddWithValue("@ZavodID", DeaktivovanyZavodID);
                    }
                    SqlDataReader Reader = command.ExecuteReader(System.Data.CommandBehavior.CloseConnection);

                    while (Reader.Read())
                    {
                        DropDownGroupableList ddlZavod = (DropDownGroupableList)FormView1.FindControl("ddlZavod");
                        if (string.IsNullOrEmpty(DeaktivovanyZavodID))
                        {
                            ddlZavod.Items.AddItem(Reader["Nazev"].ToString() + " " + Reader["Rok"].ToString(), Reader["ZavodID"].ToString(), Reader["Rok"].ToString());
                        }
                        else
                        {
                            // The suffix marks an entry that appears only because the stored
                            // result still refers to it.
                            ddlZavod.Items.AddItem(Reader["Nazev"].ToString() + " " + Reader["Rok"].ToString() + " (smazáno)", Reader["ZavodID"].ToString(), Reader["Rok"].ToString());
                        }
                    }
                    Reader.Close();
                    command.Dispose();
                }
            }
        }

        /// <summary>
        /// Lists people whose Role is 0 or 2 in ddlJezdec, showing Prijmeni and Jmeno joined by a
        /// space, with JezdecSpolujezdecID as the value and no ordering. With an id, only that
        /// person is returned, whatever their Enabled value, and the text gets "(smazán)".
        /// </summary>
        protected void VypisJezdce(String DeaktivovanyJezdecID)
        {
            string con = ConfigurationManager.ConnectionStrings["JalsaTor"].ConnectionString;
            string db = string.Empty;

            if (string.IsNullOrEmpty(DeaktivovanyJezdecID))
            {
                db = "SELECT Prijmeni + ' ' + Jmeno AS Jmeno, JezdecSpolujezdecID FROM JezdecSpolujezdec WHERE ((Role = 0) OR (Role = 2)) AND Enabled = 'True'";
            }
            else
            {
                db = "SELECT Prijmeni + ' ' + Jmeno AS Jmeno, JezdecSpolujezdecID FROM JezdecSpolujezdec WHERE ((Role = 0) OR (Role = 2)) AND JezdecSpolujezdecID = @JezdecSpolujezdecID";
            }

            using (SqlConnection conn = new SqlConnection(con))
            {
                conn.Open();
                using (SqlCommand command = new SqlCommand(db, conn))
                {
                    if (!string.IsNullOrEmpty(DeaktivovanyJezdecID))
                    {
                        command.Parameters.AddWithValue("@JezdecSpolujezdecID", DeaktivovanyJezdecID);
                    }
                    SqlDataReader Reader = command.ExecuteReader(System.Data.CommandBehavior.CloseConnection);
                    while (Reader.Read())
                    {
                        DropDownList ddlJezdec = (DropDownList)FormView1.FindControl("ddlJezdec");
                        if (string.IsNullOrEmpty(DeaktivovanyJezdecID))
                        {
                            ddlJezdec.Items.Add(new ListItem(Reader["Jmeno"].ToString(), Reader["JezdecSpolujezdecID"].ToString()));
                        }
                        else
                        {
                            ddlJezdec.Items.Add(new ListItem(Reader["Jmeno"].ToString() + " (smazán)", Reader["JezdecSpolujezdecID"].ToString()));
                        }
                    }
                    Reader.Close();
                    command.Dispose();
                }
            }
        }

        /// <summary>
        /// Same as VypisJezdce but for Role 1 or 2, filling ddlSpolujezdec, so a person with Role 2
        /// appears in both lists.
        /// </summary>
        protected void VypisSpolujezdce(String DeaktivovanySpolujezdecID)
        {
            string con = ConfigurationManager.ConnectionStrings["JalsaTor"].ConnectionString;
            string db = string.Empty;

            if (string.IsNullOrEmpty(DeaktivovanySpolujezdecID))
            {
                db = "SELECT Prijmeni + ' ' + Jmeno AS Jmeno, JezdecSpolujezdecID FROM JezdecSpolujezdec WHERE ((Role = 1) OR (Role = 2)) AND Enabled = 'True'";
            }
            else
            {
                db = "SELECT Prijmeni + ' ' + Jmeno AS Jmeno, JezdecSpolujezdecID FROM JezdecSpolujezdec WHERE ((Role = 1) OR (Role = 2)) AND JezdecSpolujezdecID = @JezdecSpolujezdecID";
            }

            using (SqlConnection conn = new SqlConnection(con))
            {
                conn.Open();
                using (SqlCommand command = new SqlCommand(db, conn))
                {
                    if (!string.IsNullOrEmpty(DeaktivovanySpolujezdecID))
                    {
                        command.Parameters.AddWithValue("@JezdecSpolujezdecID", DeaktivovanySpolujezdecID);
                    }
                    SqlDataReader Reader = command.ExecuteReader(System.Data.CommandBehavior.CloseConnection);
                    while (Reader.Read())
                    {
                        DropDownList ddlSpolujezdec = (DropDownList)FormView1.FindControl("ddlSpolujezdec");
                        if (string.IsNullOrEmpty(DeaktivovanySpolujezdecID))
                        {
                            ddlSpolujezdec.Items.Add(new ListItem(Reader["Jmeno"].ToString(), Reader["JezdecSpolujezdecID"].ToString()));
                        }
                        else
                        {
                            ddlSpolujezdec.Items.Add(new ListItem(Reader["Jmeno"].ToString() + " (smazán)", Reader["JezdecSpolujezdecID"].ToString()));
                        }
                    }
                    Reader.Close();
                    command.Dispose();
                }
            }
        }

        /// <summary>
        /// Lists cars in ddlAuto as Znacka and Model joined by a space, sorted by that text. With
        /// an id, only that car is returned, whatever its Enabled value, and the text gets
        /// "(smazáno)".
        /// </summary>
        protected void VypisAuta(String DeaktivovaneAutoID)
        {
            string con = ConfigurationManager.ConnectionStrings["JalsaTor"].ConnectionString;
            string db = string.Empty;

            if (string.IsNullOrEmpty(DeaktivovaneAutoID))
            {
                db = "SELECT Znacka + ' ' + Model AS Auto, AutoID FROM Auto WHERE Enabled = 'True' ORDER BY Auto";
            }
            else
            {
                db = "SELECT Znacka + ' ' + Model AS Auto, AutoID FROM Auto WHERE AutoID = @AutoID ORDER BY Auto";
            }

            using (SqlConnection conn = new SqlConnection(con))
            {
                conn.Open();
                using (SqlCommand command = new SqlCommand(db, conn))
                {
                    if (!string.IsNullOrEmpty(DeaktivovaneAutoID))
                    {
                        command.Parameters.AddWithValue("@AutoID", DeaktivovaneAutoID);
                    }
                    SqlDataReader Reader = command.ExecuteReader(System.Data.CommandBehavior.CloseConnection);
                    while (Reader.Read())
                    {
                        DropDownList ddlAuto = (DropDownList)FormView1.FindControl("ddlAuto");
                        if (string.IsNullOrEmpty(DeaktivovaneAutoID))
                        {
                            ddlAuto.Items.Add(new ListItem(Reader["Auto"].ToString(), Reader["AutoID"].ToString()));
                        }
                        else
                        {
                            ddlAuto.Items.Add(new ListItem(Reader["Auto"].ToString() + " (smazáno)", Reader["AutoID"].ToString()));
                        }
                    }
                    Reader.Close();
                    command.Dispose();
                }
            }
        }

        /// <summary>
        /// The placeholder text comes from FormView1_DataBound. Only other non-empty text replaces
        /// the Poznamka parameter's default; otherwise the default from the markup stays.
        /// </summary>
        protected void FormView1_ItemInserting(object sender, FormViewInsertEventArgs e)
        {
            TextBox txtDuvodOdstoupeni = (TextBox)FormView1.FindControl("txtDuvodOdstoupeni");
            if ((txtDuvodOdstoupeni.Text.Length != 0) && (txtDuvodOdstoupeni.Text != "důvod odstoupení"))
            {
                SqlDataSource1.InsertParameters["Poznamka"].DefaultValue = txtDuvodOdstoupeni.Text;
            }



            DropDownList ddlSpolujezdec = (DropDownList)FormView1.FindControl("ddlSpolujezdec");
            // When the co-driver value is "0", checking of FK_Vysledek_JezdecSpolujezdec1 is
            // switched off before the insert runs; the Inserted handler switches it back on.
            if (ddlSpolujezdec.SelectedValue.Equals("0"))
            {
                SQLKontrola(false, "Vysledek", "FK_Vysledek_JezdecSpolujezdec1");
            }
        }

        protected void FormView1_ItemInserted(object sender, FormViewInsertedEventArgs e)
        {
            // On success, constraint checking is switched back on and the browser goes to the
            // results list; on error the page is shown again. CHECK CONSTRAINT without WITH CHECK
            // does not revalidate existing rows, so the row just written is kept.
            if (e.Exception == null)
            {
                SQLKontrola(true, "Vysledek", "FK_Vysledek_JezdecSpolujezdec1");
                Response.Redirect("~/Administrace/SpravaVysledku.aspx");
            }
        }

        protected void FormView1_ItemUpdated(object sender, FormViewUpdatedEventArgs e)
        {
            if (e.Exception == null)
            {
                SQLKontrola(true, "Vysledek", "FK_Vysledek_JezdecSpolujezdec1");
                Response.Redirect("~/Administrace/SpravaVysledku.aspx");
            }
        }

        /// <summary>
        /// Sets the update parameters' defaults from the code-filled lists, the finished flag and,
        /// when it is more than the placeholder, the reason text; then constraint checking is
        /// switched off for a "0" co-driver, as in insert.
        /// </summary>
        protected void FormView1_ItemUpdating(object sender, FormViewUpdateEventArgs e)
        {
            DropDownGroupableList ddlZavod = (DropDownGroupableList)FormView1.FindControl("ddlZavod");
            SqlDataSource1.UpdateParameters["ZavodID"].DefaultValue = ddlZavod.SelectedValue;

            DropDownList ddlJezdec = (DropDownList)FormView1.FindControl("ddlJezdec");
            SqlDataSource1.UpdateParameters["JezdecID"].DefaultValue = ddlJezdec.SelectedValue;

            DropDownList ddlSpolujezdec = (DropDownList)FormView1.FindControl("ddlSpolujezdec");
            SqlDataSource1.UpdateParameters["SpolujezdecID"].DefaultValue = ddlSpolujezdec.SelectedValue;

            DropDownList ddlAuto = (DropDownList)FormView1.FindControl("ddlAuto");
            SqlDataSource1.UpdateParameters["AutoID"].DefaultValue = ddlAuto.SelectedValue;

            RadioButtonList rbtnListDokonceno = (RadioButtonList)FormView1.FindControl("RadioButtonList1");
            SqlDataSource1.UpdateParameters["Dokonceno"].DefaultValue = rbtnListDokonceno.SelectedValue;

            TextBox txtDuvodOdstoupeni = (TextBox)FormView1.FindControl("txtDuvodOdstoupeni");
            if ((txtDuvodOdstoupeni.Text.Length != 0) && (txtDuvodOdstoupeni.Text != "důvod odstoupení"))
            {
                SqlDataSource1.UpdateParameters["Poznamka"].DefaultValue = txtDuvodOdstoupeni.Text;
            }
            
            if (ddlSpolujezdec.SelectedValue.Equals("0"))
            {
                SQLKontrola(false, "Vysledek", "FK_Vysledek_JezdecSpolujezdec1");
            }
        }

        /// <summary>
        /// Cancel in either mode leaves the page; the comparison ignores case, so "Cancel" also
        /// matches.
        /// </summary>
        protected void FormView1_ItemCommand(object sender, FormViewCommandEventArgs e)
        {
            if (String.Equals("cancel", e.CommandName,
                              StringComparison.OrdinalIgnoreCase))
            {
                Response.Redirect("~/Administrace/SpravaVysledku.aspx");
            }
        }

        /// <summary>
        /// Fills an empty reason box: in edit mode with the stored Poznamka when there is one,
        /// otherwise with the placeholder; in insert mode always with the placeholder. A box that
        /// already holds text is left unchanged.
        /// </summary>
        protected void FormView1_DataBound(object sender, EventArgs e)
        {
            TextBox txtDuvodOdstoupeni = (TextBox)FormView1.FindControl("txtDuvodOdstoupeni");
            if (String.IsNullOrEmpty(txtDuvodOdstoupeni.Text))
            {
                if (FormView1.CurrentMode == FormViewMode.Edit)
                {
                    if (String.IsNullOrEmpty(DataBinder.Eval(FormView1.DataItem, "Poznamka").ToString()))
                    {
                        txtDuvodOdstoupeni.Text = "důvod odstoupení";
                    }
                    else
                    {
                        txtDuvodOdstoupeni.Text = DataBinder.Eval(FormView1.DataItem, "Poznamka").ToString();
                    }
                }
                else if (FormView1.CurrentMode == FormViewMode.Insert)
                {
                    txtDuvodOdstoupeni.Text = "důvod odstoupení";
                }
            }
        }

        /// <summary>
        /// Switches off the required-field validators that do not apply to the chosen state: both
        /// placing validators when the result is not finished, the reason validator when it is
        /// finished.
        /// </summary>
        protected void InsertButton_Click(object sender, System.EventArgs e)
        {
            RadioButtonList rbtnLstDokonceno = (RadioButtonList)FormView1.FindControl("RadioButtonList1");
            if (rbtnLstDokonceno.SelectedValue == "False")
            {
                RequiredFieldValidator rfvTrida = (RequiredFieldValidator)FormView1.FindControl("rfvUmisteniTrida");
                rfvTrida.Enabled = false;

                RequiredFieldValidator rfvCelkove = (RequiredFieldValidator)FormView1.FindControl("rfvUmisteniCelkove");
                rfvCelkove.Enabled = false;
            }
            else if (rbtnLstDokonceno.SelectedValue == "True")
            {
                RequiredFieldValidator rfvDuvod = (RequiredFieldValidator)FormView1.FindControl("rfvDuvodOdstoupeni");
                rfvDuvod.Enabled = false;
            }
        }

        /// <summary>
        /// Same validator switching as InsertButton_Click, for the update button.
        /// </summary>
        protected void UpdateButton_Click(object sender, System.EventArgs e)
        {
            RadioButtonList rbtnLstDokonceno = (RadioButtonList)FormView1.FindControl("RadioButtonList1");
            if (rbtnLstDokonceno.SelectedValue == "False")
            {
                RequiredFieldValidator rfvTrida = (RequiredFieldValidator)FormView1.FindControl("rfvUmisteniTrida");
                rfvTrida.Enabled = false;

                RequiredFieldValidator rfvCelkove = (RequiredFieldValidator)FormView1.FindControl("rfvUmisteniCelkove");
                rfvCelkove.Enabled = false;
            }
            else if (rbtnLstDokonceno.SelectedValue == "True")
            {
                RequiredFieldValidator rfvDuvod = (RequiredFieldValidator)FormView1.FindControl("rfvDuvodOdstoupeni");
                rfvDuvod.Enabled = false;
            }
        }

        /// <summary>
        /// Rejects a second result for the same race and driver. In edit mode the check is skipped
        /// when both the race and the driver are the ones the result already had.
        /// </summary>
        protected void cvVysledekExistuje_ServerValidate(object source, ServerValidateEventArgs args)
        {
            DropDownGroupableList ddlZavod = (DropDownGroupableList)FormView1.FindControl("ddlZavod");
            DropDownList ddlJezdec = (DropDownList)FormView1.FindControl("ddlJezdec");
            if (FormView1.CurrentMode == FormViewMode.Edit)
            {
                HiddenField hfZavodID = (HiddenField)FormView1.FindControl("hfZavodID");
                HiddenField hfJezdecID = (HiddenField)FormView1.FindControl("hfJezdecID");

                if (((ddlZavod.SelectedValue != hfZavodID.Value) || (ddlJezdec.SelectedValue != hfJezdecID.Value)) && ZjistiJestliJizExistuje(ddlZavod.SelectedValue, ddlJezdec.SelectedValue))
                {
                    args.IsValid = false;
                    System.Web.UI.WebControls.CustomValidator cvVysledekExistuje = (System.Web.UI.WebControls.CustomValidator)FormView1.FindControl("cvVysledekExistuje");
                    // Joining a ListItem into a string uses its ToString, which gives the item's
                    // display text.
                    cvVysledekExistuje.ErrorMessage = "<div style='width: 100%' align='left'>..." + ddlJezdec.SelectedItem + " již má z " + ddlZavod.SelectedItem + " výsledek v databázi!</div>";
                }
            }
            else if (FormView1.CurrentMode == FormViewMode.Insert)
            {
                if (ZjistiJestliJizExistuje(ddlZavod.SelectedValue, ddlJezdec.SelectedValue))
                {
                    args.IsValid = false;
                    System.Web.UI.WebControls.CustomValidator cvVysledekExistuje = (System.Web.UI.WebControls.CustomValidator)FormView1.FindControl("cvVysledekExistuje");
                    cvVysledekExistuje.ErrorMessage = "<div style='width: 100%' align='left'>..." + ddlJezdec.SelectedItem + " již má z " + ddlZavod.SelectedItem + " výsledek v databázi!</div>";
                }
            }

            // The server does not see box states set by the client script, so a not-finished
            // result gets them set again here before the page is shown.
            RadioButtonList rbtnLstDokonceno = (RadioButtonList)FormView1.FindControl("RadioButtonList1");
            if (rbtnLstDokonceno.SelectedValue == "False")
            {

                TextBox txtUmisteniTrida = (TextBox)FormView1.FindControl("txtUmisteniTrida");
                TextBox txtUmisteniCelkove = (TextBox)FormView1.FindControl("txtUmisteniCelkove");
                TextBox txtDuvodOdstoupeni = (TextBox)FormView1.FindControl("txtDuvodOdstoupeni");

                txtUmisteniTrida.Enabled = false;
                txtUmisteniCelkove.Enabled = false;
                txtDuvodOdstoupeni.Enabled = true;
            }

            // ListItem attributes are not kept in view state, so after a postback the radio items
            // have lost the onclick set in Page_Load and it is added again.
            rbtnLstDokonceno.Items[0].Attributes.Add("onclick", "ZakazPovol('0')");
            rbtnLstDokonceno.Items[1].Attributes.Add("onclick", "ZakazPovol('1')");
        }

        /// <summary>
        /// Returns true when at least one Vysledek row has this race and driver; with several rows
        /// the last one read decides. No row, or a null id, gives false.
        /// </summary>
        protected bool ZjistiJestliJizExistuje(string ZavodID, string JezdecID)
        {
            string con = ConfigurationManager.ConnectionStrings["JalsaTor"].ConnectionString;
            string db = "SELECT VysledekID FROM Vysledek WHERE ZavodID = @ZavodID AND JezdecID = @JezdecID";

            Boolean Existuje = false;

            using (SqlConnection conn = new SqlConnection(con))
            {
                conn.Open();
                using (SqlCommand command = new SqlCommand(db, conn))
                {
                    command.Parameters.AddWithValue("@ZavodID", (object)ZavodID ?? DBNull.Value);
                    command.Parameters.AddWithValue("@JezdecID", (object)JezdecID ?? DBNull.Value);
                    SqlDataReader Reader = command.ExecuteReader(System.Data.CommandBehavior.CloseConnection);
                    while (Reader.Read())
                    {
                        if (String.IsNullOrEmpty(Reader["VysledekID"].ToString()))
                        {
                            Existuje = false;
                        }
                        else
                        {
                            Existuje = true;
                        }
                    }
                    Reader.Close();
                    command.Dispose();
                }
            }
            return Existuje;
        }

        /// <summary>
        /// Switches checking of constraint JmenoRelace on table JmenoTabulky on (CHECK) or off
        /// (NOCHECK). While checking is off, rows that break the constraint can be written. The
        /// names are placed into the statement text exactly as given.
        /// </summary>
        protected void SQLKontrola(bool Zapnuto, string JmenoTabulky, string JmenoRelace)
        {
            string con = ConfigurationManager.ConnectionStrings["JalsaTor"].ConnectionString;

            string db;

            if (Zapnuto)
            {
                db = "ALTER TABLE " + JmenoTabulky + " CHECK CONSTRAINT " + JmenoRelace;
            }
            else
            {
                db = "ALTER TABLE " + JmenoTabulky + " NOCHECK CONSTRAINT " + JmenoRelace;
            }

            using (SqlConnection conn = new SqlConnection(con))
            {
                conn.Open();
                using (SqlCommand command = new SqlCommand(db, conn))
                {
                    command.ExecuteNonQuery();
                    command.Dispose();
                }
                conn.Close();
            }
        }
    }
}
