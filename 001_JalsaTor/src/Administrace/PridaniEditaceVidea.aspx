<%@ Page Title="Přidat video" Language="C#" MasterPageFile="~/Administrace/HlavniVcetneAdminMenu.Master" AutoEventWireup="true" CodeBehind="PridaniEditaceVidea.aspx.cs" Inherits="JalsaTor.Administrace.PridaniEditaceVidea" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
    <h2><asp:Label ID="lblNadpisStranky" runat="server" Text="...přidat video" /></h2>

    <%-- A video is a Galerie row with Typ = True and the YouTube link in Slozka; Format True is the
         wide (16:9) player. PripojenyZavodID stays NULL (FK_Galerie_Zavod). The code fills VytvorilID,
         Typ and Vytvoreno. ?id= opens the video for editing. --%>
    <asp:SqlDataSource ID="SqlDataSource1" runat="server" ConnectionString="<%$ ConnectionStrings:JalsaTor %>"
        SelectCommand="SELECT [GalerieID], [JmenoGalerie], [Slozka], [Format] FROM [Galerie] WHERE ([GalerieID] = @GalerieID) AND ([Typ] = 'True')"
        InsertCommand="INSERT INTO [Galerie] ([VytvorilID], [Vytvoreno], [Typ], [JmenoGalerie], [Slozka], [Format]) VALUES (@VytvorilID, @Vytvoreno, @Typ, @JmenoGalerie, @Slozka, @Format)"
        UpdateCommand="UPDATE [Galerie] SET [JmenoGalerie] = @JmenoGalerie, [Slozka] = @Slozka, [Format] = @Format WHERE [GalerieID] = @GalerieID">
        <SelectParameters>
            <asp:QueryStringParameter Name="GalerieID" QueryStringField="id" Type="Int32" />
        </SelectParameters>
        <InsertParameters>
            <asp:Parameter Name="VytvorilID" Type="String" />
            <asp:Parameter Name="Vytvoreno" Type="DateTime" />
            <asp:Parameter Name="Typ" Type="Boolean" />
            <asp:Parameter Name="JmenoGalerie" Type="String" />
            <asp:Parameter Name="Slozka" Type="String" />
            <asp:Parameter Name="Format" Type="Boolean" />
        </InsertParameters>
        <UpdateParameters>
            <asp:Parameter Name="JmenoGalerie" Type="String" />
            <asp:Parameter Name="Slozka" Type="String" />
            <asp:Parameter Name="Format" Type="Boolean" />
            <asp:Parameter Name="GalerieID" Type="Int32" />
        </UpdateParameters>
    </asp:SqlDataSource>
    <asp:FormView ID="FormView1" runat="server" DataSourceID="SqlDataSource1" DataKeyNames="GalerieID" DefaultMode="Insert"
        OnItemInserting="FormView1_ItemInserting" OnItemInserted="FormView1_ItemInserted"
        OnItemUpdated="FormView1_ItemUpdated" OnItemCommand="FormView1_ItemCommand">
        <InsertItemTemplate>
            <table>
                <tr>
                    <td>Název videa:</td>
                    <td><asp:TextBox ID="JmenoGalerieTextBox" runat="server" MaxLength="100" Width="350px" Text='<%# Bind("JmenoGalerie") %>' />
                        <asp:RequiredFieldValidator ID="rfvJmenoGalerie" runat="server" ControlToValidate="JmenoGalerieTextBox" Text="*" ErrorMessage="Vyplňte název videa." CssClass="chyba" /></td>
                </tr>
                <tr>
                    <td>Odkaz na YouTube:</td>
                    <td><asp:TextBox ID="SlozkaTextBox" runat="server" MaxLength="150" Width="350px" Text='<%# Bind("Slozka") %>' />
                        <asp:RequiredFieldValidator ID="rfvSlozka" runat="server" ControlToValidate="SlozkaTextBox" Text="*" ErrorMessage="Vložte odkaz na video." CssClass="chyba" /><br />
                        <small>např. http://www.youtube.com/watch?v=XXXXXXXXXXX</small></td>
                </tr>
                <tr>
                    <td></td>
                    <td><asp:CheckBox ID="FormatCheckBox" runat="server" Text="širokoúhlé video (16:9)" Checked='<%# Bind("Format") %>' /></td>
                </tr>
            </table>
            <asp:Button ID="InsertButton" runat="server" CommandName="Insert" Text="Přidat video" />
            <asp:Button ID="InsertCancelButton" runat="server" CommandName="Cancel" Text="Zrušit" CausesValidation="False" />
        </InsertItemTemplate>
        <EditItemTemplate>
            <table>
                <tr>
                    <td>Název videa:</td>
                    <td><asp:TextBox ID="JmenoGalerieTextBox" runat="server" MaxLength="100" Width="350px" Text='<%# Bind("JmenoGalerie") %>' />
                        <asp:RequiredFieldValidator ID="rfvJmenoGalerie" runat="server" ControlToValidate="JmenoGalerieTextBox" Text="*" ErrorMessage="Vyplňte název videa." CssClass="chyba" /></td>
                </tr>
                <tr>
                    <td>Odkaz na YouTube:</td>
                    <td><asp:TextBox ID="SlozkaTextBox" runat="server" MaxLength="150" Width="350px" Text='<%# Bind("Slozka") %>' />
                        <asp:RequiredFieldValidator ID="rfvSlozka" runat="server" ControlToValidate="SlozkaTextBox" Text="*" ErrorMessage="Vložte odkaz na video." CssClass="chyba" /></td>
                </tr>
                <tr>
                    <td></td>
                    <td><asp:CheckBox ID="FormatCheckBox" runat="server" Text="širokoúhlé video (16:9)" Checked='<%# Bind("Format") %>' /></td>
                </tr>
            </table>
            <asp:Button ID="UpdateButton" runat="server" CommandName="Update" Text="Uložit změny" />
            <asp:Button ID="UpdateCancelButton" runat="server" CommandName="Cancel" Text="Zrušit" CausesValidation="False" />
        </EditItemTemplate>
    </asp:FormView>
</asp:Content>
