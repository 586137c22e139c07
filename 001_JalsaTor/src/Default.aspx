<%@ Page Title="Úvod" Language="C#" MasterPageFile="~/HlavniVcetneMenu.Master" AutoEventWireup="true" CodeBehind="Default.aspx.cs" Inherits="JalsaTor.Default" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
    <link href="Skripty/colorbox/colorbox.css" rel="stylesheet" type="text/css" />
    <script type="text/javascript" src="Skripty/jquery.min.js"></script>
    <script type="text/javascript" src="Skripty/jquery.colorbox-min.js"></script>
    <script type="text/javascript">
        $(function () { $("a[rel='ColorBox_Galerie']").colorbox(); });

        // Odkaz "reagovat": do pole příspěvku vloží značku, kterou čte FormView1_ItemInserting.
        function ReagujNa(id) {
            var txt = document.querySelector("textarea[id$='txtObsah']");
            txt.value = "[Reakce na: " + id + "] ";
            txt.focus();
        }
    </script>

    <div style="float: right; width: 230px; margin-left: 16px;">
        <h3>Poslední fotografie</h3>
        <asp:SqlDataSource ID="SqlDataSource5" runat="server" ConnectionString="<%$ ConnectionStrings:JalsaTor %>"
            SelectCommand="SELECT TOP (1) Galerie.GalerieID, Galerie.JmenoGalerie, Galerie.Slozka + '/' + Fotografie.JmenoSouboru AS CestaKFotografii, Galerie.Slozka + '/miniatury/' + Fotografie.JmenoSouboru AS CestaKMiniature FROM Fotografie INNER JOIN Galerie ON Fotografie.GalerieID = Galerie.GalerieID WHERE (Galerie.Typ = 'False') ORDER BY Galerie.Vytvoreno DESC" />
        <asp:Repeater ID="Repeater1" runat="server" DataSourceID="SqlDataSource5" OnItemDataBound="Repeater1_DataBound">
            <ItemTemplate>
                <asp:HyperLink ID="lnkPosledniFoto" runat="server" NavigateUrl='<%# "~/Galerie/" + Eval("CestaKFotografii") %>'
                    ImageUrl='<%# "~/Galerie/" + Eval("CestaKMiniature") %>' ToolTip='<%# Eval("JmenoGalerie") %>' /><br />
                <asp:HyperLink runat="server" NavigateUrl='<%# "~/Galerie.aspx?fid=" + Eval("GalerieID") %>' Text='<%# Eval("JmenoGalerie") %>' />
            </ItemTemplate>
        </asp:Repeater>

        <h3><asp:Label ID="Label1" runat="server" Text="Kalendář závodů" /></h3>
        <asp:SqlDataSource ID="SqlDataSource2" runat="server" ConnectionString="<%$ ConnectionStrings:JalsaTor %>"
            SelectCommand="SELECT ZavodID, Nazev, DatumOd, DatumDo FROM Zavod WHERE (Enabled = 'True') AND (YEAR(DatumOd) = YEAR(GETDATE())) ORDER BY DatumOd" />
        <%-- lblDatum: "dd.MM-" (6 znaků) a za ním konec závodu, který GridView1_RowDataBound porovnává s dneškem. --%>
        <asp:GridView ID="GridView1" runat="server" DataSourceID="SqlDataSource2" AutoGenerateColumns="False" ShowHeader="False"
            GridLines="None" OnRowDataBound="GridView1_RowDataBound">
            <Columns>
                <asp:TemplateField>
                    <ItemTemplate>
                        <asp:Label ID="lblDatum" runat="server" Text='<%# Eval("DatumOd", "{0:dd.MM}") + "-" + Eval("DatumDo", "{0:dd.MM.}") %>' />
                    </ItemTemplate>
                </asp:TemplateField>
                <asp:TemplateField>
                    <ItemTemplate>
                        <asp:Label ID="lblZavod" runat="server" Text='<%# Eval("Nazev") %>' />
                    </ItemTemplate>
                </asp:TemplateField>
            </Columns>
        </asp:GridView>

        <p><asp:HyperLink ID="lnkFacebook" runat="server" NavigateUrl="http://www.facebook.com/" Text="Najdete nás na Facebooku" /></p>
    </div>

    <asp:SqlDataSource ID="SqlDataSource1" runat="server" ConnectionString="<%$ ConnectionStrings:JalsaTor %>"
        SelectCommand="SELECT ClanekID, Nadpis, TextZacatek, Typ, Komentare, DatumCas, (SELECT COUNT(*) FROM KomentarKniha WHERE (KomentarKniha.ClanekID = Clanky.ClanekID) AND (KomentarKniha.KomentarNeboKniha = 'False')) AS PocetKomentaru FROM Clanky WHERE (Schvaleno = 'True') AND (Typ IN (1, 2, 3)) ORDER BY DatumCas DESC" />
    <asp:ListView ID="ListView1" runat="server" DataSourceID="SqlDataSource1" OnItemDataBound="ListView1_OnItemDataBound">
        <LayoutTemplate>
            <asp:PlaceHolder ID="itemPlaceholder" runat="server" />
        </LayoutTemplate>
        <ItemTemplate>
            <div class="clanek">
                <h2><%# Server.HtmlEncode(Eval("Nadpis").ToString()) %></h2>
                <small><%# Eval("DatumCas", "{0:d. M. yyyy}") %></small>
                <div><%# Eval("TextZacatek") %></div>
                <asp:HyperLink ID="hlVice" runat="server" NavigateUrl='<%# "~/Clanek.aspx?id=" + Eval("ClanekID") %>' Text="více..." />
                <asp:Label ID="lblPocetKomentaru" runat="server" Text='<%# "Komentáře: " + Eval("PocetKomentaru") %>' />
            </div>
        </ItemTemplate>
    </asp:ListView>

    <h2>Kniha návštěv</h2>
    <asp:LoginView ID="LoginView1" runat="server">
        <AnonymousTemplate>
            <p>Pro přidání příspěvku se <asp:HyperLink runat="server" NavigateUrl="~/Prihlaseni.aspx">přihlaste</asp:HyperLink>
                nebo <asp:HyperLink runat="server" NavigateUrl="~/Registrace.aspx">zaregistrujte</asp:HyperLink>.</p>
        </AnonymousTemplate>
        <LoggedInTemplate>
            <asp:FormView ID="FormView1" runat="server" DataSourceID="SqlDataSource3" DefaultMode="Insert" OnItemInserting="FormView1_ItemInserting" RenderOuterTable="false">
                <InsertItemTemplate>
                    <asp:TextBox ID="txtObsah" runat="server" TextMode="MultiLine" Rows="4" Columns="60" Text='<%# Bind("Obsah") %>' /><br />
                    <asp:Button ID="InsertButton" runat="server" CommandName="Insert" Text="Odeslat příspěvek" />
                </InsertItemTemplate>
            </asp:FormView>
        </LoggedInTemplate>
    </asp:LoginView>

    <%-- SqlDataSource3: vlákna knihy návštěv (příspěvky, které nejsou reakcí) a vkládání příspěvků. --%>
    <asp:SqlDataSource ID="SqlDataSource3" runat="server" ConnectionString="<%$ ConnectionStrings:JalsaTor %>"
        SelectCommand="SELECT PrispevekID FROM KomentarKniha WHERE (KomentarNeboKniha = 'True') AND (Reakce = 'False') ORDER BY Datum DESC"
        InsertCommand="INSERT INTO KomentarKniha (AutorID, Datum, Obsah, KomentarNeboKniha, Reakce, ReakceNaID) VALUES (@AutorID, @Datum, @Obsah, @KomentarNeboKniha, @Reakce, @ReakceNaID)">
        <InsertParameters>
            <asp:Parameter Name="AutorID" Type="String" />
            <asp:Parameter Name="Datum" Type="DateTime" />
            <asp:Parameter Name="Obsah" Type="String" />
            <asp:Parameter Name="KomentarNeboKniha" Type="Boolean" />
            <asp:Parameter Name="Reakce" Type="Boolean" />
            <asp:Parameter Name="ReakceNaID" Type="Int32" />
        </InsertParameters>
    </asp:SqlDataSource>
    <%-- Každý řádek je jedno vlákno: Repeater2 vypíše příspěvek a pod ním reakce na něj. --%>
    <asp:GridView ID="GridView2" runat="server" DataSourceID="SqlDataSource3" AutoGenerateColumns="False" ShowHeader="False"
        GridLines="None" AllowPaging="True" PageSize="10">
        <Columns>
            <asp:TemplateField>
                <ItemTemplate>
                    <asp:HiddenField ID="hfVlaknoID" runat="server" Value='<%# Eval("PrispevekID") %>' />
                    <asp:SqlDataSource ID="SqlDataSource4" runat="server" ConnectionString="<%$ ConnectionStrings:JalsaTor %>"
                        SelectCommand="SELECT PrispevekID, AutorID, Datum, Obsah, Reakce FROM KomentarKniha WHERE (PrispevekID = @PrispevekID) OR ((Reakce = 'True') AND (ReakceNaID = @PrispevekID)) ORDER BY Reakce, Datum">
                        <SelectParameters>
                            <asp:ControlParameter Name="PrispevekID" ControlID="hfVlaknoID" PropertyName="Value" Type="Int32" />
                        </SelectParameters>
                    </asp:SqlDataSource>
                    <asp:Repeater ID="Repeater2" runat="server" DataSourceID="SqlDataSource4" OnItemCommand="Repeater2_ItemCommand">
                        <ItemTemplate>
                            <div style='<%# (bool)Eval("Reakce") ? "margin-left: 30px;" : "" %>'>
                                <asp:HiddenField ID="hfPrispevekID" runat="server" Value='<%# Eval("PrispevekID") %>' />
                                <b><%# System.Web.Security.Membership.GetUser(new Guid(Eval("AutorID").ToString())) %></b>
                                <small><%# Eval("Datum", "{0:d. M. yyyy H:mm}") %></small>
                                <%-- Reagovat smí přihlášení (na příspěvek, ne na reakci), mazat jen administrátor.
                                     CommandArgument je navázán i zde: ImageButton pod Mono nevyvolá PreRender. --%>
                                <asp:PlaceHolder ID="phPrihlasen" runat="server" Visible='<%# Request.IsAuthenticated %>'>
                                    <asp:PlaceHolder ID="phReagovat" runat="server" Visible='<%# !(bool)Eval("Reakce") %>'>
                                        <asp:HyperLink ID="lnkReaguj" runat="server" Text="reagovat" OnPreRender="lnkReaguj_PreRender" />
                                    </asp:PlaceHolder>
                                    <asp:PlaceHolder ID="phSmazat" runat="server" Visible='<%# Page.User.IsInRole("administrator") %>'>
                                        <asp:ImageButton ID="imgbtnSmazatPrispevek" runat="server" CommandName="Delete" CommandArgument='<%# Eval("PrispevekID") %>' OnPreRender="imgbtnSmazatPrispevek_OnPreRender"
                                            ImageUrl="~/Grafika/Ikony/smazat.gif" AlternateText="smazat" ToolTip="smazat příspěvek" Width="12" Height="12" BorderWidth="1" BorderColor="#B00000" />
                                    </asp:PlaceHolder>
                                </asp:PlaceHolder>
                                <div style="white-space: pre-wrap;"><%# Server.HtmlEncode(Eval("Obsah").ToString()) %></div>
                            </div>
                        </ItemTemplate>
                    </asp:Repeater>
                </ItemTemplate>
            </asp:TemplateField>
        </Columns>
    </asp:GridView>
</asp:Content>
