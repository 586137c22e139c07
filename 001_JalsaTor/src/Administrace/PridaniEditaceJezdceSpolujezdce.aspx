<%@ Page Title="Přidat jezdce/spolujezdce" Language="C#" MasterPageFile="~/Administrace/HlavniVcetneAdminMenu.Master" AutoEventWireup="true" ValidateRequest="false" CodeBehind="PridaniEditaceJezdceSpolujezdce.aspx.cs" Inherits="JalsaTor.Administrace.PridaniEditaceJezdceSpolujezdce" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
    <ajaxToolkit:ToolkitScriptManager ID="ToolkitScriptManager1" runat="server" />
    <h2><asp:Label ID="lblNadpisStranky" runat="server" Text="...přidání jezdce/spolujezdce" /></h2>

    <%-- ?id=: the person to edit. Info is not bound: the code copies the editor's text into the Info
         parameters (and into the editor in FormView1_DataBound). Role: 0 jezdec, 1 spolujezdec, 2 both. --%>
    <asp:SqlDataSource ID="SqlDataSource1" runat="server" ConnectionString="<%$ ConnectionStrings:JalsaTor %>"
        SelectCommand="SELECT [JezdecSpolujezdecID], [Jmeno], [Prijmeni], [Role], [DatumNarozeni], [Info] FROM [JezdecSpolujezdec] WHERE ([JezdecSpolujezdecID] = @JezdecSpolujezdecID)"
        InsertCommand="INSERT INTO [JezdecSpolujezdec] ([Jmeno], [Prijmeni], [Role], [DatumNarozeni], [Info], [Enabled]) VALUES (@Jmeno, @Prijmeni, @Role, @DatumNarozeni, @Info, 'True')"
        UpdateCommand="UPDATE [JezdecSpolujezdec] SET [Jmeno] = @Jmeno, [Prijmeni] = @Prijmeni, [Role] = @Role, [DatumNarozeni] = @DatumNarozeni, [Info] = @Info WHERE [JezdecSpolujezdecID] = @JezdecSpolujezdecID">
        <SelectParameters>
            <asp:QueryStringParameter Name="JezdecSpolujezdecID" QueryStringField="id" Type="Int32" />
        </SelectParameters>
        <InsertParameters>
            <asp:Parameter Name="Jmeno" Type="String" />
            <asp:Parameter Name="Prijmeni" Type="String" />
            <asp:Parameter Name="Role" Type="Int32" />
            <asp:Parameter Name="DatumNarozeni" Type="DateTime" />
            <asp:Parameter Name="Info" Type="String" />
        </InsertParameters>
        <UpdateParameters>
            <asp:Parameter Name="Jmeno" Type="String" />
            <asp:Parameter Name="Prijmeni" Type="String" />
            <asp:Parameter Name="Role" Type="Int32" />
            <asp:Parameter Name="DatumNarozeni" Type="DateTime" />
            <asp:Parameter Name="Info" Type="String" />
            <asp:Parameter Name="JezdecSpolujezdecID" Type="Int32" />
        </UpdateParameters>
    </asp:SqlDataSource>

    <asp:FormView ID="FormView1" runat="server" DataSourceID="SqlDataSource1" DataKeyNames="JezdecSpolujezdecID" DefaultMode="Insert"
        OnDataBound="FormView1_DataBound"
        OnItemInserting="FormView1_ItemInserting" OnItemInserted="FormView1_ItemInserted"
        OnItemUpdating="FormView1_ItemUpdating" OnItemUpdated="FormView1_ItemUpdated"
        OnItemCommand="FormView1_ItemCommand">
        <InsertItemTemplate>
            <table>
                <tr>
                    <td>Jméno:</td>
                    <td><asp:TextBox ID="JmenoTextBox" runat="server" MaxLength="50" Text='<%# Bind("Jmeno") %>' /></td>
                </tr>
                <tr>
                    <td>Příjmení:</td>
                    <td><asp:TextBox ID="PrijmeniTextBox" runat="server" MaxLength="50" Text='<%# Bind("Prijmeni") %>' /></td>
                </tr>
                <tr>
                    <td>Role:</td>
                    <td>
                        <asp:DropDownList ID="ddlRole" runat="server" SelectedValue='<%# Bind("Role") %>'>
                            <asp:ListItem Value="0" Text="jezdec" />
                            <asp:ListItem Value="1" Text="spolujezdec" />
                            <asp:ListItem Value="2" Text="jezdec i spolujezdec" />
                        </asp:DropDownList>
                    </td>
                </tr>
                <tr>
                    <td>Datum narození:</td>
                    <td><asp:TextBox ID="DatumNarozeniTextBox" runat="server" Text='<%# Bind("DatumNarozeni", "{0:d}") %>' />
                        <asp:RequiredFieldValidator ID="rfvDatumNarozeni" runat="server" ControlToValidate="DatumNarozeniTextBox" Text="*" ErrorMessage="Vyplňte datum narození." ForeColor="Red" />
                        (např. 24.3.1985)</td>
                </tr>
                <tr>
                    <td>Medailonek a fotografie:</td>
                    <td>
                        <Daltevo:Editor ID="edtrInfo" runat="server" Width="550px" Height="350px">
                            <EmbeddedImagePicker OnImageUploaded="EmbeddedImagePicker1_ImageUploaded" OnBrowseServerRequest="EmbeddedImagePicker1_BrowseServerRequest" />
                        </Daltevo:Editor>
                    </td>
                </tr>
            </table>
            <asp:Button ID="InsertButton" runat="server" CommandName="Insert" Text="Přidat" />
            <asp:Button ID="InsertCancelButton" runat="server" CommandName="Cancel" CausesValidation="False" Text="Storno" />
        </InsertItemTemplate>
        <EditItemTemplate>
            <table>
                <tr>
                    <td>Jméno:</td>
                    <td><asp:TextBox ID="JmenoTextBox" runat="server" MaxLength="50" Text='<%# Bind("Jmeno") %>' /></td>
                </tr>
                <tr>
                    <td>Příjmení:</td>
                    <td><asp:TextBox ID="PrijmeniTextBox" runat="server" MaxLength="50" Text='<%# Bind("Prijmeni") %>' /></td>
                </tr>
                <tr>
                    <td>Role:</td>
                    <td>
                        <asp:DropDownList ID="ddlRole" runat="server" SelectedValue='<%# Bind("Role") %>'>
                            <asp:ListItem Value="0" Text="jezdec" />
                            <asp:ListItem Value="1" Text="spolujezdec" />
                            <asp:ListItem Value="2" Text="jezdec i spolujezdec" />
                        </asp:DropDownList>
                    </td>
                </tr>
                <tr>
                    <td>Datum narození:</td>
                    <td><asp:TextBox ID="DatumNarozeniTextBox" runat="server" Text='<%# Bind("DatumNarozeni", "{0:d}") %>' />
                        <asp:RequiredFieldValidator ID="rfvDatumNarozeni" runat="server" ControlToValidate="DatumNarozeniTextBox" Text="*" ErrorMessage="Vyplňte datum narození." ForeColor="Red" /></td>
                </tr>
                <tr>
                    <td>Medailonek a fotografie:</td>
                    <td>
                        <Daltevo:Editor ID="edtrInfo" runat="server" Width="550px" Height="350px">
                            <EmbeddedImagePicker OnImageUploaded="EmbeddedImagePicker1_ImageUploaded" OnBrowseServerRequest="EmbeddedImagePicker1_BrowseServerRequest" />
                        </Daltevo:Editor>
                    </td>
                </tr>
            </table>
            <asp:Button ID="UpdateButton" runat="server" CommandName="Update" Text="Uložit" />
            <asp:Button ID="UpdateCancelButton" runat="server" CommandName="Cancel" CausesValidation="False" Text="Storno" />
        </EditItemTemplate>
    </asp:FormView>
</asp:Content>
