namespace MobileApp.Common.Enums
{
    /// <summary>
    /// The content's navigation types (DataContent.NavigationType) under the names this generation reads them
    /// by: the left menu (the shell's drawer, whose first level is the root) and the grid of CommonConst, and
    /// a single feature shown without menu, which no content of the engine's server uses.
    /// </summary>
    public static class NavigationType
    {
        public const int MenuDrawer = CommonConst.NavigationTypeLeftMenu;

        public const int NavigateToRoot = CommonConst.NavigationTypeLeftMenu;

        public const int NavigationGrid = CommonConst.NavigationTypeGrid;

        public const int DirectFeature = 2;
    }

    /// <summary>
    /// Demo applications with their own rules: the one whose content is the same for every account gets no
    /// reset button (the Xamarin.Forms generation's MenuSelection: demo application 4).
    /// </summary>
    public static class DemoApplication
    {
        public const int PDCData = 4;
    }
}
