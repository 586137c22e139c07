<%@ Page Language="C#" %>
<%-- One short example of the Daltevo controls that the JalsaTor site does not use. Every server
     event writes a line into the label "events" (in the UpdatePanel): ColorSelectionChanged and
     Toggled arrive with the next post-back, SlidePaneItemCommand with its button's. FormCss is no
     page control: it is the WinForms dialog of the controls' Visual Studio designers. --%>
<script runat="server">
    void Page_Load(object sender, EventArgs e)
    {
        // HTreeView is no control: it renders the tree as a string. The page's script wires it.
        var tree = new Daltevo.HTreeView("tree", "htreeview");
        var controls = new Daltevo.HTreeNode("Controls", "controls");
        controls.ChildNodes.Add(new Daltevo.HTreeNode("ColorPicker", "colorpicker"));
        controls.ChildNodes.Add(new Daltevo.HTreeNode("SlidePane", "slidepane"));
        controls.ChildNodes.Add(new Daltevo.HTreeNode("MediaFrame", "mediaframe"));
        tree.Nodes.Add(controls);
        tree.Nodes.Add(new Daltevo.HTreeNode("Effects", "effects"));
        treeView.Text = tree.Render();
    }

    void Log(string text)
    {
        events.Text += Server.HtmlEncode(text) + "<br />";
    }

    void Colour_Changed(object sender, Daltevo.ColorSelectionEventArgs e)
    {
        Log("ColorPicker.ColorSelectionChanged: " + e.HtmlColor);
    }

    void Pane_Toggled(object sender, Daltevo.ColorSelectionEventArgs e)
    {
        Log("SlidePane.Toggled: expanded " + e.HtmlColor);
    }

    void Pane_Command(object sender, Daltevo.SlidePaneItemCommandEventArgs e)
    {
        Log("SlidePane.SlidePaneItemCommand: " + e.CommandName);
    }

    void Slow_Click(object sender, EventArgs e)
    {
        // Long enough for the UpdatePanelProgress (shown after 500 ms).
        System.Threading.Thread.Sleep(1500);
        Log("UpdatePanel post-back at " + DateTime.Now.ToString("HH:mm:ss"));
    }
</script>
<!DOCTYPE html>
<html>
<head runat="server">
    <title>Daltevo example</title>
    <link rel="icon" href="data:," />
    <link rel="stylesheet" href="daltevo.axd?d=css&amp;ctl=1&amp;cssfile=TreeView" />
    <style>
        body { font: 14px Arial, sans-serif; margin: 20px; }
        h2 { font-size: 16px; margin: 24px 0 6px; }
        #swatch, #box { display: inline-block; padding: 6px 12px; border: 1px solid #888; cursor: pointer; }
        #box { background: #fe8; }
    </style>
</head>
<body>
<form id="form1" runat="server">
    <asp:ScriptManager ID="scriptManager" runat="server" />

    <h2>ColorPicker</h2>
    <span id="swatch">Pick a colour</span>
    <Daltevo:ColorPicker ID="colour" runat="server" TargetControl="swatch" OnColorSelectionChanged="Colour_Changed" />

    <h2>SlidePane</h2>
    <Daltevo:SlidePane ID="pane" runat="server" OnToggled="Pane_Toggled" OnSlidePaneItemCommand="Pane_Command">
        <PaneTemplate>
            <p>The pane's content.</p>
            <asp:Button ID="hello" runat="server" Text="Command from the pane" CommandName="Hello" />
        </PaneTemplate>
    </Daltevo:SlidePane>

    <h2>HTreeView</h2>
    <asp:Literal ID="treeView" runat="server" />
    <p>Selected: <span id="selected"></span></p>

    <h2>MediaFrame</h2>
    <a id="openMedia" href="#">Open the pictures</a>
    <Daltevo:MediaFrame ID="media" runat="server" TargetControl="openMedia">
        <MediaItems>
            <Daltevo:MediaItem Title="Sun" Url="sun.svg" Value="sun" />
            <Daltevo:MediaItem Title="Hills" Url="hills.svg" Value="hills" />
        </MediaItems>
    </Daltevo:MediaFrame>

    <h2>Effects</h2>
    <span id="box">Click to shake</span>
    <Daltevo:Effects ID="effects" runat="server" TargetControl="box" SpecialEffectActivationOn="click">
        <EffectsList>
            <Daltevo:Shake />
        </EffectsList>
    </Daltevo:Effects>

    <h2>UpdatePanel with UpdatePanelProgress</h2>
    <Daltevo:UpdatePanelProgress ID="progress" runat="server" />
    <asp:UpdatePanel ID="panel" runat="server">
        <ContentTemplate>
            <asp:Button ID="slow" runat="server" Text="Post back" OnClick="Slow_Click" />
            <p>Server events:<br /><asp:Label ID="events" runat="server" /></p>
        </ContentTemplate>
    </asp:UpdatePanel>

    <script>
        Sys.Application.add_load(function () {
            Daltevo.Common.initTrees(null, function (value, text) { $get('selected').innerHTML = text; });
        });
    </script>
</form>
</body>
</html>
