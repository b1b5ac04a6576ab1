/*
 * Builds in code the card view for one task comment: a header row with an icon badge, the author's
 * name and a delete button, then the comment text and a small timestamp. Each call to
 * LoadDataTemplate returns a new view tree. Its labels bind to the comment item, while the delete
 * button gets its command from the enclosing TaskFormPage.
 */
using Syncfusion.XForms.Border;
using Xamarin.Forms;

namespace MobileApp.TaskViews
{
    public partial class TaskFormPage : ContentPage
    {
        private sealed partial class CommentItemTemplate
        {
            internal object LoadDataTemplate()
            {
                var view = new Frame { Padding = new Thickness(10.0) };
                view.SetDynamicResource(VisualElement.BackgroundColorProperty, "CardBackgroundColor");

                var view5 = new StackLayout { Padding = new Thickness(0.0) };

                var view0 = new StackLayout { Orientation = StackOrientation.Horizontal };

                var view1 = new SfBorder { BorderWidth = 0.0 };
                view1.SetDynamicResource(SfBorder.BackgroundColorProperty, "SaturatedPrimaryColor");
                // The resource indexer is read once here, so a missing key or a non-Style value
                // throws while the card is built, unlike the dynamic color resources.
                view1.Style = (Style)Xamarin.Forms.Application.Current.Resources["BaseInitialsBorderStyle"];

                var view2 = new Label { HorizontalTextAlignment = TextAlignment.Center, Text = "\ue828" };
                view2.Style = (Style)Xamarin.Forms.Application.Current.Resources["MediumIconLabelStyle"];
                view1.Content = view2;
                view0.Children.Add(view1);

                var view3 = new Label { FontAttributes = FontAttributes.Bold };
                view3.SetBinding(Label.TextProperty, "UserFullName");
                view3.VerticalOptions = LayoutOptions.Center;
                view0.Children.Add(view3);

                // EndAndExpand takes the row's leftover width, pushing the button to the right end
                // after the badge and name.
                var view4 = new ImageButton { Padding = new Thickness(5.0, 0.0), HeightRequest = 40.0, HorizontalOptions = LayoutOptions.EndAndExpand, Source = new FontImageSource { FontFamily = "icons", Glyph = "\ue824" }, VerticalOptions = LayoutOptions.Center };
                // FindAncestor walks up the visual tree to the TaskFormPage and uses its binding
                // context, so the command comes from the page rather than the comment item.
                view4.SetBinding(ImageButton.CommandProperty, new Binding("BindingContext.DeleteTaskCommentAsyncCommand", source: new RelativeBindingSource(RelativeBindingSourceMode.FindAncestor, typeof(TaskFormPage))));
                // "." passes the whole comment item to the command as its parameter.
                view4.SetBinding(ImageButton.CommandParameterProperty, ".");
                view4.SetBinding(VisualElement.IsVisibleProperty, "IsDeleteVisible");
                view0.Children.Add(view4);
                view5.Children.Add(view0);

                var view6 = new Label();
                view6.SetBinding(Label.TextProperty, "Comment");
                view5.Children.Add(view6);

                var view7 = new Label { FontSize = Device.GetNamedSize(NamedSize.Micro, typeof(Label)), HorizontalOptions = LayoutOptions.EndAndExpand };
                view7.SetBinding(Label.TextProperty, "CreatedText");
                view7.SetDynamicResource(Label.TextColorProperty, "SecondaryTextColor");
                view5.Children.Add(view7);
                view.Content = view5;

                return view;
            }
        }
    }
}
