using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;

namespace MobileApp.Views
{
    /// <summary>
    /// One resident of the household: their contact items by type (votes, e-mail, phones, issues, tags), each
    /// with a button to remove it and a button per type to add one. Changes go to constituentData.contactItem,
    /// which the household page saves, and set constituentData.isUpdated so it asks before moving on.
    /// </summary>
    public class vwConstituent : TemplateContentPage
    {
        /// <summary>
        /// Party codes a vote item carries; the household page colours the resident's icon by them.
        /// </summary>
        static readonly Dictionary<string, int> votes = new Dictionary<string, int>
        {
            { "LNP", 1 }, { "National Party", 2 }, { "Labor", 3 }, { "Independent / Other", 5 }, { "Swinger", 8 },
            { "Greens", 10 }, { "One Nation", 13 }, { "Palmer United", 26 }
        };

        static readonly string[] types =
        {
            DATATYPE.FederalVote, DATATYPE.StateVote, DATATYPE.CouncilVote, DATATYPE.Email, DATATYPE.Mobile,
            DATATYPE.WorkPhone, DATATYPE.LocalIssue, DATATYPE.Issue, DATATYPE.GeneralTag
        };

        readonly constituent person;

        public vwConstituent(constituent person, List<contactitems> contactItems, int campaignId, int addressId)
        {
            this.person = person;
            Title = person.GivenName + " " + person.Surname;
            LoadPage();
        }

        void LoadPage()
        {
            StackLayout layout = new StackLayout();
            layout.Children.Add(new TxtHeading
            {
                FontSize = FONTSIZE.H1,
                TextColor = COLORS.DarkBlue,
                FormattedText = new FormattedString
                {
                    Spans =
                    {
                        new Span { Text = person.Gender == GENDER.Female ? FAICON.Female : FAICON.Male, FontFamily = FONTS.FontAwesome },
                        new Span { Text = "  " + person.GivenName + " " + person.Surname + " (" + person.Age + ")" }
                    }
                }
            });

            foreach (var type in types)
            {
                Grid items = new Grid { RowSpacing = 0, Padding = new Thickness(15, 5) };
                items.ColumnDefinitions.Add(new ColumnDefinition());
                items.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
                var row = 0;
                foreach (var item in constituentData.contactItem.Where(a => a.FeedbackID == person.FeedbackID && a.Type == type).ToList())
                {
                    items.Children.Add(new Label { Text = item.Text, FontSize = 12, VerticalOptions = LayoutOptions.CenterAndExpand }, 0, row);
                    items.Children.Add(new FABtn { Text = FAICON.Trash, Command = new Command(() => Remove(item)) }, 1, row);
                    row++;
                }

                layout.Children.Add(new TemplateBox(new FormattedString { Spans = { new Span { Text = type } } }, null,
                    new Command(() => Add(type)), true, true, items));
            }

            Content = new ScrollView { Content = layout };
        }

        /// <summary>
        /// A vote takes a party from a list (its code goes with it); any other type takes the text typed.
        /// </summary>
        async void Add(string type)
        {
            bool isVote = type == DATATYPE.FederalVote || type == DATATYPE.StateVote || type == DATATYPE.CouncilVote;
            string text = isVote
                ? await DisplayActionSheet(type, "Cancel", null, votes.Keys.ToArray())
                : await DisplayPromptAsync(type, "Enter the " + type.ToLower());
            if (string.IsNullOrWhiteSpace(text) || text == "Cancel")
            {
                return;
            }

            constituentData.contactItem.Add(new contactitems
            {
                Type = type,
                Text = text,
                Code = isVote && votes.TryGetValue(text, out var code) ? code : 0,
                FeedbackID = person.FeedbackID,
                SourceDate = DateTime.UtcNow.ToString("yyyy-MM-ddTHH:mm:ss"),
                CreatedDate = DateTime.UtcNow,
                CreatedBy = Convert.ToInt32(APPPROPERTIES.userID),
                UpdatedBy = Convert.ToInt32(APPPROPERTIES.userID)
            });
            constituentData.isUpdated = true;
            LoadPage();
        }

        void Remove(contactitems item)
        {
            constituentData.contactItem.Remove(item);
            constituentData.removedItem.Add(item);
            constituentData.isUpdated = true;
            LoadPage();
        }
    }
}
