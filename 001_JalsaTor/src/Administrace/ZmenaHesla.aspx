<%@ Page Title="Změna hesla" Language="C#" MasterPageFile="~/Administrace/HlavniVcetneAdminMenu.Master" AutoEventWireup="true" CodeBehind="ZmenaHesla.aspx.cs" Inherits="JalsaTor.Administrace.ZmenaHesla" ValidateRequest="false" %>
<%-- The current password may be one that password recovery generated, which may hold "<x" (Mono). --%>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
    <h2><asp:Label ID="lblNadpisStranky" runat="server" Text="Změna hesla" /></h2>
    <asp:ChangePassword ID="ChangePassword1" runat="server" ChangePasswordTitleText=""
        PasswordLabelText="Současné heslo:" NewPasswordLabelText="Nové heslo:" ConfirmNewPasswordLabelText="Nové heslo znovu:"
        ChangePasswordButtonText="Změnit heslo" CancelButtonText="Zrušit" CancelDestinationPageUrl="~/Administrace/NastaveniUzivatele.aspx"
        PasswordRequiredErrorMessage="Zadejte současné heslo." NewPasswordRequiredErrorMessage="Zadejte nové heslo."
        ConfirmPasswordRequiredErrorMessage="Zadejte nové heslo znovu." ConfirmPasswordCompareErrorMessage="Nová hesla se neshodují."
        ChangePasswordFailureText="Heslo se nepodařilo změnit: současné heslo je špatně nebo nové heslo je kratší než {0} znaků."
        SuccessTitleText="Heslo bylo změněno" SuccessText="Vaše heslo bylo změněno." ContinueButtonText="Pokračovat"
        ContinueDestinationPageUrl="~/Administrace/NastaveniUzivatele.aspx" />
</asp:Content>
