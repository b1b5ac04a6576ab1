/*
 * Shows one household from a campaign address list as a Xamarin.Forms page, with status switches,
 * constituents with tick boxes, background history and a follow-up message form. LoadPage finds
 * the address by its Index in cacheAddress.addressList, gets the household through LoadData, and
 * builds a new Content each time it runs. The previous and next buttons call LoadPage again to
 * move between addresses, and the switch handlers call it to reload. Any edit sets
 * constituentData.isUpdated. Leaving a household with that flag set asks whether to save, runs a
 * location check through CheckDistance unless it is skipped, and then calls SaveHousehold, which
 * adds "Contact" items and posts them through SaveData. The fields keep the controls and ids from
 * the last LoadPage so the toggle handlers can use them later.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MobileApp.Views
{
    /// <summary>
    /// One page instance stays on screen while LoadPage swaps its Content from address to address.
    /// Its fields therefore always describe the household that was loaded last.
    /// </summary>
    public class vwHousehold : TemplateContentPage
    {
        /// <summary>
        /// LoadData returns this cached household when it is set. Every navigation or reload sets
        /// it to null first, so LoadPage then fetches the new address from the server.
        /// </summary>
        household dataCache = null;
        /// <summary>
        /// switch_2 stands for "Doorknocked" and switch_3 for "Sorry I Missed You". SaveHousehold
        /// reads both to decide which Contact items to add, and each handler turns the other switch
        /// off.
        /// </summary>
        Switch switch_2, switch_3;
        /// <summary>
        /// Both headings are rebuilt on each LoadPage. The toggle handlers show or hide them
        /// together with the grids they head.
        /// </summary>
        TxtHeading txtConstituent, txtBackground;

        /// <summary>
        /// gridConstituents holds a tick box in column 0 and a name box in column 1 for each
        /// constituent. gridBackground lists the household history lines.
        /// </summary>
        Grid gridConstituents, gridBackground;

        /// <summary>
        /// Reassigned for every constituent row, so after LoadPage it points at the last row's box.
        /// Each row's command is set on its own box before the next row replaces the field.
        /// </summary>
        CheckBoxCustom checkbox;


        /// <summary>
        /// prevId and nextId are Index values in cacheAddress.addressList, not AddressIDs. Either
        /// one is null when no lower or higher Index exists.
        /// </summary>
        int? prevId = null;
        int? nextId = null;
        /// <summary>
        /// These copies of LoadPage's arguments let the switch handlers save and reload the same
        /// household without access to the original parameters.
        /// </summary>
        int? indexVal = null;
        household datas;
        int campaignIdVal;
        int addressIdVal;

        /// <summary>
        /// Visible when the household status is "SIMY" or when the Doorknocked switch is turned
        /// off, and hidden otherwise.
        /// </summary>
        public StackLayout slFollowUp { get; private set; }

        /// <summary>
        /// index is the Index of an entry in cacheAddress.addressList, not an address id.
        /// campaignId is passed on to every server call and to the constituent and talking-point
        /// pages.
        /// </summary>
        public vwHousehold(int campaignId, int? index)
        {
            // The navigation back arrow is hidden, and OnBackButtonPressed blocks the hardware
            // back key. As a result, the only way out is the backButton command, which offers to
            // save first.
            NavigationPage.SetHasBackButton(this, false);


            ////********************** TALKING POINT BUTTON ***************************
            ToolbarItems.Add(new ToolbarItem("Talking Point", "talkingIcon.png", () =>
            {
                // The talking points open modally inside their own NavigationPage, so this page
                // and its unsaved state stay underneath.
                Navigation.PushModalAsync(new NavigationPage(new vwTalkingPoint(campaignId)));
            }));

            // LoadPage starts without being awaited, so the page shows empty until the household
            // arrives and Content is set.
            _ = LoadPage(campaignId, index);
        }

        /// <summary>
        /// Rebuilds the whole page for the address at index. The same method serves the first load,
        /// moving to the previous or next address, and reloading after a switch resets the status.
        /// </summary>
        async Task LoadPage(int campaignId, int? index)
        {
            // index must match an entry in the list. If none matches, currentAddress is null and
            // reading AddressID throws.
            var currentAddress = cacheAddress.addressList.FirstOrDefault(a => a.Index == index);

            var addressId = currentAddress.AddressID;

            addressIdVal = addressId;
            campaignIdVal = campaignId;
            // indexVal is kept so the handlers can reload. The lookups below take the nearest
            // lower and higher Index: with indexes 1, 3 and 7 and index 3, prevId is 1 and nextId
            // is 7. At 7, nextId is null.
            indexVal = index;

            ////********************** FIND PREVIOUS ID ***************************
            prevId = cacheAddress.addressList.OrderByDescending(a => a.Index).FirstOrDefault(a => a.Index < index)?.Index;

            ////********************** FIND NEXT ID ***************************
            nextId = cacheAddress.addressList.OrderBy(a => a.Index).FirstOrDefault(a => a.Index > index)?.Index;

            // Fresh lists on every load keep contact items from the previous household out of this
            // one's save.
            constituentData.contactItem = new List<contactitems>();
            constituentData.removedItem = new List<contactitems>();

            // The page title shows the street address of the current entry.
            Title = currentAddress.Address;

            // Built before the data arrives so the no-data layout and the full layout can both use
            // it. Its command is set separately in each branch.
            Button backButton = new Button
            {
                Style = (Style)Application.Current.Resources["btnLink"],
                Text = "< Return to Campaign List",
                HorizontalOptions = LayoutOptions.Start,
                FontSize = 14,
                Margin = new Thickness(0,-20,0,0),
                Padding = new Thickness(0,10,0,10)
            };

            // LoadData returns null when the server answers with a failure status. In that case a
            // minimal page is shown below instead of the household.
            datas = await LoadData(campaignId, addressId);

            if (datas == null)
            {
                StackLayout retVal = new StackLayout();

                retVal.Children.Add(backButton);

                // Without data there is nothing to edit, so this back button pops straight away
                // without the save prompt.
                backButton.Command = new Command(async () => await Navigation.PopAsync());

                retVal.Children.Add(new Label
                {
                    Text = "No Data",
                    HorizontalTextAlignment = TextAlignment.Center,
                    VerticalTextAlignment = TextAlignment.Center,
                    VerticalOptions = LayoutOptions.Center
                });

                Content = retVal;

                return;
            }

            // Copies the household's existing contact items into the working list. A save
            // therefore sends them back together with the Contact items that SaveHousehold adds.
            foreach (var item in datas.ContactItems)
            {
                constituentData.contactItem.Add(item);
            }

            // Leaving the page follows the same save-first pattern as the previous and next
            // buttons, but it pops the page instead of loading another address.
            backButton.Command = new Command(async () =>
            {
                ////********************** CHECK IF THERE ARE ANY CHANGES IF THERE IS ASK QUESTION  ***************************
                if (constituentData.isUpdated)
                {
                    // DisplayAlert returns true for "Yes". Answering "No" pops without saving, and
                    // the edits are dropped.
                    if (await DisplayAlert(
                        "Confirm Save",
                        "You've made some changes to household. Save before moving away from this household?",
                        "Yes",
                        "No"))
                    {

                        // The location check runs unless IsTestFlight is true and isDisableGeo is
                        // false. For example, IsTestFlight true with isDisableGeo false skips the
                        // check, while IsTestFlight true with isDisableGeo true still runs it.
                        if (!DeviceID.IsTestFlight || DeviceID.isDisableGeo)
                        {
                            int geoCheck = await CheckDistance.GetDistanceAsync(currentAddress.Lat, currentAddress.Long);

                            // Results 1 to 4 each show their message and return, so nothing is
                            // saved and the page stays open. Any other value goes on to the save.
                            switch (geoCheck)
                            {
                                case 1:
                                    await DisplayAlert("Oops", "You need to be at the address to make an update", "OK");
                                    return;
                                case 2:
                                    await DisplayAlert("Oops", "Please check your location service permission ", "OK");
                                    return;
                                case 3:
                                    await DisplayAlert("Oops", "You need to grant permission to this app to be able to save", "OK");
                                    return;
                                case 4:
                                    await DisplayAlert("Oops", "Something went wrong, please check you location service or internet connection", "OK");
                                    return;

                            }
                        }


                        // SaveHousehold shows its own alert when it fails, so this only has to
                        // keep the user on the page.
                        if (!await SaveHousehold(datas, campaignId, addressId))
                        {
                            return;
                        }

                        // Pops only after a successful save, which has already cleared isUpdated.
                        await Navigation.PopAsync();

                    }
                    else
                    {
                        await Navigation.PopAsync();
                    }
                }
                else
                {
                    await Navigation.PopAsync();
                }

                // Cleared once the page is left. A refused or failed save returns above, so the
                // page stays open and the flag stays set.
                constituentData.isUpdated = false;

            });


            ////********************** NEXT ADDRESS BUTTON ***************************

            Grid topButton = new Grid { ColumnSpacing = 0 };

            // One 50-unit row with auto, star and auto columns: the previous button in column 0,
            // SAVE stretching across column 1, and next in column 2.
            topButton.RowDefinitions.Add(new RowDefinition { Height = 50 });
            topButton.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            topButton.ColumnDefinitions.Add(new ColumnDefinition { });
            topButton.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });

            ////********************** TOP PREVIOUS BUTTON ***************************
            topButton.Children.Add(new ContentView
            {
                Content = new FABtn
                {
                    WidthRequest = 50,
                    BackgroundColor = COLORS.Turquoise,
                    TextColor = Color.White,
                    Text = "\uF053",
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    CornerRadius = 0,
                    Command = new Command(async () =>
                    {
                        ////********************** CHECK IF THERE ARE ANY CHANGES IF THERE IS ASK QUESTION  ***************************
                        if (constituentData.isUpdated)
                        {
                            // Same flow as the back button, except that after "No", or with no
                            // changes, the code falls through to the move below.
                            if (await DisplayAlert(
                                "Confirm Save",
                                "You've made some changes to household. Save before moving away from this household?",
                                "Yes",
                                "No"))
                            {
                                // Location gate with the same skip rule and result codes as the
                                // back button; any code from 1 to 4 keeps the user on this
                                // address.
                                if (!DeviceID.IsTestFlight || DeviceID.isDisableGeo)
                                {
                                    int geoCheck = await CheckDistance.GetDistanceAsync(currentAddress.Lat, currentAddress.Long);

                                    switch (geoCheck)
                                    {
                                        case 1:
                                            await DisplayAlert("Oops", "You need to be at the address to make an update", "OK");
                                            return;
                                        case 2:
                                            await DisplayAlert("Oops", "Please check your location service permission ", "OK");
                                            return;
                                        case 3:
                                            await DisplayAlert("Oops", "You need to grant permission to this app to be able to save", "OK");
                                            return;
                                        case 4:
                                            await DisplayAlert("Oops", "Something went wrong, please check you location service or internet connection", "OK");
                                            return;
                                    }
                                }

                                // A failed save returns before the flag is cleared or the page
                                // moves, so the edits stay on screen.
                                if (!await SaveHousehold(datas, campaignId, addressId))
                                {
                                    return;
                                }
                            }
                        }

                        // Reached after a successful save, after "No", or when there were no
                        // changes. In the "No" case the edits are dropped before the move.
                        constituentData.isUpdated = false;


                        // With no lower Index the page stays on this address, and the flag has
                        // already been cleared.
                        if (prevId != null)
                        {
                            // Clearing the cache forces LoadData to fetch the previous address
                            // instead of returning this household.
                            dataCache = null;
                            await LoadPage(campaignId, prevId);

                        }
                        else
                        {
                            await DisplayAlert("Oops", "No previous address", "OK");
                        }
                    })
                }
            }, 0, 0);


            ////********************** TOP SAVE BUTTON ***************************
            topButton.Children.Add(new Button
            {
                BackgroundColor = COLORS.Blue,
                TextColor = Color.White,
                Text = "SAVE",
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                CornerRadius = 0,
                Command = new Command(async () =>
                {

                    ////********************** CHECK IF THERE ARE ANY CHANGES IF THERE IS ASK QUESTION  ***************************
                    if (constituentData.isUpdated)
                    {
                        // SAVE does nothing unless something changed. Once a change exists, it
                        // runs the same location gate as the other buttons.
                        if (!DeviceID.IsTestFlight || DeviceID.isDisableGeo)
                        {
                            int geoCheck = await CheckDistance.GetDistanceAsync(currentAddress.Lat, currentAddress.Long);

                            switch (geoCheck)
                            {
                                case 1:
                                    await DisplayAlert("Oops", "You need to be at the address to make an update", "OK");
                                    return;
                                case 2:
                                    await DisplayAlert("Oops", "Please check your location service permission ", "OK");
                                    return;
                                case 3:
                                    await DisplayAlert("Oops", "You need to grant permission to this app to be able to save", "OK");
                                    return;
                                case 4:
                                    await DisplayAlert("Oops", "Something went wrong, please check you location service or internet connection", "OK");
                                    return;

                            }
                        }

                        // The move offer only appears after a successful save. A failed save has
                        // already shown its own alert.
                        if (await SaveHousehold(datas, campaignId, addressId))
                        {
                            // "Yes" moves to the next address. "No" stays here with isUpdated
                            // already cleared by SaveHousehold.
                            if (await DisplayAlert("Success",
                            "Data successfully saved, would you like to go to the next address?",
                            "Yes",
                            "No"))
                            {
                                ////********************** MOVE TO NEXT ADDRESS ***************************
                                if (nextId != null)
                                {
                                    // Clearing the cache makes the next LoadPage fetch the new
                                    // address.
                                    dataCache = null;
                                    await LoadPage(campaignId, nextId);

                                }
                                else
                                {
                                    await DisplayAlert("Oops", "No more address", "OK");
                                }
                            }


                        }
                    }                    
                })
            }, 1, 0);

            ////********************** TOP NEXT BUTTON ***************************
            topButton.Children.Add(new ContentView
            {
                Content = new FABtn
                {
                    WidthRequest = 55,
                    BackgroundColor = COLORS.Turquoise,
                    TextColor = Color.White,
                    Text = "\uF054",
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    CornerRadius = 0,
                    Command = new Command(async () =>
                        {
                            ////********************** CHECK IF THERE ARE ANY CHANGES IF THERE IS ASK QUESTION  ***************************
                            if (constituentData.isUpdated)
                            {
                                // Mirrors the previous button's save prompt. Only the direction of
                                // the move after it differs.
                                if (await DisplayAlert(
                                    "Confirm Save",
                                    "You've made some changes to household. Save before moving away from this household?",
                                    "Yes",
                                    "No"))
                                {

                                    // Same location gate; result codes 1 to 4 leave the user on
                                    // this address.
                                    if (!DeviceID.IsTestFlight || DeviceID.isDisableGeo)
                                    {
                                        int geoCheck = await CheckDistance.GetDistanceAsync(currentAddress.Lat, currentAddress.Long);

                                        switch (geoCheck)
                                        {
                                            case 1:
                                                await DisplayAlert("Oops", "You need to be at the address to make an update", "OK");
                                                return;
                                            case 2:
                                                await DisplayAlert("Oops", "Please check your location service permission ", "OK");
                                                return;
                                            case 3:
                                                await DisplayAlert("Oops", "You need to grant permission to this app to be able to save", "OK");
                                                return;
                                            case 4:
                                                await DisplayAlert("Oops", "Something went wrong, please check you location service or internet connection", "OK");
                                                return;
                                        }
                                    }

                                    // A failed save keeps the page and its edits in place.
                                    if (!await SaveHousehold(datas, campaignId, addressId))
                                    {
                                        return;
                                    }
                                }
                            }

                            // Cleared before moving, so the next address starts with no pending
                            // changes, including when "No" was chosen.
                            constituentData.isUpdated = false;

                            ////********************** MOVE TO NEXT ADDRESS ***************************
                            if (nextId != null)
                            {
                                // Forces a fresh fetch for the next address instead of reusing
                                // this household.
                                dataCache = null;
                                await LoadPage(campaignId, nextId);

                            }
                            else
                            {
                                await DisplayAlert("Oops", "No more address", "OK");
                            }
                        })
                }

            }, 2, 0);


            FALabel FaLocation = new FALabel
            {
                Text = "\uF141",
                HorizontalTextAlignment = TextAlignment.Center,
                Margin = new Thickness(0,20)
            };

            // The list holds only datas, so the loop below runs exactly once and builds the body
            // for this household.
            List<household> householdList = new List<household>
            {
                datas
            };



            StackLayout stackLayout = new StackLayout();
            foreach (var data in householdList)
            {
                // IsToggled is set in the initializer, before the handler is attached. This way,
                // setting the starting state does not fire switch_Toggled_2 and mark the page as
                // changed.
                switch_2 = new Switch { IsToggled = data.Status == "Doorknocked", TabIndex = 2 };
                switch_2.Toggled += switch_Toggled_2;

                // Same order as above, so starting in "SIMY" does not run switch_Toggled_3.
                switch_3 = new Switch { IsToggled = data.Status == "SIMY", TabIndex = 3 };
                switch_3.Toggled += switch_Toggled_3;

                // Two rows of switch and label: Doorknocked in row 0 and Sorry I Missed You in row
                // 1.
                Grid statusGrid = new Grid { RowSpacing = 8 };

                statusGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
                statusGrid.ColumnDefinitions.Add(new ColumnDefinition { });

                statusGrid.Children.Add(switch_2, 0, 0);
                statusGrid.Children.Add(new Label
                {
                    Text = "Doorknocked",
                    VerticalOptions = LayoutOptions.CenterAndExpand
                }, 1, 0);
                statusGrid.Children.Add(switch_3, 0, 1);
                statusGrid.Children.Add(new Label
                {
                    Text = "Sorry I Missed You",
                    VerticalOptions = LayoutOptions.CenterAndExpand
                }, 1, 1);

                // Only the "SIMY" status hides the constituent and background sections. Any other
                // status, including "None", shows them.
                bool IsConstVisible = !(data.Status == "SIMY");

                // Tick boxes can only be used when the status is "Doorknocked". For any other
                // status the grid is disabled.
                gridConstituents = new Grid { ColumnSpacing = 0, RowSpacing = 0, IsEnabled = data.Status == "Doorknocked", IsVisible = IsConstVisible };

                // A zero-width first column hides the tick boxes. switch_Toggled_2 later sets it
                // to Auto to show them.
                gridConstituents.ColumnDefinitions.Add(new ColumnDefinition { Width = data.Status == "Doorknocked" ? GridLength.Auto : 0 });
                gridConstituents.ColumnDefinitions.Add(new ColumnDefinition { });


                // Row i of the grid holds constituent i, with the tick box in column 0 and the
                // name box in column 1.
                for (int i = 0; i < data.Constituents.Count; i++)
                {
                    var dataVal = data.Constituents[i];

                    // The default icon glyph is replaced only when Gender is exactly "Female".
                    string gender = "\uF183";

                    if (dataVal.Gender == "Female")
                    {
                        gender = "\uF182";
                    }

                    // Opens the constituent page with the same ContactItems list and ids, so it
                    // works on this household's data.
                    Command cmd = new Command(() =>
                    {
                        Navigation.PushAsync(new vwConstituent(dataVal, data.ContactItems, campaignId, addressId));
                    });

                    // Each row starts ticked when that constituent's Status is "Doorknocked". The
                    // row's command flips this captured value.
                    bool isChecked = dataVal.Status == "Doorknocked" ? true : false;

                    checkbox = new CheckBoxCustom
                    {
                        IsChecked = isChecked,
                        VerticalOptions = LayoutOptions.CenterAndExpand
                    };

                    // White is the default when no matching vote item is found or its code has no
                    // colour below.
                    string voteColor = "#FFFFFF";

                    // Finds the first Federal, State or Council Vote item with one of the listed
                    // codes whose FeedbackID matches this constituent's. Its code then picks the
                    // colour of the icon.
                    var voteData = data.ContactItems.FirstOrDefault(a => {

                        if (a.Type == "Federal Vote" || a.Type == "State Vote" || a.Type == "Council Vote")
                        {
                            if (a.Code == 1 || a.Code == 23 || a.Code == 2 || a.Code == 3 || a.Code == 5 || a.Code == 8 || a.Code == 9 || a.Code == 10 || a.Code == 13 || a.Code == 23 || a.Code == 26)
                            {
                                return a.FeedbackID == dataVal.FeedbackID;
                            }
                        }

                        return false;
                    });

                    // Maps the vote code to a CHARTCOLOR hex string. Codes that share a case share
                    // a colour: 1 and 23 get one colour, and 5 and 9 another.
                    if (voteData != null)
                    {
                        switch (voteData.Code)
                        {
                            case 1:
                            case 23:
                                voteColor = CHARTCOLOR.LNP;
                                break;
                            case 2:
                                voteColor = CHARTCOLOR.NationParty;
                                break;
                            case 3:
                                voteColor = CHARTCOLOR.Labor;
                                break;
                            case 4:

                                break;
                            case 5:
                            case 9:
                                voteColor = CHARTCOLOR.IndependentOther;
                                break;
                            case 6:

                                break;
                            case 7:

                                break;
                            case 8:
                                voteColor = CHARTCOLOR.Swinger;
                                break;
                            case 10:
                                voteColor = CHARTCOLOR.Greens;
                                break;
                            case 11:

                                break;
                            case 12:

                                break;
                            case 13:
                                voteColor = CHARTCOLOR.OneNation;
                                break;
                            case 26:
                                voteColor = CHARTCOLOR.PalmerUnited;
                                break;
                        }
                    }

                    // The right padding separates the tick box from the name in column 1.
                    gridConstituents.Children.Add(new ContentView{
                        Padding = new Thickness(0,0,10,0),
                        Content = checkbox}, 0, i);

                    // The name box shows the coloured icon, the full name and the age in brackets.
                    // It opens the constituent page through cmd and draws itself as ticked or not
                    // from isChecked.
                    var nameSelection = new TemplateBox(
                        new FormattedString
                        {
                            Spans = {
                                new Span{Text = gender, FontFamily = FONTS.FontAwesome, TextColor = Color.FromHex(voteColor)},
                                new Span{Text = "  " + dataVal.GivenName + " " + dataVal.Surname + " (" + dataVal.Age + ")"}
                            }
                        },null, cmd, isChecked);

                    // Copies the loop index. If the command captured i directly, every command
                    // would see i's final value, data.Constituents.Count, and add its box to a row
                    // past the end.
                    var row = i;
                    checkbox.CheckChangedCommand = new Command(() =>
                    {
                        // Flips this row's own captured state; other rows keep theirs.
                        isChecked = !isChecked;

                        // SaveHousehold adds a Contact item with Text "17" only for constituents
                        // whose Status is "Doorknocked", so unticking here takes the person out of
                        // the next Doorknocked save.
                        dataVal.Status = isChecked ? "Doorknocked" : "SIMY";

                        // The row's TemplateBox is replaced in the grid on every tap, so the name
                        // is shown once with the current tick state.
                        gridConstituents.Children.Remove(nameSelection);
                        nameSelection = new TemplateBox(
                            new FormattedString
                            {
                                Spans = {
                                    new Span { Text = gender, FontFamily = FONTS.FontAwesome, TextColor = Color.FromHex(voteColor)},
                                    new Span { Text = "  " + dataVal.GivenName + " " + dataVal.Surname + " (" + dataVal.Age + ")" }
                                }
                            }, null, cmd, isChecked);
                        gridConstituents.Children.Add(nameSelection, 1, row);

                        // Any tick change counts as an edit, so leaving or moving will ask to
                        // save.
                        constituentData.isUpdated = true;
                    });

                    // The first name box for this row; the row's command swaps it later.
                    gridConstituents.Children.Add(nameSelection, 1, i);



                }

                // Hidden together with the constituent section for "SIMY". It lists one history
                // line per row in column 0.
                gridBackground = new Grid { RowSpacing = 5, IsVisible = IsConstVisible };

                for (int i = 0; i < data.History.Count; i++)
                {
                    var dataVal = data.History[i];

                    gridBackground.Children.Add(new Label { Text = dataVal }, 0, i);
                }

                // An empty history still shows one "No Data" row.
                if (data.History.Count <= 0)
                {
                    gridBackground.Children.Add(new Label { Text = "No Data"}, 0, 0);
                }

                // The follow-up text box. Its contents are only sent by the FOLLOW UP button and
                // are never part of a household save.
                Editor message = new Editor
                {
                    Placeholder = "Max 1024 characters.\n If nothing to note please just press save.",
                    PlaceholderColor = COLORS.Gray,
                    HeightRequest = 150,                
                    BackgroundColor = COLORS.LightGray,
                    TextColor = Color.FromHex("#555555")
                };

                // Starts hidden and is shown below for "SIMY", or later by the switch handlers
                // when Doorknocked is turned off.
                slFollowUp = new StackLayout
                {
                    Spacing = 15,
                    IsVisible = false,
                    Children = {
                        new TxtHeading { Text = "Follow Up", FontSize = 22},
                        message,
                    new Label
                    {
                        FontSize = 12,
                        TextColor = COLORS.DarkGray,
                        Text = "Message here will be passed on to your campaign coordinator and constituent will be followed up as soon as possible"
                    },
                    new Button
                    {
                        Text = "FOLLOW UP",
                        Command = new Command(async () =>
                        {
                            // An empty message is refused before any request is sent.
                            if (string.IsNullOrEmpty(message.Text))
                            {
                                await DisplayAlert("Oops", "Message can't be empty", "OK");
                                return;
                            }

                            string feedback = string.Format("Doorknocking: Follow up:{0} ({1}) Canvassor: {2};", currentAddress.Address, currentAddress.AddressID, APPPROPERTIES.userName);
                            // The message goes in the query string: each newline is first turned
                            // into <br/> and then the whole text is escaped with
                            // Uri.EscapeDataString. ccCanvasser is always false here.
                            HttpResponseMessage respo = await HttpRequest.POST(string.Format("/api/Doorknock/SendEmail?campaignID={0}&addressID={1}&message={2}&ccCanvasser={3}",campaignId, addressId, Uri.EscapeDataString(message.Text.Replace("\n", "<br/>")),false ), null, false, false, false);

                            // Any non-success status leaves the text in the box so it can be sent
                            // again.
                            if (!respo.IsSuccessStatusCode)
                            {
                                await DisplayAlert("Oops", "Sorry sending the follow up email has been unsuccessful, please try again", "OK");
                                return;
                            }

                            await DisplayAlert("Thank you", "This message has been sent to the email address assigned to this campaign for follow up", "OK");



                        })
                    }
                }
                };

                // Hidden for "SIMY"; the toggle handlers change it together with gridConstituents.
                txtConstituent = new TxtHeading
                {
                    Text = "Constituent",
                    FontSize = 22,
                    TextColor = COLORS.DarkBlue,
                    Margin = new Thickness(0, 10),
                    IsVisible = IsConstVisible
                };



                // Hidden and shown together with gridBackground.
                txtBackground = new TxtHeading
                {
                    Text = "Background",
                    FontSize = 22,
                    TextColor = COLORS.DarkBlue,
                    Margin = new Thickness(0, 10),
                    IsVisible = IsConstVisible
                };

                // The follow-up form replaces the hidden sections when the status is "SIMY".
                if (!IsConstVisible)
                {
                    slFollowUp.IsVisible = true;
                }

                // Order of the body: Status heading and switches, the constituent section, the
                // background section, and the follow-up form at the bottom.
                stackLayout.Children.Add(new TxtHeading
                {
                    Text = "Status",
                    FontSize = 22,
                    TextColor = COLORS.DarkBlue,
                    Margin = new Thickness(0, 10)
                });

                stackLayout.Children.Add(statusGrid);

                stackLayout.Children.Add(txtConstituent);

                stackLayout.Children.Add(gridConstituents);

                stackLayout.Children.Add(txtBackground);

                stackLayout.Children.Add(gridBackground);

                stackLayout.Children.Add(slFollowUp);

            }

            // The back button and the navigation row stay fixed above the scrolling household
            // body.
            StackLayout retStack = new StackLayout();

            retStack.Children.Add(backButton);

            retStack.Children.Add(topButton);

            ScrollView scrollView = new ScrollView() { Content = stackLayout };

            retStack.Children.Add(scrollView);

            // Replacing Content drops the previous address's controls. The fields now point at the
            // new ones.
            Content = retStack;

        }


        /// <summary>
        /// Returns the cached household when there is one. Otherwise it fetches the household for
        /// the campaign and address and caches the result. A non-success status returns null and
        /// leaves the cache unchanged.
        /// </summary>
        private async Task<household> LoadData(int campaignId, int? addressId)
        {
            if (dataCache != null)
            {
                return dataCache;
            }

            // The household is requested with a POST that has the ids in the query string and
            // passes null as the second argument.
            HttpResponseMessage response = await HttpRequest.POST(String.Format("/api/Doorknock/GetHousehold?campaignID={0}&addressID={1}", campaignId, addressId), null, false, false, false);

            if (!response.IsSuccessStatusCode)
            {
                return null;
            }

            var content = await response.Content.ReadAsStringAsync();

            // The response body is read as JSON into a household and cached, so a second call
            // without a reset makes no request.
            household returnVal = JsonConvert.DeserializeObject<household>(content);

            dataCache = returnVal;

            return returnVal;
        }

        /// <summary>
        /// Posts the contact item list for the address with the household's CompletedID. It returns
        /// the response body as text, or null on a non-success status; SaveHousehold turns that
        /// text into a number.
        /// </summary>
        private async Task<string> SaveData(List<contactitems> param, int campaignId, int? addressId, int completedID)
        {
            HttpResponseMessage response = await HttpRequest.POST(string.Format("/api/Doorknock/SaveHouseHold?campaignID={0}&addressID={1}&completedID={2}", campaignId, addressId, completedID), param, true, false, false);

            if (!response.IsSuccessStatusCode)
            {
                return null;
            }

            // The body text is parsed by SaveHousehold, which treats a result of zero or less as a
            // failed save.
            return await response.Content.ReadAsStringAsync();
        }

        /// <summary>
        /// Handles the Doorknocked switch. Turning it on turns switch_3 off, which runs
        /// switch_Toggled_3's else branch; that branch finds switch_2 on and does nothing. Turning
        /// it off shows the follow-up form and hides the tick column.
        /// </summary>
        async void switch_Toggled_2(object sender, EventArgs e)
        {

            if (switch_2.IsToggled)
            {
                switch_3.IsToggled = false;
                gridConstituents.IsEnabled = true;
                txtConstituent.IsVisible = true;
                gridConstituents.IsVisible = true;
                txtBackground.IsVisible = true;
                gridBackground.IsVisible = true;
                slFollowUp.IsVisible = false;
                // Auto width shows the tick-box column that was hidden when the household was not
                // Doorknocked.
                gridConstituents.ColumnDefinitions.FirstOrDefault().Width = GridLength.Auto;

                // Switching status is an edit like ticking a box, so moving away will ask to save.
                constituentData.isUpdated = true;
            }
            else
            {
                txtConstituent.IsVisible = false;
                gridConstituents.IsVisible = false;
                txtBackground.IsVisible = false;
                gridBackground.IsVisible = false;
                slFollowUp.IsVisible = true;
                txtBackground.IsEnabled = true;
                gridBackground.IsEnabled = true;
                gridConstituents.IsEnabled = false;
                gridConstituents.ColumnDefinitions.FirstOrDefault().Width = 0;

                // Both switches are off only when Doorknocked was turned off directly. When
                // switch_3 turns it off, switch_3 is already on and this block is skipped.
                if (switch_2.IsToggled == false && switch_3.IsToggled == false)
                {
                    constituentData.isUpdated = true;
                    slFollowUp.IsVisible = false;
                    gridConstituents.ColumnDefinitions.FirstOrDefault().Width = 0;
                    constituentData.isUpdated = true;
                    gridConstituents.IsEnabled = false;
                    // With status "None" and both switches off, SaveHousehold adds no Contact
                    // items and skips the one-constituent check, so it posts only the loaded
                    // items.
                    datas.Status = "None";
                    await SaveHousehold(datas, campaignIdVal, addressIdVal);
                    dataCache = null;
                    // Reloads the same address from the server whether or not the save succeeded.
                    // The previous line cleared the cache so LoadData fetches again.
                    await LoadPage(campaignIdVal, indexVal);
                }

            }
        }

        /// <summary>
        /// Handles the Sorry I Missed You switch. Turning it on turns switch_2 off, hides the
        /// constituent and background sections, and shows the follow-up form; switch_Toggled_2 then
        /// runs its else branch.
        /// </summary>
        async void switch_Toggled_3(object sender, ToggledEventArgs e)
        {
            if (switch_3.IsToggled)
            {
                switch_2.IsToggled = false;
                txtConstituent.IsVisible = false;
                gridConstituents.IsVisible = false;
                txtBackground.IsVisible = false;
                gridBackground.IsVisible = false;
                slFollowUp.IsVisible = true;
                slFollowUp.IsEnabled = true;
                gridConstituents.IsEnabled = false;
                gridConstituents.ColumnDefinitions.FirstOrDefault().Width = 0;

                // Marks the status change as an edit, so SAVE will send it and moving away will
                // ask to save.
                constituentData.isUpdated = true;
            }
            else
            {
                // Both switches are off only when this switch was turned off directly. In that
                // case the household is reset to "None", saved and reloaded, as in
                // switch_Toggled_2.
                if (switch_2.IsToggled == false && switch_3.IsToggled == false)
                {
                    constituentData.isUpdated = true;
                    datas.Status = "None";
                    await SaveHousehold(datas, campaignIdVal, addressIdVal);
                    dataCache = null;
                    await LoadPage(campaignIdVal, indexVal);
                }
            }
        }

        /// <summary>
        /// Builds the Contact items from the switch state and each constituent's Status, checks
        /// that Doorknocked has at least one ticked person, and posts the list. The datas parameter
        /// hides the field of the same name, so its Constituents and CompletedID are the ones used.
        /// </summary>
        async Task<bool> SaveHousehold(household datas, int campaignId, int addressId)
        {
            // Removes every "Contact" item first, including any that came from the server at load
            // time, so repeated saves do not stack duplicates.
            constituentData.contactItem.RemoveAll(a => a.Type == "Contact");

            // ADD SAVE CONTACTED FOR TOP X SAVE
            foreach (var data in datas.Constituents)
            {
                // Both candidate items are built for every constituent, but at most one is added.
                // For example, with three constituents, two of them ticked and Doorknocked on, two
                // "17" items are added; with SIMY on, three "26" items are added.
                contactitems cont17 = new contactitems
                {
                    Type = "Contact",
                    Text = "17",
                    FeedbackID = data.FeedbackID,
                    ContactItemID = 0,
                    FeedbackContactID = 0,
                    SourceDate = DateTime.UtcNow.ToString("yyyy-MM-ddTHH:mm:ss"),
                    Code = 0,
                    SubCode = 0,
                    DataSourceID = 0,
                    CreatedDate = DateTime.UtcNow,
                    CreatedBy = Convert.ToInt32(APPPROPERTIES.userID),
                    UpdatedBy = Convert.ToInt32(APPPROPERTIES.userID)
                };

                contactitems cont26 = new contactitems
                {
                    Type = "Contact",
                    Text = "26",
                    FeedbackID = data.FeedbackID,
                    ContactItemID = 0,
                    FeedbackContactID = 0,
                    SourceDate = DateTime.UtcNow.ToString("yyyy-MM-ddTHH:mm:ss"),
                    Code = 0,
                    SubCode = 0,
                    DataSourceID = 0,
                    CreatedDate = DateTime.UtcNow,
                    CreatedBy = Convert.ToInt32(APPPROPERTIES.userID),
                    UpdatedBy = Convert.ToInt32(APPPROPERTIES.userID)
                };

                // Switch state decides the type of item: ticked constituents only for Doorknocked,
                // every constituent for SIMY, and none when both switches are off.
                if (switch_2.IsToggled)
                {

                    if (data.Status == "Doorknocked")
                    {
                        constituentData.contactItem.Add(cont17);
                    }
                }
                else if (switch_3.IsToggled)
                {
                    constituentData.contactItem.Add(cont26);
                }
            }

            ////******************* STATUS CHECK **************************
            if (switch_2.IsToggled)
            {
                // At least one Contact item is required when Doorknocked is on, meaning at least
                // one ticked constituent.
                if (!constituentData.contactItem.Where(a => a.Type == "Contact").Any())
                {
                    await DisplayAlert("Oops", "Please select at least 1 constituent", "OK");
                    return false;
                }
            }

            string serializeData = JsonConvert.SerializeObject(constituentData.contactItem);

            // SaveData returns null on a failed request, and Convert.ToDecimal turns null into 0.
            // That leads to the failure alert below.
            var saveResult = Convert.ToDecimal(await SaveData(constituentData.contactItem, campaignId, addressId, datas.CompletedID));

            if (saveResult <= 0)
            {
                await DisplayAlert("Oops", "Unable to submit the data, please try again", "OK");
                return false;
            }

            // Cleared only after a successful post, so a failed save keeps the prompts active.
            constituentData.isUpdated = false;

            return true;
        }

        /// <summary>
        /// Returning true swallows the hardware back key, so the page can only be left through the
        /// back button's command.
        /// </summary>
        protected override bool OnBackButtonPressed()
        {
            return true;
        }

        /// <summary>
        /// Only calls the base method; no state is cleared when the page disappears.
        /// </summary>
        protected override void OnDisappearing()
        {
            base.OnDisappearing();
        }
    }
}
