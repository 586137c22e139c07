<%@ Page Title="Přidat auto" Language="C#" MasterPageFile="~/Administrace/HlavniVcetneAdminMenu.Master" AutoEventWireup="true" ValidateRequest="false" CodeBehind="PridaniEditaceAuta.aspx.cs" Inherits="JalsaTor.Administrace.PridaniEditaceAuta" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
    <ajaxToolkit:ToolkitScriptManager ID="ToolkitScriptManager1" runat="server" />
    <h2><asp:Label ID="lblNadpisStranky" runat="server" Text="...přidání auta" /></h2>

    <%-- ?id=: the car to edit. Info is not bound: the code copies the editor's text into the Info
         parameters (and into the editor in FormView1_DataBound). --%>
    <asp:SqlDataSource ID="SqlDataSource1" runat="server" ConnectionString="<%$ ConnectionStrings:JalsaTor %>"
        SelectCommand="SELECT [AutoID], [Znacka], [Model], [Info] FROM [Auto] WHERE ([AutoID] = @AutoID)"
        InsertCommand="INSERT INTO [Auto] ([Znacka], [Model], [Info], [Enabled]) VALUES (@Znacka, @Model, @Info, 'True')"
        UpdateCommand="UPDATE [Auto] SET [Znacka] = @Znacka, [Model] = @Model, [Info] = @Info WHERE [AutoID] = @AutoID">
        <SelectParameters>
            <asp:QueryStringParameter Name="AutoID" QueryStringField="id" Type="Int32" />
        </SelectParameters>
        <InsertParameters>
            <asp:Parameter Name="Znacka" Type="String" />
            <asp:Parameter Name="Model" Type="String" />
            <asp:Parameter Name="Info" Type="String" />
        </InsertParameters>
        <UpdateParameters>
            <asp:Parameter Name="Znacka" Type="String" />
            <asp:Parameter Name="Model" Type="String" />
            <asp:Parameter Name="Info" Type="String" />
            <asp:Parameter Name="AutoID" Type="Int32" />
        </UpdateParameters>
    </asp:SqlDataSource>

    <asp:FormView ID="FormView1" runat="server" DataSourceID="SqlDataSource1" DataKeyNames="AutoID" DefaultMode="Insert"
        OnDataBound="FormView1_DataBound"
        OnItemInserting="FormView1_ItemInserting" OnItemInserted="FormView1_ItemInserted"
        OnItemUpdating="FormView1_ItemUpdating" OnItemUpdated="FormView1_ItemUpdated"
        OnItemCommand="FormView1_ItemCommand">
        <InsertItemTemplate>
            <table>
                <tr>
                    <td>Značka:</td>
                    <td><asp:TextBox ID="ZnackaTextBox" runat="server" MaxLength="50" Text='<%# Bind("Znacka") %>' /></td>
                </tr>
                <tr>
                    <td>Model:</td>
                    <td><asp:TextBox ID="ModelTextBox" runat="server" MaxLength="50" Text='<%# Bind("Model") %>' /></td>
                </tr>
                <tr>
                    <td>Popis a fotografie:</td>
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
                    <td>Značka:</td>
                    <td><asp:TextBox ID="ZnackaTextBox" runat="server" MaxLength="50" Text='<%# Bind("Znacka") %>' /></td>
                </tr>
                <tr>
                    <td>Model:</td>
                    <td><asp:TextBox ID="ModelTextBox" runat="server" MaxLength="50" Text='<%# Bind("Model") %>' /></td>
                </tr>
                <tr>
                    <td>Popis a fotografie:</td>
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
