<%@ Page Title="Zapsat výsledek" Language="C#" MasterPageFile="~/Administrace/HlavniVcetneAdminMenu.Master" AutoEventWireup="true" CodeBehind="VytvoreniEditaceVysledku.aspx.cs" Inherits="JalsaTor.Administrace.VytvoreniEditaceVysledku" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
    <script type="text/javascript">
        // Dokončeno ano ('0'): the placings are filled in and the reason for retiring is not;
        // ne ('1'): the other way round. The server does the same after a refused save.
        function ZakazPovol(odstoupil) {
            var predpona = '<%= FormView1.ClientID %>_';
            var umisteni = [document.getElementById(predpona + 'txtUmisteniTrida'), document.getElementById(predpona + 'txtUmisteniCelkove')];
            var duvod = document.getElementById(predpona + 'txtDuvodOdstoupeni');
            for (var i = 0; i < umisteni.length; i++) {
                umisteni[i].disabled = (odstoupil == '1');
            }
            duvod.disabled = (odstoupil != '1');
        }
    </script>
    <h2><asp:Label ID="lblNadpisStranky" runat="server" Text="...zapsání výsledku" /></h2>

    <%-- ?id=: the result to edit. The lists are filled in code (enabled entries only, plus a deactivated
         one that the edited result uses, marked "(smazán/o)"). On insert the selections come from the
         controls; on update the code copies them into the parameters. Poznamka holds the reason for
         retiring and is set by the code only when the box holds more than its placeholder text.
         SpolujezdecID 0 = no co-driver. --%>
    <asp:SqlDataSource ID="SqlDataSource1" runat="server" ConnectionString="<%$ ConnectionStrings:JalsaTor %>"
        SelectCommand="SELECT [VysledekID], [ZavodID], [JezdecID], [SpolujezdecID], [AutoID], [Dokonceno], [UmisteniTrida], [UmisteniCelkove], [Poznamka] FROM [Vysledek] WHERE ([VysledekID] = @VysledekID)"
        InsertCommand="INSERT INTO [Vysledek] ([ZavodID], [JezdecID], [SpolujezdecID], [AutoID], [Dokonceno], [UmisteniTrida], [UmisteniCelkove], [Poznamka]) VALUES (@ZavodID, @JezdecID, @SpolujezdecID, @AutoID, @Dokonceno, @UmisteniTrida, @UmisteniCelkove, @Poznamka)"
        UpdateCommand="UPDATE [Vysledek] SET [ZavodID] = @ZavodID, [JezdecID] = @JezdecID, [SpolujezdecID] = @SpolujezdecID, [AutoID] = @AutoID, [Dokonceno] = @Dokonceno, [UmisteniTrida] = @UmisteniTrida, [UmisteniCelkove] = @UmisteniCelkove, [Poznamka] = @Poznamka WHERE [VysledekID] = @VysledekID">
        <SelectParameters>
            <asp:QueryStringParameter Name="VysledekID" QueryStringField="id" Type="Int32" />
        </SelectParameters>
        <InsertParameters>
            <asp:ControlParameter Name="ZavodID" ControlID="FormView1$ddlZavod" PropertyName="SelectedValue" Type="Int32" />
            <asp:ControlParameter Name="JezdecID" ControlID="FormView1$ddlJezdec" PropertyName="SelectedValue" Type="Int32" />
            <asp:ControlParameter Name="SpolujezdecID" ControlID="FormView1$ddlSpolujezdec" PropertyName="SelectedValue" Type="Int32" />
            <asp:ControlParameter Name="AutoID" ControlID="FormView1$ddlAuto" PropertyName="SelectedValue" Type="Int32" />
            <asp:ControlParameter Name="Dokonceno" ControlID="FormView1$RadioButtonList1" PropertyName="SelectedValue" Type="Boolean" />
            <asp:Parameter Name="UmisteniTrida" Type="Int32" />
            <asp:Parameter Name="UmisteniCelkove" Type="Int32" />
            <asp:Parameter Name="Poznamka" Type="String" />
        </InsertParameters>
        <UpdateParameters>
            <asp:Parameter Name="ZavodID" Type="Int32" />
            <asp:Parameter Name="JezdecID" Type="Int32" />
            <asp:Parameter Name="SpolujezdecID" Type="Int32" />
            <asp:Parameter Name="AutoID" Type="Int32" />
            <asp:Parameter Name="Dokonceno" Type="Boolean" />
            <asp:Parameter Name="UmisteniTrida" Type="Int32" />
            <asp:Parameter Name="UmisteniCelkove" Type="Int32" />
            <asp:Parameter Name="Poznamka" Type="String" />
            <asp:Parameter Name="VysledekID" Type="Int32" />
        </UpdateParameters>
    </asp:SqlDataSource>

    <%-- The required-field validators of the placings and of the reason run on the server only: the
         button handlers switch off those that do not apply before the form view validates again. --%>
    <asp:FormView ID="FormView1" runat="server" DataSourceID="SqlDataSource1" DataKeyNames="VysledekID" DefaultMode="Insert"
        OnPreRender="FormView1_PreRender" OnDataBound="FormView1_DataBound"
        OnItemInserting="FormView1_ItemInserting" OnItemInserted="FormView1_ItemInserted"
        OnItemUpdating="FormView1_ItemUpdating" OnItemUpdated="FormView1_ItemUpdated"
        OnItemCommand="FormView1_ItemCommand">
        <InsertItemTemplate>
            <table>
                <tr>
                    <td>Závod:</td>
                    <td><Koutny:DropDownGroupableList ID="ddlZavod" runat="server" /></td>
                </tr>
                <tr>
                    <td>Jezdec:</td>
                    <td><asp:DropDownList ID="ddlJezdec" runat="server" /></td>
                </tr>
                <tr>
                    <td>Spolujezdec:</td>
                    <td>
                        <asp:DropDownList ID="ddlSpolujezdec" runat="server">
                            <asp:ListItem Value="0" Text="bez spolujezdce" />
                        </asp:DropDownList>
                    </td>
                </tr>
                <tr>
                    <td>Auto:</td>
                    <td><asp:DropDownList ID="ddlAuto" runat="server" /></td>
                </tr>
                <tr>
                    <td>Dokončeno:</td>
                    <td><asp:RadioButtonList ID="RadioButtonList1" runat="server" RepeatDirection="Horizontal" /></td>
                </tr>
                <tr>
                    <td>Umístění ve třídě:</td>
                    <td>
                        <asp:TextBox ID="txtUmisteniTrida" runat="server" Width="40px" Text='<%# Bind("UmisteniTrida") %>' />
                        <asp:RequiredFieldValidator ID="rfvUmisteniTrida" runat="server" ControlToValidate="txtUmisteniTrida" EnableClientScript="False" Text="*" ErrorMessage="Vyplňte umístění ve třídě." ForeColor="Red" />
                    </td>
                </tr>
                <tr>
                    <td>Umístění celkově:</td>
                    <td>
                        <asp:TextBox ID="txtUmisteniCelkove" runat="server" Width="40px" Text='<%# Bind("UmisteniCelkove") %>' />
                        <asp:RequiredFieldValidator ID="rfvUmisteniCelkove" runat="server" ControlToValidate="txtUmisteniCelkove" EnableClientScript="False" Text="*" ErrorMessage="Vyplňte celkové umístění." ForeColor="Red" />
                    </td>
                </tr>
                <tr>
                    <td>Důvod odstoupení:</td>
                    <td>
                        <asp:TextBox ID="txtDuvodOdstoupeni" runat="server" Width="300px" MaxLength="200" Enabled="False" />
                        <asp:RequiredFieldValidator ID="rfvDuvodOdstoupeni" runat="server" ControlToValidate="txtDuvodOdstoupeni" InitialValue="důvod odstoupení" EnableClientScript="False" Text="*" ErrorMessage="Vyplňte důvod odstoupení." ForeColor="Red" />
                    </td>
                </tr>
            </table>
            <asp:CustomValidator ID="cvVysledekExistuje" runat="server" OnServerValidate="cvVysledekExistuje_ServerValidate" Display="Dynamic" ForeColor="Red" />
            <asp:Button ID="InsertButton" runat="server" CommandName="Insert" Text="Zapsat" OnClick="InsertButton_Click" />
            <asp:Button ID="InsertCancelButton" runat="server" CommandName="Cancel" CausesValidation="False" Text="Storno" />
        </InsertItemTemplate>
        <EditItemTemplate>
            <asp:HiddenField ID="hfZavodID" runat="server" Value='<%# Eval("ZavodID") %>' />
            <asp:HiddenField ID="hfJezdecID" runat="server" Value='<%# Eval("JezdecID") %>' />
            <table>
                <tr>
                    <td>Závod:</td>
                    <td>
                        <Koutny:DropDownGroupableList ID="ddlZavod" runat="server" />
                        <asp:Label ID="lblTipZavod" runat="server" Visible="False" Text="Závod byl smazán; výsledek jej může ponechat." />
                    </td>
                </tr>
                <tr>
                    <td>Jezdec:</td>
                    <td>
                        <asp:DropDownList ID="ddlJezdec" runat="server" />
                        <asp:Label ID="lblTipJezdec" runat="server" Visible="False" Text="Jezdec byl smazán; výsledek jej může ponechat." />
                    </td>
                </tr>
                <tr>
                    <td>Spolujezdec:</td>
                    <td>
                        <asp:DropDownList ID="ddlSpolujezdec" runat="server">
                            <asp:ListItem Value="0" Text="bez spolujezdce" />
                        </asp:DropDownList>
                        <asp:Label ID="lblTipSpolujezdec" runat="server" Visible="False" Text="Spolujezdec byl smazán; výsledek jej může ponechat." />
                    </td>
                </tr>
                <tr>
                    <td>Auto:</td>
                    <td>
                        <asp:DropDownList ID="ddlAuto" runat="server" />
                        <asp:Label ID="lblTipAuto" runat="server" Visible="False" Text="Auto bylo smazáno; výsledek jej může ponechat." />
                    </td>
                </tr>
                <tr>
                    <td>Dokončeno:</td>
                    <td><asp:RadioButtonList ID="RadioButtonList1" runat="server" RepeatDirection="Horizontal" /></td>
                </tr>
                <tr>
                    <td>Umístění ve třídě:</td>
                    <td>
                        <asp:TextBox ID="txtUmisteniTrida" runat="server" Width="40px" Text='<%# Bind("UmisteniTrida") %>' />
                        <asp:RequiredFieldValidator ID="rfvUmisteniTrida" runat="server" ControlToValidate="txtUmisteniTrida" EnableClientScript="False" Text="*" ErrorMessage="Vyplňte umístění ve třídě." ForeColor="Red" />
                    </td>
                </tr>
                <tr>
                    <td>Umístění celkově:</td>
                    <td>
                        <asp:TextBox ID="txtUmisteniCelkove" runat="server" Width="40px" Text='<%# Bind("UmisteniCelkove") %>' />
                        <asp:RequiredFieldValidator ID="rfvUmisteniCelkove" runat="server" ControlToValidate="txtUmisteniCelkove" EnableClientScript="False" Text="*" ErrorMessage="Vyplňte celkové umístění." ForeColor="Red" />
                    </td>
                </tr>
                <tr>
                    <td>Důvod odstoupení:</td>
                    <td>
                        <asp:TextBox ID="txtDuvodOdstoupeni" runat="server" Width="300px" MaxLength="200" Enabled="False" />
                        <asp:RequiredFieldValidator ID="rfvDuvodOdstoupeni" runat="server" ControlToValidate="txtDuvodOdstoupeni" InitialValue="důvod odstoupení" EnableClientScript="False" Text="*" ErrorMessage="Vyplňte důvod odstoupení." ForeColor="Red" />
                    </td>
                </tr>
            </table>
            <asp:CustomValidator ID="cvVysledekExistuje" runat="server" OnServerValidate="cvVysledekExistuje_ServerValidate" Display="Dynamic" ForeColor="Red" />
            <asp:Button ID="UpdateButton" runat="server" CommandName="Update" Text="Uložit" OnClick="UpdateButton_Click" />
            <asp:Button ID="UpdateCancelButton" runat="server" CommandName="Cancel" CausesValidation="False" Text="Storno" />
        </EditItemTemplate>
    </asp:FormView>
</asp:Content>
