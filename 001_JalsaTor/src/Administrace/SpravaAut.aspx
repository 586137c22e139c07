<%@ Page Title="Správa aut" Language="C#" MasterPageFile="~/Administrace/HlavniVcetneAdminMenu.Master" AutoEventWireup="true" CodeBehind="SpravaAut.aspx.cs" Inherits="JalsaTor.Administrace.SpravaAut" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
    <h2><asp:Label ID="lblNadpisStranky" runat="server" Text="Správa aut" /></h2>
    <p><asp:HyperLink runat="server" NavigateUrl="~/Administrace/PridaniEditaceAuta.aspx">přidat auto</asp:HyperLink></p>

    <%-- A deactivated car (Enabled = False) is kept for the results that use it and is no longer listed.
         The code swaps the DeleteCommand for an UPDATE when the delete fails. --%>
    <asp:SqlDataSource ID="SqlDataSource1" runat="server" ConnectionString="<%$ ConnectionStrings:JalsaTor %>"
        SelectCommand="SELECT [AutoID], [Znacka], [Model] FROM [Auto] WHERE ([Enabled] = 'True') ORDER BY [Znacka], [Model]"
        DeleteCommand="DELETE FROM [Auto] WHERE [AutoID] = @AutoID">
        <DeleteParameters>
            <asp:Parameter Name="AutoID" Type="Int32" />
        </DeleteParameters>
    </asp:SqlDataSource>
    <asp:GridView ID="GridView1" runat="server" DataSourceID="SqlDataSource1" AutoGenerateColumns="False"
        OnRowCommand="GridView1_RowCommand" EmptyDataText="Žádné auto není v databázi.">
        <Columns>
            <asp:BoundField HeaderText="Značka" DataField="Znacka" />
            <asp:BoundField HeaderText="Model" DataField="Model" />
            <asp:HyperLinkField Text="upravit" DataNavigateUrlFields="AutoID" DataNavigateUrlFormatString="~/Administrace/PridaniEditaceAuta.aspx?id={0}" />
            <asp:TemplateField>
                <ItemTemplate>
                    <asp:LinkButton ID="lnkbtnSmazat" runat="server" Text="smazat" CausesValidation="False"
                        CommandName="TryDeleteElseDeactivate" CommandArgument='<%# Eval("AutoID") %>'
                        OnClientClick="return confirm('Opravdu smazat auto? Auto použité ve výsledcích bude jen deaktivováno.');" />
                </ItemTemplate>
            </asp:TemplateField>
        </Columns>
    </asp:GridView>
</asp:Content>
