<%@ Page Title="Schválení článků" Language="C#" MasterPageFile="~/Administrace/HlavniVcetneAdminMenu.Master" AutoEventWireup="true" CodeBehind="SchvaleniClanku.aspx.cs" Inherits="JalsaTor.Administrace.SchvaleniClanku" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
    <h2>Schválení článků</h2>
    <p>Zaškrtnutím článek schválíte a zobrazí se na webu.</p>

    <asp:SqlDataSource ID="SqlDataSource1" runat="server" ConnectionString="<%$ ConnectionStrings:JalsaTor %>"
        SelectCommand="SELECT [ClanekID], [Nadpis], [Typ], [DatumCas] FROM [Clanky] WHERE ([Schvaleno] = 'False') ORDER BY [DatumCas]" />
    <asp:GridView ID="GridView1" runat="server" DataSourceID="SqlDataSource1" AutoGenerateColumns="False"
        OnRowDataBound="GridView1_RowDataBound" EmptyDataText="Žádný článek nečeká na schválení.">
        <Columns>
            <asp:HyperLinkField HeaderText="Nadpis" DataTextField="Nadpis" DataNavigateUrlFields="ClanekID" DataNavigateUrlFormatString="~/Clanek.aspx?id={0}" Target="_blank" />
            <asp:TemplateField HeaderText="Typ">
                <ItemTemplate>
                    <asp:Label ID="lblTyp" runat="server" Text='<%# Eval("Typ") %>' />
                </ItemTemplate>
            </asp:TemplateField>
            <asp:BoundField HeaderText="Datum" DataField="DatumCas" DataFormatString="{0:d. M. yyyy H:mm}" />
            <asp:HyperLinkField Text="upravit" DataNavigateUrlFields="ClanekID" DataNavigateUrlFormatString="~/Administrace/VytvoreniEditaceClanku.aspx?id={0}" />
            <asp:TemplateField HeaderText="Schválit">
                <ItemTemplate>
                    <%-- The code takes the row as the checkbox's Parent.Parent: keep it directly in the cell. --%>
                    <asp:HiddenField ID="hfSchvalit" runat="server" Value='<%# Eval("ClanekID") %>' />
                    <asp:CheckBox ID="chckbxSchvalit" runat="server" AutoPostBack="True" OnCheckedChanged="chckbxSchvalit_CheckedChanged" />
                </ItemTemplate>
            </asp:TemplateField>
        </Columns>
    </asp:GridView>
</asp:Content>
