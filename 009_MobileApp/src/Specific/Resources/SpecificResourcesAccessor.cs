/*
 * Looks up a localized string by resource name for the branded application that
 * LogicHelper.CurrentApplication reports. It uses the culture mapped from Settings.CurrentLanguage
 * and queries only that application's resource manager. When that lookup yields nothing, it falls
 * back to the shared default resource set. Every lookup reads the current application and language
 * afresh, so changing either takes effect on the next call without any reset.
 */
using System.Resources;
using System.Text;

using Xamarin.Forms;

using MobileApp.Specific.Resources;
using MobileApp.Ui.Container;
using MobileApp.Logic;
using MobileApp.Helpers;

namespace MobileApp.Specific.Resources
{
    public static class SpecificResourcesAccessor
    {
        /// <summary>
        /// Each case differs only in which generated resource class it reads; the name and culture
        /// arguments are identical in all branches. For example, with Atlas active and a name that
        /// exists only in the default resources, the Atlas lookup returns null and the default
        /// value is returned instead.
        /// </summary>
        public static string GetString(string name)
        {
            string text = null;

            switch (LogicHelper.CurrentApplication)
            {
                case SpecificApplication.Obdavio:
                    text = SpecificResourcesObdavio.ResourceManager.GetString(name, Languages.CultureForLanguage(Settings.CurrentLanguage));
                    break;
                case SpecificApplication.VELLENIA:
                    text = SpecificResourcesVellenia.ResourceManager.GetString(name, Languages.CultureForLanguage(Settings.CurrentLanguage));
                    break;
                case SpecificApplication.Pampering:
                    text = SpecificResourcesPampering.ResourceManager.GetString(name, Languages.CultureForLanguage(Settings.CurrentLanguage));
                    break;
                case SpecificApplication.PRIVEDEX:
                    text = SpecificResourcesPrivedex.ResourceManager.GetString(name, Languages.CultureForLanguage(Settings.CurrentLanguage));
                    break;
                case SpecificApplication.SytaNo:
                    text = SpecificResourcesSytaNo.ResourceManager.GetString(name, Languages.CultureForLanguage(Settings.CurrentLanguage));
                    break;
                case SpecificApplication.EvleVio:
                    text = SpecificResourcesEvleVio.ResourceManager.GetString(name, Languages.CultureForLanguage(Settings.CurrentLanguage));
                    break;
                case SpecificApplication.Atlas:
                    text = SpecificResourcesAtlas.ResourceManager.GetString(name, Languages.CultureForLanguage(Settings.CurrentLanguage));
                    break;
                case SpecificApplication.MitaLix:
                    text = SpecificResourcesMitaLix.ResourceManager.GetString(name, Languages.CultureForLanguage(Settings.CurrentLanguage));
                    break;
                case SpecificApplication.MilaTix:
                    text = SpecificResourcesMilaTix.ResourceManager.GetString(name, Languages.CultureForLanguage(Settings.CurrentLanguage));
                    break;
                case SpecificApplication.ObvaDex:
                    text = SpecificResourcesObvaDex.ResourceManager.GetString(name, Languages.CultureForLanguage(Settings.CurrentLanguage));
                    break;
                case SpecificApplication.WELVOVEX:
                    text = SpecificResourcesWelvovex.ResourceManager.GetString(name, Languages.CultureForLanguage(Settings.CurrentLanguage));
                    break;
                case SpecificApplication.ZENVORIA:
                    text = SpecificResourcesZENVORIA.ResourceManager.GetString(name, Languages.CultureForLanguage(Settings.CurrentLanguage));
                    break;
                // An application value with no case leaves text null, so the lookup goes straight
                // to the default resources.
                default:
                    break;
            }

            // Null and empty are treated alike, so an entry set to an empty string in an
            // application resource cannot blank out the default text. If the name is missing from
            // the default resources as well, ResourceManager.GetString returns null and so does
            // this method.
            if (string.IsNullOrEmpty(text) == true)
                return SpecificResourcesDefault.ResourceManager.GetString(name, Languages.CultureForLanguage(Settings.CurrentLanguage));
            else
                return text;
        }
    }
}
