// Stands in for CommunityToolkit.Maui.Core's status bar helper: the colour and style the app asks for, kept for
// the screen (a device's status bar is not rebuilt).
using Microsoft.Maui.Graphics;

namespace CommunityToolkit.Maui.Core
{
    public enum StatusBarStyle
    {
        Default,
        LightContent,
        DarkContent,
    }
}

namespace CommunityToolkit.Maui.Core.Platform
{
    public static class StatusBar
    {
        public static Color Color { get; private set; }
        public static CommunityToolkit.Maui.Core.StatusBarStyle Style { get; private set; }

        public static void SetColor(Color color) => Color = color;

        public static void SetStyle(CommunityToolkit.Maui.Core.StatusBarStyle style) => Style = style;
    }
}
