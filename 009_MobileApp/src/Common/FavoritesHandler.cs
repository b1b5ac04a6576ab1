/*
 * Keeps the user's favorites as a static in-memory list and persists it in Settings.Favorites as
 * one delimited string. Each public method first loads the list from settings if it has not been
 * loaded yet, then reads or changes it, and every change method writes the whole list straight
 * back. An entry is an element id plus optional sort and subtitle texts, and the id-only methods
 * match only entries whose sort and subtitle are both empty. Building the favorites array resolves
 * each id against the current data content and removes entries whose element no longer exists.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using MobileApp.Common.ApiContainer;
using MobileApp.Helpers;
using MobileApp.Logic;
using Xamarin.Forms;

namespace MobileApp.Common
{
    public static class FavoritesHandler
    {
        /// <summary>
        /// Only ElementId, Sort and Subtitle are stored and restored; Title, DisplayText and
        /// OptionalInfo are never assigned in this class.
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

        /// <summary>
        /// Null until the first public call, then loaded from settings once; later changes go from
        /// this list to settings, not back.
        /// </summary>
        private static List<FavoriteEntry> favoritesIdList;

        /// <summary>
        /// Builds internal-link elements for the favorites page, pruning stale entries from storage
        /// along the way.
        /// </summary>
        public static DataContentPageElement[] BuildPageElementFavoriteArray()
        {
            InitFavoriteIdList();

            List<DataContentPageElement> builtPageElements = new List<DataContentPageElement>();

            // reverse iteration to show newer favorites first
            for (int i = favoritesIdList.Count - 1; i >= 0; i--)
            {
                // Walking backwards lets the else branch remove the current entry without shifting
                // the indices still to be visited.
                FavoriteEntry favorite = favoritesIdList.ElementAt(i);

                // A null result or a missing Element means the stored id no longer resolves in the
                // current content.
                DataContentBasePageOrElement favoriteElement = Helpers.DataContentSearchHelper.GetDataContentPageElementFromId(LogicState.CurrentDataContent, favorite.ElementId);
                if (favoriteElement != null && favoriteElement.Element != null)
                {
                    // Title falls back to DisplayText and the stored subtitle overrides the
                    // element's; entries without a sort get their 1-based position padded to four
                    // digits (index 2 gives "0003"), entries with a sort get "0000" prefixed ("B"
                    // gives "0000B").
                    builtPageElements.Add(new DataContentPageElement()
                    {
                        LinkedPageId = favoriteElement.Element.Id,
                        Type = (int)Common.Enums.ElementType.InternalLink,
                        Subtype = (int)Common.Enums.ElementSubType.None,
                        Title = string.IsNullOrEmpty(favoriteElement.Element.Title) ? favoriteElement.Element.DisplayText : favoriteElement.Element.Title,
                        Subtitle = string.IsNullOrEmpty(favorite.Subtitle) ? favoriteElement.Element.Subtitle : favorite.Subtitle,
                        OptionalInfo = favoriteElement.Element.OptionalInfo,
                        FavoriteSort = favorite.Sort,
                        FavoriteSortVirtual = string.IsNullOrEmpty(favorite.Sort) ? (i + 1).ToString(CultureInfo.InvariantCulture).PadLeft(4, '0') : "0000" + favorite.Sort,
                        FavoriteSubTitle = favorite.Subtitle
                    });
                }
                else
                {
                    // this favorite content no longer exists -> remove it
                    RemoveFromFavorites(favorite.ElementId, favorite.Sort, favorite.Subtitle);

                }
            }

            // Ordering by those strings puts "0000B" before "0003", so sorted entries come first
            // and unsorted ones follow in ascending stored position.
            return builtPageElements.OrderBy(e => e.FavoriteSortVirtual).ToArray();
        }

        /// <summary>
        /// Adds an id-only entry unless one already exists; settings are rewritten even when
        /// nothing was added.
        /// </summary>
        public static void AddToFavorites(int idToAdd)
        {
            InitFavoriteIdList();
            if (!favoritesIdList.Exists(x => x.ElementId == idToAdd && x.Sort == string.Empty && x.Subtitle == string.Empty))
            {
                favoritesIdList.Add(new FavoriteEntry() { ElementId = idToAdd, Sort = string.Empty, Subtitle = string.Empty });
            }

            SaveFavoritesIdList();
        }

        /// <summary>
        /// Matches on all three values, so one element can appear several times with different sort
        /// or subtitle texts.
        /// </summary>
        public static void AddToFavorites(int elementId, string sort, string subTitle)
        {
            InitFavoriteIdList();
            if (!favoritesIdList.Exists(x => x.ElementId == elementId && x.Sort == sort && x.Subtitle == subTitle))
            {
                favoritesIdList.Add(new FavoriteEntry() { ElementId = elementId, Sort = sort, Subtitle = subTitle });
            }

            SaveFavoritesIdList();
        }

        /// <summary>
        /// Removes only the first entry with matching id, sort and subtitle; the "" defaults target
        /// the id-only entry.
        /// </summary>
        public static void RemoveFromFavorites(int idToRemove, string sort = "", string subTitle = "")
        {
            InitFavoriteIdList();
            FavoriteEntry favorite = favoritesIdList.Where(x => x.ElementId == idToRemove && x.Sort == sort && x.Subtitle == subTitle).FirstOrDefault();
            if (favorite != null)
            {
                favoritesIdList.Remove(favorite);
            }

            SaveFavoritesIdList();
        }

        /// <summary>
        /// Returns true only for an id-only entry; an element saved with a sort or subtitle reports
        /// false.
        /// </summary>
        public static bool IsFavoriteAlreadyAdded(int idToCheck)
        {
            InitFavoriteIdList();
            FavoriteEntry favorite = favoritesIdList.Where(x => x.ElementId == idToCheck && x.Sort == string.Empty && x.Subtitle == string.Empty).FirstOrDefault();
            if (favorite != null)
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

        private static void InitFavoriteIdList()
        {
            if (favoritesIdList == null)
            {
                ReadFavoritesIdList();
            }
        }

        /// <summary>
        /// Writes entries as "id#sort#subtitle" joined by commas; id 12 with empty sort and
        /// subtitle "x" gives "12##x".
        /// </summary>
        private static void SaveFavoritesIdList()
        {
            string str = string.Empty;
            foreach (FavoriteEntry favorite in favoritesIdList)
            {
                // "#" and "," inside texts become "$" and ";" so they cannot split an entry;
                // reading does not reverse this, so subtitle "A,B" comes back as "A;B" after the
                // next load.
                string sort = (!string.IsNullOrEmpty(favorite.Sort)) ? favorite.Sort.Replace("#", "$").Replace(",", ";") : string.Empty;
                string subTitle = (!string.IsNullOrEmpty(favorite.Subtitle)) ? favorite.Subtitle.Replace("#", "$").Replace(",", ";") : string.Empty;
                str += favorite.ElementId.ToString(System.Globalization.CultureInfo.InvariantCulture) + "#" + sort + "#" + subTitle + ",";
            }

            // Drops the trailing comma; an empty list stores an empty string.
            if (str != string.Empty)
            {
                str = str.Substring(0, str.Length - 1);
            }

            Settings.Favorites = str;
        }

        /// <summary>
        /// Rebuilds the list from Settings.Favorites, clearing any existing contents first.
        /// </summary>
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

            string str = Settings.Favorites;
            if (str != null)
            {
                int tmp = -1;
                bool kontinue = true;
                int iterationValue;
                while (kontinue)
                {
                    string currentFavorite;
                    // Takes one entry per comma, so "5##,7#b#s" yields "5##" and then "7#b#s"; the
                    // last entry has no comma and ends the loop.
                    iterationValue = str.IndexOf(",");
                    if (iterationValue != -1)
                    {
                        currentFavorite = str.Substring(0, iterationValue);
                        str = str.Substring(iterationValue + 1, str.Length - iterationValue - 1);
                    }
                    else
                    {
                        currentFavorite = str;
                        kontinue = false;
                    }

                    FavoriteEntry favorite = new FavoriteEntry();

                    if (currentFavorite.Contains("#"))
                    {
                        // Splitting "7#b#s" on "#" gives "7", "b" and "s" for id, sort and
                        // subtitle.
                        string[] parts = currentFavorite.Split(new string[] { @"#" }, StringSplitOptions.None);
                        // On a non-numeric id TryParse sets tmp to 0, so the entry gets ElementId
                        // 0.
                        int.TryParse(parts[0], NumberStyles.Any, CultureInfo.InvariantCulture, out tmp);

                        favorite.ElementId = tmp;
                        favorite.Sort = parts[1];
                        favorite.Subtitle = parts[2];
                    }
                    else
                    {
                        // Entries without "#" are read as plain ids with empty sort and subtitle.
                        int.TryParse(currentFavorite, NumberStyles.Any, CultureInfo.InvariantCulture, out tmp);

                        favorite.ElementId = tmp;
                        favorite.Sort = string.Empty;
                        favorite.Subtitle = string.Empty;
                    }

                    favoritesIdList.Add(favorite);
                }
            }
        }
    }
}
