/*
 * Builds, in code, the visual tree for one task row: a horizontal stack holding a title and
 * project block, a finish button and a collaborator initials avatar, each bound to properties of
 * the row's binding context. LoadDataTemplate creates and returns that root. FindReference
 * resolves a named element and FindStaticResource resolves a keyed resource, both by walking
 * parentValues in order. The resource lookup falls back to the application's resources, and both
 * helpers return null when nothing matches.
 */
using Syncfusion.XForms.AvatarView;
using Syncfusion.XForms.Border;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace MobileApp.TaskViews
{
    public partial class HomePage : ContentPage
    {
        private sealed partial class kh
        {
            internal object LoadDataTemplate()
            {
                var rowLayout = new StackLayout();
                // Gives each row its own name scope, so names registered inside one row cannot
                // clash with another row's or with the page's.
                NameScope.SetNameScope(rowLayout, new NameScope());
                rowLayout.Orientation = StackOrientation.Horizontal;
                rowLayout.Padding = new Thickness(0d, 3d);

                var textLayout = new StackLayout();

                var titleLabel = new Label();
                titleLabel.SetBinding(Label.TextProperty, "Title");
                titleLabel.MaxLines = 1;
                titleLabel.LineBreakMode = LineBreakMode.TailTruncation;
                textLayout.Children.Add(titleLabel);

                var projectLabel = new Label();
                projectLabel.FontSize = Device.GetNamedSize(NamedSize.Micro, projectLabel);
                projectLabel.LineBreakMode = LineBreakMode.TailTruncation;
                projectLabel.MaxLines = 1;
                // The negative top margin pulls the project line up under the title, tightening
                // the two-line text block.
                projectLabel.Margin = new Thickness(0d, -8d, 0d, 0d);
                projectLabel.SetBinding(Label.TextProperty, "ProjectName");
                // A dynamic resource rather than a fixed colour, so a later change to
                // SecondaryTextColor in the resources repaints existing rows.
                projectLabel.SetDynamicResource(Label.TextColorProperty, "SecondaryTextColor");
                textLayout.Children.Add(projectLabel);

                rowLayout.Children.Add(textLayout);

                var finishButton = new ImageButton();
                finishButton.SetDynamicResource(ImageButton.BorderColorProperty, "SecondaryTextColor");
                // The command belongs to the page's context, not the row item. The binding's
                // source is the element named "Home", found through the enclosing name scopes, and
                // its BindingContext is read from there.
                finishButton.SetBinding(ImageButton.CommandProperty, new Binding("BindingContext.FinishTaskAsyncCommand", source: FindReference("Home")));
                // The path "." passes the row's own item as the parameter, which tells the shared
                // command which task to finish.
                finishButton.SetBinding(ImageButton.CommandParameterProperty, ".");
                finishButton.CornerRadius = 5;
                finishButton.HeightRequest = 25d;
                // EndAndExpand on both the button and the avatar pushes them to the right of the
                // text block.
                finishButton.HorizontalOptions = LayoutOptions.EndAndExpand;
                finishButton.SetBinding(VisualElement.IsVisibleProperty, "IsPersonalCheckVisible");
                // A missing key yields null, which leaves the default style. A resource under this
                // key that is not a Style makes the cast throw.
                finishButton.Style = (Style)FindStaticResource("FinishTaskImageButtonStyle");
                finishButton.VerticalOptions = LayoutOptions.CenterAndExpand;
                finishButton.WidthRequest = 25d;

                var finishIcon = new FontImageSource();
                finishIcon.SetDynamicResource(FontImageSource.ColorProperty, "SecondaryTextColor");
                finishIcon.FontFamily = "icons";
                finishIcon.Glyph = "\ue823";
                finishButton.Source = finishIcon;

                rowLayout.Children.Add(finishButton);

                var collaboratorAvatar = new SfAvatarView();
                // Shows two initials taken from UserFullName instead of an image.
                collaboratorAvatar.SetValue(SfAvatarView.ContentTypeProperty, ContentType.Initials);
                collaboratorAvatar.SetValue(SfAvatarView.InitialsTypeProperty, InitialsType.DoubleCharacter);
                collaboratorAvatar.SetBinding(SfAvatarView.AvatarNameProperty, "UserFullName");
                collaboratorAvatar.SetDynamicResource(SfBorder.BorderColorProperty, "PrimaryColor");
                collaboratorAvatar.HorizontalOptions = LayoutOptions.EndAndExpand;
                collaboratorAvatar.SetDynamicResource(SfAvatarView.InitialsColorProperty, "PrimaryColor");
                collaboratorAvatar.SetBinding(VisualElement.IsVisibleProperty, "IsCollaboratorInitialsVisible");
                collaboratorAvatar.WidthRequest = 25d;
                collaboratorAvatar.SetValue(SfAvatarView.FontSizeProperty, Device.GetNamedSize(NamedSize.Micro, collaboratorAvatar));
                collaboratorAvatar.HeightRequest = 25d;
                collaboratorAvatar.SetValue(SfAvatarView.CornerRadiusProperty, new Thickness(5d));
                collaboratorAvatar.BackgroundColor = Color.Transparent;

                rowLayout.Children.Add(collaboratorAvatar);

                return rowLayout;
            }

            private object FindReference(string name)
            {
                // Parents are tried in order, and the first name scope that knows the name wins.
                foreach (var parent in parentValues)
                {
                    if (parent is BindableObject bindable && NameScope.GetNameScope(bindable) is INameScope scope)
                    {
                        var found = scope.FindByName(name);
                        if (found != null)
                            return found;
                    }
                }
                return null;
            }

            private object FindStaticResource(string key)
            {
                foreach (var parent in parentValues)
                {
                    // Element-level dictionaries are checked before the application's, so a nearer
                    // definition of the same key overrides a global one.
                    if (parent is VisualElement element && element.Resources != null && element.Resources.TryGetValue(key, out var value))
                        return value;
                }
                // If Application.Current or its Resources is null, the lookup falls through to
                // null.
                var application = global::Xamarin.Forms.Application.Current;
                if (application?.Resources != null && application.Resources.TryGetValue(key, out var appValue))
                    return appValue;
                return null;
            }
        }
    }
}
