<%@ Page Title="Můj účet" Language="C#" MasterPageFile="~/Administrace/HlavniVcetneAdminMenu.Master" AutoEventWireup="true" CodeBehind="NastaveniUzivatele.aspx.cs" Inherits="JalsaTor.Administrace.NastaveniUzivatele" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
    <h2>Můj účet: <asp:LoginName ID="LoginName1" runat="server" /></h2>
    <table>
        <tr><td>E-mail:</td><td><asp:Label ID="lblEmail" runat="server" /></td></tr>
        <tr><td>Role:</td><td><asp:Label ID="lblRole" runat="server" /></td></tr>
    </table>
    <h3><asp:Label ID="lblDoplnujiInformace" runat="server" Text="Doplňující informace" /></h3>
    <table>
        <tr><td>Jméno:</td><td><asp:Label ID="lblJmeno" runat="server" /></td></tr>
        <tr><td>Příjmení:</td><td><asp:Label ID="lblPrijmeni" runat="server" /></td></tr>
    </table>
</asp:Content>
