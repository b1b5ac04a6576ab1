/*
 * Tag name strings, several ending in "." as prefixes for a suffix, plus a helper that reads a
 * page id after "#" in a tag.
 */
using System;

namespace MobileApp.Common
{
    public static class TagsConst
    {
        public const string TagPositionContent = "position.content";

        public const string TagMenuBackground = "menu.bgd.";

        public const string TagMenuBottomCenter = "menu.bottomcenter";

        public const string TagOptionalInfoListColor = "optionalinfo.listcolor.";

        public const string TagImageHeightRatio = "image.ratio.";

        public const string TagImageIcon = "icon.";

        public const string TagIgnoreOffline = "offline.ignore";

        public const string TagMainStartPage = "menu.startmenu";

        public const string TagMenuIndented = "menu.indented";

        public static int GetTagPageId(string tagName)
        {
            // Parses the text after the first "#", so "tag#42" gives 42; without "#" IndexOf gives
            // -1 and the whole string is parsed.
            return Convert.ToInt32(tagName.Substring(tagName.IndexOf("#") + 1, tagName.Length - tagName.IndexOf("#") - 1));
        }
    }
}
