<%@ Page Title="Přihlášení" Language="C#" MasterPageFile="~/HlavniVcetneMenu.Master" AutoEventWireup="true" CodeBehind="Prihlaseni.aspx.cs" Inherits="JalsaTor.Prihlaseni" ValidateRequest="false" %>
<%-- The passwords that password recovery generates may hold "<x" (Mono), which request validation refuses. --%>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
    <asp:Login ID="Login1" runat="server" OnLoginError="Login1_LoginError" TitleText="Přihlášení"
        UserNameLabelText="Uživatelské jméno:" PasswordLabelText="Heslo:" RememberMeText="Zapamatovat si mě"
        LoginButtonText="Přihlásit" FailureText="Přihlášení se nezdařilo, zkontrolujte jméno a heslo."
        UserNameRequiredErrorMessage="Zadejte uživatelské jméno." PasswordRequiredErrorMessage="Zadejte heslo."
        CreateUserText="Registrace nového uživatele" CreateUserUrl="~/Registrace.aspx"
        PasswordRecoveryText="Zapomenuté heslo" PasswordRecoveryUrl="~/ObnovaHesla.aspx" />
</asp:Content>
