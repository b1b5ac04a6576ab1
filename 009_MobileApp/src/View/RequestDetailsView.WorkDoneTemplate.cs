/*
 * Builds the row shown for each work-done entry: a trash icon, a template picker and a description
 * editor laid out in a three-column grid. Row controls bind to the row's own item. The icon's tap
 * command is instead taken from a named page element found through the parent objects. Styles,
 * icons and colours come from resources, looked up in parentValues first and then in application
 * resources.
 */
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace MobileApp.View {
	public partial class RequestDetailsView : ContentPage {
		private sealed partial class u {
			/// <summary>
			/// Parent objects searched by both lookups, in array order; when null, only application
			/// resources are searched and no named element is found.
			/// </summary>
			internal object[] parentValues;
			internal object LoadDataTemplate () {
				ViewCell viewCell = new ViewCell ();
				Grid grid = new Grid ();
				// One auto-height row; column 0 fits the 18-unit icon and the other two columns
				// split the remaining width equally.
				grid.RowDefinitions.Add (new RowDefinition { Height = GridLength.Auto });
				grid.ColumnDefinitions.Add (new ColumnDefinition { Width = GridLength.Auto });
				grid.ColumnDefinitions.Add (new ColumnDefinition { Width = GridLength.Star });
				grid.ColumnDefinitions.Add (new ColumnDefinition { Width = GridLength.Star });

				Image image = new Image ();
				image.SetValue (Grid.RowProperty, 0);
				image.SetValue (Grid.ColumnProperty, 0);
				image.Source = (ImageSource)FindStaticResource ("TrashIcon");
				image.HeightRequest = 18.0;
				image.WidthRequest = 18.0;
				image.HorizontalOptions = LayoutOptions.CenterAndExpand;
				TapGestureRecognizer tapGestureRecognizer = new TapGestureRecognizer ();
				// The command is read through the named element's BindingContext rather than the
				// row item, so every row shares one page-level remove command.
				tapGestureRecognizer.SetBinding (TapGestureRecognizer.CommandProperty, new Binding ("BindingContext.RemoveWorkDoneCommand", source: FindReference ("RequestDetailsViewContext")));
				// "." passes the row's own item, telling the command which entry to remove.
				tapGestureRecognizer.SetBinding (TapGestureRecognizer.CommandParameterProperty, new Binding ("."));
				tapGestureRecognizer.NumberOfTapsRequired = 1;
				image.GestureRecognizers.Add (tapGestureRecognizer);
				grid.Children.Add (image);

				Picker picker = new Picker ();
				picker.SetValue (Grid.ColumnProperty, 1);
				picker.HorizontalOptions = LayoutOptions.FillAndExpand;
				// The list of choices and the selected index both come from the row item, so each
				// entry keeps its own selection.
				picker.SetBinding (Picker.ItemsSourceProperty, new Binding ("WorkTemplates"));
				picker.Style = (Style)FindStaticResource ("PickerStyle");
				picker.ItemDisplayBinding = new Binding ("TemplateText");
				picker.SetBinding (Picker.SelectedIndexProperty, new Binding ("WorkDoneTemplateIndex"));
				picker.FontSize = 11;
				grid.Children.Add (picker);

				Customize.CustomEditor customEditor = new Customize.CustomEditor ();
				customEditor.SetValue (Grid.RowProperty, 0);
				customEditor.SetValue (Grid.ColumnProperty, 2);
				customEditor.SetBinding (Editor.TextProperty, new Binding ("Description"));
				customEditor.FontSize = 11;
				customEditor.HorizontalOptions = LayoutOptions.FillAndExpand;
				customEditor.BackgroundColor = Color.Transparent;
				customEditor.SetValue (Customize.CustomEditor.ReturnKeyTypeProperty, Enums.ReturnKeyTypes.Done);
				((InputView)customEditor).TextColor = (Color)FindStaticResource ("PrimaryTextColor");
				grid.Children.Add (customEditor);

				viewCell.View = grid;
				return viewCell;
			}

			/// <summary>
			/// The first parent whose resources contain the key wins; application resources are the
			/// fallback, and null means the key was found nowhere.
			/// </summary>
			private object FindStaticResource (string key) {
				if (parentValues != null) {
					foreach (object parent in parentValues) {
						if (parent is VisualElement element && element.Resources != null && element.Resources.TryGetValue (key, out object value))
							return value;
					}
				}
				if (Application.Current?.Resources != null && Application.Current.Resources.TryGetValue (key, out object applicationValue))
					return applicationValue;
				return null;
			}

			/// <summary>
			/// Returns the first non-null match from the parents' name scopes; parents without a
			/// name scope are skipped.
			/// </summary>
			private object FindReference (string name) {
				if (parentValues != null) {
					foreach (object parent in parentValues) {
						if (parent is BindableObject bindable) {
							object value = NameScope.GetNameScope (bindable)?.FindByName (name);
							if (value != null)
								return value;
						}
					}
				}
				return null;
			}
		}
	}
}
