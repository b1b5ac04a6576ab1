// Reads a page of the console device's screen: walks the visual tree (every element's logical children:
// layouts, ContentView, ScrollView, Frame, templates, custom views) and makes one line per visible element:
//   text                     a label
//   (text)                   something to tap: a button, an image button, an element with a tap gesture
//   [placeholder] = value    an entry, editor or search bar (passwords as *)
//   [x] switch, [ ] checkbox, (o) radio button, ~ loading ~ (a running activity indicator)
//   {title: selected}        a picker; {date: …}, {time: …}, {stepper: …}, {slider: …}
//   - item, * item           an item of a list or collection (* selected), its labels joined by " | ";
//                            buttons and other controls inside an item follow it, indented
//   # header                 a group or table section header
//   <web: address>           a web view; tapped, it shows the page it loaded (see Browser)
// A custom view (outside Xamarin.Forms, e.g. a stand-in control) is tappable when it has a public ICommand
// Command or a public SendClicked()/SendTapped(); a leaf custom view with a public string Text shows it and
// takes `type` when Text can be set.
// A map whose pins can be tapped (a custom view with Pins, each pin with SendTap()) shows a "(pin: label | address)" line
// per pin.
// A custom view (other than a label, button, input or picker) that a platform joined to the device draws with a
// renderer shows as that renderer draws it (Device.RendererLines), while the renderer draws anything.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows.Input;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace FormsDevice
{
    internal sealed class ScreenWalker
    {
        const int MaxItems = 200;
        static readonly ConditionalWeakTable<ItemsView, Dictionary<object, View>> ItemViews = new ConditionalWeakTable<ItemsView, Dictionary<object, View>>();
        readonly List<Line> lines;

        internal ScreenWalker(List<Line> lines) => this.lines = lines;

        internal sealed class Line
        {
            internal Line(Element element, string text, string name, int depth)
            {
                Element = element;
                Text = text;
                Name = name ?? "";
                Depth = depth;
            }

            internal Element Element { get; }

            internal string Text { get; }

            // What `tap <text>` matches.
            internal string Name { get; }

            internal int Depth { get; }

            internal Action Tap { get; set; }

            internal Action<string> Type { get; set; }

            internal Action<string> Pick { get; set; }
        }

        // absorbed: labels are already part of the line of a tappable element or list item above.
        internal void Walk(Element element, int depth, bool absorbed)
        {
            if (element is VisualElement visual && !visual.IsVisible)
                return;
            switch (element)
            {
                case Label label:
                    var text = TextOf(label);
                    if (HasTap(label))
                        Add(label, $"({text})", text, depth).Tap = () => Tap(label);
                    else if (!absorbed && text.Length > 0)
                        Add(label, text, text, depth);
                    foreach (var span in label.FormattedText?.Spans.Where(s => s.GestureRecognizers.OfType<TapGestureRecognizer>().Any()) ?? Enumerable.Empty<Span>())
                        Add(span, $"({span.Text})", span.Text, depth).Tap = () =>
                        {
                            foreach (var tap in span.GestureRecognizers.OfType<TapGestureRecognizer>().ToList())
                                tap.SendTapped(label);
                        };
                    return;
                case Button button:
                    var caption = string.IsNullOrEmpty(button.Text) ? ImageName(button.ImageSource) : button.Text;
                    Add(button, $"({caption}){Disabled(button)}", caption, depth).Tap = () => { button.SendPressed(); button.SendReleased(); button.SendClicked(); };
                    return;
                case ImageButton imageButton:
                    var image = ImageName(imageButton.Source);
                    Add(imageButton, $"({image}){Disabled(imageButton)}", image, depth).Tap = () => { imageButton.SendPressed(); imageButton.SendReleased(); imageButton.SendClicked(); };
                    return;
                case SearchBar search:
                    AddInput(search, search.Placeholder, search.Text, false, depth, ((ISearchBarController)search).OnSearchButtonPressed);
                    return;
                case Entry entry:
                    AddInput(entry, entry.Placeholder, entry.Text, entry.IsPassword, depth, ((IEntryController)entry).SendCompleted);
                    return;
                case Editor editor:
                    AddInput(editor, editor.Placeholder, editor.Text, false, depth, ((IEditorController)editor).SendCompleted);
                    return;
                case Switch toggle:
                    Add(toggle, $"[{(toggle.IsToggled ? "x" : " ")}] switch{Disabled(toggle)}", "switch", depth).Tap = () => Set(toggle, Switch.IsToggledProperty, !toggle.IsToggled);
                    return;
                case CheckBox check:
                    Add(check, $"[{(check.IsChecked ? "x" : " ")}] checkbox{Disabled(check)}", "checkbox", depth).Tap = () => Set(check, CheckBox.IsCheckedProperty, !check.IsChecked);
                    return;
                case RadioButton radio:
                    var content = radio.Content is View view ? LabelsOf(view) : radio.Content?.ToString() ?? "";
                    Add(radio, $"({(radio.IsChecked ? "o" : " ")}) {content}{Disabled(radio)}", content, depth).Tap = () => Set(radio, RadioButton.IsCheckedProperty, true);
                    return;
                case Picker picker:
                    Add(picker, $"{{{picker.Title}: {(picker.SelectedIndex >= 0 && picker.SelectedIndex < picker.Items.Count ? picker.Items[picker.SelectedIndex] : "")}}}{Disabled(picker)}", picker.Title, depth).Pick = choice =>
                    {
                        var index = IndexOf(picker.Items, choice);
                        if (index < 0)
                            Screen.Print($"!! {picker.Title} has no {choice}; it has: {string.Join(" | ", picker.Items)}");
                        else
                            Focused(picker, () => Set(picker, Picker.SelectedIndexProperty, index));
                    };
                    return;
                case DatePicker date:
                    Add(date, $"{{date: {date.Date.ToString(string.IsNullOrEmpty(date.Format) ? "d" : date.Format, CultureInfo.CurrentCulture)}}}{Disabled(date)}", "date", depth).Pick =
                        value => Focused(date, () => Set(date, DatePicker.DateProperty, DateTime.Parse(value, CultureInfo.CurrentCulture).Date));
                    return;
                case TimePicker time:
                    Add(time, $"{{time: {time.Time:hh\\:mm}}}{Disabled(time)}", "time", depth).Pick =
                        value => Focused(time, () => Set(time, TimePicker.TimeProperty, TimeSpan.Parse(value, CultureInfo.InvariantCulture)));
                    return;
                case Stepper stepper:
                    Add(stepper, $"{{stepper: {stepper.Value.ToString(CultureInfo.InvariantCulture)}}}{Disabled(stepper)}", "stepper", depth).Type =
                        value => Set(stepper, Stepper.ValueProperty, double.Parse(value, CultureInfo.InvariantCulture));
                    return;
                case Slider slider:
                    Add(slider, $"{{slider: {slider.Value.ToString(CultureInfo.InvariantCulture)}}}{Disabled(slider)}", "slider", depth).Type =
                        value => Set(slider, Slider.ValueProperty, double.Parse(value, CultureInfo.InvariantCulture));
                    return;
                case ActivityIndicator spinner:
                    if (spinner.IsRunning)
                        Add(spinner, "~ loading ~", "loading", depth);
                    return;
                case ProgressBar progress:
                    Add(progress, $"[progress {progress.Progress.ToString("P0", CultureInfo.InvariantCulture)}]", "progress", depth);
                    return;
                case View rendered when rendered.GetType().Assembly != typeof(View).Assembly && Device.RendererLines?.Invoke(rendered)?.ToList() is { Count: > 0 } drawn:
                    foreach (var (drawnText, tap, type, pick) in drawn)
                    {
                        var drawnLine = Add(rendered, drawnText, drawnText, depth);
                        (drawnLine.Tap, drawnLine.Type, drawnLine.Pick) = (tap, type, pick);
                    }
                    return;
                case View web when WebText(web) is string source:
                    var page = Add(web, $"<web: {source}>", source, depth);
                    if (web is WebView { Source: UrlWebViewSource } webView)
                        page.Tap = () => Browser.Show(webView);
                    return;
                case ListView list:
                    WalkList(list, depth);
                    return;
                case ItemsView items:
                    WalkItems(items, depth);
                    return;
                case TableView table:
                    WalkTable(table, depth);
                    return;
                case RefreshView refresh:
                    Add(refresh, refresh.IsRefreshing ? "~ refreshing ~" : "(refresh)", "refresh", depth).Tap = () => Set(refresh, RefreshView.IsRefreshingProperty, true);
                    break;
                case Image picture when HasTap(picture):
                    var name = ImageName(picture.Source);
                    Add(picture, $"({name})", name, depth).Tap = () => Tap(picture);
                    return;
                case View map when map.GetType().GetProperty("Pins")?.GetValue(map) is IEnumerable pins && map.GetType().GetProperty("Pins").PropertyType.GenericTypeArguments.FirstOrDefault()?.GetMethod("SendTap", Type.EmptyTypes) is System.Reflection.MethodInfo sendTap:
                    foreach (var pin in pins.Cast<object>().ToList())
                    {
                        var pinText = string.Join(" | ", new[] { "Label", "Address" }.Select(p => pin.GetType().GetProperty(p)?.GetValue(pin) as string).Where(t => !string.IsNullOrEmpty(t)));
                        Add(map, $"(pin: {pinText})", pinText, depth).Tap = () => sendTap.Invoke(pin, null);
                    }
                    return;
                case View custom when custom.GetType().Assembly != typeof(View).Assembly && CustomTap(custom) is Action tapCustom:
                    var customText = CustomText(custom) is string { Length: > 0 } ownText ? ownText : LabelsOf(custom);
                    Add(custom, $"({customText}){Disabled(custom)}", customText, depth).Tap = tapCustom;
                    WalkChildren(custom, depth, true);
                    return;
                case View custom when custom.GetType().Assembly != typeof(View).Assembly && Children(custom).Count == 0 && CustomText(custom) is string customLabel:
                    var setter = custom.GetType().GetProperty("Text");
                    var line = Add(custom, setter.CanWrite ? $"[{custom.GetType().GetProperty("Placeholder")?.GetValue(custom)}] = {customLabel}" : customLabel, customLabel, depth);
                    if (setter.CanWrite)
                        line.Type = value => Focused(custom, () => setter.SetValue(custom, value));
                    if (HasTap(custom))
                        line.Tap = () => Tap(custom);
                    return;
                case View tappable when HasTap(tappable):
                    var labels = LabelsOf(tappable);
                    Add(tappable, $"({labels})", labels, depth).Tap = () => Tap(tappable);
                    WalkChildren(tappable, depth, true);
                    return;
            }
            WalkChildren(element, depth, absorbed);
        }

        // What a web view shows (a WebView, or an app's own web view with a WebViewSource Source, which its
        // platform renderer would draw): the address, or the page's text without its head and tags.
        static string WebText(Element element)
        {
            var source = element is WebView web ? web.Source : element.GetType().GetProperty("Source")?.GetValue(element) as WebViewSource;
            if (source == null)
                return element is WebView ? element.GetType().GetProperty("Uri")?.GetValue(element) as string ?? "" : null;
            if (source is UrlWebViewSource url)
                return url.Url;
            // A page holding a form to post is shown as written, its fields with it; any other page as its text.
            if (((HtmlWebViewSource)source).Html?.Contains("<form", StringComparison.OrdinalIgnoreCase) == true)
                return "html: " + ((HtmlWebViewSource)source).Html;
            var html = System.Text.RegularExpressions.Regex.Replace(((HtmlWebViewSource)source).Html ?? "", "(?s)<(head|script|style)[^>]*>.*?</\\1>", " ");
            return System.Text.RegularExpressions.Regex.Replace(System.Net.WebUtility.HtmlDecode(System.Text.RegularExpressions.Regex.Replace(html, "<[^>]*>", " ")), "\\s+", " ").Trim();
        }

        internal static string ImageName(ImageSource source) => source switch
        {
            FileImageSource file => file.File,
            UriImageSource uri => uri.Uri?.ToString(),
            FontImageSource font => "icon",
            null => "image",
            _ => "image",
        };

        void WalkChildren(Element element, int depth, bool absorbed)
        {
            foreach (var child in Children(element))
                Walk(child, depth, absorbed);
        }

        static IReadOnlyList<Element> Children(Element element) => ((IElementController)element).LogicalChildren;

        Line Add(Element element, string text, string name, int depth)
        {
            var line = new Line(element, text.Replace("\r", "").Replace("\n", " / "), name, depth);
            lines.Add(line);
            return line;
        }

        void AddInput(InputView input, string placeholder, string text, bool password, int depth, Action done)
        {
            var shownText = password ? new string('*', text?.Length ?? 0) : text;
            var line = Add(input, $"[{placeholder}] = {shownText}{Disabled(input)}", placeholder ?? "", depth);
            line.Tap = done;
            line.Type = value => Focused(input, () =>
                Set(input, InputView.TextProperty, input.MaxLength >= 0 && value.Length > input.MaxLength ? value.Substring(0, input.MaxLength) : value));
        }

        // ListView: its cells as Forms makes them for the platform, tapped as a platform does.
        void WalkList(ListView list, int depth)
        {
            WalkHeader(list.Header, depth);
            if (list.IsPullToRefreshEnabled)
                Add(list, list.IsRefreshing ? "~ refreshing ~" : "(refresh)", "refresh", depth).Tap = list.BeginRefresh;
            var cells = ((ITemplatedItemsView<Cell>)list).TemplatedItems;
            var count = 0;
            if (list.IsGroupingEnabled)
            {
                for (var g = 0; g < cells.Count && count < MaxItems; g++)
                {
                    var group = cells.GetGroup(g);
                    if (group.HeaderContent != null)
                        Add(group.HeaderContent, $"# {CellText(group.HeaderContent)}", CellText(group.HeaderContent), depth);
                    // A header whose view has a tap gesture (a group that opens and closes) is tapped as on a phone.
                    if (group.HeaderContent is ViewCell { View: { } headerView } && HasTap(headerView))
                        lines[^1].Tap = () => Tap(headerView);
                    for (var i = 0; i < group.Count && count++ < MaxItems; i++)
                    {
                        int groupIndex = g, index = i;
                        AddCell(list, group[i], depth, () => list.NotifyRowTapped(groupIndex, index, group[index]));
                    }
                }
            }
            else
            {
                for (var i = 0; i < cells.Count && count++ < MaxItems; i++)
                {
                    var index = i;
                    AddCell(list, cells[i], depth, () => list.NotifyRowTapped(index, cells[index]));
                }
            }
            More(list, depth, count, cells.Count);
            WalkHeader(list.Footer, depth);
        }

        void AddCell(Element owner, Cell cell, int depth, Action tapped)
        {
            var selected = owner is ListView list && list.SelectedItem != null && Equals(list.SelectedItem, cell.BindingContext);
            var text = CellText(cell);
            var line = Add(cell, $"{(selected ? "*" : "-")} {text}", text, depth);
            switch (cell)
            {
                case SwitchCell switchCell:
                    line.Tap = () => Set(switchCell, SwitchCell.OnProperty, !switchCell.On);
                    break;
                case EntryCell entryCell:
                    line.Tap = entryCell.SendCompleted;
                    line.Type = value => Set(entryCell, EntryCell.TextProperty, value);
                    break;
                case ViewCell viewCell when viewCell.View != null:
                    Enable(viewCell.View);
                    line.Tap = HasTap(viewCell.View) ? () => Tap(viewCell.View) : tapped;
                    // A cell whose view is a single control (an entry in a table's cell): the control itself.
                    if (Children(viewCell.View).Count == 0)
                        Walk(viewCell.View, depth + 1, true);
                    WalkChildren(viewCell.View, depth + 1, true);
                    break;
                default:
                    line.Tap = tapped;
                    break;
            }
        }

        static string CellText(Cell cell) => cell switch
        {
            TextCell text => string.IsNullOrEmpty(text.Detail) ? text.Text ?? "" : $"{text.Text} | {text.Detail}",
            SwitchCell toggle => $"[{(toggle.On ? "x" : " ")}] {toggle.Text}",
            EntryCell entry => $"{entry.Label} [{entry.Placeholder}] = {entry.Text}",
            ViewCell view when view.View != null => LabelsOf(view.View),
            _ => cell?.BindingContext?.ToString() ?? "",
        };

        // CollectionView and CarouselView: each item's view made from the item template and kept while the item is shown.
        void WalkItems(ItemsView items, int depth)
        {
            if (items is StructuredItemsView structured)
                WalkHeader(structured.Header, depth);
            var source = items.ItemsSource?.Cast<object>().ToList() ?? new List<object>();
            var views = ItemViews.GetOrCreateValue(items);
            var kept = new Dictionary<object, View>(ReferenceEqualityComparer.Instance);
            var count = 0;
            if (items is GroupableItemsView { IsGrouped: true } grouped)
            {
                foreach (var group in source)
                {
                    var header = ItemView(items, grouped.GroupHeaderTemplate, group, views, kept);
                    var headerText = header != null ? LabelsOf(header) : group?.ToString() ?? "";
                    Add(items, $"# {headerText}", headerText, depth);
                    foreach (var item in (group as IEnumerable)?.Cast<object>() ?? Enumerable.Empty<object>())
                        if (count++ < MaxItems)
                            AddItem(items, item, depth, views, kept);
                }
            }
            else
            {
                foreach (var item in source.Take(MaxItems))
                    AddItem(items, item, depth, views, kept);
                count = source.Count;
            }
            More(items, depth, Math.Min(count, MaxItems), count);
            views.Clear();
            foreach (var pair in kept)
                views[pair.Key] = pair.Value;
            if (source.Count == 0 && items.EmptyView is string empty)
                Add(items, empty, empty, depth);
            else if (source.Count == 0 && items.EmptyView is View emptyView)
                Walk(emptyView, depth, false);
            if (items is StructuredItemsView withFooter)
                WalkHeader(withFooter.Footer, depth);
        }

        void AddItem(ItemsView items, object item, int depth, Dictionary<object, View> views, Dictionary<object, View> kept)
        {
            var view = ItemView(items, items.ItemTemplate, item, views, kept);
            var text = view != null ? LabelsOf(view) : item?.ToString() ?? "";
            var selectable = items as SelectableItemsView;
            var selected = selectable != null && item != null && (Equals(selectable.SelectedItem, item) || selectable.SelectedItems?.Contains(item) == true)
                || items is CarouselView carousel && Equals(carousel.CurrentItem, item);
            var line = Add(items, $"{(selected ? "*" : "-")} {text}", text, depth);
            if (view != null && HasTap(view))
                line.Tap = () => Tap(view);
            else if (selectable?.SelectionMode == SelectionMode.Single)
                line.Tap = () => selectable.SelectedItem = item;
            else if (selectable?.SelectionMode == SelectionMode.Multiple)
                line.Tap = () =>
                {
                    if (!selectable.SelectedItems.Remove(item))
                        selectable.SelectedItems.Add(item);
                };
            else if (items is CarouselView current)
                line.Tap = () =>
                {
                    // As a swipe to the item: the carousel moves to its position (PositionChanged), then it is current.
                    current.Position = items.ItemsSource.Cast<object>().ToList().IndexOf(item);
                    current.CurrentItem = item;
                };
            if (view != null)
                WalkChildren(view, depth + 1, true);
        }

        static View ItemView(ItemsView items, DataTemplate template, object item, Dictionary<object, View> views, Dictionary<object, View> kept)
        {
            if (template == null || item == null)
                return null;
            if (!views.TryGetValue(item, out var view))
            {
                if (template is DataTemplateSelector selector)
                    template = selector.SelectTemplate(item, items);
                view = template?.CreateContent() as View;
                if (view == null)
                    return null;
                view.BindingContext = item;
                view.Parent = items;
                Enable(view);
            }
            kept[item] = view;
            return view;
        }

        void WalkTable(TableView table, int depth)
        {
            foreach (var section in table.Root ?? Enumerable.Empty<TableSection>())
            {
                if (!string.IsNullOrEmpty(section.Title))
                    Add(table, $"# {section.Title}", section.Title, depth);
                foreach (var cell in section)
                    AddCell(table, cell, depth, () => typeof(Cell).GetMethod("OnTapped", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Public)?.Invoke(cell, null));
            }
        }

        void WalkHeader(object header, int depth)
        {
            if (header is View view)
                Walk(view, depth, false);
            else if (header is string text && text.Length > 0)
                Add(null, text, text, depth);
        }

        void More(Element owner, int depth, int shownCount, int total)
        {
            if (total > shownCount)
                Add(owner, $"… {total - shownCount} more", "more", depth);
        }

        static string TextOf(Label label) =>
            label.FormattedText != null ? string.Concat(label.FormattedText.Spans.Select(s => s.Text)) : label.Text ?? "";

        // The visible labels under an element, joined; an image's name when there are none.
        internal static string LabelsOf(Element element)
        {
            var texts = new List<string>();
            void Collect(Element e)
            {
                if (e is VisualElement { IsVisible: false })
                    return;
                if (e is Label label && TextOf(label).Length > 0)
                    texts.Add(TextOf(label).Replace("\n", " / "));
                else if (WebText(e) is { Length: > 0 } webText)
                    texts.Add(webText);
                else if (e is ItemsView || e is ListView)
                    return;
                else if (e.GetType().Assembly != typeof(View).Assembly && Children(e).Count == 0 && CustomText(e) is string text)
                    texts.Add(text);
                foreach (var child in Children(e))
                    Collect(child);
            }
            Collect(element);
            if (texts.Count > 0)
                return string.Join(" | ", texts);
            return element is Image image ? ImageName(image.Source)
                : FindImage(element) is Image inner ? ImageName(inner.Source)
                : element.AutomationId ?? element.ClassId ?? element.StyleId ?? element.GetType().Name;
        }

        internal static void Enable(Element element)
        {
            if (element is VisualElement visual)
            {
                if (!visual.IsPlatformEnabled)
                {
                    NativeViews.Attach(visual);
                    Device.OnElementShown(visual);
                }
                visual.IsPlatformEnabled = true;
            }
            foreach (var child in Children(element))
                Enable(child);
        }

        static Image FindImage(Element element) =>
            element as Image ?? Children(element).Select(FindImage).FirstOrDefault(i => i != null);

        static bool HasTap(View view) => view.GestureRecognizers.Any(g => g is TapGestureRecognizer || g is ClickGestureRecognizer);

        static void Tap(View view)
        {
            foreach (var gesture in view.GestureRecognizers.ToList())
            {
                // One tap: a recognizer that needs more taps (a double tap) does not fire.
                if (gesture is TapGestureRecognizer tap && tap.NumberOfTapsRequired <= 1)
                    tap.SendTapped(view);
                else if (gesture is ClickGestureRecognizer click)
                    click.SendClicked(view, ButtonsMask.Primary);
            }
        }

        static Action CustomTap(View view)
        {
            var type = view.GetType();
            if (type.GetProperty("Command")?.GetValue(view) is ICommand command)
            {
                var parameter = type.GetProperty("CommandParameter")?.GetValue(view);
                return () =>
                {
                    if (command.CanExecute(parameter))
                        command.Execute(parameter);
                };
            }
            var method = type.GetMethod("SendClicked", Type.EmptyTypes) ?? type.GetMethod("SendTapped", Type.EmptyTypes);
            return method == null ? null : () => method.Invoke(view, null);
        }

        static string CustomText(Element element) =>
            element.GetType().GetProperty("Text")?.PropertyType == typeof(string) ? element.GetType().GetProperty("Text").GetValue(element) as string ?? "" : null;

        static string Disabled(VisualElement element) => element.IsEnabled ? "" : " (disabled)";

        static int IndexOf(IList<string> items, string choice)
        {
            var index = items.ToList().FindIndex(i => string.Equals(i, choice, StringComparison.OrdinalIgnoreCase));
            return index >= 0 ? index : items.ToList().FindIndex(i => i != null && i.StartsWith(choice, StringComparison.OrdinalIgnoreCase));
        }

        // Sets a value as a platform renderer does, keeping the element's bindings.
        static void Set(Element element, BindableProperty property, object value) => ((IElementController)element).SetValueFromRenderer(property, value);

        // Input goes to a focused element: Focused, the change, then Unfocused, as when the user moves on.
        static void Focused(VisualElement element, Action change)
        {
            ((IVisualElementController)element).SetValueFromRenderer(VisualElement.IsFocusedPropertyKey, true);
            try
            {
                change();
            }
            finally
            {
                ((IVisualElementController)element).SetValueFromRenderer(VisualElement.IsFocusedPropertyKey, false);
            }
        }
    }
}
