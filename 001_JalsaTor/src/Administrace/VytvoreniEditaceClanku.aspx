<%@ Page Title="Vytvoření článku" Language="C#" MasterPageFile="~/Administrace/HlavniVcetneAdminMenu.Master" AutoEventWireup="true" ValidateRequest="false" CodeBehind="VytvoreniEditaceClanku.aspx.cs" Inherits="JalsaTor.Administrace.VytvoreniEditaceClanku" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
    <ajaxToolkit:ToolkitScriptManager ID="ToolkitScriptManager1" runat="server" />
    <h2><asp:Label ID="lblNadpisStranky" runat="server" /></h2>

    <%-- ?id= / ?sid=: the row to edit (the code switches the parameter to "sid" for a static page).
         The editors' texts are not bound: the code reads them (ZiskejText) and sets TextZacatek and
         TextPokracovani itself. --%>
    <asp:SqlDataSource ID="SqlDataSource1" runat="server" ConnectionString="<%$ ConnectionStrings:JalsaTor %>"
        SelectCommand="SELECT * FROM [Clanky] WHERE ([ClanekID] = @ClanekID)"
        InsertCommand="INSERT INTO [Clanky] ([Nadpis], [TextZacatek], [TextPokracovani], [Typ], [Schvaleno], [Komentare], [AutorID], [DatumCas]) VALUES (@Nadpis, @TextZacatek, @TextPokracovani, @Typ, @Schvaleno, @Komentare, @AutorID, @DatumCas)"
        UpdateCommand="UPDATE [Clanky] SET [Nadpis] = @Nadpis, [TextZacatek] = @TextZacatek, [TextPokracovani] = @TextPokracovani, [Typ] = @Typ, [Schvaleno] = @Schvaleno, [Komentare] = @Komentare, [DatumCas] = @DatumCas WHERE [ClanekID] = @ClanekID">
        <SelectParameters>
            <asp:QueryStringParameter Name="ClanekID" QueryStringField="id" Type="Int32" />
        </SelectParameters>
        <InsertParameters>
            <asp:Parameter Name="Nadpis" Type="String" />
            <asp:Parameter Name="TextZacatek" Type="String" />
            <asp:Parameter Name="TextPokracovani" Type="String" />
            <asp:Parameter Name="Typ" Type="Int32" />
            <asp:Parameter Name="Schvaleno" Type="Boolean" />
            <asp:Parameter Name="Komentare" Type="Boolean" />
            <asp:Parameter Name="AutorID" Type="String" />
            <asp:Parameter Name="DatumCas" Type="DateTime" />
        </InsertParameters>
        <UpdateParameters>
            <asp:Parameter Name="Nadpis" Type="String" />
            <asp:Parameter Name="TextZacatek" Type="String" />
            <asp:Parameter Name="TextPokracovani" Type="String" />
            <asp:Parameter Name="Typ" Type="Int32" />
            <asp:Parameter Name="Schvaleno" Type="Boolean" />
            <asp:Parameter Name="Komentare" Type="Boolean" />
            <asp:Parameter Name="DatumCas" Type="DateTime" />
            <asp:Parameter Name="ClanekID" Type="Int32" />
        </UpdateParameters>
    </asp:SqlDataSource>

    <asp:FormView ID="FormView1" runat="server" DataSourceID="SqlDataSource1" DataKeyNames="ClanekID"
        OnItemInserting="FormView1_ItemInserting" OnItemInserted="FormView1_ItemInserted"
        OnItemUpdating="FormView1_ItemEditing" OnItemUpdated="FormView1_ItemUpdated"
        OnItemCommand="FormView1_ItemCommand">
        <EditItemTemplate>
            <table>
                <tr>
                    <td id="bunka1" runat="server">Nadpis:</td>
                    <td>
                        <asp:TextBox ID="NadpisTextBox" runat="server" Width="400px" MaxLength="200" Text='<%# Bind("Nadpis") %>' />
                        <asp:RequiredFieldValidator ID="RequiredFieldValidator1" runat="server" ControlToValidate="NadpisTextBox" ErrorMessage="Vyplňte nadpis." Text="*" ForeColor="Red" />
                        <%-- Shown for a static page, whose title cannot be changed. --%>
                        <asp:Label ID="lblNadpis" runat="server" Font-Bold="true" Text='<%# Eval("Nadpis") %>' />
                    </td>
                </tr>
                <tr id="radek2" runat="server">
                    <td>Typ:</td>
                    <td>
                        <%-- Item 3 (static page) is switched off when an article is edited. --%>
                        <asp:DropDownList ID="DropDownList1" runat="server" SelectedValue='<%# Bind("Typ") %>'>
                            <asp:ListItem Value="1" Text="novinka" />
                            <asp:ListItem Value="2" Text="tisková zpráva" />
                            <asp:ListItem Value="3" Text="článek" />
                            <asp:ListItem Value="4" Text="statická stránka" />
                        </asp:DropDownList>
                    </td>
                </tr>
                <tr id="radek3" runat="server">
                    <td><asp:Label ID="lblDatumACas" runat="server" Text="Datum a čas:" /></td>
                    <td>
                        <asp:TextBox ID="txtDatumCas" runat="server" Text='<%# Bind("DatumCas") %>' />
                        <asp:RequiredFieldValidator ID="RequiredFieldValidator2" runat="server" ControlToValidate="txtDatumCas" ErrorMessage="Vyplňte datum a čas." Text="*" ForeColor="Red" />
                    </td>
                </tr>
                <tr>
                    <td id="bunka2" runat="server">Začátek:</td>
                    <td id="bunka3" runat="server">
                        <Daltevo:Editor ID="edtrTextZacatek" runat="server" Width="550px" Height="250px">
                            <EmbeddedImagePicker OnImageUploaded="EmbeddedImagePicker1_ImageUploaded" OnBrowseServerRequest="EmbeddedImagePicker1_BrowseServerRequest" />
                        </Daltevo:Editor>
                    </td>
                </tr>
                <tr>
                    <td id="bunka4" runat="server">Pokračování:</td>
                    <td>
                        <Daltevo:Editor ID="edtrTextPokracovani" runat="server" Width="550px" Height="400px">
                            <EmbeddedImagePicker OnImageUploaded="EmbeddedImagePicker1_ImageUploaded" OnBrowseServerRequest="EmbeddedImagePicker1_BrowseServerRequest" />
                        </Daltevo:Editor>
                    </td>
                </tr>
                <tr id="radek5" runat="server">
                    <td>Komentáře:</td>
                    <td>
                        <%-- Komentare = True: comments are off (Clanek.aspx). --%>
                        <asp:RadioButtonList ID="RadioButtonList1" runat="server" RepeatDirection="Horizontal" SelectedValue='<%# Bind("Komentare") %>'>
                            <asp:ListItem Value="False" Text="povolit" />
                            <asp:ListItem Value="True" Text="zakázat" />
                        </asp:RadioButtonList>
                    </td>
                </tr>
                <tr id="radek6" runat="server">
                    <td id="bunka5" runat="server"><asp:Label ID="lblSchvaleno" runat="server" Text="Schváleno:" /></td>
                    <td id="bunka6" runat="server"><asp:CheckBox ID="chkbxSchvaleno" runat="server" Checked='<%# Bind("Schvaleno") %>' /></td>
                </tr>
                <tr id="radek7" runat="server">
                    <td id="bunka7" runat="server"></td>
                    <td id="bunka8" runat="server">Začátek se zobrazí na úvodní stránce, celý článek po kliknutí na „více...“.</td>
                </tr>
                <tr>
                    <td></td>
                    <td>
                        <%-- The code looks this button up as "InsertButton" in edit mode too. --%>
                        <asp:Button ID="InsertButton" runat="server" CommandName="Update" Text="Uložit změny" />
                        <asp:Button ID="UpdateCancelButton" runat="server" CommandName="Cancel" CausesValidation="false" Text="Zpět" />
                    </td>
                </tr>
            </table>
        </EditItemTemplate>
        <InsertItemTemplate>
            <table>
                <tr>
                    <td>Nadpis:</td>
                    <td>
                        <asp:TextBox ID="NadpisTextBox" runat="server" Width="400px" MaxLength="200" Text='<%# Bind("Nadpis") %>' />
                        <asp:RequiredFieldValidator ID="RequiredFieldValidator1" runat="server" ControlToValidate="NadpisTextBox" ErrorMessage="Vyplňte nadpis." Text="*" ForeColor="Red" />
                    </td>
                </tr>
                <tr>
                    <td>Typ:</td>
                    <td>
                        <asp:DropDownList ID="DropDownList1" runat="server" SelectedValue='<%# Bind("Typ") %>'>
                            <asp:ListItem Value="1" Text="novinka" />
                            <asp:ListItem Value="2" Text="tisková zpráva" />
                            <asp:ListItem Value="3" Text="článek" />
                            <asp:ListItem Value="4" Text="statická stránka" />
                        </asp:DropDownList>
                    </td>
                </tr>
                <tr>
                    <td><asp:Label ID="lblDatumACas" runat="server" Text="Datum a čas:" /></td>
                    <td>
                        <asp:TextBox ID="txtDatumCas" runat="server" Text='<%# Bind("DatumCas") %>' />
                        <asp:RequiredFieldValidator ID="RequiredFieldValidator2" runat="server" ControlToValidate="txtDatumCas" ErrorMessage="Vyplňte datum a čas." Text="*" ForeColor="Red" />
                        (např. 24. 12. 2011 18:00)
                    </td>
                </tr>
                <tr>
                    <td>Začátek:</td>
                    <td>
                        <Daltevo:Editor ID="edtrTextZacatek" runat="server" Width="550px" Height="250px">
                            <EmbeddedImagePicker OnImageUploaded="EmbeddedImagePicker1_ImageUploaded" OnBrowseServerRequest="EmbeddedImagePicker1_BrowseServerRequest" />
                        </Daltevo:Editor>
                    </td>
                </tr>
                <tr>
                    <td>Pokračování:</td>
                    <td>
                        <Daltevo:Editor ID="edtrTextPokracovani" runat="server" Width="550px" Height="400px">
                            <EmbeddedImagePicker OnImageUploaded="EmbeddedImagePicker1_ImageUploaded" OnBrowseServerRequest="EmbeddedImagePicker1_BrowseServerRequest" />
                        </Daltevo:Editor>
                    </td>
                </tr>
                <tr>
                    <td>Komentáře:</td>
                    <td>
                        <asp:RadioButtonList ID="RadioButtonList1" runat="server" RepeatDirection="Horizontal" SelectedValue='<%# Bind("Komentare") %>'>
                            <asp:ListItem Value="False" Text="povolit" Selected="True" />
                            <asp:ListItem Value="True" Text="zakázat" />
                        </asp:RadioButtonList>
                    </td>
                </tr>
                <tr>
                    <td><asp:Label ID="lblSchvaleno" runat="server" Text="Schváleno:" /></td>
                    <td><asp:CheckBox ID="chkbxSchvaleno" runat="server" Checked='<%# Bind("Schvaleno") %>' /></td>
                </tr>
                <tr>
                    <td></td>
                    <td>
                        <asp:Button ID="InsertButton" runat="server" CommandName="Insert" Text="Uložit článek" />
                        <asp:Button ID="InsertCancelButton" runat="server" CommandName="Cancel" CausesValidation="false" Text="Zpět" />
                    </td>
                </tr>
            </table>
        </InsertItemTemplate>
    </asp:FormView>
</asp:Content>
