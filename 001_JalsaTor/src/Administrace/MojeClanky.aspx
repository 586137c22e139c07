<%@ Page Title="Moje články" Language="C#" MasterPageFile="~/Administrace/HlavniVcetneAdminMenu.Master" AutoEventWireup="true" CodeBehind="MojeClanky.aspx.cs" Inherits="JalsaTor.Administrace.MojeClanky" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
    <h2>Moje články</h2>
    <p><asp:HyperLink runat="server" NavigateUrl="~/Administrace/VytvoreniEditaceClanku.aspx">Napsat nový článek</asp:HyperLink></p>

    <%-- @AutorID (the signed-in user's key) is added by the code. Static pages (Typ 4) are not listed. --%>
    <asp:SqlDataSource ID="SqlDataSource2" runat="server" ConnectionString="<%$ ConnectionStrings:JalsaTor %>"
        SelectCommand="SELECT [ClanekID], [Nadpis], [Typ], [Schvaleno], [DatumCas] FROM [Clanky] WHERE ([AutorID] = @AutorID) AND ([Typ] <> 4) ORDER BY [DatumCas] DESC"
        DeleteCommand="DELETE FROM [Clanky] WHERE [ClanekID] = @ClanekID">
        <%-- Empty, but present: Mono restores the added parameter from view state only into an
             existing collection. --%>
        <SelectParameters>
        </SelectParameters>
        <DeleteParameters>
            <asp:Parameter Name="ClanekID" Type="Int32" />
        </DeleteParameters>
    </asp:SqlDataSource>
    <asp:GridView ID="GridView2" runat="server" DataSourceID="SqlDataSource2" DataKeyNames="ClanekID" AutoGenerateColumns="False"
        OnRowDataBound="GridView1_RowDataBound" OnRowDeleted="GridView1_RowDeleted"
        AllowPaging="True" PageSize="20" EmptyDataText="Zatím jste nenapsal(a) žádný článek.">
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
</asp:Content>
