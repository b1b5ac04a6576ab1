/*
 * Represents one flyout menu item whose label, icon, background image, indent, font and colours
 * are read from the current data content each time a binding asks. Page entries look up the page
 * at their Position in the sorted page list, while Parameters and Demo entries use fixed
 * resources. Setting Position or IsSelected raises change notifications, and LanguageChanged makes
 * bindings re-read Text.
 */
using System;
using CommunityToolkit.Mvvm.ComponentModel;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;
using MobileApp.Common;
using MobileApp.Common.ApiContainer;
using MobileApp.Common.Enums;
using MobileApp.Logic;
using MobileApp.Specific.Ui;
using MobileApp.Translations;
using System.Linq;
using Colors = Microsoft.Maui.Graphics.Colors;

namespace MobileApp.Ui.Navigation;

public class MenuEntry : FlyoutItem
{
	public const int MenuParameterVirtualPosition = 10000;
	public const int MenuDemoVirtualPosition = 10001;

	private int position;
	public MenuEntryKind MenuKind { get; set; }

	public int Position
	{
		get => position;
		set
		{
			position = value;
			// Raising the notification lets bindings on Position-derived properties refresh their
			// values.
			OnPropertyChanged();
		}
	}

	bool isSelected;
	public bool IsSelected
	{
		get => isSelected;
		set
		{
			isSelected = value;
			OnPropertyChanged();
		}
	}

	public void LanguageChanged()
	{
		// Only Text is notified, so bindings re-read it through ToString and get the label in the
		// new language, while Title keeps the value set in the constructor.
		OnPropertyChanged("Text");
	}

	public string Text => ToString();
	public string IconMenuEntry => MenuKindIcon(MenuKind, Position);
	public string BackgroundImage => BackgroundImageAtPosition(Position);
	public string LabelFont => LabelFontAtPosition(Position);

	public Color CellBackgroundColor
	{
		get
		{
			// Selection is matched by Position rather than by reference, so the entry whose
			// Position equals the selected entry's Position gets the selected colour. With nothing
			// selected, the colour is transparent.
			var current = NavigationState.MenuSelection.CurrentMenuEntrySelected;
			if (current == null) return Colors.Transparent;
			if (current.Position == Position)
				return DesignStyleHelper.ConvertFromHex(LogicState.CurrentDataContent.DesignStyleSafe().MenuCommon.ItemSelectedBackgroundColor);
			return DesignStyleHelper.ConvertFromHex(LogicState.CurrentDataContent.DesignStyleSafe().MenuCommon.ItemBackgroundColor);
		}
	}

	public Color IconBackgroundColor
	{
		get
		{
			var current = NavigationState.MenuSelection.CurrentMenuEntrySelected;
			if (current == null) return Colors.Transparent;
			if (current.Position == Position)
				return DesignStyleHelper.ConvertFromHex(LogicState.CurrentDataContent.DesignStyleSafe().MenuCommon.ItemIconSelectedBackgroundColor);
			return DesignStyleHelper.ConvertFromHex(LogicState.CurrentDataContent.DesignStyleSafe().MenuCommon.ItemIconBackgroundColor);
		}
	}

	public int IndentedMargin => IntendedMarginAtPosition(Position);

	public MenuEntry(MenuEntryKind menuKind, int position)
	{
		MenuKind = menuKind;
		Position = position;
		// The field already holds the value just assigned through Position, so the title is
		// computed once here from the kind and index.
		Title = MenuKindText(MenuKind, this.position);
	}

	public override string ToString()
	{
		return MenuKindText(MenuKind, Position);
	}

	public static string MenuKindText(MenuEntryKind menuKind, int position)
	{
		if (menuKind == MenuEntryKind.Parameters)
			return SpecificUiConstants.ParametersLabelUppercase ? GlobalResources.ParametersUppercase : GlobalResources.Parameters;
		if (menuKind == MenuEntryKind.Demo)
			return GlobalResources.MenuEntryDemo;

		// For page entries, position is an index into the sorted pages. For example, with 5 pages,
		// position 2 gives the third page's title and position 7 gives an empty string.
		var pages = LogicState.CurrentDataContent.PagesSorted();
		if (pages.Count > position)
			return pages.ElementAt(position).Title;
		return string.Empty;
	}

	public static string MenuKindIcon(MenuEntryKind menuKind, int position)
	{
		var icon = string.Empty;
		if (menuKind == MenuEntryKind.Parameters)
		{
			icon = LogicState.CurrentDataContent.DesignStyleSafe().MenuCommon.ParametersIconPath;
		}
		else if (menuKind == MenuEntryKind.Demo)
		{
			// Demo entries always use this fixed asset path, whatever position is passed.
			icon = "data/tabIcons/" + 4 + "/zTelmerix-apps.png";
		}
		else
		{
			var pages = LogicState.CurrentDataContent.PagesSorted();
			if (pages.Count > position)
			{
				icon = pages.ElementAt(position).TabIcon;
			}
		}

		return icon;
	}

	public static int IntendedMarginAtPosition(int position)
	{
		var margin = 0;
		var pages = LogicState.CurrentDataContent.PagesSorted();
		// The margin is parsed by TagsConst.GetTagPageId from the first tag containing
		// "menu.indented". It is 0 when the position has no page or the page lacks the tag.
		if (pages.Count > position && DataContentSearchHelper.HasPageElementThisTag(pages.ElementAt(position).Element, "menu.indented", false))
		{
			margin = TagsConst.GetTagPageId(pages.ElementAt(position).Element.Tags.First(t => t.Contains("menu.indented")));
			return margin;
		}

		return margin;
	}

	public static string BackgroundImageAtPosition(int position)
	{
		var backgroundImage = string.Empty;
		var pages = LogicState.CurrentDataContent.PagesSorted();
		if (pages.Count > position)
		{
			var item = pages.ElementAt(position).Element;
			if (item != null && item.Tags != null)
			{
				// The prefix match ignores case, and everything after the prefix is returned. For
				// example, "MENU.BGD.header.png" yields "header.png". A missing page, element or
				// tag list yields an empty string.
				if (item.Tags.Any(t => t.StartsWith("menu.bgd.", StringComparison.OrdinalIgnoreCase)))
				{
					backgroundImage = item.Tags.First(t => t.StartsWith("menu.bgd.", StringComparison.OrdinalIgnoreCase)).Substring("menu.bgd.".Length);
				}
			}
		}

		return backgroundImage;
	}

	public static string LabelFontAtPosition(int position)
	{
		// The position argument is not used. Every entry gets the design style's font, or an empty
		// string when that font is null or empty.
		if (!string.IsNullOrEmpty(LogicState.CurrentDataContent.DesignStyleSafe().Font))
		{
			return LogicState.CurrentDataContent.DesignStyleSafe().Font;
		}
		return string.Empty;
	}
}
