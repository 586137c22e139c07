<%@ Page Title="Posádky" Language="C#" MasterPageFile="~/HlavniVcetneMenu.Master" AutoEventWireup="true" CodeBehind="Posadky.aspx.cs" Inherits="JalsaTor.Posadky" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
    <h2>Posádky</h2>
    <%-- PocetZavodu: závody, na kterých jel (jako jezdec nebo spolujezdec); PocetCelkem: všechny závody týmu. --%>
    <asp:SqlDataSource ID="SqlDataSource1" runat="server" ConnectionString="<%$ ConnectionStrings:JalsaTor %>"
        SelectCommand="SELECT JezdecSpolujezdecID, Jmeno, Prijmeni, Role, DatumNarozeni, Info, (SELECT COUNT(DISTINCT ZavodID) FROM Vysledek WHERE (Vysledek.JezdecID = JezdecSpolujezdec.JezdecSpolujezdecID) OR (Vysledek.SpolujezdecID = JezdecSpolujezdec.JezdecSpolujezdecID)) AS PocetZavodu, (SELECT COUNT(DISTINCT ZavodID) FROM Vysledek) AS PocetCelkem FROM JezdecSpolujezdec WHERE (Enabled = 'True') ORDER BY Role, Prijmeni" />
    <asp:Repeater ID="Repeater1" runat="server" DataSourceID="SqlDataSource1" OnItemDataBound="Repeater1_ItemDataBound">
        <ItemTemplate>
            <div class="posadka">
                <h3><%# Server.HtmlEncode(Eval("Jmeno") + " " + Eval("Prijmeni")) %> (<asp:Label ID="lblPozice" runat="server" />)</h3>
                <table>
                    <tr><td>Datum narození:</td><td><asp:Label ID="lblDatumNarozeni" runat="server" Text='<%# Eval("DatumNarozeni", "{0:d}") %>' /></td></tr>
                    <tr><td>Počet závodů:</td><td><asp:Label ID="lblPocetZavodu" runat="server" Text='<%# Eval("PocetZavodu") %>' /></td></tr>
                    <tr><td><asp:Label ID="lblSpolujezdciNadpis" runat="server" Text="Spolujezdci:" /></td><td><asp:Label ID="lblSpolujezdci" runat="server" /></td></tr>
                </table>
                <div><%# Eval("Info") %></div>
            </div>
        </ItemTemplate>
    </asp:Repeater>
</asp:Content>
