/*
 * Shows a campaign's talking points as HTML in a scrolling modal page. It looks up the campaign by
 * id in cacheCampaign.campaign and falls back to fixed text when there is no match. A Close
 * toolbar item pops the modal page.
 */
using LabelHtml.Forms.Plugin.Abstractions;
using MobileApp.Services;
using Newtonsoft.Json;
using System.Linq;
using System.Net.Http;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MobileApp.Views
{
    public class vwTalkingPoint : ContentPage
    {
        /// <summary>
        /// Static, so every instance shares it and each page load overwrites it.
        /// </summary>
        public static string TalkingPoint { get; set; }
        public vwTalkingPoint(int campaignId)
        {
            ToolbarItems.Add(new ToolbarItem("Close", "times.png", () =>
            {
                // PopModalAsync is not awaited. The toolbar action returns while the page is still
                // closing.
                Navigation.PopModalAsync();

            }));
            // LoadPage contains no await, so it runs to completion inside the constructor.
            LoadPage(campaignId);
        }
        async void LoadPage(int id)
        {
                // Looks up the id in cacheCampaign.campaign. FirstOrDefault returns
                // null for an unknown id, and the fallback text is then shown.
                var getTalking = cacheCampaign.campaign.Where(item => item.CampaignID == id).FirstOrDefault()?.TalkingPoints?.ToString();
                if (!string.IsNullOrEmpty(getTalking))
                    TalkingPoint = getTalking;
                else
                    TalkingPoint = "No Talking Point";

                StackLayout layout = new StackLayout();
                // HtmlLabel renders the text as HTML markup rather than showing it as plain text.
                layout.Children.Add(new HtmlLabel()
                {
                    Text = TalkingPoint,
                    HorizontalTextAlignment = TextAlignment.Start,
                    Margin = new Thickness(10, 5)
                });

                // The scroll view lets long talking points be scrolled instead of being cut off.
                ScrollView scrollView = new ScrollView()
                {
                    Content = layout,
                    Margin = new Thickness(10, 5)
                };

                Content = scrollView;
        }
    }
}
