// The console device's screen. After each command it prints the page on top (the top popup, else the top modal,
// else the main page, down through the navigation stack's top, the current tab and the flyout's detail, or the
// flyout while it is open): a title line, then one numbered line per visible element (see ScreenWalker),
// then any dialog waiting for an answer.
// Commands, one a line on the input (end of input = quit):
//   tap N | tap <text>    button, tappable element, list item, toolbar item, tab, switch/check box (toggles),
//                         entry/search bar (presses return/search), (refresh) of a list
//   type N <text>         types into an entry, editor or search bar (focus, text, unfocus); sets a stepper,
//                         slider, date or time picker
//   pick N <item>         chooses an item of a picker (also dates and times)
//   back                  the back button: cancels a dialog, closes a popup or the flyout, pops the page
//   answer <text>         answers the dialog shown: one of its buttons, or the text typed into a prompt
//   show                  prints the screen again
//   wait [ms]             lets the app run for a while (default 1000 ms)
//   push <text|json>      a push notification reaches the device (Device.PushReceived)
//   network on|off        switches the network (Connectivity)
//   locate <lat> <lon>    sets the GPS fix (Geolocation)
//   quit
// Xamarin.Forms' DisplayAlert, DisplayActionSheet and DisplayPromptAsync reach the screen through the
// MessagingCenter messages Forms sends to the platform; the Xamarin.Essentials stand-in's dialogs and lines, and
// a host's own, come through Screen.Ask and Screen.Print.
// The screen waits after a command until the app is idle: no queued work, no async handler, timer, HTTP
// request or work on a worker thread under way, for FORMSDEVICE_QUIET_MS (150 ms), at most FORMSDEVICE_WAIT_MS
// (10 s), or until a dialog waits for an answer.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace FormsDevice
{
    public static class Screen
    {
        static readonly object Subscriber = new object();
        static readonly List<Dialog> Dialogs = new List<Dialog>();
        static readonly HashSet<Page> LaidOut = new HashSet<Page>();
        static readonly TimeSpan Quiet = Setting("FORMSDEVICE_QUIET_MS", 150);
        static readonly TimeSpan MaxWait = Setting("FORMSDEVICE_WAIT_MS", 10000);
        static TextWriter output;
        static Application app;
        static List<Page> appeared = new List<Page>();
        static List<ScreenWalker.Line> shown = new List<ScreenWalker.Line>();
        static bool quitting, waitingForCommand;

        // Shows the app until quit or the end of the input. Call on the thread that called Device.Init.
        public static void Run(Application app, TextReader input, TextWriter output)
        {
            var loop = Device.Loop ?? throw new InvalidOperationException("FormsDevice.Device.Init must be called before the App is created.");
            Screen.app = app ?? throw new ArgumentNullException(nameof(app));
            Screen.output = output ?? throw new ArgumentNullException(nameof(output));
            quitting = false;
            appeared = new List<Page>();
            shown = new List<ScreenWalker.Line>();
            Dialogs.Clear();
            LaidOut.Clear();
            var commands = new ConcurrentQueue<string>();
            MessagingCenter.Subscribe<Page, AlertArguments>(Subscriber, Page.AlertSignalName, (page, a) => Show(new Dialog(a.Title, a.Message,
                new[] { a.Accept, a.Cancel }.Where(b => b != null).ToArray(), false, answer => a.SetResult(answer != null && answer == a.Accept))));
            MessagingCenter.Subscribe<Page, ActionSheetArguments>(Subscriber, Page.ActionSheetSignalName, (page, a) => Show(new Dialog(a.Title, null,
                (a.Buttons ?? Enumerable.Empty<string>()).Concat(new[] { a.Destruction, a.Cancel }).Where(b => b != null).ToArray(), false, answer => a.SetResult(answer ?? a.Cancel))));
            MessagingCenter.Subscribe<Page, PromptArguments>(Subscriber, Page.PromptSignalName, (page, a) => Show(new Dialog(a.Title,
                a.Message + (string.IsNullOrEmpty(a.Placeholder) ? "" : $" [{a.Placeholder}]") + (string.IsNullOrEmpty(a.InitialValue) ? "" : $" = {a.InitialValue}"),
                Array.Empty<string>(), true, answer => a.SetResult(answer == null || a.MaxLength < 0 || answer.Length <= a.MaxLength ? answer : answer.Substring(0, a.MaxLength)))));
            app.PropertyChanged += ReplaceScreen;
            loop.AfterEach = FollowPages;
            loop.OnError = e => Print($"!! {e.GetType().Name}: {e.Message}{Environment.NewLine}{e.StackTrace}");
            var reader = new Thread(() =>
            {
                string line;
                while ((line = input.ReadLine()) != null)
                {
                    commands.Enqueue(line);
                    loop.Wake();
                }
                commands.Enqueue(null);
                loop.Wake();
            }) { IsBackground = true, Name = "FormsDevice input" };
            try
            {
                Guard(app.SendStart);
                Guard(FollowPages);
                // Without the app's context: the device's input is no work of the app.
                reader.UnsafeStart();
                while (true)
                {
                    Settle(loop);
                    if (quitting)
                        break;
                    Guard(ShowScreen);
                    var line = NextCommand(loop, commands);
                    if (line == null)
                        break;
                    lock (Subscriber)
                        output.WriteLine($"> {line}");
                    Guard(() => Execute(line.Trim(), loop));
                    Guard(FollowPages);
                    loop.LastActivity = loop.Now;
                }
                quitting = false;
                Guard(Screen.app.SendSleep);
                Settle(loop);
            }
            finally
            {
                MessagingCenter.Unsubscribe<Page, AlertArguments>(Subscriber, Page.AlertSignalName);
                MessagingCenter.Unsubscribe<Page, ActionSheetArguments>(Subscriber, Page.ActionSheetSignalName);
                MessagingCenter.Unsubscribe<Page, PromptArguments>(Subscriber, Page.PromptSignalName);
                Screen.app.PropertyChanged -= ReplaceScreen;
                loop.AfterEach = null;
                output.Flush();
                Screen.output = null;
            }
        }

        // A line on the screen: what another app or the system shows (toasts, the browser, a share sheet …).
        public static void Print(string text)
        {
            lock (Subscriber)
                (output ?? Console.Out).WriteLine(text);
        }

        // A dialog of another library: the answer is the button chosen, or with no buttons the text typed;
        // null when the user goes back.
        public static Task<string> Ask(string title, string message, params string[] buttons)
        {
            var answered = new TaskCompletionSource<string>();
            var dialog = new Dialog(title, message, buttons ?? Array.Empty<string>(), buttons == null || buttons.Length == 0, answer => answered.TrySetResult(answer));
            if (Device.Loop == null)
                answered.SetResult(null);
            else
                Show(dialog);
            return answered.Task;
        }

        internal static void Quit() => quitting = true;

        // What the app throws is printed, as a crash report would be, and the device goes on.
        static void Guard(Action action)
        {
            try
            {
                action();
            }
            catch (Exception e)
            {
                Device.Loop.OnError(e);
            }
        }

        static TimeSpan Setting(string name, int milliseconds) =>
            TimeSpan.FromMilliseconds(int.TryParse(Environment.GetEnvironmentVariable(name), out var value) ? value : milliseconds);

        // Dialogs may be asked for from any thread; the screen keeps them on the main thread.
        static void Show(Dialog dialog)
        {
            if (Thread.CurrentThread != Device.Loop.Thread)
            {
                Device.Loop.Post(_ => Show(dialog), null);
                return;
            }
            Dialogs.Add(dialog);
            if (waitingForCommand && Dialogs.Count == 1)
                PrintDialog();
        }

        // Runs the app until it is idle (see the top of the file).
        internal static void Settle(MainLoop loop)
        {
            var start = loop.Now;
            while (!quitting)
            {
                loop.RunOne(TimeSpan.FromMilliseconds(20));
                if ((Dialogs.Count > 0 || !loop.Busy) && !loop.ActivityQueued && loop.Now - loop.LastActivity >= Quiet)
                    return;
                if (loop.Now - start >= MaxWait)
                {
                    Print($"(the app is still busy after {MaxWait.TotalSeconds:0} s)");
                    return;
                }
            }
        }

        static string NextCommand(MainLoop loop, ConcurrentQueue<string> commands)
        {
            waitingForCommand = true;
            try
            {
                string line;
                while (!commands.TryDequeue(out line))
                    loop.RunOne(TimeSpan.FromSeconds(1));
                return line;
            }
            finally
            {
                waitingForCommand = false;
            }
        }

        static void Execute(string line, MainLoop loop)
        {
            var parts = line.Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
            var verb = parts.Length > 0 ? parts[0].ToLowerInvariant() : "show";
            var rest = parts.Length > 1 ? parts[1].Trim() : "";
            if (Dialogs.Count > 0 && (verb == "tap" || verb == "type" || verb == "pick"))
            {
                Print("!! a dialog is open: answer it or go back");
                return;
            }
            switch (verb)
            {
                case "show":
                    break;
                case "tap":
                    var target = Find(rest);
                    if (target == null)
                        Print($"!! nothing to tap: {rest}");
                    else if (target.Tap == null)
                        Print($"!! {target.Name} cannot be tapped");
                    else if (target.Element is VisualElement { IsEnabled: false })
                        Print($"!! {target.Name} is disabled");
                    else
                        target.Tap();
                    break;
                case "type":
                case "pick":
                    var args = rest.Split(' ', 2);
                    var field = int.TryParse(args[0], out var number) && number >= 1 && number <= shown.Count ? shown[number - 1] : null;
                    var value = args.Length > 1 ? args[1] : "";
                    var set = verb == "pick" ? field?.Pick ?? field?.Type : field?.Type ?? field?.Pick;
                    if (field == null)
                        Print($"!! no element {args[0]}");
                    else if (set == null)
                        Print($"!! {field.Name} takes no {(verb == "pick" ? "choice" : "text")}");
                    else if (field.Element is VisualElement { IsEnabled: false })
                        Print($"!! {field.Name} is disabled");
                    else
                    {
                        try
                        {
                            set(value);
                        }
                        catch (FormatException)
                        {
                            Print($"!! {field.Name} does not take {value}");
                        }
                    }
                    break;
                case "back":
                    Back();
                    break;
                case "answer":
                    Answer(rest);
                    break;
                case "wait":
                    var until = loop.Now + TimeSpan.FromMilliseconds(int.TryParse(rest, out var ms) ? ms : 1000);
                    while (loop.Now < until && !quitting)
                        loop.RunOne(until - loop.Now);
                    break;
                case "push":
                    try
                    {
                        Device.Push(rest.StartsWith("{", StringComparison.Ordinal)
                            ? JsonSerializer.Deserialize<Dictionary<string, JsonElement>>(rest).ToDictionary(p => p.Key, p => p.Value.ValueKind == JsonValueKind.String ? p.Value.GetString() : p.Value.GetRawText())
                            : new Dictionary<string, string> { ["body"] = rest });
                    }
                    catch (JsonException)
                    {
                        Print("!! push takes a text or a JSON object");
                    }
                    break;
                case "network":
                    Device.SetOnline(rest.Equals("on", StringComparison.OrdinalIgnoreCase));
                    break;
                case "locate":
                    var position = rest.Split(new[] { ' ', ',' }, StringSplitOptions.RemoveEmptyEntries);
                    if (position.Length == 2 && double.TryParse(position[0], NumberStyles.Float, CultureInfo.InvariantCulture, out var latitude)
                        && double.TryParse(position[1], NumberStyles.Float, CultureInfo.InvariantCulture, out var longitude))
                        Device.SetLocation(latitude, longitude);
                    else
                        Print("!! locate <latitude> <longitude>");
                    break;
                case "quit":
                    quitting = true;
                    break;
                default:
                    Print("!! commands: tap N|text, type N text, pick N item, back, answer text, show, wait [ms], push text, network on|off, locate lat lon, quit");
                    break;
            }
        }

        // A number of the last screen, else the first line whose text is the given one, starts with it or holds it,
        // tappable lines first.
        static ScreenWalker.Line Find(string what)
        {
            if (int.TryParse(what, out var number))
                return number >= 1 && number <= shown.Count ? shown[number - 1] : null;
            if (string.IsNullOrWhiteSpace(what))
                return null;
            var ordered = shown.OrderBy(l => l.Tap == null).ToList();
            return ordered.FirstOrDefault(l => string.Equals(l.Name, what, StringComparison.OrdinalIgnoreCase))
                ?? ordered.FirstOrDefault(l => l.Name.StartsWith(what, StringComparison.OrdinalIgnoreCase))
                ?? ordered.FirstOrDefault(l => l.Name.IndexOf(what, StringComparison.OrdinalIgnoreCase) >= 0);
        }

        static void Back()
        {
            if (Dialogs.Count > 0)
            {
                Complete(null);
                return;
            }
            var flyout = Chain(true).OfType<FlyoutPage>().LastOrDefault(f => f.IsPresented);
            if (flyout != null)
            {
                flyout.IsPresented = false;
                return;
            }
            var popup = Popups().LastOrDefault();
            if (popup != null)
            {
                if (!popup.SendBackButtonPressed() && popup.SendBackgroundClicked())
                    Observe(PopupNavigation.Instance.RemovePageAsync(popup));
                return;
            }
            var modals = app.NavigationProxy.ModalStack;
            if (modals.Count > 0)
            {
                if (!modals[modals.Count - 1].SendBackButtonPressed())
                    Observe(app.NavigationProxy.PopModalAsync());
            }
            else if (app.MainPage != null && !app.MainPage.SendBackButtonPressed())
                Print("(back on the first page: the app would close; ignored)");
        }

        // A new main page replaces the whole screen, the modal pages over the old one included, as a platform does.
        static void ReplaceScreen(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            var modals = app.NavigationProxy.ModalStack;
            for (var count = modals.Count; e.PropertyName == nameof(Application.MainPage) && count > 0; count--)
                Observe(app.NavigationProxy.PopModalAsync(false));
        }

        static void Answer(string text)
        {
            if (Dialogs.Count == 0)
            {
                Print("!! no dialog to answer");
                return;
            }
            var dialog = Dialogs[0];
            if (dialog.FreeText)
            {
                Complete(text);
                return;
            }
            var button = dialog.Buttons.FirstOrDefault(b => string.Equals(b, text, StringComparison.OrdinalIgnoreCase))
                ?? dialog.Buttons.SingleOrDefault(b => b.StartsWith(text, StringComparison.OrdinalIgnoreCase) && text.Length > 0);
            if (button == null)
                Print($"!! answer one of: {string.Join(" | ", dialog.Buttons)}");
            else
                Complete(button);
        }

        static void Complete(string answer)
        {
            var dialog = Dialogs[0];
            Dialogs.RemoveAt(0);
            dialog.Complete(answer);
        }

        static void Observe(Task task) => task.ContinueWith(t => Print($"!! {t.Exception.GetBaseException().Message}"), TaskContinuationOptions.OnlyOnFaulted);

        // The app's popups (Rg.Plugins.Popup), bottom first: a layer over its pages, which stay on screen below.
        static List<PopupPage> Popups() => PopupNavigation.Instance.PopupStack.Where(p => p.Parent == app).ToList();

        // The pages shown, outermost first: for the lifecycle every page on screen (a flyout page's flyout and
        // detail both, the popups over them), for printing the path down to the one page printed (the top popup).
        static List<Page> Chain(bool forPrint)
        {
            var chain = new List<Page>();
            void Add(Page page)
            {
                if (page == null)
                    return;
                chain.Add(page);
                if (page is IPageContainer<Page> container)
                    Add(container.CurrentPage);
                else if (page is FlyoutPage flyout)
                {
                    if (!forPrint || flyout.IsPresented)
                        Add(flyout.Flyout);
                    if (!forPrint || !flyout.IsPresented)
                        Add(flyout.Detail);
                }
            }
            if (app?.MainPage == null)
                return chain;
            var popups = Popups();
            if (!forPrint || popups.Count == 0)
            {
                var modals = app.NavigationProxy.ModalStack;
                Add(modals.Count > 0 ? modals[modals.Count - 1] : app.MainPage);
            }
            chain.AddRange(forPrint ? popups.TakeLast(1) : popups);
            return chain;
        }

        // Sends Appearing/Disappearing as pages come on and go off the screen, as a platform does, and gives
        // each top page the screen's size.
        static void FollowPages()
        {
            // An activity that loads another App (a notification opening the app anew) puts it on the screen, started
            // as its activity starts it.
            if (Application.Current != null && Application.Current != app)
            {
                app.PropertyChanged -= ReplaceScreen;
                app = Application.Current;
                app.PropertyChanged += ReplaceScreen;
                app.SendStart();
            }
            for (var round = 0; round < 10; round++)
            {
                var now = Chain(false);
                var gone = appeared.Where(p => !now.Contains(p)).Reverse().ToList();
                var come = now.Where(p => !appeared.Contains(p)).ToList();
                if (gone.Count == 0 && come.Count == 0)
                    break;
                appeared = now;
                foreach (var page in gone)
                    page.SendDisappearing();
                foreach (var page in come)
                {
                    Attach(page);
                    // A page inside another is laid out by that page's renderer on a phone: here it gets the screen too.
                    if (page.Parent is Application || page.Parent == null || page.Width <= 0)
                        LayOut(page);
                    page.SendAppearing();
                }
            }
        }

        // What a renderer does for an element it shows: from now on Forms treats it as on a platform (a page
        // sends its queued alerts, views measure), and so are the elements added to it later.
        static void Attach(Page page)
        {
            if (page.IsPlatformEnabled)
                return;
            ScreenWalker.Enable(page);
            page.DescendantAdded += (sender, e) => ScreenWalker.Enable(e.Element);
        }

        static void LayOut(Page page)
        {
            if (!LaidOut.Add(page))
                return;
            var size = Xamarin.Forms.Device.Info.ScaledScreenSize;
            page.Layout(new Rectangle(0, 0, size.Width, size.Height));
        }

        static void ShowScreen()
        {
            var chain = Chain(true);
            var lines = new List<ScreenWalker.Line>();
            var walker = new ScreenWalker(lines);
            if (chain.Count == 0)
            {
                Print("== (no page) ==");
                shown = lines;
                PrintDialog();
                return;
            }
            var page = chain[chain.Count - 1];
            var title = Enumerable.Reverse(chain).Select(p => p.Title).FirstOrDefault(t => !string.IsNullOrWhiteSpace(t)) ?? page.GetType().Name;
            var marks = (app.NavigationProxy.ModalStack.Count > 0 || page is PopupPage ? " (modal)" : "") + (chain.Any(p => p.IsBusy) ? " [busy]" : "");
            foreach (var tabs in chain.OfType<TabbedPage>())
                foreach (var child in tabs.Children)
                {
                    var tab = child;
                    lines.Add(new ScreenWalker.Line(tab, $"tab: {(tab == tabs.CurrentPage ? "*" : "")}{tab.Title}", tab.Title, 0) { Tap = () => tabs.CurrentPage = tab });
                }
            foreach (var flyout in chain.OfType<FlyoutPage>())
                lines.Add(new ScreenWalker.Line(flyout, flyout.IsPresented ? "(close menu)" : "(menu)", "menu", 0) { Tap = () => flyout.IsPresented = !flyout.IsPresented });
            foreach (var item in chain.SelectMany(p => p.ToolbarItems).Distinct())
                lines.Add(new ScreenWalker.Line(item, $"({item.Text ?? ScreenWalker.ImageName(item.IconImageSource)}) toolbar{(item.IsEnabled ? "" : " (disabled)")}", item.Text ?? "", 0)
                {
                    Tap = () =>
                    {
                        if (item.IsEnabled)
                            ((IMenuItemController)item).Activate();
                        else
                            Print($"!! {item.Text} is disabled");
                    }
                });
            walker.Walk(page, 0, false);
            // The navigation bar's own content (NavigationPage.TitleView), after the page so its numbers stay.
            foreach (var titleView in chain.Select(NavigationPage.GetTitleView).Where(v => v != null).Distinct())
                walker.Walk(titleView, 0, false);
            lock (Subscriber)
            {
                output.WriteLine($"== {title} =={marks}");
                for (var i = 0; i < lines.Count; i++)
                    output.WriteLine($"{i + 1,3}. {new string(' ', lines[i].Depth * 2)}{lines[i].Text}");
            }
            shown = lines;
            PrintDialog();
        }

        static void PrintDialog()
        {
            if (Dialogs.Count == 0)
                return;
            var dialog = Dialogs[0];
            lock (Subscriber)
            {
                output.WriteLine($"!! {dialog.Title}");
                if (!string.IsNullOrEmpty(dialog.Message))
                    output.WriteLine($"!! {dialog.Message}");
                output.WriteLine(dialog.FreeText ? "!! answer: <text> (back cancels)" : $"!! answer: {string.Join(" | ", dialog.Buttons)}");
            }
        }

        sealed class Dialog
        {
            internal Dialog(string title, string message, string[] buttons, bool freeText, Action<string> complete)
            {
                Title = title;
                Message = message;
                Buttons = buttons;
                FreeText = freeText;
                Complete = complete;
            }

            internal string Title { get; }

            internal string Message { get; }

            internal string[] Buttons { get; }

            internal bool FreeText { get; }

            // Gets the button or text chosen; null when the dialog is cancelled with back.
            internal Action<string> Complete { get; }
        }
    }
}
