/*
 * After the wizard creates an account, puts the new user in the uzivatel role and stores the first
 * and last name typed in the wizard in that user's profile.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;

namespace JalsaTor
{
    public partial class Registrace : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {

        }

        protected void cuwRegistraceUzivatele_CreatedUser(object sender, EventArgs e)
        {
            // Metoda uloží uživatele do ve výchozím stavu do role uživatelů
            CreateUserWizard cuw = (CreateUserWizard)sender;
            Roles.AddUserToRole(cuw.UserName, "uzivatel");

            // Zajišťuje ukládání a načítání jména a příjmení registrujcího se
            WebProfile newUserProfile = WebProfile.GetProfile(cuw.UserName);
            // Both text boxes are found by ID inside the create-user step's template, so the
            // markup must keep these IDs.
            TextBox JmenoTextbox = (TextBox)cuw.CreateUserStep.ContentTemplateContainer.FindControl("txtJmeno");
            TextBox PrijmeniTextbox = (TextBox)cuw.CreateUserStep.ContentTemplateContainer.FindControl("txtPrijmeni");
            newUserProfile.FirstName = JmenoTextbox.Text;
            newUserProfile.LastName = PrijmeniTextbox.Text;
            // Without Save, the profile values are not persisted.
            newUserProfile.Save();
        }
    }
}
