<%@ Page Title="" Language="C#" MasterPageFile="~/HlavniVcetneMenu.Master" AutoEventWireup="true" CodeBehind="Clanek.aspx.cs" Inherits="JalsaTor.Clanek" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
    <script type="text/javascript">
        // Odkaz "reagovat": do pole komentáře vloží značku, kterou čte FormView1_ItemInserting.
        function ReagujNa(id) {
            var txt = document.querySelector("textarea[id$='txtObsah']");
            txt.value = "[Reakce na: " + id + "] ";
            txt.focus();
        }
    </script>

    <asp:SqlDataSource ID="SqlDataSource1" runat="server" ConnectionString="<%$ ConnectionStrings:JalsaTor %>"
        SelectCommand="SELECT ClanekID, Nadpis, TextZacatek, TextPokracovani, DatumCas FROM Clanky WHERE (ClanekID = @ClanekID)">
        <SelectParameters>
            <asp:QueryStringParameter Name="ClanekID" QueryStringField="id" Type="Int32" />
        </SelectParameters>
    </asp:SqlDataSource>
    <asp:FormView ID="FormView2" runat="server" DataSourceID="SqlDataSource1" OnDataBound="FormView2_DataBound">
        <ItemTemplate>
            <h2><%# Server.HtmlEncode(Eval("Nadpis").ToString()) %></h2>
            <small><%# Eval("DatumCas", "{0:d. M. yyyy}") %></small>
            <div><%# Eval("TextZacatek") %></div>
            <div><%# Eval("TextPokracovani") %></div>
        </ItemTemplate>
    </asp:FormView>

    <h3>Komentáře</h3>
    <%-- SqlDataSource3: vlákna komentářů článku (komentáře, které nejsou reakcí) a vkládání komentářů. --%>
    <asp:SqlDataSource ID="SqlDataSource3" runat="server" ConnectionString="<%$ ConnectionStrings:JalsaTor %>"
        SelectCommand="SELECT PrispevekID FROM KomentarKniha WHERE (KomentarNeboKniha = 'False') AND (Reakce = 'False') AND (ClanekID = @ClanekID) ORDER BY Datum"
        InsertCommand="INSERT INTO KomentarKniha (AutorID, Datum, Obsah, KomentarNeboKniha, Reakce, ReakceNaID, ClanekID) VALUES (@AutorID, @Datum, @Obsah, @KomentarNeboKniha, @Reakce, @ReakceNaID, @ClanekID)">
        <SelectParameters>
            <asp:QueryStringParameter Name="ClanekID" QueryStringField="id" Type="Int32" />
        </SelectParameters>
        <InsertParameters>
            <asp:Parameter Name="AutorID" Type="String" />
            <asp:Parameter Name="Datum" Type="DateTime" />
            <asp:Parameter Name="Obsah" Type="String" />
            <asp:Parameter Name="KomentarNeboKniha" Type="Boolean" />
            <asp:Parameter Name="Reakce" Type="Boolean" />
            <asp:Parameter Name="ReakceNaID" Type="Int32" />
            <asp:QueryStringParameter Name="ClanekID" QueryStringField="id" Type="Int32" />
        </InsertParameters>
    </asp:SqlDataSource>
    <%-- Každý řádek je jedno vlákno: Repeater2 vypíše komentář a pod ním reakce na něj. --%>
    <asp:GridView ID="GridView2" runat="server" DataSourceID="SqlDataSource3" AutoGenerateColumns="False" ShowHeader="False" GridLines="None">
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
                                <%-- Reagovat smí přihlášení (na komentář, ne na reakci), mazat jen administrátor.
                                     CommandArgument je navázán i zde: ImageButton pod Mono nevyvolá PreRender. --%>
                                <asp:PlaceHolder ID="phPrihlasen" runat="server" Visible='<%# Request.IsAuthenticated %>'>
                                    <asp:PlaceHolder ID="phReagovat" runat="server" Visible='<%# !(bool)Eval("Reakce") %>'>
                                        <asp:HyperLink ID="lnkReaguj" runat="server" Text="reagovat" OnPreRender="lnkReaguj_PreRender" />
                                    </asp:PlaceHolder>
                                    <asp:PlaceHolder ID="phSmazat" runat="server" Visible='<%# Page.User.IsInRole("administrator") %>'>
                                        <asp:ImageButton ID="imgbtnSmazatPrispevek" runat="server" CommandName="Delete" CommandArgument='<%# Eval("PrispevekID") %>' OnPreRender="imgbtnSmazatPrispevek_OnPreRender"
                                            ImageUrl="~/Grafika/Ikony/smazat.gif" AlternateText="smazat" ToolTip="smazat komentář" Width="12" Height="12" BorderWidth="1" BorderColor="#B00000" />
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

    <asp:Label ID="lblKomentareZakazany" runat="server" Visible="false" Text="Komentáře k tomuto článku jsou zakázány." />
    <asp:LoginView ID="LoginView1" runat="server">
        <AnonymousTemplate>
            <p>Pro přidání komentáře se
                <asp:HyperLink ID="lnkPrihlasit" runat="server" NavigateUrl="~/Prihlaseni.aspx?ReturnUrl=Clanek.aspx%3fid%3d">přihlaste</asp:HyperLink>
                nebo
                <asp:HyperLink ID="lnkZaregistrovat" runat="server" NavigateUrl="~/Registrace.aspx?ReturnUrl=Clanek.aspx%3fid%3d">zaregistrujte</asp:HyperLink>.</p>
        </AnonymousTemplate>
        <LoggedInTemplate>
            <asp:FormView ID="FormView1" runat="server" DataSourceID="SqlDataSource3" DefaultMode="Insert" OnItemInserting="FormView1_ItemInserting" RenderOuterTable="false">
                <InsertItemTemplate>
                    <asp:TextBox ID="txtObsah" runat="server" TextMode="MultiLine" Rows="4" Columns="60" Text='<%# Bind("Obsah") %>' /><br />
                    <asp:Button ID="InsertButton" runat="server" CommandName="Insert" Text="Přidat komentář" />
                </InsertItemTemplate>
            </asp:FormView>
        </LoggedInTemplate>
    </asp:LoginView>
</asp:Content>
