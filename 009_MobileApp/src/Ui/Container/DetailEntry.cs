/*
 * Turns a detail-pane entry, a kind plus an optional child position, into display text. The menu,
 * empty, parameters and demo kinds map straight to resource strings. Every other kind reads the
 * current menu selection, finds that page in the sorted page list, and returns either the page
 * title or, when the position fits, the title of one of its child elements.
 */
using System;
using System.Linq;
using MobileApp.Common.Enums;
using MobileApp.Logic;
using MobileApp.Specific.Ui;
using MobileApp.Ui.Helper;
using Xamarin.Forms;

namespace MobileApp.Ui.Container
{
    public class DetailEntry
    {
        public DetailEntryKind Kind { get; set; }

        public int Position { get; set; }

        /// <summary>
        /// A position of -1 means no child, so the lookup falls back to the page title.
        /// </summary>
        public DetailEntry(DetailEntryKind kind, int position = -1)
        {
            Kind = kind;
            Position = position;
        }


        /// <summary>
        /// Recomputed on every read, so the text follows whatever menu entry is selected at that
        /// moment.
        /// </summary>
        public string Title
        {
            get
            {
                return ToString();
            }
        }

        public override string ToString()
        {
            return DetailEntryKindText(this.Kind, this.Position);
        }

        public static string DetailEntryKindText(DetailEntryKind kind, int position)
        {
            switch (kind)
            {
                case DetailEntryKind.Menu: return Resources.GlobalResources.Menu;
                case DetailEntryKind.Empty: return Resources.GlobalResources.Unknown;

                case DetailEntryKind.Parameters:
                    return SpecificUiConstants.ParametersLabelUppercase ? Resources.GlobalResources.ParametersUppercase : Resources.GlobalResources.Parameters;

                case DetailEntryKind.Demo: return Resources.GlobalResources.Demo;
                default:

                    // The selection must exist and point inside PagesSorted, or the default case
                    // returns an empty string; with 3 sorted pages, a selection at position 3
                    // gives empty text.
                    if (NavigationState.MenuSelection.CurrentMenuEntrySelected != null && NavigationState.MenuSelection.CurrentMenuEntrySelected.Position>-1 && NavigationState.MenuSelection.CurrentMenuEntrySelected.Position< LogicState.CurrentDataContent.PagesSorted().Count)
                    {
                        var page = LogicState.CurrentDataContent.PagesSorted().ElementAt(NavigationState.MenuSelection.CurrentMenuEntrySelected.Position);

                        // A child title is used only when the position is 0 or more and below the
                        // child count; position 2 with 2 children falls back to the page title.
                        if (position > -1 && page.Element != null && page.Element.Childs != null && page.Element.Childs.Length > position)
                        {
                            return LogicState.CurrentDataContent.PagesSorted().ElementAt(NavigationState.MenuSelection.CurrentMenuEntrySelected.Position).Element.Childs.ElementAt(position).Title;
                        }

                        return page.Title;
                    }
                    else
                    {
                        return string.Empty;
                    }
            }
        }
    }
}
