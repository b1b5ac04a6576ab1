/*
 * Builds in code the view for one task color filter entry: a centered stack holding a bold button
 * and a small description label. It first looks for an element named "TaskList" among enclosing
 * name scopes. That element's binding context supplies the shared command, corner radius and size,
 * while the border, count and description bind to the item.
 */
using MobileApp.TaskViews;
using Syncfusion.XForms.Border;
using Syncfusion.XForms.Buttons;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace MobileApp.TaskViews
{
	public partial class TasksListPage : Xamarin.Forms.ContentPage
	{
		private sealed partial class ks
		{
			internal object LoadDataTemplate()
			{
				object taskList = null;
				// The loop stops at the first name scope that contains "TaskList". If none does,
				// taskList stays null and the bindings sourced from it have no source.
				foreach (object parent in parentValues)
				{
					if (parent is BindableObject bindable)
					{
						taskList = NameScope.GetNameScope(bindable)?.FindByName("TaskList");
						if (taskList != null)
							break;
					}
				}

				var layout = new StackLayout { HorizontalOptions = LayoutOptions.Center };

				var button = new SfButton
				{
					HorizontalOptions = LayoutOptions.Center,
					Margin = new Thickness(2d)
				};
				button.SetBinding(SfButton.BorderColorProperty, "BorderColor");
				button.SetBinding(SfButton.BorderWidthProperty, "BorderWidth");
				button.SetBinding(SfButton.CommandProperty, new Binding("BindingContext.ApplyTaskColorFilterCommand", source: taskList));
				// Binding "." passes the whole item, so the command learns which filter was
				// tapped.
				button.SetBinding(SfButton.CommandParameterProperty, new Binding("."));
				button.SetBinding(SfBorder.CornerRadiusProperty, new Binding("BindingContext.TaskColorFilterCornerRadius", source: taskList));
				button.SetValue(SfButton.FontAttributesProperty, FontAttributes.Bold);
				button.SetBinding(VisualElement.HeightRequestProperty, new Binding("BindingContext.TaskColorFilterSize", source: taskList));
				button.SetBinding(SfButton.TextProperty, "Count");
				// Width and height bind to the same size value, keeping the button square.
				button.SetBinding(VisualElement.WidthRequestProperty, new Binding("BindingContext.TaskColorFilterSize", source: taskList));
				layout.Children.Add(button);

				var description = new Label
				{
					HorizontalOptions = LayoutOptions.Center,
					FontSize = 8d
				};
				description.SetBinding(Label.TextProperty, "Description");
				layout.Children.Add(description);

				return layout;
			}
		}
	}
}
