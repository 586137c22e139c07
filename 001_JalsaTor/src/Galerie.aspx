<%@ Page Title="Galerie" Language="C#" MasterPageFile="~/HlavniVcetneMenu.Master" AutoEventWireup="true" CodeBehind="Galerie.aspx.cs" Inherits="JalsaTor.Galerie" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
    <link href="Skripty/colorbox/colorbox.css" rel="stylesheet" type="text/css" />
    <script type="text/javascript" src="Skripty/jquery.min.js"></script>
    <script type="text/javascript" src="Skripty/jquery.colorbox-min.js"></script>
    <script type="text/javascript">
        $(function () { $("a[rel^='ColorBox_Galerie']").colorbox({ current: "{current} / {total}" }); });
    </script>

    <%-- Bez ?fid= fotografie nejnovější fotogalerie a seznam ostatních (s ?fid= je Page_Load nahradí). --%>
    <h2>Fotogalerie: <asp:Label ID="lblJmenoGalerie" runat="server" /></h2>
    <asp:SqlDataSource ID="SqlDataSource1" runat="server" ConnectionString="<%$ ConnectionStrings:JalsaTor %>"
        SelectCommand="SELECT Galerie.GalerieID, Fotografie.Komentar, Galerie.JmenoGalerie, Fotografie.PrirazenyJezdecID, Fotografie.PrirazenySpolujezdecID, Galerie.Slozka + '/' + Fotografie.JmenoSouboru AS CestaKFotografii, Galerie.Slozka + '/miniatury/' + Fotografie.JmenoSouboru AS CestaKMiniature FROM Fotografie INNER JOIN Galerie ON Fotografie.GalerieID = Galerie.GalerieID WHERE (Fotografie.GalerieID = (SELECT TOP (1) GalerieID FROM Galerie AS Galerie_1 WHERE (Typ = 'False') ORDER BY Vytvoreno DESC))" />
    <asp:Repeater ID="Repeater1" runat="server" DataSourceID="SqlDataSource1" OnItemDataBound="Repeater1_DataBound">
        <ItemTemplate>
            <div style="display: inline-block; width: 210px; vertical-align: top; text-align: center;">
                <asp:HyperLink ID="lnkOdkazNaFotku" runat="server" NavigateUrl='<%# "~/Galerie/" + Eval("CestaKFotografii") %>'
                    ImageUrl='<%# "~/Galerie/" + Eval("CestaKMiniature") %>' Target='<%# Eval("JmenoGalerie") %>'
                    ToolTip='<%# Eval("PrirazenyJezdecID") + ";" + Eval("PrirazenySpolujezdecID") %>' /><br />
                <small><%# Server.HtmlEncode(Eval("Komentar").ToString()) %></small>
            </div>
        </ItemTemplate>
    </asp:Repeater>

    <h3>Další fotogalerie</h3>
    <asp:SqlDataSource ID="SqlDataSource2" runat="server" ConnectionString="<%$ ConnectionStrings:JalsaTor %>"
        SelectCommand="SELECT GalerieID, Vytvoreno, JmenoGalerie, (SELECT COUNT(*) FROM Fotografie WHERE Fotografie.GalerieID = Galerie.GalerieID) AS PocetFotografii FROM Galerie WHERE (GalerieID <> (SELECT TOP (1) GalerieID FROM Galerie AS Galerie_1 WHERE (Typ = 'False') ORDER BY Vytvoreno DESC)) AND (Galerie.Typ = 'False') ORDER BY Vytvoreno DESC" />
    <asp:GridView ID="GridView1" runat="server" DataSourceID="SqlDataSource2" AutoGenerateColumns="False" ShowHeader="False"
        GridLines="None" OnRowDataBound="GridView1_RowDataBound">
        <Columns>
            <asp:TemplateField>
                <ItemTemplate>
                    <asp:HyperLink runat="server" NavigateUrl='<%# "~/Galerie.aspx?fid=" + Eval("GalerieID") %>' Text='<%# Eval("JmenoGalerie") %>' />
                    <asp:Label ID="lblPocetFotografii" runat="server" Text='<%# Eval("PocetFotografii") %>' />
                </ItemTemplate>
            </asp:TemplateField>
            <asp:BoundField DataField="Vytvoreno" DataFormatString="{0:d}" />
        </Columns>
    </asp:GridView>

    <%-- Bez ?vid= nejnovější video a seznam ostatních (s ?vid= je Page_Load nahradí). --%>
    <h2>Video: <asp:Label ID="lblJmenoVidea" runat="server" /></h2>
    <iframe id="YouTubePlayer" runat="server" width="560" height="420" frameborder="0" allowfullscreen="allowfullscreen"></iframe>
    <h3>Další videa</h3>
    <asp:SqlDataSource ID="SqlDataSource3" runat="server" ConnectionString="<%$ ConnectionStrings:JalsaTor %>"
        SelectCommand="SELECT GalerieID, Vytvoreno, JmenoGalerie FROM Galerie WHERE (GalerieID <> (SELECT TOP (1) GalerieID FROM Galerie AS Galerie_1 WHERE (Typ = 'True') ORDER BY Vytvoreno DESC)) AND (Galerie.Typ = 'True') ORDER BY Vytvoreno DESC" />
    <asp:GridView ID="GridView2" runat="server" DataSourceID="SqlDataSource3" AutoGenerateColumns="False" ShowHeader="False" GridLines="None">
        <Columns>
            <asp:HyperLinkField DataNavigateUrlFields="GalerieID" DataNavigateUrlFormatString="~/Galerie.aspx?vid={0}" DataTextField="JmenoGalerie" />
            <asp:BoundField DataField="Vytvoreno" DataFormatString="{0:d}" />
        </Columns>
    </asp:GridView>
</asp:Content>
