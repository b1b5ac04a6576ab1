// How the screen reads a window's views: one line per visible view a user sees or acts on, in layout order.
//   text view           its text (a clickable one: (text), tappable)
//   edit text           [hint] = text (a password as dots); `type` enters text, `tap` clicks it
//   button              (text); a check box, switch or radio button [x] text, `tap` toggles (checks) it
//   spinner             text ▾ (choices); `pick` chooses one
//   clickable layout    (the texts inside it), tappable, e.g. a list item or a tile; clickable views inside it follow
//   image               only when clickable: (image: its id)
//   web view            the page's text lines and <web: link> lines (Browser); `tap` follows a link
//   navigation drawer   hidden until opened; open, only its menu items show, tappable
//   pull-to-refresh     (refresh) before its content
// A view without text is named by its resource id (loginViaEmailButton).
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content.Res;
using Android.Support.Design.Widget;
using Android.Support.V4.Widget;
using Android.Views;
using Android.Webkit;
using Android.Widget;

namespace AndroidDevice
{
    internal sealed class Line
    {
        internal Line(string text, string name, int depth)
        {
            Text = text;
            Name = name ?? "";
            Depth = depth;
        }

        internal string Text { get; }
        internal string Name { get; }
        internal int Depth { get; }
        internal Action Tap { get; set; }
        internal Action<string> Type { get; set; }
        internal Action<string> Pick { get; set; }
        internal View View { get; set; }
    }

    internal sealed class ScreenWalker
    {
        readonly List<Line> lines;

        internal ScreenWalker(List<Line> lines) => this.lines = lines;

        internal static string IdName(View view) => view.Id == 0 ? null : PackagedResources.NameOf(view.Id);

        internal void Walk(View view, int depth)
        {
            if (view == null || view.Visibility != ViewStates.Visible)
                return;
            switch (view)
            {
                case WebView web:
                    WalkPage(web, depth);
                    return;
                case EditText edit:
                    var shown = edit.TransformationMethod is Android.Text.Method.PasswordTransformationMethod ? new string('•', edit.Text.Length) : edit.Text;
                    var field = edit.Hint ?? IdName(edit) ?? "text";
                    Add(new Line($"[{field}] = {shown}", field, depth)
                    {
                        View = edit,
                        Type = text => Enter(edit, text),
                        Tap = edit.HasClickHandlers ? () => edit.PerformClick() : null,
                    });
                    return;
                case CompoundButton check:
                    Add(new Line($"[{(check.Checked ? "x" : " ")}] {Name(check)}", Name(check), depth)
                    {
                        View = check,
                        Tap = () => { check.Checked = check is RadioButton || !check.Checked; check.PerformClick(); },
                    });
                    return;
                case Button button:
                    Add(new Line($"({Name(button)})", Name(button), depth) { View = button, Tap = () => button.PerformClick() });
                    return;
                case TextView text:
                    if (text.HasClickHandlers)
                        Add(new Line($"({Name(text)})", Name(text), depth) { View = text, Tap = () => text.PerformClick() });
                    else if (!string.IsNullOrWhiteSpace(text.Text))
                        Add(new Line(text.Text, text.Text, depth) { View = text });
                    return;
                case Spinner spinner:
                    var choices = Enumerable.Range(0, spinner.Adapter?.Count ?? 0).Select(i => spinner.Adapter.GetItem(i)?.ToString()).ToList();
                    var selected = spinner.SelectedItemPosition >= 0 && spinner.SelectedItemPosition < choices.Count ? choices[spinner.SelectedItemPosition] : "";
                    Add(new Line($"{selected} ▾ ({string.Join(" | ", choices)})", IdName(spinner), depth)
                    {
                        View = spinner,
                        Pick = item =>
                        {
                            var index = choices.FindIndex(c => string.Equals(c, item, StringComparison.OrdinalIgnoreCase));
                            if (index < 0)
                                throw new FormatException();
                            spinner.SetSelection(index);
                        },
                    });
                    return;
                case ImageView image:
                    if (image.HasClickHandlers)
                        Add(new Line($"(image: {IdName(image) ?? "image"})", IdName(image), depth) { View = image, Tap = () => image.PerformClick() });
                    return;
                case DrawerLayout drawer:
                    var navigation = Children(drawer).OfType<NavigationView>().ToList();
                    foreach (var child in Children(drawer).Where(c => drawer.IsDrawerOpen == navigation.Contains(c)))
                        Walk(child, depth);
                    return;
                case NavigationView menu:
                    foreach (var child in Children(menu))
                        Walk(child, depth);
                    foreach (var item in ((Menu)menu.Menu).Items.Where(i => i.IsVisible))
                        Add(new Line($"({item.Title})", item.Title, depth) { View = menu, Tap = () => menu.Select(item) });
                    return;
                case SwipeRefreshLayout refresh:
                    Add(new Line("(refresh)", "refresh", depth) { View = refresh, Tap = refresh.PullToRefresh });
                    foreach (var child in Children(refresh))
                        Walk(child, depth);
                    return;
                case ViewGroup group when group.HasClickHandlers:
                    var label = string.Join(" | ", Texts(group).Distinct());
                    if (label.Length == 0)
                        label = IdName(group) ?? group.GetType().Name;
                    Add(new Line($"({label})", label, depth) { View = group, Tap = () => group.PerformClick() });
                    foreach (var child in Children(group))
                        WalkControls(child, depth + 1);
                    return;
                case ViewGroup group:
                    foreach (var child in Children(group))
                        Walk(child, depth);
                    return;
                default:
                    if (view.HasClickHandlers)
                        Add(new Line($"({IdName(view) ?? view.GetType().Name})", IdName(view), depth) { View = view, Tap = () => view.PerformClick() });
                    return;
            }
        }

        // Inside a clickable layout: only what can be acted on apart from the layout (its texts are its label).
        void WalkControls(View view, int depth)
        {
            if (view == null || view.Visibility != ViewStates.Visible)
                return;
            if (view is EditText || view is Button || view is Spinner || view is WebView || view.HasClickHandlers)
                Walk(view, depth);
            else if (view is ViewGroup group)
                foreach (var child in Children(group))
                    WalkControls(child, depth);
        }

        void WalkPage(WebView web, int depth)
        {
            var document = Browser.Read(web);
            if (document == null)
                return;
            foreach (var item in document.Items)
                Add(item.IsLink
                    ? new Line($"<web: {item.Text}>", item.Text, depth) { View = web, Tap = () => Browser.Tap(web, item) }
                    : new Line(item.Text, item.Text, depth) { View = web });
        }

        void Add(Line line) => lines.Add(line);

        static string Name(TextView view) => !string.IsNullOrWhiteSpace(view.Text) ? view.Text : IdName(view) ?? view.GetType().Name;

        static IEnumerable<View> Children(ViewGroup group) => Enumerable.Range(0, group.ChildCount).Select(group.GetChildAt).ToList();

        // The texts a user reads in a layout: its visible, non-clickable text views.
        static IEnumerable<string> Texts(View view)
        {
            if (view.Visibility != ViewStates.Visible)
                yield break;
            if (view is TextView text && !(view is EditText) && !(view is Button))
            {
                if (!string.IsNullOrWhiteSpace(text.Text))
                    yield return text.Text.Trim();
            }
            else if (view is ViewGroup group)
                foreach (var child in Children(group).Where(c => !c.HasClickHandlers))
                    foreach (var t in Texts(child))
                        yield return t;
        }

        // The user's typing: the field gets the focus, its text, then loses the focus.
        static void Enter(EditText edit, string text)
        {
            edit.RequestFocus();
            edit.Text = text;
            edit.SetSelection(text.Length);
            edit.ClearFocus();
        }
    }
}
