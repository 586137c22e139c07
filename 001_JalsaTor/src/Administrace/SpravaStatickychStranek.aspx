<%@ Page Title="Statické stránky" Language="C#" MasterPageFile="~/Administrace/HlavniVcetneAdminMenu.Master" AutoEventWireup="true" CodeBehind="SpravaStatickychStranek.aspx.cs" Inherits="JalsaTor.Administrace.SpravaStatickychStranek" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
    <h2>Statické stránky</h2>
    <p>Novou statickou stránku vytvoříte jako <asp:HyperLink runat="server" NavigateUrl="~/Administrace/VytvoreniEditaceClanku.aspx">nový článek</asp:HyperLink> typu „statická stránka“.</p>

    <asp:SqlDataSource ID="SqlDataSource1" runat="server" ConnectionString="<%$ ConnectionStrings:JalsaTor %>"
        SelectCommand="SELECT [ClanekID], [Nadpis] FROM [Clanky] WHERE ([Typ] = 4) ORDER BY [Nadpis]" />
    <asp:GridView ID="GridView1" runat="server" DataSourceID="SqlDataSource1" DataKeyNames="ClanekID" AutoGenerateColumns="False"
        EmptyDataText="Žádná statická stránka neexistuje.">
        <Columns>
            <asp:BoundField HeaderText="Stránka" DataField="Nadpis" />
            <asp:HyperLinkField Text="upravit" DataNavigateUrlFields="ClanekID" DataNavigateUrlFormatString="~/Administrace/VytvoreniEditaceClanku.aspx?sid={0}" />
        </Columns>
    </asp:GridView>
</asp:Content>
