/*
 * Switches the app's style theme at runtime by editing the current application's merged resource
 * dictionaries. ChangeTheme resolves Dynamic from a stored preference flag. It then removes the
 * other theme's dictionary and adds the requested one only if it is absent, so repeated calls keep
 * one theme. Afterwards it clears two ResourceUtils theme fields and triggers a SetIconsEvent.
 * Dictionaries are found by a substring of their ToString text.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Maui.Controls;
using MobileApp.Shared.Models.InternalCommunication.TabBar;
using MobileApp.Shared.Utils;
using DrameLix.Style.Themes;

namespace MobileApp.Shared
{
	public class ThemeManager
	{
		public enum Themes
		{
			Mobile,
			MobilePro,
			// Mobile or MobilePro, after the kind of subscription the user logged in with.
			Dynamic,
		}

		public static void ChangeTheme(Themes theme)
		{
			ICollection<ResourceDictionary> dicts = Application.Current.Resources.MergedDictionaries;

			if (dicts == null)
			{
				return;
			}

			// Dynamic is mapped before the switch, so the switch only ever sees Mobile or
			// MobilePro.
			if (theme == Themes.Dynamic)
			{
				theme = DrameLix.Util.PreferencesUtils.GetBool("IsProfessionalSubscription") ? Themes.MobilePro : Themes.Mobile;
			}

			switch (theme)
			{
				case Themes.Mobile:
					ResourceDictionary removeProTheme = GetResourceDictionary(dicts, "MobileProTheme");
					if (removeProTheme != null)
					{
						dicts.Remove(removeProTheme);
					}

					if (GetResourceDictionary(dicts, "MobileTheme") == null)
					{
						dicts.Add(new MobileTheme());
					}

					break;
				case Themes.MobilePro:
					ResourceDictionary removeMobileTheme = GetResourceDictionary(dicts, "MobileTheme");
					if (removeMobileTheme != null)
					{
						dicts.Remove(removeMobileTheme);
					}

					if (GetResourceDictionary(dicts, "MobileProTheme") == null)
					{
						dicts.Add(new MobileProTheme());
					}

					break;
				default:
					throw new ArgumentOutOfRangeException(nameof(theme), theme, null);
			}

			ResourceUtils.MobileTheme = null;
			ResourceUtils.MobileProTheme = null;
			InternalCommunicationUtil.Trigger(new SetIconsEvent());
		}

		private static ResourceDictionary GetResourceDictionary(ICollection<ResourceDictionary> mergedDictionaries, string key)
		{
			List<string> dictionaryNames = mergedDictionaries.Select(x => x.ToString()).ToList();

			// If more than one name contains the key, SingleOrDefault throws. "MobileTheme" is not
			// a substring of "MobileProTheme", so the two keys never match each other.
			string dictKey = dictionaryNames.SingleOrDefault(x => x.Contains(key));
			if (dictKey == null)
			{
				return null;
			}

			return mergedDictionaries.SingleOrDefault(x => x.ToString().Contains(dictKey));
		}
	}
}
