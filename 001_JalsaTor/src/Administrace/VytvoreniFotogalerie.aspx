<%@ Page Title="Vytvořit fotogalerii" Language="C#" MasterPageFile="~/Administrace/HlavniVcetneAdminMenu.Master" AutoEventWireup="true" CodeBehind="VytvoreniFotogalerie.aspx.cs" Inherits="JalsaTor.Administrace.VytvoreniFotogalerie" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
    <link href="../Skripty/colorbox/colorbox.css" rel="stylesheet" type="text/css" />
    <script type="text/javascript" src="../Skripty/jquery.min.js"></script>
    <script type="text/javascript" src="../Skripty/jquery.colorbox-min.js"></script>
    <%-- Each photo is sent as soon as it is chosen (AsyncFileUpload, in a hidden frame). The first one
         makes the gallery: named freely, or after a past race that has none yet. The hidden fields keep
         what the code-behind reads: whether the gallery exists (hfAlbumVytvoreno 0/1), its name
         (hfNazevAlba), named or race (hfNazevNeboZavod Nazev/Zavod), the race (hfZavodID), the folders of
         all galleries and the files of this one (space-separated, for the checks below), and the photo
         to delete (hfSmazatFotografii, read in Page_Load of the partial post-back of UpdatePanel1). --%>
    <script type="text/javascript">
        // Client ids (clientIDMode AutoID), as the code-behind writes them.
        var Predpona = 'ctl00_ctl00_ContentPlaceHolder1_ContentPlaceHolder1_';
        function Prvek(id) { return document.getElementById(Predpona + id); }
        var Nahravani = false;

        /* Free name or race: only one of the two can be filled. */
        function ZakazPovol() {
            var rally = Prvek('chkbxPriraditKRally');
            if (!rally || Prvek('hfAlbumVytvoreno').value == '1') return;
            Prvek('txtNazevFotogalerie').disabled = rally.checked;
            Prvek('ddlVyberRally').disabled = !rally.checked;
        }

        /* A driver/co-driver list is usable while the box in front of it is ticked. */
        function ZakazPovolJezdecSpolujezdec(id) {
            var seznam = document.getElementById(id);
            var zaskrtnuto = seznam.parentNode.getElementsByTagName('input')[0].checked;
            seznam.disabled = !zaskrtnuto;
            if (!zaskrtnuto) seznam.selectedIndex = 0;
        }

        /* The folder name the code-behind makes of a gallery name (OdstranDiakritiku). */
        function BezDiakritiky(text) {
            return text.normalize('NFD').replace(/[\u0300-\u036f]/g, '').toLowerCase().replace(/ /g, '_').replace(/[\\\/:*?"<>|]/g, '');
        }

        /* Before the upload control sends a file: the checks the code-behind makes silently, told here. */
        document.addEventListener('change', function (e) {
            var upload = e.target;
            if (upload.id != Predpona + 'AsyncFileUpload1' || !upload.value) return;
            var soubor = upload.value.replace(/^.*[\\\/]/, '').toLowerCase();
            var chyba = null;
            if (Nahravani) chyba = 'Počkejte, až se nahraje předchozí fotografie.';
            else if (!/\.(jpe?g|png|gif|bmp)$/.test(soubor)) chyba = 'Soubor ' + soubor + ' není obrázek (jpg, png, gif, bmp).';
            else if (Prvek('hfSeznamAktualneNahranychSouboru').value.indexOf(' ' + soubor + ' ') >= 0) chyba = 'Fotografie ' + soubor + ' už v galerii je.';
            else if (Prvek('hfAlbumVytvoreno').value == '0') {
                if (Prvek('chkbxPriraditKRally').checked) {
                    if (Prvek('ddlVyberRally').value == '0') chyba = 'Vyberte závod.';
                }
                else if (Prvek('txtNazevFotogalerie').value.length == 0) chyba = 'Zadejte název fotogalerie.';
                else if (Prvek('hfSeznamVsechGalerii').value.indexOf(' ' + BezDiakritiky(Prvek('txtNazevFotogalerie').value) + ' ') >= 0)
                    chyba = 'Fotogalerie s tímto názvem už existuje, zvolte jiný název.';
            }
            if (chyba) {
                upload.value = '';
                e.stopPropagation(); // the control's own onchange does not send it
                Prvek('lblValidace').textContent = chyba;
                return;
            }
            Nahravani = true;
            // A disabled list is not sent and the server would keep its earlier choice: the lists go
            // with this upload ("-- žádný --" when not ticked) and are disabled again afterwards.
            ['ddlJezdec', 'ddlSpolujezdec'].forEach(function (id) {
                var seznam = Prvek(id);
                if (seznam.disabled) { seznam.disabled = false; setTimeout(function () { seznam.disabled = true; }, 0); }
            });
            Prvek('lblValidace').textContent = 'Nahrávám ' + soubor + '…';
        }, true);

        /* After an upload (OnClientUploadComplete): the first one has made the gallery. */
        function NahravaniDokonceno(sender, args) {
            Nahravani = false;
            var soubor = args.get_fileName().toLowerCase();
            if (Prvek('hfAlbumVytvoreno').value == '0') {
                var rally = Prvek('chkbxPriraditKRally').checked;
                var zavody = Prvek('ddlVyberRally');
                Prvek('hfNazevNeboZavod').value = rally ? 'Zavod' : 'Nazev';
                Prvek('hfNazevAlba').value = rally ? zavody.options[zavody.selectedIndex].text : Prvek('txtNazevFotogalerie').value;
                Prvek('hfZavodID').value = rally ? zavody.value : '0';
                Prvek('hfAlbumVytvoreno').value = '1';
                Prvek('txtNazevFotogalerie').disabled = zavody.disabled = Prvek('chkbxPriraditKRally').disabled = true;
                Prvek('lblNazevAlba').textContent = Prvek('hfNazevAlba').value;
                Prvek('lblNazevAlbaZprava').textContent = ' (fotogalerie vytvořena)';
            }
            var seznam = Prvek('hfSeznamAktualneNahranychSouboru');
            seznam.value = (seznam.value || ' ') + soubor + ' ';
            Prvek('lblValidace').textContent = 'Nahráno: ' + soubor;
            Prvek('BunkaPridaneFotografie1').style.visibility = 'visible';
            Prvek('BunkaPridaneFotografie2').style.visibility = 'visible';
            ObnovitFotografie('');
        }

        /* Partial post-back of UpdatePanel1: lists the photos again, after deleting one if named. */
        function ObnovitFotografie(smazat) {
            Prvek('hfSmazatFotografii').value = smazat;
            __doPostBack('ctl00$ctl00$ContentPlaceHolder1$ContentPlaceHolder1$UpdatePanel1', '');
        }

        function SmazatFotografii(soubor) {
            if (!confirm('Opravdu smazat fotografii ' + soubor + '?')) return;
            var seznam = Prvek('hfSeznamAktualneNahranychSouboru');
            seznam.value = seznam.value.replace(' ' + soubor + ' ', ' ');
            ObnovitFotografie(soubor);
        }

        document.addEventListener('DOMContentLoaded', function () {
            ZakazPovol();
            ZakazPovolJezdecSpolujezdec(Predpona + 'ddlJezdec');
            ZakazPovolJezdecSpolujezdec(Predpona + 'ddlSpolujezdec');
        });

        // Called by the AJAX library after every load, the partial ones included.
        function pageLoad() { $("a[rel='ColorBox_Galerie']").colorbox({ current: "{current} / {total}" }); }
    </script>

    <h2><asp:Label ID="lblNadpisStranky" runat="server" Text="...vytvořit fotogalerii" /></h2>
    <table>
        <tr>
            <td>Název fotogalerie:</td>
            <td>
                <asp:TextBox ID="txtNazevFotogalerie" runat="server" MaxLength="100" Width="300px" />
                <asp:Label ID="lblNazevAlba" runat="server" Font-Bold="True" />
                <asp:Label ID="lblNazevAlbaZprava" runat="server" Text=" (název nebo závod zvolte před nahráním první fotografie)" />
                <asp:HiddenField ID="hfAlbumVytvoreno" runat="server" Value="0" />
                <asp:HiddenField ID="hfNazevAlba" runat="server" />
                <asp:HiddenField ID="hfNazevNeboZavod" runat="server" />
                <asp:HiddenField ID="hfZavodID" runat="server" />
                <asp:HiddenField ID="hfSeznamVsechGalerii" runat="server" />
                <asp:HiddenField ID="hfSeznamAktualneNahranychSouboru" runat="server" />
            </td>
        </tr>
        <tr>
            <td><asp:CheckBox ID="chkbxPriraditKRally" runat="server" /> <asp:Label ID="lblPriraditKRally" runat="server" Text="nebo k závodu:" /></td>
            <td>
                <%-- Past races without a gallery, added by the code. --%>
                <asp:DropDownList ID="ddlVyberRally" runat="server">
                    <asp:ListItem Value="0" Text="-- vyberte závod --" />
                </asp:DropDownList>
            </td>
        </tr>
        <tr>
            <td>Jezdec:</td>
            <td>
                <asp:CheckBox ID="chkbxPriraditJezdce" runat="server" />
                <asp:DropDownList ID="ddlJezdec" runat="server">
                    <asp:ListItem Value="0" Text="-- žádný --" />
                </asp:DropDownList>
            </td>
        </tr>
        <tr>
            <td>Spolujezdec:</td>
            <td>
                <asp:CheckBox ID="chkbxPriraditSpolujezdce" runat="server" />
                <asp:DropDownList ID="ddlSpolujezdec" runat="server">
                    <asp:ListItem Value="0" Text="-- žádný --" />
                </asp:DropDownList>
            </td>
        </tr>
        <tr>
            <td>Popisek:</td>
            <td><asp:TextBox ID="txtPoznamka" runat="server" MaxLength="100" Width="300px" /></td>
        </tr>
        <tr>
            <td>Fotografie:</td>
            <td>
                <asp:Label ID="lblTip" runat="server" Text="Fotografie se nahraje hned po výběru souboru (jpg, png, gif, bmp); jezdce, spolujezdce a popisek nastavte předem." /><br />
                <ajaxToolkit:AsyncFileUpload ID="AsyncFileUpload1" runat="server" OnUploadedComplete="AsyncFileUpload1_UploadComplete"
                    OnClientUploadComplete="NahravaniDokonceno" />
                <asp:Label ID="lblValidace" runat="server" CssClass="chyba" />
            </td>
        </tr>
        <tr>
            <td id="BunkaPridaneFotografie1" runat="server" style="visibility: hidden;">Přidané fotografie:</td>
            <td id="BunkaPridaneFotografie2" runat="server" style="visibility: hidden;">
                <asp:HiddenField ID="hfSmazatFotografii" runat="server" />
                <ajaxToolkit:ToolkitScriptManager ID="ToolkitScriptManager1" runat="server" />
                <asp:UpdatePanel ID="UpdatePanel1" runat="server" OnUnload="UpdatePanel1_UnLoad">
                    <ContentTemplate>
                        <asp:Table ID="tblVypisNahrane" runat="server">
                            <asp:TableRow>
                                <asp:TableCell>
                                    <%-- The photos of the gallery named in hfNazevAlba. No view state: the list is read
                                         again on every post-back, after an upload or a delete. --%>
                                    <asp:SqlDataSource ID="SqlDataSource1" runat="server" ConnectionString="<%$ ConnectionStrings:JalsaTor %>"
                                        SelectCommand="SELECT [Fotografie].[JmenoSouboru], [Fotografie].[Komentar], [Fotografie].[PrirazenyJezdecID], [Fotografie].[PrirazenySpolujezdecID], [Galerie].[Slozka] FROM [Fotografie] INNER JOIN [Galerie] ON [Fotografie].[GalerieID] = [Galerie].[GalerieID] WHERE ([Galerie].[JmenoGalerie] = @JmenoGalerie) AND ([Galerie].[Typ] = 'False') ORDER BY [Fotografie].[JmenoSouboru]">
                                        <SelectParameters>
                                            <asp:ControlParameter Name="JmenoGalerie" ControlID="hfNazevAlba" PropertyName="Value" Type="String" />
                                        </SelectParameters>
                                    </asp:SqlDataSource>
                                    <asp:Repeater ID="Repeater1" runat="server" DataSourceID="SqlDataSource1" EnableViewState="False" OnItemDataBound="Repeater1_DataBound">
                                        <ItemTemplate>
                                            <div style="display: inline-block; width: 210px; vertical-align: top; margin: 0 6px 10px 0;">
                                                <asp:HyperLink ID="lnkObrazek" runat="server" NavigateUrl='<%# "~/Galerie/" + Eval("Slozka") + "/" + Eval("JmenoSouboru") %>'
                                                    ImageUrl='<%# "~/Galerie/" + Eval("Slozka") + "/miniatury/" + Eval("JmenoSouboru") %>' /><br />
                                                <asp:Label ID="lblJmenoSouboru" runat="server" Text='<%# Eval("JmenoSouboru") %>' /><br />
                                                Jezdec: <asp:Label ID="lblJezdec" runat="server" Text='<%# Eval("PrirazenyJezdecID") %>' /><br />
                                                Spolujezdec: <asp:Label ID="lblSpolujezdec" runat="server" Text='<%# Eval("PrirazenySpolujezdecID") %>' /><br />
                                                <%# Server.HtmlEncode(Eval("Komentar").ToString()) %><br />
                                                <a href="#" data-soubor='<%# Server.HtmlEncode(Eval("JmenoSouboru").ToString()) %>'
                                                    onclick="SmazatFotografii(this.getAttribute('data-soubor')); return false;">smazat</a>
                                            </div>
                                        </ItemTemplate>
                                    </asp:Repeater>
                                </asp:TableCell>
                            </asp:TableRow>
                        </asp:Table>
                    </ContentTemplate>
                </asp:UpdatePanel>
            </td>
        </tr>
    </table>
    <asp:Button ID="btnDokoncitNahravani" runat="server" Text="Dokončit nahrávání" OnClick="btnDokoncitNahravani_Click" />
</asp:Content>
