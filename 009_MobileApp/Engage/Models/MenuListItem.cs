namespace MobileApp
{
    /// <summary>One entry of the side menu: the page it opens, its text and its glyph.</summary>
    public class MenuListItem
    {
        public int Id { get; set; }

        public string ItemLabel { get; set; }

        public string ItemIcon { get; set; }

        public MenuType MenuType { get; set; }
    }
}
