/*
 * Loads Shared.xaml at runtime when a loader can supply it; otherwise adds keyed sizes, colors and
 * styles directly.
 */
#pragma warning disable
using System.Reflection;
using Xamarin.Forms;

namespace MobileApp.Styles {
    public partial class Shared : global::Xamarin.Forms.ResourceDictionary {
        
        /// <summary>
        /// Styles read earlier keys through the indexer, so each key must be added before any style
        /// uses it.
        /// </summary>
        private void InitializeComponent() {
            global::Xamarin.Forms.Internals.ResourceLoader.ResourceLoadingQuery resourceLoadingQuery = new global::Xamarin.Forms.Internals.ResourceLoader.ResourceLoadingQuery();
            resourceLoadingQuery.AssemblyName = typeof(Shared).GetTypeInfo().Assembly.GetName();
            resourceLoadingQuery.ResourcePath = "Styles/Shared.xaml";
            resourceLoadingQuery.Instance = this;
            if (global::Xamarin.Forms.Internals.ResourceLoader.CanProvideContentFor(resourceLoadingQuery)) {
                this.__InitComponentRuntime();
                return;
            }
            if ((Xamarin.Forms.Xaml.Internals.XamlLoader.XamlFileProvider != null) 
                        && (Xamarin.Forms.Xaml.Internals.XamlLoader.XamlFileProvider(this.GetType()) != null)) {
                this.__InitComponentRuntime();
                return;
            }

            this.Add("stringToBooleanConverter", new MobileApp.Converters.StringToBoolenConverter());
            this.Add("InputElementMaxWidth", 450d);
            this.Add("FontFamilyLight", new Xamarin.Forms.OnPlatform<string>());
            this.Add("FontFamilyMedium", new Xamarin.Forms.OnPlatform<string>());
            this.Add("FontFamilyRegular", new Xamarin.Forms.OnPlatform<string>());
            this.Add("FontFamilySemiBold", new Xamarin.Forms.OnPlatform<string>());
            this.Add("FontFamilyBold", new Xamarin.Forms.OnPlatform<string>());
            this.Add("FontSizeExtraLarge", 44d);
            this.Add("FontSizeLarge", 36d);
            this.Add("FontSizeExtraMedium", 32d);
            this.Add("FontSizeMedium", 28d);
            this.Add("FontSizeSmall", 20d);
            this.Add("FontSizeTiny", 15d);
            this.Add("FontSizeCellItem", 14d);
            this.Add("FontSizeCellItemSmall", 10d);
            this.Add("InputElementHeight", 40d);
            this.Add("LightBg", new Xamarin.Forms.Color(1D, 1D, 1D, 1D));
            this.Add("MediumBg", new Xamarin.Forms.Color(0.9137254953384399D, 0.9137254953384399D, 0.9137254953384399D, 1D));
            this.Add("DarkBg", new Xamarin.Forms.Color(0D, 0.13333334028720856D, 0.21568627655506134D, 1D));
            this.Add("FullDarkBg", new Xamarin.Forms.Color(0D, 0D, 0D, 1D));
            this.Add("VideoControlllerBg", new Xamarin.Forms.Color(1D, 1D, 1D, 0.5372549295425415D));
            this.Add("ConnectBg", new Xamarin.Forms.Color(0D, 0.062745101749897D, 0.10196078568696976D, 1D));
            this.Add("PlaylistFlyoutBg", new Xamarin.Forms.Color(0D, 0.18039216101169586D, 0.32156863808631897D, 1D));
            this.Add("MainMenuColorBg", new Xamarin.Forms.Color(0.10980392247438431D, 0.6549019813537598D, 0.9019607901573181D, 1D));
            this.Add("SelectedMainMenuColorBg", new Xamarin.Forms.Color(0.05098039284348488D, 0.3960784375667572D, 0.5607843399047852D, 1D));
            this.Add("CopyMenuColor", new Xamarin.Forms.Color(0D, 0.13333334028720856D, 0.21568627655506134D, 1D));
            this.Add("SelectedCopyMenuColor", new Xamarin.Forms.Color(1D, 1D, 1D, 1D));
            this.Add("DarkTypoColor", new Xamarin.Forms.Color(0.1411764770746231D, 0.1411764770746231D, 0.1411764770746231D, 1D));
            this.Add("LightTypoColor", new Xamarin.Forms.Color(1D, 1D, 1D, 1D));
            this.Add("SecDarkTypoColor", new Xamarin.Forms.Color(0.4627451002597809D, 0.4627451002597809D, 0.4627451002597809D, 1D));
            this.Add("SecLightTypoColor", new Xamarin.Forms.Color(0.5647059082984924D, 0.7019608020782471D, 0.8117647171020508D, 1D));
            this.Add("HighlightTypoColor", new Xamarin.Forms.Color(0.10980392247438431D, 0.6549019813537598D, 0.9019607901573181D, 1D));
            this.Add("AlertTypoColor", new Xamarin.Forms.Color(0.9450980424880981D, 0.21568627655506134D, 0.2235294133424759D, 1D));
            this.Add("PlaylistMedTypoColor", new Xamarin.Forms.Color(0.6274510025978088D, 0.6274510025978088D, 0.6352941393852234D, 1D));
            this.Add("MainFullColorBtn", new Xamarin.Forms.Color(0.10980392247438431D, 0.6549019813537598D, 0.9019607901573181D, 1D));
            this.Add("SecFullColorBtn", new Xamarin.Forms.Color(1D, 1D, 1D, 1D));
            this.Add("MainBorderColor", new Xamarin.Forms.Color(0.9137254953384399D, 0.9137254953384399D, 0.9137254953384399D, 1D));
            this.Add("HeaderTableBg", new Xamarin.Forms.Color(0.9137254953384399D, 0.9137254953384399D, 0.9137254953384399D, 1D));
            this.Add("RowTableBg", new Xamarin.Forms.Color(1D, 1D, 1D, 1D));
            this.Add("SelectedTableBg", new Xamarin.Forms.Color(0.8666666746139526D, 0.9490196108818054D, 0.9843137264251709D, 1D));
            this.Add("PendingTableBg", new Xamarin.Forms.Color(0.9921568632125854D, 0.8823529481887817D, 0.8823529481887817D, 1D));
            this.Add("FieldEventC1", new Xamarin.Forms.Color(1D, 0.5372549295425415D, 0D, 1D));
            this.Add("FieldEventC2", new Xamarin.Forms.Color(0D, 0.7019608020782471D, 0.0235294122248888D, 1D));
            this.Add("FieldEventC3", new Xamarin.Forms.Color(0D, 0.13333334028720856D, 0.21568627655506134D, 1D));
            this.Add("EditPlaylistBg", new Xamarin.Forms.Color(0.14901961386203766D, 0.14901961386203766D, 0.14901961386203766D, 1D));
            this.Add("EditorPlaylistBg", new Xamarin.Forms.Color(0.26274511218070984D, 0.26274511218070984D, 0.26274511218070984D, 1D));
            this.Add("White", new Xamarin.Forms.Color(1D, 1D, 1D, 1D));
            this.Add("Black", new Xamarin.Forms.Color(0D, 0D, 0D, 1D));
            this.Add("PrimaryBkgDark", new Xamarin.Forms.Color(0D, 0.33725491166114807D, 0.6000000238418579D, 1D));
            this.Add("PrimaryBkgLight", new Xamarin.Forms.Color(0.9686274528503418D, 0.9686274528503418D, 0.9686274528503418D, 1D));
            this.Add("PrimaryTxtDark", new Xamarin.Forms.Color(0.062745101749897D, 0.13725490868091583D, 0.2549019753932953D, 1D));
            this.Add("PrimaryBtnDark", new Xamarin.Forms.Color(0.062745101749897D, 0.13725490868091583D, 0.2549019753932953D, 1D));
            this.Add("HighlighRedColor", new Xamarin.Forms.Color(0.8901960849761963D, 0.07058823853731155D, 0.3294117748737335D, 1D));

            Style btnBase = new Style(typeof(Button));
            btnBase.Setters.Add(new Setter { Property = Button.BorderRadiusProperty, Value = 0 });
            btnBase.Setters.Add(new Setter { Property = Button.BorderWidthProperty, Value = 2d });
            btnBase.Setters.Add(new Setter { Property = View.MarginProperty, Value = new Thickness(6, 0) });
            btnBase.Setters.Add(new Setter { Property = Button.FontFamilyProperty, Value = this["FontFamilyMedium"] });
            btnBase.Setters.Add(new Setter { Property = Button.FontSizeProperty, Value = this.FontSizeTiny });
            this.Add("BtnBase", btnBase);

            Style btnSecondary = new Style(typeof(Button));
            btnSecondary.BasedOn = (Style)this["BtnBase"];
            btnSecondary.Setters.Add(new Setter { Property = Button.TextColorProperty, Value = this["HighlightTypoColor"] });
            btnSecondary.Setters.Add(new Setter { Property = VisualElement.BackgroundColorProperty, Value = this["SecFullColorBtn"] });
            btnSecondary.Setters.Add(new Setter { Property = Button.BorderColorProperty, Value = this["MainFullColorBtn"] });
            this.Add("BtnSecondary", btnSecondary);

            Style btnGhost = new Style(typeof(Button));
            btnGhost.BasedOn = (Style)this["BtnBase"];
            btnGhost.Setters.Add(new Setter { Property = Button.TextColorProperty, Value = this["DarkTypoColor"] });
            btnGhost.Setters.Add(new Setter { Property = VisualElement.BackgroundColorProperty, Value = Color.Transparent });
            btnGhost.Setters.Add(new Setter { Property = Button.BorderColorProperty, Value = Color.Transparent });
            btnGhost.Setters.Add(new Setter { Property = View.MarginProperty, Value = new Thickness(10, 0) });
            this.Add("BtnGhost", btnGhost);

            Style btnGhostSecondary = new Style(typeof(Button));
            btnGhostSecondary.BasedOn = (Style)this["BtnGhost"];
            btnGhostSecondary.Setters.Add(new Setter { Property = Button.TextColorProperty, Value = this["LightTypoColor"] });
            this.Add("BtnGhostSecondary", btnGhostSecondary);

            Style btnWithoutCorner = new Style(typeof(Button));
            btnWithoutCorner.Setters.Add(new Setter { Property = Button.BorderRadiusProperty, Value = 0 });
            btnWithoutCorner.Setters.Add(new Setter { Property = Button.FontFamilyProperty, Value = this["FontFamilyMedium"] });
            btnWithoutCorner.Setters.Add(new Setter { Property = Button.FontSizeProperty, Value = this.FontSizeTiny });
            this.Add("BtnWithoutCorner", btnWithoutCorner);

            Style menuItemVersion = new Style(typeof(Label));
            menuItemVersion.Setters.Add(new Setter { Property = Label.TextColorProperty, Value = this["DarkTypoColor"] });
            menuItemVersion.Setters.Add(new Setter { Property = Label.FontFamilyProperty, Value = this["FontFamilyLight"] });
            menuItemVersion.Setters.Add(new Setter { Property = Label.FontSizeProperty, Value = this.FontSizeTiny });
            menuItemVersion.Setters.Add(new Setter { Property = View.MarginProperty, Value = new Thickness(20, 10, 20, 24) });
            menuItemVersion.Setters.Add(new Setter { Property = View.VerticalOptionsProperty, Value = LayoutOptions.EndAndExpand });
            menuItemVersion.Setters.Add(new Setter { Property = View.HorizontalOptionsProperty, Value = LayoutOptions.EndAndExpand });
            menuItemVersion.Setters.Add(new Setter { Property = Label.VerticalTextAlignmentProperty, Value = TextAlignment.End });
            menuItemVersion.Setters.Add(new Setter { Property = Label.VerticalTextAlignmentProperty, Value = TextAlignment.End });
            this.Add("MenuItemVersion", menuItemVersion);

            Style headerCopyEvents = new Style(typeof(Label));
            headerCopyEvents.Setters.Add(new Setter { Property = Label.FontFamilyProperty, Value = this["FontFamilyMedium"] });
            headerCopyEvents.Setters.Add(new Setter { Property = Label.FontSizeProperty, Value = this["FontSizeCellItem"] });
            headerCopyEvents.Setters.Add(new Setter { Property = View.MarginProperty, Value = new Thickness(0, 8) });
            this.Add("HeaderCopyEvents", headerCopyEvents);

            Style copyEvents = new Style(typeof(Label));
            copyEvents.Setters.Add(new Setter { Property = Label.FontFamilyProperty, Value = this["FontFamilyMedium"] });
            copyEvents.Setters.Add(new Setter { Property = Label.FontSizeProperty, Value = this["FontSizeCellItem"] });
            copyEvents.Setters.Add(new Setter { Property = VisualElement.HeightRequestProperty, Value = this["FontSizeCellItem"] });
            copyEvents.Setters.Add(new Setter { Property = Label.VerticalTextAlignmentProperty, Value = TextAlignment.Center });
            copyEvents.Setters.Add(new Setter { Property = View.MarginProperty, Value = new Thickness(0) });
            this.Add("CopyEvents", copyEvents);

            Style copyEventsSmall = new Style(typeof(Label));
            copyEventsSmall.Setters.Add(new Setter { Property = Label.FontFamilyProperty, Value = this["FontFamilyMedium"] });
            copyEventsSmall.Setters.Add(new Setter { Property = Label.FontSizeProperty, Value = this["FontSizeCellItemSmall"] });
            copyEventsSmall.Setters.Add(new Setter { Property = VisualElement.HeightRequestProperty, Value = this["FontSizeCellItem"] });
            copyEventsSmall.Setters.Add(new Setter { Property = Label.VerticalTextAlignmentProperty, Value = TextAlignment.Center });
            copyEventsSmall.Setters.Add(new Setter { Property = View.MarginProperty, Value = new Thickness(0) });
            this.Add("CopyEventsSmall", copyEventsSmall);

            Style copyEventsSmallCenter = new Style(typeof(Label));
            copyEventsSmallCenter.BasedOn = (Style)this["CopyEventsSmall"];
            copyEventsSmallCenter.Setters.Add(new Setter { Property = Label.HorizontalTextAlignmentProperty, Value = TextAlignment.Center });
            this.Add("CopyEventsSmallCenter", copyEventsSmallCenter);

            Style lightColorCopyEvents = new Style(typeof(Label));
            lightColorCopyEvents.BasedOn = (Style)this["CopyEvents"];
            lightColorCopyEvents.Setters.Add(new Setter { Property = Label.TextColorProperty, Value = this["LightTypoColor"] });
            this.Add("LightColorCopyEvents", lightColorCopyEvents);

            Style tagEventsSelected = new Style(typeof(BoxView));
            tagEventsSelected.Setters.Add(new Setter { Property = VisualElement.HeightRequestProperty, Value = 6d });
            tagEventsSelected.Setters.Add(new Setter { Property = VisualElement.WidthRequestProperty, Value = 6d });
            this.Add("TagEventsSelected", tagEventsSelected);

            Style btnEventsBeta = new Style(typeof(ContentView));
            btnEventsBeta.Setters.Add(new Setter { Property = VisualElement.BackgroundColorProperty, Value = this["LightBg"] });
            btnEventsBeta.Setters.Add(new Setter { Property = Layout.PaddingProperty, Value = new Thickness(8, 8) });
            btnEventsBeta.Setters.Add(new Setter { Property = VisualElement.HeightRequestProperty, Value = 24d });
            this.Add("BtnEventsBeta", btnEventsBeta);

            Style btnEventsRuns = new Style(typeof(ContentView));
            btnEventsRuns.Setters.Add(new Setter { Property = VisualElement.BackgroundColorProperty, Value = this["LightBg"] });
            btnEventsRuns.Setters.Add(new Setter { Property = Layout.PaddingProperty, Value = new Thickness(8, 8) });
            this.Add("BtnEventsRuns", btnEventsRuns);

            Style runsEventBkg = new Style(typeof(ContentView));
            runsEventBkg.Setters.Add(new Setter { Property = VisualElement.BackgroundColorProperty, Value = this["LightBg"] });
            this.Add("RunsEventBkg", runsEventBkg);

            Style btnEventsGamma = new Style(typeof(ContentView));
            btnEventsGamma.Setters.Add(new Setter { Property = VisualElement.BackgroundColorProperty, Value = this["FieldEventC2"] });
            btnEventsGamma.Setters.Add(new Setter { Property = Layout.PaddingProperty, Value = new Thickness(8, 6) });
            btnEventsGamma.Setters.Add(new Setter { Property = VisualElement.HeightRequestProperty, Value = 18d });
            this.Add("BtnEventsGamma", btnEventsGamma);

            Style btnEventsAlpha = new Style(typeof(ContentView));
            btnEventsAlpha.Setters.Add(new Setter { Property = VisualElement.BackgroundColorProperty, Value = this["FieldEventC1"] });
            btnEventsAlpha.Setters.Add(new Setter { Property = Layout.PaddingProperty, Value = new Thickness(10, 8) });
            btnEventsAlpha.Setters.Add(new Setter { Property = VisualElement.HeightRequestProperty, Value = 24d });
            this.Add("BtnEventsAlpha", btnEventsAlpha);

            Style messageContainer = new Style(typeof(ContentView));
            messageContainer.Setters.Add(new Setter { Property = Layout.PaddingProperty, Value = new Thickness(20) });
            this.Add("MessageContainer", messageContainer);

            Style infoMessage = new Style(typeof(Label));
            infoMessage.Setters.Add(new Setter { Property = Label.TextColorProperty, Value = this["SecDarkTypoColor"] });
            infoMessage.Setters.Add(new Setter { Property = Label.FontFamilyProperty, Value = this["FontFamilyLight"] });
            infoMessage.Setters.Add(new Setter { Property = Label.FontSizeProperty, Value = this.FontSizeTiny });
            infoMessage.Setters.Add(new Setter { Property = Label.VerticalTextAlignmentProperty, Value = TextAlignment.Center });
            infoMessage.Setters.Add(new Setter { Property = View.MarginProperty, Value = new Thickness(0, 12, 20, 12) });
            this.Add("InfoMessage", infoMessage);

            Style btnPrimary = new Style(typeof(Button));
            btnPrimary.BasedOn = (Style)this["BtnBase"];
            btnPrimary.Setters.Add(new Setter { Property = Button.TextColorProperty, Value = this["White"] });
            btnPrimary.Setters.Add(new Setter { Property = VisualElement.BackgroundColorProperty, Value = this["PrimaryBtnDark"] });
            btnPrimary.Setters.Add(new Setter { Property = Button.BorderColorProperty, Value = this["PrimaryBtnDark"] });
            this.Add("BtnPrimary", btnPrimary);

            Style mainMenuRootContentView = new Style(typeof(ContentView));
            mainMenuRootContentView.Setters.Add(new Setter { Property = Layout.PaddingProperty, Value = new Thickness(0, 0, 1, 0) });
            mainMenuRootContentView.Setters.Add(new Setter { Property = VisualElement.BackgroundColorProperty, Value = this["PrimaryBkgDark"] });
            this.Add("MainMenuRootContentView", mainMenuRootContentView);

            Style mainMenuBackgroundView = new Style(typeof(StackLayout));
            mainMenuBackgroundView.Setters.Add(new Setter { Property = VisualElement.BackgroundColorProperty, Value = this["PrimaryBkgLight"] });
            mainMenuBackgroundView.Setters.Add(new Setter { Property = Layout.PaddingProperty, Value = new Thickness(20, 0, 0, 0) });
            this.Add("MainMenuBackgroundView", mainMenuBackgroundView);

            Style mainMenuBox = new Style(typeof(ListView));
            mainMenuBox.Setters.Add(new Setter { Property = View.MarginProperty, Value = new Thickness(0, 0, 0, 0) });
            mainMenuBox.Setters.Add(new Setter { Property = ListView.SeparatorVisibilityProperty, Value = SeparatorVisibility.None });
            mainMenuBox.Setters.Add(new Setter { Property = ListView.HasUnevenRowsProperty, Value = false });
            mainMenuBox.Setters.Add(new Setter { Property = VisualElement.BackgroundColorProperty, Value = this["PrimaryBkgLight"] });
            this.Add("MainMenuBox", mainMenuBox);

            Style menuItemBox = new Style(typeof(Grid));
            menuItemBox.Setters.Add(new Setter { Property = View.MarginProperty, Value = new Thickness(0) });
            menuItemBox.Setters.Add(new Setter { Property = Layout.PaddingProperty, Value = new Thickness(0, 0, 0, 0) });
            this.Add("MenuItemBox", menuItemBox);

            Style menuItemCopy = new Style(typeof(Label));
            menuItemCopy.Setters.Add(new Setter { Property = Label.TextColorProperty, Value = this["PrimaryTxtDark"] });
            menuItemCopy.Setters.Add(new Setter { Property = Label.FontFamilyProperty, Value = this["FontFamilyBold"] });
            menuItemCopy.Setters.Add(new Setter { Property = Label.FontSizeProperty, Value = this.FontSizeTiny });
            menuItemCopy.Setters.Add(new Setter { Property = View.MarginProperty, Value = new Thickness(15, 0, 0, 0) });
            this.Add("MenuItemCopy", menuItemCopy);

            Style landingMainContainer = new Style(typeof(Grid));
            landingMainContainer.Setters.Add(new Setter { Property = Layout.PaddingProperty, Value = new Thickness(20, 30, 20, 20) });
            landingMainContainer.Setters.Add(new Setter { Property = VisualElement.BackgroundColorProperty, Value = this["PrimaryBkgLight"] });
            landingMainContainer.Setters.Add(new Setter { Property = VisualElement.WidthRequestProperty, Value = this["InputElementMaxWidth"] });
            this.Add("LandingMainContainer", landingMainContainer);

            Style landingMainNavButton = new Style(typeof(Button));
            landingMainNavButton.Setters.Add(new Setter { Property = Button.FontSizeProperty, Value = 16d });
            landingMainNavButton.Setters.Add(new Setter { Property = View.MarginProperty, Value = new Thickness(20, 15, 20, 0) });
            landingMainNavButton.Setters.Add(new Setter { Property = VisualElement.BackgroundColorProperty, Value = this["White"] });
            landingMainNavButton.Setters.Add(new Setter { Property = Button.TextColorProperty, Value = this["PrimaryTxtDark"] });
            landingMainNavButton.Setters.Add(new Setter { Property = Button.CornerRadiusProperty, Value = 10 });
            this.Add("LandingMainNavButton", landingMainNavButton);

            Style landingWelcomeLabel = new Style(typeof(Label));
            landingWelcomeLabel.Setters.Add(new Setter { Property = View.MarginProperty, Value = new Thickness(20, 20, 20, 10) });
            landingWelcomeLabel.Setters.Add(new Setter { Property = VisualElement.BackgroundColorProperty, Value = this["PrimaryBkgLight"] });
            landingWelcomeLabel.Setters.Add(new Setter { Property = Label.TextColorProperty, Value = this["PrimaryBkgDark"] });
            landingWelcomeLabel.Setters.Add(new Setter { Property = Label.FontSizeProperty, Value = 24d });
            landingWelcomeLabel.Setters.Add(new Setter { Property = Label.HorizontalTextAlignmentProperty, Value = TextAlignment.Center });
            this.Add("LandingWelcomeLabel", landingWelcomeLabel);
        }
    }
}
