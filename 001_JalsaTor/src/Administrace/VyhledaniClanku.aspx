<%@ Page Title="Vyhledání článků" Language="C#" MasterPageFile="~/Administrace/HlavniVcetneAdminMenu.Master" AutoEventWireup="true" CodeBehind="VyhledaniClanku.aspx.cs" Inherits="JalsaTor.Administrace.VyhledaniClanku" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
    <h2>Vyhledání článků</h2>
    <asp:Panel runat="server" DefaultButton="Button1">
        <asp:Label ID="Label1" runat="server" AssociatedControlID="txtVyhledavani" Text="Hledaný text (nadpis nebo text článku):" />
        <asp:TextBox ID="txtVyhledavani" runat="server" Width="250px" />
        <asp:Button ID="Button1" runat="server" Text="Hledat" />
    </asp:Panel>

    <%-- Search results; an empty search text lists nothing. Static pages (Typ 4) have their own page. --%>
    <asp:SqlDataSource ID="SqlDataSource1" runat="server" ConnectionString="<%$ ConnectionStrings:JalsaTor %>"
        SelectCommand="SELECT [ClanekID], [Nadpis], [Typ], [Schvaleno], [DatumCas] FROM [Clanky] WHERE ([Typ] <> 4) AND (([Nadpis] LIKE '%' + @Hledany + '%') OR ([TextZacatek] LIKE '%' + @Hledany + '%') OR ([TextPokracovani] LIKE '%' + @Hledany + '%')) ORDER BY [DatumCas] DESC"
        DeleteCommand="DELETE FROM [Clanky] WHERE [ClanekID] = @ClanekID">
        <SelectParameters>
            <asp:ControlParameter Name="Hledany" ControlID="txtVyhledavani" PropertyName="Text" Type="String" />
        </SelectParameters>
        <DeleteParameters>
            <asp:Parameter Name="ClanekID" Type="Int32" />
        </DeleteParameters>
    </asp:SqlDataSource>
    <asp:GridView ID="GridView1" runat="server" DataSourceID="SqlDataSource1" DataKeyNames="ClanekID" AutoGenerateColumns="False"
        OnRowDataBound="GridView1_RowDataBound" OnRowDeleted="GridView1_RowDeleted"
        AllowPaging="True" PageSize="20" EmptyDataText="Nic nenalezeno.">
        <Columns>
            <asp:HyperLinkField HeaderText="Nadpis" DataTextField="Nadpis" DataNavigateUrlFields="ClanekID" DataNavigateUrlFormatString="~/Clanek.aspx?id={0}" />
            <asp:TemplateField HeaderText="Typ">
                <ItemTemplate>
                    <asp:Label ID="lblTyp" runat="server" Text='<%# Eval("Typ") %>' />
                </ItemTemplate>
            </asp:TemplateField>
            <asp:BoundField HeaderText="Datum" DataField="DatumCas" DataFormatString="{0:d. M. yyyy H:mm}" />
            <asp:CheckBoxField HeaderText="Schváleno" DataField="Schvaleno" ReadOnly="True" />
            <asp:HyperLinkField Text="upravit" DataNavigateUrlFields="ClanekID" DataNavigateUrlFormatString="~/Administrace/VytvoreniEditaceClanku.aspx?id={0}" />
            <asp:TemplateField>
                <ItemTemplate>
                    <asp:LinkButton ID="lnkSmazat" runat="server" CommandName="Delete" Text="smazat"
                        OnClientClick="return confirm('Smazat článek i s jeho komentáři?');" />
                </ItemTemplate>
            </asp:TemplateField>
        </Columns>
    </asp:GridView>

    <h3>Všechny články</h3>
    <asp:SqlDataSource ID="SqlDataSource2" runat="server" ConnectionString="<%$ ConnectionStrings:JalsaTor %>"
        SelectCommand="SELECT [ClanekID], [Nadpis], [Schvaleno], [DatumCas] FROM [Clanky] WHERE ([Typ] <> 4) ORDER BY [DatumCas] DESC" />
    <asp:GridView ID="GridView2" runat="server" DataSourceID="SqlDataSource2" DataKeyNames="ClanekID" AutoGenerateColumns="False"
        AllowPaging="True" PageSize="20" EmptyDataText="Žádné články.">
        <Columns>
            <asp:HyperLinkField HeaderText="Nadpis" DataTextField="Nadpis" DataNavigateUrlFields="ClanekID" DataNavigateUrlFormatString="~/Clanek.aspx?id={0}" />
            <asp:BoundField HeaderText="Datum" DataField="DatumCas" DataFormatString="{0:d. M. yyyy H:mm}" />
            <asp:CheckBoxField HeaderText="Schváleno" DataField="Schvaleno" ReadOnly="True" />
            <asp:HyperLinkField Text="upravit" DataNavigateUrlFields="ClanekID" DataNavigateUrlFormatString="~/Administrace/VytvoreniEditaceClanku.aspx?id={0}" />
        </Columns>
    </asp:GridView>
</asp:Content>
