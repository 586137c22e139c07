<%@ Page Title="Fotogalerie a videa" Language="C#" MasterPageFile="~/Administrace/HlavniVcetneAdminMenu.Master" AutoEventWireup="true" CodeBehind="SpravaFotogalerii.aspx.cs" Inherits="JalsaTor.Administrace.SpravaFotogalerii" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
    <h2>Fotogalerie</h2>
    <p><asp:HyperLink runat="server" NavigateUrl="~/Administrace/VytvoreniFotogalerie.aspx">vytvořit fotogalerii</asp:HyperLink></p>

    <%-- Photo galleries (Typ = False). GridView1_RowDeleting deletes the folder Galerie/<Slozka> first;
         the delete takes the gallery's photo rows with it. chkbxJePrirazen shows whether the gallery
         belongs to a race (PripojenyZavodID, 0 = none). --%>
    <asp:SqlDataSource ID="SqlDataSource1" runat="server" ConnectionString="<%$ ConnectionStrings:JalsaTor %>"
        SelectCommand="SELECT [GalerieID], [JmenoGalerie], [Vytvoreno], [PripojenyZavodID], [Slozka], (SELECT COUNT(*) FROM [Fotografie] WHERE [Fotografie].[GalerieID] = [Galerie].[GalerieID]) AS [PocetFotografii] FROM [Galerie] WHERE ([Typ] = 'False') ORDER BY [Vytvoreno] DESC"
        DeleteCommand="DELETE FROM [Fotografie] WHERE [GalerieID] = @GalerieID; DELETE FROM [Galerie] WHERE [GalerieID] = @GalerieID">
        <DeleteParameters>
            <asp:Parameter Name="GalerieID" Type="Int32" />
        </DeleteParameters>
    </asp:SqlDataSource>
    <asp:GridView ID="GridView1" runat="server" DataSourceID="SqlDataSource1" DataKeyNames="GalerieID,Slozka" AutoGenerateColumns="False"
        OnRowDeleting="GridView1_RowDeleting" OnRowDataBound="GridView1_RowDataBound" EmptyDataText="Žádná fotogalerie.">
        <Columns>
            <asp:HyperLinkField HeaderText="Fotogalerie" DataTextField="JmenoGalerie" DataNavigateUrlFields="GalerieID" DataNavigateUrlFormatString="~/Galerie.aspx?fid={0}" />
            <asp:BoundField HeaderText="Fotografií" DataField="PocetFotografii" />
            <asp:BoundField HeaderText="Vytvořeno" DataField="Vytvoreno" DataFormatString="{0:d}" />
            <asp:TemplateField HeaderText="K závodu">
                <ItemTemplate><asp:CheckBox ID="chkbxJePrirazen" runat="server" Enabled="False" Text='<%# Eval("PripojenyZavodID") %>' /></ItemTemplate>
            </asp:TemplateField>
            <asp:HyperLinkField Text="upravit" DataNavigateUrlFields="GalerieID" DataNavigateUrlFormatString="~/Administrace/VytvoreniFotogalerie.aspx?id={0}" />
            <asp:TemplateField>
                <ItemTemplate>
                    <asp:LinkButton ID="lnkbtnSmazat" runat="server" Text="smazat" CommandName="Delete" CausesValidation="False"
                        OnClientClick="return confirm('Opravdu smazat fotogalerii i se všemi fotografiemi?');" />
                </ItemTemplate>
            </asp:TemplateField>
        </Columns>
    </asp:GridView>

    <h2><a id="Videa"></a>Videa</h2>
    <p><asp:HyperLink runat="server" NavigateUrl="~/Administrace/PridaniEditaceVidea.aspx">přidat video</asp:HyperLink></p>
    <%-- Videos (Typ = True): the YouTube link is kept in Slozka. --%>
    <asp:SqlDataSource ID="SqlDataSource2" runat="server" ConnectionString="<%$ ConnectionStrings:JalsaTor %>"
        SelectCommand="SELECT [GalerieID], [JmenoGalerie], [Vytvoreno], [Slozka] FROM [Galerie] WHERE ([Typ] = 'True') ORDER BY [Vytvoreno] DESC"
        DeleteCommand="DELETE FROM [Galerie] WHERE [GalerieID] = @GalerieID">
        <DeleteParameters>
            <asp:Parameter Name="GalerieID" Type="Int32" />
        </DeleteParameters>
    </asp:SqlDataSource>
    <asp:GridView ID="GridView2" runat="server" DataSourceID="SqlDataSource2" DataKeyNames="GalerieID" AutoGenerateColumns="False"
        EmptyDataText="Žádné video.">
        <Columns>
            <asp:HyperLinkField HeaderText="Video" DataTextField="JmenoGalerie" DataNavigateUrlFields="GalerieID" DataNavigateUrlFormatString="~/Galerie.aspx?vid={0}" />
            <asp:BoundField HeaderText="Odkaz" DataField="Slozka" />
            <asp:BoundField HeaderText="Vytvořeno" DataField="Vytvoreno" DataFormatString="{0:d}" />
            <asp:HyperLinkField Text="upravit" DataNavigateUrlFields="GalerieID" DataNavigateUrlFormatString="~/Administrace/PridaniEditaceVidea.aspx?id={0}" />
            <asp:TemplateField>
                <ItemTemplate>
                    <asp:LinkButton ID="lnkbtnSmazat" runat="server" Text="smazat" CommandName="Delete" CausesValidation="False"
                        OnClientClick="return confirm('Opravdu smazat video?');" />
                </ItemTemplate>
            </asp:TemplateField>
        </Columns>
    </asp:GridView>
</asp:Content>
