<%@ Page Title="Správa uživatelů" Language="C#" MasterPageFile="~/Administrace/HlavniVcetneAdminMenu.Master" AutoEventWireup="true" CodeBehind="SpravaUzivatelu.aspx.cs" Inherits="JalsaTor.Administrace.SpravaUzivatelu" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
    <h2>Správa uživatelů</h2>
    <%-- Index 0: approved users only, index 1: everyone (Nabindovat binds the grid at PreRender). --%>
    <asp:RadioButtonList ID="rblSkrytZobrazit" runat="server" AutoPostBack="True" RepeatDirection="Horizontal">
        <asp:ListItem Text="skrýt deaktivované uživatele" Selected="True" />
        <asp:ListItem Text="zobrazit všechny uživatele" />
    </asp:RadioButtonList>

    <%-- Rows are MembershipUser objects. lblUzivatel sits in Cells[1]; rblRole and the image buttons sit
         directly in their cells (the code goes up Parent.Parent to the row). rblRole's values are role
         names, item 0 the administrator's role: the account "administrator" keeps only that one. --%>
    <asp:GridView ID="GridView1" runat="server" AutoGenerateColumns="False"
        OnRowDataBound="GridView1_RowDataBound" OnRowCommand="GridView1_RowCommand" EmptyDataText="Žádný uživatel.">
        <Columns>
            <asp:TemplateField HeaderText="Aktivní">
                <ItemTemplate>
                    <%-- RowDataBound turns it into "ReactivateUser" (checkmark) for a deactivated user. --%>
                    <asp:ImageButton ID="ImageButton2" runat="server" CommandName="DeactivateUser" CommandArgument='<%# Eval("UserName") %>'
                        ImageUrl="~/Grafika/Ikony/zakazat.gif" AlternateText="deaktivovat" ToolTip="Deaktivovat uživatele"
                        OnClientClick="javascript: return confirm('Opravdu chcete tohoto uživatele deaktivovat?')"
                        Width="12" Height="12" BorderWidth="1" BorderColor="#B00000" />
                </ItemTemplate>
            </asp:TemplateField>
            <asp:TemplateField HeaderText="Uživatel">
                <ItemTemplate><asp:Label ID="lblUzivatel" runat="server" Text='<%# Eval("UserName") %>' /></ItemTemplate>
            </asp:TemplateField>
            <asp:BoundField HeaderText="E-mail" DataField="Email" />
            <asp:BoundField HeaderText="Registrován" DataField="CreationDate" DataFormatString="{0:d}" />
            <asp:TemplateField HeaderText="Role">
                <ItemTemplate>
                    <asp:RadioButtonList ID="rblRole" runat="server" AutoPostBack="True" RepeatDirection="Horizontal"
                        OnSelectedIndexChanged="rblRole_SelectedIndexChanged">
                        <asp:ListItem Text="administrátor" Value="administrator" />
                        <asp:ListItem Text="správce" Value="spravce" />
                        <asp:ListItem Text="redaktor" Value="redaktor" />
                        <asp:ListItem Text="uživatel" Value="uzivatel" />
                    </asp:RadioButtonList>
                </ItemTemplate>
            </asp:TemplateField>
            <asp:TemplateField>
                <ItemTemplate>
                    <%-- Mono's ImageButton raises no PreRender (its OnPreRender skips the base call), so the
                         confirm text with the user's counts is made when the row binds. --%>
                    <asp:ImageButton ID="ImageButton1" runat="server" CommandName="DeleteUser" CommandArgument='<%# Eval("UserName") %>'
                        OnDataBinding="ImageButton1_PreRender" ImageUrl="~/Grafika/Ikony/smazat.gif" AlternateText="smazat"
                        ToolTip="Smazat uživatele" Width="12" Height="12" BorderWidth="1" BorderColor="#B00000" />
                </ItemTemplate>
            </asp:TemplateField>
        </Columns>
    </asp:GridView>
</asp:Content>
