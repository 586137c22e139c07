using System;
using System.Web.UI;

namespace Daltevo
{
    /// <summary>
    /// What the skin and resource helpers read from a control.
    /// </summary>
    public interface ITheming
    {
        ClientScriptManager ClientScript { get; }
        Type ComponentType { get; }
        string CustomSkinFolder { get; }
        bool IsDesignMode { get; }
        string[] ManifestResourceNamesCache { get; }
        string SelectedSkin { get; }
        SkinNames Skin { get; }
    }
}
