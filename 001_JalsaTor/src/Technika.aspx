<%@ Page Title="Technika" Language="C#" MasterPageFile="~/HlavniVcetneMenu.Master" AutoEventWireup="true" CodeBehind="Technika.aspx.cs" Inherits="JalsaTor.Technika" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
    <h2>Technika</h2>
    <asp:SqlDataSource ID="SqlDataSource1" runat="server" ConnectionString="<%$ ConnectionStrings:JalsaTor %>"
        SelectCommand="SELECT AutoID, Znacka, Model, Info FROM Auto WHERE (Enabled = 'True') ORDER BY Znacka, Model" />
    <asp:Repeater ID="Repeater1" runat="server" DataSourceID="SqlDataSource1">
        <ItemTemplate>
            <div class="auto">
                <h3><%# Server.HtmlEncode(Eval("Znacka") + " " + Eval("Model")) %></h3>
                <div><%# Eval("Info") %></div>
            </div>
        </ItemTemplate>
    </asp:Repeater>
</asp:Content>
