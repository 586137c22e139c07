<%@ Page Title="Obnova hesla" Language="C#" MasterPageFile="~/HlavniVcetneMenu.Master" AutoEventWireup="true" CodeBehind="ObnovaHesla.aspx.cs" Inherits="JalsaTor.ObnovaHesla" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
    <%-- Vygeneruje nové heslo a pošle ho e-mailem (system.net/mailSettings ve web.config). --%>
    <asp:PasswordRecovery ID="PasswordRecovery1" runat="server" UserNameTitleText="Zapomenuté heslo"
        UserNameInstructionText="Zadejte své uživatelské jméno, nové heslo vám přijde e-mailem."
        UserNameLabelText="Uživatelské jméno:" SubmitButtonText="Odeslat" UserNameRequiredErrorMessage="Zadejte uživatelské jméno."
        UserNameFailureText="Uživatel s tímto jménem neexistuje." GeneralFailureText="Heslo se nepodařilo obnovit."
        SuccessText="Nové heslo vám bylo odesláno e-mailem.">
        <MailDefinition Subject="WR Motorsport: nové heslo" />
    </asp:PasswordRecovery>
</asp:Content>
