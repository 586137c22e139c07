<%@ Page Title="Partneři" Language="C#" MasterPageFile="~/HlavniVcetneMenu.Master" AutoEventWireup="true" CodeBehind="Partneri.aspx.cs" Inherits="JalsaTor.Partneri" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
    <%-- Statická stránka (Typ 4) s nadpisem "Partneři", upravovaná ve Správě statických stránek (naposledy uložená). --%>
    <asp:SqlDataSource ID="SqlDataSource1" runat="server" ConnectionString="<%$ ConnectionStrings:JalsaTor %>"
        SelectCommand="SELECT Nadpis, TextZacatek, TextPokracovani FROM Clanky WHERE (Typ = 4) AND (Nadpis = @Nadpis) ORDER BY DatumCas DESC">
        <SelectParameters>
            <asp:Parameter Name="Nadpis" Type="String" DefaultValue="Partneři" />
        </SelectParameters>
    </asp:SqlDataSource>
    <asp:FormView ID="FormView1" runat="server" DataSourceID="SqlDataSource1">
        <ItemTemplate>
            <h2><%# Server.HtmlEncode(Eval("Nadpis").ToString()) %></h2>
            <div><%# Eval("TextZacatek") %></div>
            <div><%# Eval("TextPokracovani") %></div>
        </ItemTemplate>
    </asp:FormView>
</asp:Content>
