namespace DrameLix.Style
{
	using Microsoft.Maui;
	using Microsoft.Maui.Controls;
	using Microsoft.Maui.Graphics;

	public partial class GlobalStyleGalvelio : ResourceDictionary
	{
		private void InitializeComponent()
		{
			Add("Black", new Color(0f, 0f, 0f, 1f));
			Add("White", new Color(1f, 1f, 1f, 1f));
			Add("Grey", new Color(0.98039216f, 0.98039216f, 0.98039216f, 1f));
			Add("Neutral-900", new Color(0.09019608f, 0.09803922f, 0.101960786f, 1f));
			Add("Neutral-800", new Color(0.18039216f, 0.19215687f, 0.2f, 1f));
			Add("Neutral-700", new Color(0.36078432f, 0.3882353f, 0.4f, 1f));
			Add("Neutral-600", new Color(0.4509804f, 0.48235294f, 0.5019608f, 1f));
			Add("Neutral-500", new Color(0.6313726f, 0.6784314f, 0.69803923f, 1f));
			Add("Neutral-400", new Color(0.7647059f, 0.8235294f, 0.8509804f, 1f));
			Add("Neutral-300", new Color(0.8117647f, 0.87058824f, 0.8980392f, 1f));
			Add("Neutral-200", new Color(0.85490197f, 0.91764706f, 0.9490196f, 1f));
			Add("Neutral-100", new Color(0.92941177f, 0.9647059f, 0.98039216f, 1f));
			Add("Primary-Pro-600", new Color(0.7137255f, 0.13333334f, 0.09803922f, 1f));
			Add("Primary-Pro-100", new Color(0.9607843f, 0.9137255f, 0.92156863f, 1f));
			Add("Primary-400", new Color(1f, 0.57254905f, 0.4f, 1f));
			Add("Primary-300", new Color(1f, 0.7176471f, 0.6f, 1f));
			Add("Primary-200", new Color(1f, 0.89411765f, 0.8509804f, 1f));
			Add("Secondary-700", new Color(0.8980392f, 0.6666667f, 0f, 1f));
			Add("Secondary-600", new Color(0.9843137f, 0.7294118f, 0f, 1f));
			Add("Secondary-500", new Color(0.9843137f, 0.80784315f, 0.29411766f, 1f));
			Add("Secondary-400", new Color(0.9843137f, 0.83137256f, 0.39215687f, 1f));
			Add("Secondary-300", new Color(0.9843137f, 0.87058824f, 0.5411765f, 1f));
			Add("Secondary-200", new Color(0.9843137f, 0.90588236f, 0.6901961f, 1f));
			Add("Secondary-100", new Color(0.9843137f, 0.9607843f, 0.8862745f, 1f));
			Add("Success-700", new Color(0.06666667f, 0.6509804f, 0.30980393f, 1f));
			Add("Success-600", new Color(0.078431375f, 0.7490196f, 0.35686275f, 1f));
			Add("Success-500", new Color(0.1882353f, 0.9411765f, 0.5019608f, 1f));
			Add("Success-100", new Color(0.6039216f, 1f, 0.76862746f, 1f));
			Add("Error-700", new Color(0.74509805f, 0.09803922f, 0.16470589f, 1f));
			Add("Error-600", new Color(0.9490196f, 0.1254902f, 0.21176471f, 1f));
			Add("Error-500", new Color(0.9490196f, 0.3137255f, 0.38039216f, 1f));
			Add("Error-100", new Color(0.9490196f, 0.89411765f, 0.9019608f, 1f));
			Add("Bancontact-Success", new Color(0.29803923f, 0.8784314f, 0.7019608f, 1f));
			Add("Bancontact-Failure", new Color(0.9490196f, 0.1254902f, 0.21176471f, 1f));
			Add("Global-Primary-100", new Color(0.9843137f, 0.9607843f, 0.8862745f, 1f));
			Add("Global-Pro-100", new Color(0.9607843f, 0.9137255f, 0.92156863f, 1f));
			Add("Diodrum", "Diodrum");
			Add("Mulish-400", "Mulish-400");
			Add("Mulish-600", "Mulish-600");
			Add("Mulish-700", "Mulish-700");
			Add("Mulish-800", "Mulish-800");

			var shellContentStyle = new Style(typeof(ShellContent)) { ApplyToDerivedTypes = true };
			shellContentStyle.Setters.Add(CreateSetter(Shell.BackgroundColorProperty, CreateDynamicResource("Primary-600")));
			shellContentStyle.Setters.Add(CreateSetter(Shell.ForegroundColorProperty, this["White"]));
			shellContentStyle.Setters.Add(CreateSetter(Shell.TitleColorProperty, this["White"]));
			Add(shellContentStyle);

			var navigationPageStyle = new Style(typeof(NavigationPage)) { ApplyToDerivedTypes = true };
			navigationPageStyle.Setters.Add(CreateSetter(NavigationPage.BarBackgroundColorProperty, CreateDynamicResource("Primary-600")));
			navigationPageStyle.Setters.Add(CreateSetter(NavigationPage.BarTextColorProperty, this["White"]));
			Add(navigationPageStyle);

			var contentPageStyle = new Style(typeof(ContentPage)) { ApplyToDerivedTypes = true };
			contentPageStyle.Setters.Add(CreateSetter(VisualElement.BackgroundColorProperty, this["White"]));
			Add(contentPageStyle);

			var shellTabBarStyle = new Style(typeof(TabBar));
			shellTabBarStyle.Setters.Add(CreateSetter(Shell.BackgroundColorProperty, this["White"]));
			shellTabBarStyle.Setters.Add(CreateSetter(Shell.TabBarBackgroundColorProperty, this["White"]));
			shellTabBarStyle.Setters.Add(CreateSetter(Shell.TabBarForegroundColorProperty, CreateDynamicResource("Primary-600")));
			shellTabBarStyle.Setters.Add(CreateSetter(Shell.TabBarTitleColorProperty, CreateDynamicResource("Primary-600")));
			shellTabBarStyle.Setters.Add(CreateSetter(Shell.TabBarUnselectedColorProperty, this["Neutral-500"]));
			Add("ShellTabBarStyle", shellTabBarStyle);

			Add("TopIcon", "TopIcon");
			Add("LeadingIcon", "LeadingIcon");
			Add("TrailingIcon", "TrailingIcon");

			var baseButtonStyle = new Style(typeof(Button));
			baseButtonStyle.Setters.Add(CreateSetter(Button.CornerRadiusProperty, 8));
			baseButtonStyle.Setters.Add(CreateSetter(Button.TextTransformProperty, TextTransform.None));
			baseButtonStyle.Setters.Add(CreateSetter(Button.FontSizeProperty, 14d));
			baseButtonStyle.Setters.Add(CreateSetter(Button.PaddingProperty, new Thickness(10d, 14d)));
			baseButtonStyle.Setters.Add(CreateSetter(View.MarginProperty, new Thickness(5d)));
			baseButtonStyle.Setters.Add(CreateSetter(View.HorizontalOptionsProperty, LayoutOptions.CenterAndExpand));
			baseButtonStyle.Setters.Add(CreateSetter(Button.FontFamilyProperty, this["Mulish-700"]));
			Add("BaseButtonStyle", baseButtonStyle);

			var primaryButtonStyle = new Style(typeof(Button)) { BasedOn = (Style)this["BaseButtonStyle"] };
			primaryButtonStyle.Setters.Add(CreateSetter(Button.TextColorProperty, this["White"]));
			primaryButtonStyle.Setters.Add(CreateSetter(VisualStateManager.VisualStateGroupsProperty, CreateStateGroups(
				CreateState("Normal",
					CreateSetter(VisualElement.BackgroundColorProperty, CreateDynamicResource("Primary-600"))),
				CreateState("Pressed",
					CreateSetter(VisualElement.BackgroundColorProperty, CreateDynamicResource("Primary-700"))),
				CreateState("DisabledCustom",
					CreateSetter(VisualElement.BackgroundColorProperty, this["Neutral-200"]),
					CreateSetter(Button.TextColorProperty, this["Neutral-500"])))));
			Add("PrimaryButtonStyle", primaryButtonStyle);

			var secondaryButtonStyle = new Style(typeof(Button)) { BasedOn = (Style)this["BaseButtonStyle"] };
			secondaryButtonStyle.Setters.Add(CreateSetter(Button.BorderWidthProperty, 1d));
			secondaryButtonStyle.Setters.Add(CreateSetter(Button.TextColorProperty, this["Neutral-700"]));
			secondaryButtonStyle.Setters.Add(CreateSetter(Button.BorderColorProperty, this["Neutral-400"]));
			secondaryButtonStyle.Setters.Add(CreateSetter(VisualElement.BackgroundColorProperty, Colors.Transparent));
			secondaryButtonStyle.Setters.Add(CreateSetter(VisualStateManager.VisualStateGroupsProperty, CreateStateGroups(
				CreateState("Normal"),
				CreateState("Pressed",
					CreateSetter(VisualElement.BackgroundColorProperty, this["Neutral-200"])),
				CreateState("DisabledCustom",
					CreateSetter(Button.TextColorProperty, this["Neutral-500"]),
					CreateSetter(Button.BorderColorProperty, this["Neutral-200"])))));
			Add("SecondaryButtonStyle", secondaryButtonStyle);

			var tertiaryButtonStyle = new Style(typeof(Button)) { BasedOn = (Style)this["BaseButtonStyle"] };
			tertiaryButtonStyle.Setters.Add(CreateSetter(Button.TextColorProperty, CreateDynamicResource("Primary-600")));
			tertiaryButtonStyle.Setters.Add(CreateSetter(VisualElement.BackgroundColorProperty, Colors.Transparent));
			tertiaryButtonStyle.Setters.Add(CreateSetter(VisualStateManager.VisualStateGroupsProperty, CreateStateGroups(
				CreateState("Normal"),
				CreateState("Pressed",
					CreateSetter(VisualElement.BackgroundColorProperty, this["Primary-200"])),
				CreateState("DisabledCustom",
					CreateSetter(Button.TextColorProperty, this["Neutral-500"])))));
			Add("TertiaryButtonStyle", tertiaryButtonStyle);

			var transparentButtonStyle = new Style(typeof(Button)) { BasedOn = (Style)this["BaseButtonStyle"] };
			transparentButtonStyle.Setters.Add(CreateSetter(Button.TextColorProperty, this["White"]));
			transparentButtonStyle.Setters.Add(CreateSetter(VisualElement.BackgroundColorProperty, Colors.Transparent));
			transparentButtonStyle.Setters.Add(CreateSetter(Button.BorderColorProperty, this["White"]));
			transparentButtonStyle.Setters.Add(CreateSetter(Button.BorderWidthProperty, 1d));
			transparentButtonStyle.Setters.Add(CreateSetter(VisualStateManager.VisualStateGroupsProperty, CreateStateGroups(
				CreateState("Normal"),
				CreateState("Pressed",
					CreateSetter(VisualElement.BackgroundColorProperty, this["Neutral-200"])),
				CreateState("DisabledCustom",
					CreateSetter(Button.TextColorProperty, this["Neutral-500"])))));
			Add("TransparentButtonStyle", transparentButtonStyle);

			var plainButtonStyle = new Style(typeof(Button)) { BasedOn = (Style)this["BaseButtonStyle"] };
			plainButtonStyle.Setters.Add(CreateSetter(Button.TextColorProperty, this["Neutral-900"]));
			plainButtonStyle.Setters.Add(CreateSetter(VisualElement.BackgroundColorProperty, this["White"]));
			plainButtonStyle.Setters.Add(CreateSetter(VisualStateManager.VisualStateGroupsProperty, CreateStateGroups(
				CreateState("Normal"),
				CreateState("Pressed",
					CreateSetter(VisualElement.BackgroundColorProperty, CreateDynamicResource("Primary-700"))),
				CreateState("DisabledCustom",
					CreateSetter(VisualElement.BackgroundColorProperty, this["Neutral-500"])))));
			Add("PlainButtonStyle", plainButtonStyle);

			var actionButtonStyle = new Style(typeof(Button)) { BasedOn = (Style)this["BaseButtonStyle"] };
			actionButtonStyle.Setters.Add(CreateSetter(Button.TextColorProperty, this["Neutral-700"]));
			actionButtonStyle.Setters.Add(CreateSetter(VisualElement.BackgroundColorProperty, this["White"]));
			actionButtonStyle.Setters.Add(CreateSetter(Button.BorderColorProperty, this["Neutral-200"]));
			actionButtonStyle.Setters.Add(CreateSetter(Button.BorderWidthProperty, 1d));
			actionButtonStyle.Setters.Add(CreateSetter(Button.PaddingProperty, new Thickness(12d)));
			actionButtonStyle.Setters.Add(CreateSetter(VisualStateManager.VisualStateGroupsProperty, CreateStateGroups(
				CreateState("Normal"),
				CreateState("Pressed",
					CreateSetter(VisualElement.BackgroundColorProperty, this["Neutral-500"])),
				CreateState("DisabledCustom",
					CreateSetter(Button.TextColorProperty, this["Neutral-300"])))));
			Add("ActionButtonStyle", actionButtonStyle);

			var baseBackgroundImageButtonStyle = new Style(typeof(Button)) { BasedOn = (Style)this["BaseButtonStyle"] };
			baseBackgroundImageButtonStyle.Setters.Add(CreateSetter(Button.TextColorProperty, this["White"]));
			baseBackgroundImageButtonStyle.Setters.Add(CreateSetter(VisualElement.BackgroundColorProperty, Colors.Transparent));
			baseBackgroundImageButtonStyle.Setters.Add(CreateSetter(Button.CornerRadiusProperty, 0));
			baseBackgroundImageButtonStyle.Setters.Add(CreateSetter(VisualStateManager.VisualStateGroupsProperty, CreateStateGroups(
				CreateState("Normal",
					CreateSetter(Button.TextColorProperty, this["White"])),
				CreateState("Pressed",
					CreateSetter(VisualElement.BackgroundColorProperty, CreateDynamicResource("Primary-700"))),
				CreateState("DisabledCustom",
					CreateSetter(VisualElement.BackgroundColorProperty, this["Neutral-200"]),
					CreateSetter(Button.TextColorProperty, this["Neutral-500"])),
				CreateState("LoadingCustom",
					CreateSetter(VisualElement.BackgroundColorProperty, this["Neutral-200"]),
					CreateSetter(Button.TextColorProperty, Colors.Transparent)))));
			Add("BaseBackgroundImageButtonStyle", baseBackgroundImageButtonStyle);

			Add("PrimaryCursorColor", "PrimaryCursorColor");
			Add("WhiteCursorColor", "WhiteCursorColor");

			var entryStyle = new Style(typeof(Entry));
			entryStyle.Setters.Add(CreateSetter(Entry.FontFamilyProperty, this["Mulish-700"]));
			entryStyle.Setters.Add(CreateSetter(Entry.FontSizeProperty, 16d));
			entryStyle.Setters.Add(CreateSetter(Entry.TextColorProperty, this["Neutral-900"]));
			entryStyle.Setters.Add(CreateSetter(Entry.PlaceholderColorProperty, this["Neutral-500"]));
			entryStyle.Setters.Add(CreateSetter(VisualElement.BackgroundColorProperty, Colors.Transparent));
			Add("EntryStyle", entryStyle);

			var editorStyle = new Style(typeof(Editor));
			editorStyle.Setters.Add(CreateSetter(Editor.FontFamilyProperty, this["Mulish-700"]));
			editorStyle.Setters.Add(CreateSetter(Editor.FontSizeProperty, 16d));
			editorStyle.Setters.Add(CreateSetter(Editor.TextColorProperty, this["Neutral-900"]));
			editorStyle.Setters.Add(CreateSetter(Editor.PlaceholderColorProperty, this["Neutral-500"]));
			editorStyle.Setters.Add(CreateSetter(VisualElement.BackgroundColorProperty, Colors.Transparent));
			Add("EditorStyle", editorStyle);

			var collectionViewStyle = new Style(typeof(CollectionView));
			collectionViewStyle.Setters.Add(CreateSetter(VisualStateManager.VisualStateGroupsProperty, CreateStateGroups(
				CreateState("Normal",
					CreateSetter(VisualElement.BackgroundColorProperty, Colors.White)))));
			Add(collectionViewStyle);

			var collectionItemStyle = new Style(typeof(ContentView));
			collectionItemStyle.Setters.Add(CreateSetter(VisualStateManager.VisualStateGroupsProperty, CreateStateGroups(
				CreateState("Normal",
					CreateSetter(VisualElement.BackgroundColorProperty, this["White"])),
				CreateState("Selected",
					CreateSetter(VisualElement.BackgroundColorProperty, this["White"])))));
			Add("CollectionItem", collectionItemStyle);

			var collectionItemGreyStyle = new Style(typeof(ContentView));
			collectionItemGreyStyle.Setters.Add(CreateSetter(VisualStateManager.VisualStateGroupsProperty, CreateStateGroups(
				CreateState("Normal",
					CreateSetter(VisualElement.BackgroundColorProperty, this["Grey"])),
				CreateState("Selected",
					CreateSetter(VisualElement.BackgroundColorProperty, this["Grey"])))));
			Add("CollectionItemGrey", collectionItemGreyStyle);

			var frameCardStyle = new Style(typeof(Frame));
			frameCardStyle.Setters.Add(CreateSetter(VisualStateManager.VisualStateGroupsProperty, CreateStateGroups(
				CreateState("Normal",
					CreateSetter(VisualElement.BackgroundColorProperty, this["Neutral-100"])),
				CreateState("Focused",
					CreateSetter(VisualElement.BackgroundColorProperty, this["Neutral-200"])),
				CreateState("Invalid",
					CreateSetter(VisualElement.BackgroundColorProperty, this["Error-100"]),
					CreateSetter(Frame.BorderColorProperty, this["Error-600"])),
				CreateState("Valid",
					CreateSetter(VisualElement.BackgroundColorProperty, this["Neutral-200"]),
					CreateSetter(Frame.BorderColorProperty, this["Success-600"])))));
			Add("FrameCardStyle", frameCardStyle);

			var borderCardStyle = new Style(typeof(Border));
			borderCardStyle.Setters.Add(CreateSetter(VisualStateManager.VisualStateGroupsProperty, CreateStateGroups(
				CreateState("Normal",
					CreateSetter(VisualElement.BackgroundColorProperty, this["Neutral-100"]),
					CreateSetter(Border.StrokeThicknessProperty, 0d)),
				CreateState("Focused",
					CreateSetter(VisualElement.BackgroundColorProperty, this["Neutral-200"]),
					CreateSetter(Border.StrokeThicknessProperty, 0d)),
				CreateState("Invalid",
					CreateSetter(VisualElement.BackgroundColorProperty, this["Error-100"]),
					CreateSetter(Border.StrokeProperty, this["Error-600"]),
					CreateSetter(Border.StrokeThicknessProperty, 1d)),
				CreateState("Valid",
					CreateSetter(VisualElement.BackgroundColorProperty, this["Neutral-200"]),
					CreateSetter(Border.StrokeProperty, this["Success-600"]),
					CreateSetter(Border.StrokeThicknessProperty, 1d)))));
			Add("BorderCardStyle", borderCardStyle);
		}

		private static Setter CreateSetter(BindableProperty property, object value)
		{
			return new Setter { Property = property, Value = value };
		}

		private static Microsoft.Maui.Controls.Internals.DynamicResource CreateDynamicResource(string key)
		{
			return new Microsoft.Maui.Controls.Internals.DynamicResource(key);
		}

		private static VisualState CreateState(string name, params Setter[] setters)
		{
			var state = new VisualState { Name = name };
			foreach (var setter in setters)
			{
				state.Setters.Add(setter);
			}
			return state;
		}

		private static VisualStateGroupList CreateStateGroups(params VisualState[] states)
		{
			var group = new VisualStateGroup();
			foreach (var state in states)
			{
				group.States.Add(state);
			}
			var groups = new VisualStateGroupList();
			groups.Add(group);
			return groups;
		}
	}
}
