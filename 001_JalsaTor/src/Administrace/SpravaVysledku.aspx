<%@ Page Title="Kalendář a výsledky" Language="C#" MasterPageFile="~/Administrace/HlavniVcetneAdminMenu.Master" AutoEventWireup="true" CodeBehind="SpravaVysledku.aspx.cs" Inherits="JalsaTor.Administrace.SpravaVysledku" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
    <ajaxToolkit:ToolkitScriptManager ID="ToolkitScriptManager1" runat="server" />
    <h2><asp:Label ID="lblNadpisStranky" runat="server" Text="Kalendář závodů" /></h2>

    <%-- The race calendar. A new race is entered in the footer row, or in the empty-data template while
         there is none ("Insert" / "Empty" commands; the code fills the insert parameters). A race that
         results or galleries use is deactivated (Enabled = False) instead of deleted and no longer listed.
         Typ: 1 MSR, 2 MMČR, 3 Ostatní. --%>
    <asp:SqlDataSource ID="SqlDataSource2" runat="server" ConnectionString="<%$ ConnectionStrings:JalsaTor %>"
        SelectCommand="SELECT [ZavodID], [Nazev], [DatumOd], [DatumDo], [Typ] FROM [Zavod] WHERE ([Enabled] = 'True') ORDER BY [DatumOd]"
        InsertCommand="INSERT INTO [Zavod] ([Nazev], [DatumOd], [DatumDo], [Typ], [Enabled]) VALUES (@Nazev, @DatumOd, @DatumDo, @Typ, 'True')"
        UpdateCommand="UPDATE [Zavod] SET [Nazev] = @Nazev, [DatumOd] = @DatumOd, [DatumDo] = @DatumDo, [Typ] = @Typ WHERE [ZavodID] = @ZavodID"
        DeleteCommand="DELETE FROM [Zavod] WHERE [ZavodID] = @ZavodID">
        <InsertParameters>
            <asp:Parameter Name="Nazev" Type="String" />
            <asp:Parameter Name="DatumOd" Type="DateTime" />
            <asp:Parameter Name="DatumDo" Type="DateTime" />
            <asp:Parameter Name="Typ" Type="Int32" />
        </InsertParameters>
        <UpdateParameters>
            <asp:Parameter Name="Nazev" Type="String" />
            <asp:Parameter Name="DatumOd" Type="DateTime" />
            <asp:Parameter Name="DatumDo" Type="DateTime" />
            <asp:Parameter Name="Typ" Type="Int32" />
            <asp:Parameter Name="ZavodID" Type="Int32" />
        </UpdateParameters>
        <DeleteParameters>
            <asp:Parameter Name="ZavodID" Type="Int32" />
        </DeleteParameters>
    </asp:SqlDataSource>
    <%-- The new-race fields validate in their own group, so saving an edited row is not held up by
         the empty footer in the browser; imgbtnUlozitZmeny_Click switches them off on the server. --%>
    <asp:GridView ID="GridView2" runat="server" DataSourceID="SqlDataSource2" DataKeyNames="ZavodID" AutoGenerateColumns="False"
        ShowFooter="True" OnRowCommand="GridView2_RowCommand">
        <Columns>
            <asp:TemplateField HeaderText="Závod">
                <ItemTemplate><asp:Label ID="lblNazev" runat="server" Text='<%# Eval("Nazev") %>' /></ItemTemplate>
                <EditItemTemplate><asp:TextBox ID="txtNazevUprava" runat="server" MaxLength="100" Text='<%# Bind("Nazev") %>' /></EditItemTemplate>
                <FooterTemplate>
                    <asp:TextBox ID="txtNazev" runat="server" MaxLength="100" />
                    <asp:RequiredFieldValidator ID="rfvNazev" runat="server" ControlToValidate="txtNazev" ValidationGroup="NovyZavod" Text="*" ErrorMessage="Vyplňte název závodu." ForeColor="Red" />
                </FooterTemplate>
            </asp:TemplateField>
            <asp:TemplateField HeaderText="Od">
                <ItemTemplate><asp:Label ID="lblDatumOd" runat="server" Text='<%# Eval("DatumOd", "{0:d}") %>' /></ItemTemplate>
                <EditItemTemplate><asp:TextBox ID="txtDatumOdUprava" runat="server" Width="80px" Text='<%# Bind("DatumOd", "{0:d}") %>' /></EditItemTemplate>
                <FooterTemplate>
                    <asp:TextBox ID="txtDatumOd" runat="server" Width="80px" />
                    <asp:RequiredFieldValidator ID="rfvDatumOd" runat="server" ControlToValidate="txtDatumOd" ValidationGroup="NovyZavod" Text="*" ErrorMessage="Vyplňte datum začátku." ForeColor="Red" />
                </FooterTemplate>
            </asp:TemplateField>
            <asp:TemplateField HeaderText="Do">
                <ItemTemplate><asp:Label ID="lblDatumDo" runat="server" Text='<%# Eval("DatumDo", "{0:d}") %>' /></ItemTemplate>
                <EditItemTemplate><asp:TextBox ID="txtDatumDoUprava" runat="server" Width="80px" Text='<%# Bind("DatumDo", "{0:d}") %>' /></EditItemTemplate>
                <FooterTemplate>
                    <asp:TextBox ID="txtDatumDo" runat="server" Width="80px" />
                    <asp:RequiredFieldValidator ID="rfvDatumDo" runat="server" ControlToValidate="txtDatumDo" ValidationGroup="NovyZavod" Text="*" ErrorMessage="Vyplňte datum konce." ForeColor="Red" />
                </FooterTemplate>
            </asp:TemplateField>
            <asp:TemplateField HeaderText="Typ">
                <ItemTemplate><asp:Label ID="lblTyp" runat="server" Text='<%# Eval("Typ") %>' OnPreRender="lblTyp_PreRender" /></ItemTemplate>
                <EditItemTemplate>
                    <asp:DropDownList ID="ddlTypUprava" runat="server" SelectedValue='<%# Bind("Typ") %>'>
                        <asp:ListItem Value="1" Text="MSR" />
                        <asp:ListItem Value="2" Text="MMČR" />
                        <asp:ListItem Value="3" Text="Ostatní" />
                    </asp:DropDownList>
                </EditItemTemplate>
                <FooterTemplate>
                    <asp:DropDownList ID="ddlTyp" runat="server">
                        <asp:ListItem Value="" Text="-- typ --" />
                        <asp:ListItem Value="1" Text="MSR" />
                        <asp:ListItem Value="2" Text="MMČR" />
                        <asp:ListItem Value="3" Text="Ostatní" />
                    </asp:DropDownList>
                    <asp:RequiredFieldValidator ID="rfvTyp" runat="server" ControlToValidate="ddlTyp" ValidationGroup="NovyZavod" Text="*" ErrorMessage="Vyberte typ závodu." ForeColor="Red" />
                </FooterTemplate>
            </asp:TemplateField>
            <asp:TemplateField>
                <ItemTemplate>
                    <asp:LinkButton ID="lnkbtnUpravit" runat="server" CommandName="Edit" CausesValidation="False" Text="upravit" />
                    <asp:LinkButton ID="lnkbtnSmazat" runat="server" Text="smazat" CausesValidation="False"
                        CommandName="TryDeleteElseDeactivate" CommandArgument='<%# Eval("ZavodID") %>'
                        OnClientClick="return confirm('Opravdu smazat závod? Závod, ke kterému existují výsledky nebo galerie, bude jen deaktivován.');" />
                </ItemTemplate>
                <EditItemTemplate>
                    <asp:ImageButton ID="imgbtnUlozitZmeny" runat="server" CommandName="Update" OnClick="imgbtnUlozitZmeny_Click"
                        ImageUrl="~/Grafika/Ikony/ulozit.gif" AlternateText="uložit" ToolTip="uložit změny" Width="16" Height="16" BorderWidth="1" />
                    <asp:LinkButton ID="lnkbtnZrusit" runat="server" CommandName="Cancel" CausesValidation="False" Text="zrušit" />
                </EditItemTemplate>
                <FooterTemplate>
                    <asp:Button ID="btnPridat" runat="server" CommandName="Insert" ValidationGroup="NovyZavod" Text="Přidat závod" />
                </FooterTemplate>
            </asp:TemplateField>
        </Columns>
        <EmptyDataTemplate>
            <table>
                <tr><th>Závod</th><th>Od</th><th>Do</th><th>Typ</th><th></th></tr>
                <tr>
                    <td>
                        <asp:TextBox ID="txtNazev" runat="server" MaxLength="100" />
                        <asp:RequiredFieldValidator ID="rfvNazev" runat="server" ControlToValidate="txtNazev" ValidationGroup="NovyZavod" Text="*" ErrorMessage="Vyplňte název závodu." ForeColor="Red" />
                    </td>
                    <td>
                        <asp:TextBox ID="txtDatumOd" runat="server" Width="80px" />
                        <asp:RequiredFieldValidator ID="rfvDatumOd" runat="server" ControlToValidate="txtDatumOd" ValidationGroup="NovyZavod" Text="*" ErrorMessage="Vyplňte datum začátku." ForeColor="Red" />
                    </td>
                    <td>
                        <asp:TextBox ID="txtDatumDo" runat="server" Width="80px" />
                        <asp:RequiredFieldValidator ID="rfvDatumDo" runat="server" ControlToValidate="txtDatumDo" ValidationGroup="NovyZavod" Text="*" ErrorMessage="Vyplňte datum konce." ForeColor="Red" />
                    </td>
                    <td>
                        <asp:DropDownList ID="ddlTyp" runat="server">
                            <asp:ListItem Value="" Text="-- typ --" />
                            <asp:ListItem Value="1" Text="MSR" />
                            <asp:ListItem Value="2" Text="MMČR" />
                            <asp:ListItem Value="3" Text="Ostatní" />
                        </asp:DropDownList>
                        <asp:RequiredFieldValidator ID="rfvTyp" runat="server" ControlToValidate="ddlTyp" ValidationGroup="NovyZavod" Text="*" ErrorMessage="Vyberte typ závodu." ForeColor="Red" />
                    </td>
                    <td><asp:Button ID="btnPridat" runat="server" CommandName="Empty" ValidationGroup="NovyZavod" Text="Přidat závod" /></td>
                </tr>
            </table>
        </EmptyDataTemplate>
    </asp:GridView>
    <p>Datum zadávejte ve tvaru den.měsíc.rok, např. 14.5.2026.</p>

    <h2>Výsledky</h2>
    <p><asp:HyperLink runat="server" NavigateUrl="~/Administrace/VytvoreniEditaceVysledku.aspx">zapsat výsledek</asp:HyperLink></p>
    <%-- All results, newest race first. Poznamka (the reason for retiring) replaces the placings, in red. --%>
    <asp:SqlDataSource ID="SqlDataSource1" runat="server" ConnectionString="<%$ ConnectionStrings:JalsaTor %>"
        SelectCommand="SELECT Vysledek.VysledekID, Zavod.Nazev AS Zavod, Zavod.DatumOd, Jezdec.Prijmeni + ' ' + Jezdec.Jmeno AS Jezdec, Spolujezdec.Prijmeni + ' ' + Spolujezdec.Jmeno AS Spolujezdec, Auto.Znacka + ' ' + Auto.Model AS Auto, Vysledek.UmisteniTrida, Vysledek.UmisteniCelkove, Vysledek.Poznamka FROM Vysledek INNER JOIN Zavod ON Vysledek.ZavodID = Zavod.ZavodID INNER JOIN JezdecSpolujezdec AS Jezdec ON Vysledek.JezdecID = Jezdec.JezdecSpolujezdecID LEFT OUTER JOIN JezdecSpolujezdec AS Spolujezdec ON Vysledek.SpolujezdecID = Spolujezdec.JezdecSpolujezdecID INNER JOIN Auto ON Vysledek.AutoID = Auto.AutoID ORDER BY Zavod.DatumOd DESC, Jezdec.Prijmeni" />
    <asp:GridView ID="GridView1" runat="server" DataSourceID="SqlDataSource1" DataKeyNames="VysledekID" AutoGenerateColumns="False"
        OnRowDataBound="GridView1_RowDataBound" EmptyDataText="Zatím není zapsán žádný výsledek.">
        <Columns>
            <asp:BoundField HeaderText="Datum" DataField="DatumOd" DataFormatString="{0:d}" />
            <asp:BoundField HeaderText="Závod" DataField="Zavod" />
            <asp:BoundField HeaderText="Jezdec" DataField="Jezdec" />
            <asp:BoundField HeaderText="Spolujezdec" DataField="Spolujezdec" />
            <asp:BoundField HeaderText="Auto" DataField="Auto" />
            <asp:TemplateField HeaderText="Výsledek">
                <ItemTemplate>
                    <asp:Label ID="lblVysledek" runat="server" Text='<%# Eval("UmisteniTrida") + ". ve třídě, " + Eval("UmisteniCelkove") + ". celkově" %>' />
                </ItemTemplate>
            </asp:TemplateField>
            <asp:HyperLinkField Text="upravit" DataNavigateUrlFields="VysledekID" DataNavigateUrlFormatString="~/Administrace/VytvoreniEditaceVysledku.aspx?id={0}" />
        </Columns>
    </asp:GridView>
</asp:Content>
