/*
 * Produces the display titles of detail menu entries. Each entry holds a kind and a position, and
 * both Title and ToString come from DetailEntryKindText. Fixed kinds map to translated resource
 * strings. Any other kind reads the selected menu entry from NavigationState and finds that page
 * among the sorted pages of the current data content. It then returns the title of the child at
 * the given position, or the page title when there is no such child.
 */
using MobileApp.Common.Enums;
using MobileApp.Logic;
using MobileApp.Specific.Ui;
using MobileApp.Translations;

namespace MobileApp.Ui.Navigation
{
    /// <summary>
    /// Entry of "SupportDetailsPage" for menu selection
    /// </summary>
    public class DetailEntry
    {
        public DetailEntryKind Kind { get; set; }
        public int Position { get; set; }

        public DetailEntry(DetailEntryKind kind, int position)
        {
            Kind = kind;
            Position = position;
        }

        /// <summary>
        /// Delegates to ToString, so binding to Title or to the object itself shows the same text.
        /// </summary>
        public string Title
        {
            get
            {
                return ToString();
            }
        }

        /// <summary>
        /// ToString automatically called during binding
        /// </summary>
        public override string ToString()
        {
            return DetailEntryKindText(Kind, Position);
        }

        public static string DetailEntryKindText(DetailEntryKind kind, int position)
        {
            switch (kind)
            {
                case DetailEntryKind.Menu:
                    {
                        var label = GlobalResources.Menu;
                        return label;
                    }
                case DetailEntryKind.Empty:
                    {
                        var label = GlobalResources.Unknown;
                        return label;
                    }
                case DetailEntryKind.Parameters:
                    {
                        var label = GlobalResources.Parameters;

                        // A UI constant switches the parameters label to its uppercase resource.
                        if (SpecificUiConstants.ParametersLabelUppercase)
                        {
                            label = GlobalResources.ParametersUppercase;
                        }

                        return label;
                    }
                case DetailEntryKind.Demo:
                    {
                        var label = GlobalResources.Demo;

                        return label;
                    }
                // Kinds without a fixed label take their title from the page of the selected menu
                // entry; with no selection the result is an empty string.
                default:
                    {
                        var menuChild = NavigationState.MenuSelection.CurrentMenuEntrySelected;
                        if (menuChild == null)
                        {
                            return string.Empty;
                        }

                        // The menu position must index into the sorted pages; with 3 pages,
                        // positions 0 to 2 resolve, and 3 or -1 fall through to an empty string.
                        if (menuChild != null && menuChild.Position > -1 && menuChild.Position < LogicState.CurrentDataContent.PagesSorted().Count)
                        {
                            var dataContentPage = LogicState.CurrentDataContent.PagesSorted().ElementAt(menuChild.Position);

                            // The entry position picks a child of that page; with 2 children,
                            // position 1 gives the second child's title, while position 2 or -1
                            // falls back to the page title.
                            if (position > -1 && dataContentPage.Element != null && dataContentPage.Element.Childs != null && dataContentPage.Element.Childs.Length > position)
                            {
                                return LogicState.CurrentDataContent.PagesSorted().ElementAt(menuChild.Position).Element.Childs.ElementAt(position).Title;
                            }

                            return dataContentPage.Title;
                        }

                        return string.Empty;
                    }
            }
        }
    }
}
