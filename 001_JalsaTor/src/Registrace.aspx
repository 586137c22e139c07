<%@ Page Title="Registrace" Language="C#" MasterPageFile="~/HlavniVcetneMenu.Master" AutoEventWireup="true" CodeBehind="Registrace.aspx.cs" Inherits="JalsaTor.Registrace" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
    <asp:CreateUserWizard ID="cuwRegistraceUzivatele" runat="server" OnCreatedUser="cuwRegistraceUzivatele_CreatedUser"
        CreateUserButtonText="Zaregistrovat" ContinueButtonText="Pokračovat" ContinueDestinationPageUrl="~/Default.aspx" CompleteSuccessText="Registrace proběhla úspěšně, jste přihlášeni."
        DuplicateUserNameErrorMessage="Toto uživatelské jméno už je obsazené." DuplicateEmailErrorMessage="Tento e-mail už je registrovaný."
        InvalidPasswordErrorMessage="Heslo musí mít alespoň {0} znaků." InvalidEmailErrorMessage="Zadejte platný e-mail.">
        <WizardSteps>
            <asp:CreateUserWizardStep ID="CreateUserWizardStep1" runat="server" Title="Registrace nového uživatele">
                <ContentTemplate>
                    <h2>Registrace nového uživatele</h2>
                    <table>
                        <tr><td><asp:Label runat="server" AssociatedControlID="UserName" Text="Uživatelské jméno:" /></td>
                            <td><asp:TextBox ID="UserName" runat="server" />
                                <asp:RequiredFieldValidator runat="server" ControlToValidate="UserName" ErrorMessage="*" ValidationGroup="cuwRegistraceUzivatele" /></td></tr>
                        <tr><td><asp:Label runat="server" AssociatedControlID="txtJmeno" Text="Jméno:" /></td>
                            <td><asp:TextBox ID="txtJmeno" runat="server" /></td></tr>
                        <tr><td><asp:Label runat="server" AssociatedControlID="txtPrijmeni" Text="Příjmení:" /></td>
                            <td><asp:TextBox ID="txtPrijmeni" runat="server" /></td></tr>
                        <tr><td><asp:Label runat="server" AssociatedControlID="Email" Text="E-mail:" /></td>
                            <td><asp:TextBox ID="Email" runat="server" />
                                <asp:RequiredFieldValidator runat="server" ControlToValidate="Email" ErrorMessage="*" ValidationGroup="cuwRegistraceUzivatele" /></td></tr>
                        <tr><td><asp:Label runat="server" AssociatedControlID="Password" Text="Heslo:" /></td>
                            <td><asp:TextBox ID="Password" runat="server" TextMode="Password" />
                                <asp:RequiredFieldValidator runat="server" ControlToValidate="Password" ErrorMessage="*" ValidationGroup="cuwRegistraceUzivatele" /></td></tr>
                        <tr><td><asp:Label runat="server" AssociatedControlID="ConfirmPassword" Text="Heslo znovu:" /></td>
                            <td><asp:TextBox ID="ConfirmPassword" runat="server" TextMode="Password" />
                                <asp:CompareValidator runat="server" ControlToCompare="Password" ControlToValidate="ConfirmPassword"
                                    ErrorMessage="Hesla se neshodují." ValidationGroup="cuwRegistraceUzivatele" /></td></tr>
                    </table>
                    <p style="color: Red;"><asp:Literal ID="ErrorMessage" runat="server" EnableViewState="false" /></p>
                </ContentTemplate>
            </asp:CreateUserWizardStep>
            <asp:CompleteWizardStep runat="server" Title="Hotovo" />
        </WizardSteps>
    </asp:CreateUserWizard>
</asp:Content>
