/*
 * Keeps the favorites as a lazily loaded in-memory list, writes the whole list back to
 * Settings.Favorites after every change, and turns the list into link elements for a favorites
 * page. Each entry is an element id plus an optional sort key and subtitle, and an entry with
 * neither is a plain favorite. One id may appear several times with different sort or subtitle
 * values. Every public method calls InitFavoriteIdList first, so the stored string is parsed once
 * before any use.
 */
using System.Globalization;
using MobileApp.Common.ApiContainer;
using MobileApp.Common.Enums;
using MobileApp.Ui.Pages;

namespace MobileApp.Logic.Helpers;

public static class FavoritesHandler
{
    /// <summary>
    /// Null until the first InitFavoriteIdList call; after that, the single in-memory copy of the
    /// stored favorites, in the order they were added.
    /// </summary>
    private static List<FavoriteEntry> favoritesIdList;

    public static DataContentPageElement[] BuildPageElementFavoriteArray(DesignStylePage designStylePage)
    {
        InitFavoriteIdList();

        List<DataContentPageElement> result = new List<DataContentPageElement>();

        Color titleColor = DesignStyleHelper.ConvertFromHex(designStylePage.List.ItemTitleTextColor);
        Color subTitleColor = DesignStyleHelper.ConvertFromHex(designStylePage.List.ItemSubtitleTextColor);
        Color optionalColor = DesignStyleHelper.ConvertFromHex(designStylePage.List.ItemOptionalTextColor);

        // Walks backwards because the else branch removes the matching entry from favoritesIdList
        // during the loop; removal at the cursor leaves the lower, not yet visited indices in
        // place. The OrderBy at the end decides the output order, not this loop.
        for (int counterReverse = favoritesIdList.Count - 1; counterReverse >= 0; counterReverse--)
        {
            int counter = counterReverse;
            FavoriteEntry entry = favoritesIdList.ElementAt(counter);

            // A miss gives null, which sends the entry to the removal branch below, so favorites
            // of deleted elements are pruned while the page is built.
            DataContentBasePageOrElement? bindPageOrElement = DataContentSearchHelper.GetDataContentPageElementFromId(LogicState.CurrentDataContent, entry.ElementId);
            if (bindPageOrElement?.Element?.ParentId != null)
            {
                //a child element of a complex element is here
                //replace it by the parent complex element to allow correct handling of favorite lists and complex object

                DataContentBasePageOrElement? parentElement = DataContentSearchHelper.GetDataContentPageElementFromId(LogicState.CurrentDataContent, bindPageOrElement.Element.ParentId.Value);

                //but test before if this is really a complex display of the parent item
                if (Ui.Pages.PageManager.ConvertComplexToSimple(parentElement.Element))
                {
                    // From here on the link target, fallback title and optional info come from the
                    // parent, while sort and subtitle still come from the stored entry.
                    bindPageOrElement = parentElement;
                }
            }

            if (bindPageOrElement != null && bindPageOrElement.Element != null)
            {
                // FavoriteSortVirtual is the ordering key: an explicit sort "0001" becomes
                // "00000001", and an entry without one at list index 2 gets its position "0003". A
                // position key never starts with "0000" because counter + 1 is at least 1, so
                // explicitly sorted entries always come before position-sorted ones, which keep
                // the order in which they were added.
                result.Add(
                           new DataContentPageElement
                           {
                               LinkedPageId = bindPageOrElement.Element.Id,
                               Type = (int)ElementType.InternalLink,
                               Subtype = (int)ElementSubType.None,
                               Title = !string.IsNullOrEmpty(entry.Title) ? entry.Title : bindPageOrElement.Element.Title,
                               Subtitle = !string.IsNullOrEmpty(entry.Subtitle) ? entry.Subtitle : bindPageOrElement.Element.Subtitle,
                               OptionalInfo = bindPageOrElement.Element.OptionalInfo,
                               FavoriteSort = entry.Sort,
                               FavoriteSortVirtual = !string.IsNullOrEmpty(entry.Sort) ? string.Concat("0000", entry.Sort) : (counter + 1).ToString(CultureInfo.InvariantCulture).PadLeft(4, '0'),
                               FavoriteSubTitle = entry.Subtitle,
                               Color = designStylePage.List.ItemTitleTextColor,
                               TitleListColorDefault = titleColor,
                               SubtitleListColorDefault = subTitleColor,
                               OptionalInfoListColorDefault = optionalColor,
                               ItemThumbnailWidthRatioParentList = designStylePage.List.ItemThumbnailWidthRatio,
                               ItemThumbnailFitParentList = designStylePage.List.ItemThumbnailFit
                           }
                          );
            }
            else
            {
                //Not or no longer a element exist in the table of content
                //Remove from favorites
                RemoveFromFavorites(entry.ElementId, entry.Sort, entry.Subtitle);
            }
        }

        return result.OrderBy(e => e.FavoriteSortVirtual)
                     .ToArray();
    }

    /// <summary>
    /// Adds a plain favorite unless one already exists for this id; entries of the same id that
    /// carry a sort or subtitle do not block it. Settings are rewritten even when nothing was
    /// added.
    /// </summary>
    public static void AddToFavorites(int idToAdd)
    {
        InitFavoriteIdList();
        if (!favoritesIdList.Exists(x => x.ElementId == idToAdd && string.IsNullOrEmpty(x.Sort) && string.IsNullOrEmpty(x.Subtitle)))
        {
            favoritesIdList.Add(new FavoriteEntry { ElementId = idToAdd, Sort = string.Empty, Subtitle = string.Empty });
        }

        SaveFavoritesIdList();
    }

    /// <summary>
    /// Duplicates are judged on the exact triple, so null and empty strings differ here, although
    /// after a save and reload both come back as empty strings.
    /// </summary>
    public static void AddToFavorites(int elementId, string sort, string subTitle)
    {
        InitFavoriteIdList();
        if (!favoritesIdList.Exists(x => x.ElementId == elementId && x.Sort == sort && x.Subtitle == subTitle))
        {
            favoritesIdList.Add(new FavoriteEntry { ElementId = elementId, Sort = sort, Subtitle = subTitle });
        }

        SaveFavoritesIdList();
    }

    /// <summary>
    /// Removes only the first entry matching the exact triple; the empty defaults target the plain
    /// favorite of that id. Settings are rewritten even when nothing matched.
    /// </summary>
    public static void RemoveFromFavorites(int idToRemove, string sort = "", string subTitle = "")
    {
        InitFavoriteIdList();
        FavoriteEntry? entry = favoritesIdList.Where(x => x.ElementId == idToRemove && x.Sort == sort && x.Subtitle == subTitle)
                                              .FirstOrDefault();
        if (entry != null)
        {
            favoritesIdList.Remove(entry);
        }

        SaveFavoritesIdList();
    }

    /// <summary>
    /// True only for a plain favorite of this id; entries with a sort or subtitle, such as those
    /// added from favorite links, are ignored.
    /// </summary>
    public static bool IsFavoriteAlreadyAdded(int idToCheck)
    {
        InitFavoriteIdList();

        //check just for elements without sort parameters
        FavoriteEntry? entry = favoritesIdList.Where(x => x.ElementId == idToCheck && string.IsNullOrEmpty(x.Sort) == true && string.IsNullOrEmpty(x.Subtitle) == true)
                                              .FirstOrDefault();
        if (entry != null)
        {
            return true;
        }

        return false;
    }

    public static void RemoveAllFavorites()
    {
        InitFavoriteIdList();
        favoritesIdList.Clear();
        SaveFavoritesIdList();
    }

    /// <summary>
    /// Reads settings only while the list is null, so later changes to Settings.Favorites are not
    /// picked up.
    /// </summary>
    private static void InitFavoriteIdList()
    {
        if (favoritesIdList == null)
        {
            ReadFavoritesIdList();
        }
    }

    /// <summary>
    /// Stores each entry as id#sort#subtitle and joins the entries with commas. Any '#' or ','
    /// inside sort or subtitle becomes '$' or ';' so that it cannot break the split on reading, and
    /// this change is not undone. For example, (12, "", "") and (7, "0002", "A,B") are stored as
    /// "12##,7#0002#A;B". The trailing comma is cut off below.
    /// </summary>
    private static void SaveFavoritesIdList()
    {
        // Creating a string of ids separated by a , sign. (id1,id2,id3...)
        string tempId = string.Empty;
        foreach (FavoriteEntry entry in favoritesIdList)
        {
            string sort = !string.IsNullOrEmpty(entry.Sort)
                          ? entry.Sort.Replace("#", "$").Replace(",", ";")
                          : string.Empty;

            string subtitle = !string.IsNullOrEmpty(entry.Subtitle)
                              ? entry.Subtitle.Replace("#", "$").Replace(",", ";")
                              : string.Empty;

            tempId += entry.ElementId.ToString(CultureInfo.InvariantCulture) + "#" + sort + "#" + subtitle + ",";
        }

        if (!string.IsNullOrEmpty(tempId))
        {
            tempId = tempId.Substring(0, tempId.Length - 1);
        }

        Settings.Favorites = tempId;
    }

    private static void ReadFavoritesIdList()
    {
        if (favoritesIdList == null)
        {
            favoritesIdList = new List<FavoriteEntry>();
        }
        else
        {
            favoritesIdList.Clear();
        }

        string tempId = Settings.Favorites;

        if (!string.IsNullOrEmpty(tempId))
        {
            // splitting the ids ectracting the ids from the string
            bool hasNotDone = true;

            while (hasNotDone)
            {
                string currentId;
                int id, index = tempId.IndexOf(',');
                // Takes the text up to the next comma and keeps the rest for the next round; the
                // last piece, which has no comma after it, ends the loop.
                if (index != -1)
                {
                    currentId = tempId.Substring(0, index);
                    tempId = tempId.Substring(index + 1, tempId.Length - index - 1);
                }
                else
                {
                    currentId = tempId;
                    hasNotDone = false;
                }

                FavoriteEntry entry = new FavoriteEntry();
                // A piece with '#' is expected to hold the three fields that SaveFavoritesIdList
                // writes. A piece without '#' is read as a bare id with empty sort and subtitle.
                // An id that does not parse is stored as 0.
                if (currentId.Contains('#'))
                {
                    string[] param = currentId.Split(new[] { "#" }, StringSplitOptions.None);
                    int.TryParse(param[0], NumberStyles.Any, CultureInfo.InvariantCulture, out id);
                    entry.ElementId = id;
                    entry.Sort = param[1];
                    entry.Subtitle = param[2];
                }
                else
                {
                    int.TryParse(currentId, NumberStyles.Any, CultureInfo.InvariantCulture, out id);
                    entry.ElementId = id;
                    entry.Sort = string.Empty;
                    entry.Subtitle = string.Empty;
                }

                favoritesIdList.Add(entry);
            }
        }
    }

    /// <summary>
    /// Only ElementId, Sort and Subtitle are written to and read from settings.
    /// </summary>
    private class FavoriteEntry
    {
        public int ElementId { get; set; }
        public string Sort { get; set; }
        public string Subtitle { get; set; }
        public string Title { get; set; }
        public string DisplayText { get; set; }
        public string OptionalInfo { get; set; }
    }
}
