<%@ Page Title="Jezdci a spolujezdci" Language="C#" MasterPageFile="~/Administrace/HlavniVcetneAdminMenu.Master" AutoEventWireup="true" CodeBehind="SpravaJezdcuSpolujezdcu.aspx.cs" Inherits="JalsaTor.Administrace.SpravaJezdcuSpolujezdcu" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
    <h2>Jezdci a spolujezdci</h2>
    <p><asp:HyperLink runat="server" NavigateUrl="~/Administrace/PridaniEditaceJezdceSpolujezdce.aspx">přidat jezdce/spolujezdce</asp:HyperLink></p>

    <%-- A deactivated person (Enabled = False) is kept for the results and photos that name them and
         is no longer listed. The code swaps the DeleteCommand for an UPDATE when the delete fails. --%>
    <asp:SqlDataSource ID="SqlDataSource1" runat="server" ConnectionString="<%$ ConnectionStrings:JalsaTor %>"
        SelectCommand="SELECT [JezdecSpolujezdecID], [Jmeno], [Prijmeni], [Role], [DatumNarozeni] FROM [JezdecSpolujezdec] WHERE ([Enabled] = 'True') ORDER BY [Prijmeni], [Jmeno]"
        DeleteCommand="DELETE FROM [JezdecSpolujezdec] WHERE [JezdecSpolujezdecID] = @JezdecSpolujezdecID">
        <DeleteParameters>
            <asp:Parameter Name="JezdecSpolujezdecID" Type="Int32" />
        </DeleteParameters>
    </asp:SqlDataSource>
    <asp:GridView ID="GridView1" runat="server" DataSourceID="SqlDataSource1" AutoGenerateColumns="False"
        OnRowDataBound="GridView1_RowDataBound" OnRowCommand="GridView1_RowCommand"
        EmptyDataText="Žádný jezdec ani spolujezdec není v databázi.">
        <Columns>
            <asp:BoundField HeaderText="Příjmení" DataField="Prijmeni" />
            <asp:BoundField HeaderText="Jméno" DataField="Jmeno" />
            <asp:BoundField HeaderText="Datum narození" DataField="DatumNarozeni" DataFormatString="{0:d}" />
            <asp:TemplateField HeaderText="Role">
                <ItemTemplate>
                    <asp:Label ID="lblRole" runat="server" Text='<%# Eval("Role") %>' />
                </ItemTemplate>
            </asp:TemplateField>
            <asp:HyperLinkField Text="upravit" DataNavigateUrlFields="JezdecSpolujezdecID" DataNavigateUrlFormatString="~/Administrace/PridaniEditaceJezdceSpolujezdce.aspx?id={0}" />
            <asp:TemplateField>
                <ItemTemplate>
                    <asp:LinkButton ID="lnkbtnSmazat" runat="server" Text="smazat" CausesValidation="False"
                        CommandName="TryDeleteElseDeactivate" CommandArgument='<%# Eval("JezdecSpolujezdecID") %>'
                        OnClientClick="return confirm('Opravdu smazat? Jezdec nebo spolujezdec, který má výsledky nebo fotografie, bude jen deaktivován.');" />
                </ItemTemplate>
            </asp:TemplateField>
        </Columns>
    </asp:GridView>
</asp:Content>
