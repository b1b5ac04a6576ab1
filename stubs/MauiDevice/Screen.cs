// The console device's screen for MAUI apps. After each command it prints the page on top (the top modal page,
// a popup among them, else the window's page, down through the shell's current tab and its navigation stack, a
// navigation or tabbed page's current page and a flyout page's detail, or the flyout while it is open): a title
// line, then the tabs and toolbar items, then one numbered line per visible element (see ScreenWalker), then any
// dialog waiting for an answer.
// Commands, one a line on the input (end of input = quit):
//   tap N | tap <text>    button, tappable element, list item, toolbar item, tab, menu item, switch/check box
//                         (toggles), entry/search bar (presses return/search), (refresh) of a list
//   type N <text>         types into an entry, editor or search bar (focus, text, unfocus); sets a stepper,
//                         slider, date or time picker
//   pick N <item>         chooses an item of a picker (also dates and times)
//   back                  the back button: cancels a dialog, closes the menu or a popup, pops the page
//   answer <text>         answers the dialog shown: one of its buttons, or the text typed into a prompt
//   show                  prints the screen again
//   wait [ms]             lets the app run for a while (default 1000 ms)
//   push <text|json>      a push notification reaches the device (Device.PushReceived)
//   network on|off        switches the network (Connectivity)
//   locate <lat> <lon>    sets the GPS fix (Geolocation)
//   quit
//   (and the commands a host adds, HostCommands: the Android head's host adds `open <url>`)
// The pages' DisplayAlert, DisplayActionSheet and DisplayPrompt reach the screen through the dialog services MAUI
// asks a platform for; other apps' lines (the browser …) and a host's own come through Screen.Print and Screen.Ask.
// The screen waits after a command until the app is idle: no queued work, no async handler, timer or HTTP request
// under way, for FORMSDEVICE_QUIET_MS (150 ms), at most FORMSDEVICE_WAIT_MS (10 s), or until a dialog waits.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Internals;
using Microsoft.Maui.Hosting;

namespace MauiDevice
{
    public static class Screen
    {
        static readonly object Subscriber = new object();

        // Commands a host adds to the screen's, by their first word: what it does with the rest of the line (the
        // Android head's host: `open <url>`, a link opened on the phone).
        public static readonly Dictionary<string, Action<string>> HostCommands = new Dictionary<string, Action<string>>(StringComparer.OrdinalIgnoreCase);

        // A platform joined to the device (the Android head's host: the Android device's views): the lines a platform
        // view shows, with their taps, printed below the view's own; while it is set, the views whose registered
        // handler has a platform view get it (Device.Attach).
        public static Func<object, IEnumerable<(string Text, Action Tap, Action<string> Type, Action<string> Pick)>> PlatformLines { get; set; }

        static readonly List<Dialog> Dialogs = new List<Dialog>();
        static readonly TimeSpan Quiet = Setting("FORMSDEVICE_QUIET_MS", 150);
        static readonly TimeSpan MaxWait = Setting("FORMSDEVICE_WAIT_MS", 10000);
        static TextWriter output;
        static List<Page> appeared = new List<Page>();
        static List<ScreenWalker.Line> shown = new List<ScreenWalker.Line>();
        static bool quitting, waitingForCommand;

        // Starts the app as the platform does (Device.Start) and shows it until quit or the end of the input. Call
        // on the thread that called Device.Init.
        public static void Run(MauiApp app, TextReader input, TextWriter output)
        {
            var loop = Device.Loop ?? throw new InvalidOperationException("MauiDevice.Device.Init must be called before the app is built.");
            Screen.output = output ?? throw new ArgumentNullException(nameof(output));
            quitting = false;
            appeared = new List<Page>();
            shown = new List<ScreenWalker.Line>();
            Dialogs.Clear();
            var commands = new ConcurrentQueue<string>();
            loop.AfterEach = FollowPages;
            loop.OnError = e =>
            {
                Print($"!! {e.GetType().Name}: {e.Message}{Environment.NewLine}{e.StackTrace}");
                Device.Crashed(e);
            };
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
            }) { IsBackground = true, Name = "MauiDevice input" };
            try
            {
                Guard(() => Device.Start(app));
                Guard(FollowPages);
                reader.Start();
                Page modal = null;
                while (true)
                {
                    Settle(loop, modal);
                    if (quitting)
                        break;
                    Guard(ShowScreen);
                    var line = NextCommand(loop, commands);
                    if (line == null)
                        break;
                    lock (Subscriber)
                        output.WriteLine($"> {line}");
                    modal = TopModal();
                    Guard(() => Execute(line.Trim(), loop));
                    Guard(FollowPages);
                    loop.LastActivity = loop.Now;
                }
                quitting = false;
                Guard(Device.Stop);
                Settle(loop);
            }
            finally
            {
                loop.AfterEach = null;
                output.Flush();
                Screen.output = null;
            }
        }

        // A line on the screen: what another app or the system shows (the browser, a share sheet, a toast …).
        public static void Print(string text)
        {
            lock (Subscriber)
                (output ?? Console.Out).WriteLine(text);
        }

        // A dialog: the answer is the button chosen, or with no buttons the text typed; null when the user goes back.
        // Without a screen nobody answers: null.
        public static Task<string> Ask(string title, string message, params string[] buttons)
        {
            var answered = new TaskCompletionSource<string>();
            if (Device.Loop == null || output == null)
                answered.SetResult(null);
            else
                Show(new Dialog(title, message, buttons ?? Array.Empty<string>(), buttons == null || buttons.Length == 0, answer => answered.TrySetResult(answer)));
            return answered.Task;
        }

        internal static async Task<bool> Alert(Page page, AlertArguments a)
        {
            var answer = await Ask(a.Title, a.Message, new[] { a.Accept, a.Cancel }.Where(b => b != null).ToArray());
            return answer != null && answer == a.Accept;
        }

        internal static async Task<string> ActionSheet(Page page, ActionSheetArguments a) =>
            await Ask(a.Title, null, (a.Buttons ?? Enumerable.Empty<string>()).Concat(new[] { a.Destruction, a.Cancel }).Where(b => b != null).ToArray()) ?? a.Cancel;

        internal static async Task<string> Prompt(Page page, PromptArguments a)
        {
            var answer = await Ask(a.Title, a.Message + (string.IsNullOrEmpty(a.Placeholder) ? "" : $" [{a.Placeholder}]") + (string.IsNullOrEmpty(a.InitialValue) ? "" : $" = {a.InitialValue}"));
            return answer == null || a.MaxLength < 0 || answer.Length <= a.MaxLength ? answer : answer.Substring(0, a.MaxLength);
        }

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

        // Runs the app until it is idle (see the top of the file). A modal page (a popup) that came up since the command
        // waits for the user as a dialog does, though the command that showed it is still under way.
        internal static void Settle(MainLoop loop, Page modal = null)
        {
            var start = loop.Now;
            while (!quitting)
            {
                loop.RunOne(TimeSpan.FromMilliseconds(20));
                if ((Dialogs.Count > 0 || !loop.Busy || !loop.Working && TopModal() != modal) && !loop.ActivityQueued && loop.Now - loop.LastActivity >= Quiet)
                    return;
                if (loop.Now - start >= MaxWait)
                {
                    Print($"(the app is still busy after {MaxWait.TotalSeconds:0} s)");
                    return;
                }
            }
        }

        static Page TopModal() => Device.Window?.Navigation.ModalStack.LastOrDefault();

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
            if (HostCommands.TryGetValue(verb, out var command))
            {
                command(rest);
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
                    var position = rest.Split(' ', StringSplitOptions.RemoveEmptyEntries);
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

        // The back button as the platform passes it on: the window gives it to the top modal page (a popup closes
        // itself) or to its page (a shell runs the page's back button behaviour, then pops); a modal page that does
        // not take it is popped.
        static void Back()
        {
            if (Dialogs.Count > 0)
            {
                Complete(null);
                return;
            }
            var window = Device.Window;
            var menu = Chain(true).LastOrDefault(p => p is FlyoutPage { IsPresented: true } || p is Shell { FlyoutIsPresented: true });
            if (menu is FlyoutPage flyout)
                flyout.IsPresented = false;
            else if (menu is Shell shell)
                shell.FlyoutIsPresented = false;
            else if (window == null || ((IWindow)window).BackButtonClicked())
                return;
            else if (window.Navigation.ModalStack.Count > 0)
                Observe(window.Navigation.PopModalAsync());
            else
                Print("(back on the first page: the app would close; ignored)");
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

        // The pages shown, outermost first: for the lifecycle every page on screen (a flyout page's flyout and detail
        // both), for printing the path down to the one page printed.
        static List<Page> Chain(bool forPrint)
        {
            var chain = new List<Page>();
            void Add(Page page)
            {
                if (page == null)
                    return;
                chain.Add(page);
                if (page is Shell shell)
                {
                    if (!forPrint || !shell.FlyoutIsPresented)
                        Add(ShellPage(shell));
                }
                else if (page is FlyoutPage flyout)
                {
                    if (!forPrint || flyout.IsPresented)
                        Add(flyout.Flyout);
                    if (!forPrint || !flyout.IsPresented)
                        Add(flyout.Detail);
                }
                else if (page is IPageContainer<Page> container)
                    Add(container.CurrentPage);
            }
            var window = Device.Window;
            if (window == null)
                return chain;
            var modals = window.Navigation.ModalStack;
            Add(modals.Count > 0 ? modals[modals.Count - 1] : window.Page);
            return chain;
        }

        // The shell's page on screen: the top of the current tab's navigation stack, else the tab's content page,
        // made when first shown as the platform makes it.
        static Page ShellPage(Shell shell)
        {
            var section = shell.CurrentItem?.CurrentItem;
            if (section == null)
                return null;
            if (section.Stack.Count > 1)
                return section.Stack[section.Stack.Count - 1];
            return section.CurrentItem is IShellContentController content ? content.GetOrCreateContent() : null;
        }

        // Sends Appearing/Disappearing as pages come on and go off the screen, as a platform does (MAUI sends most
        // itself; a page appears once), and gives each page shown the platform's handler.
        static void FollowPages()
        {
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
                    Device.Attach(page);
                    page.SendAppearing();
                }
            }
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
            var title = Enumerable.Reverse(chain).Select(p => p.Title).FirstOrDefault(t => !string.IsNullOrWhiteSpace(t))
                ?? chain.OfType<Shell>().Select(s => s.CurrentItem?.CurrentItem?.Title).FirstOrDefault(t => !string.IsNullOrWhiteSpace(t)) ?? page.GetType().Name;
            var marks = (Device.Window.Navigation.ModalStack.Count > 0 ? " (modal)" : "") + (chain.Any(p => p.IsBusy) ? " [busy]" : "");
            foreach (var shell in chain.OfType<Shell>())
                AddShellLines(shell, page, lines);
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
            if (chain.OfType<Shell>().FirstOrDefault() is Shell { FlyoutIsPresented: true } withMenu)
                AddMenuItems(withMenu, lines);
            else
                walker.Walk(page, 0, false);
            lock (Subscriber)
            {
                output.WriteLine($"== {title} =={marks}");
                for (var i = 0; i < lines.Count; i++)
                    output.WriteLine($"{i + 1,3}. {new string(' ', lines[i].Depth * 2)}{lines[i].Text}");
            }
            shown = lines;
            PrintDialog();
        }

        // The shell's menu button and its tabs (those of the current item, then the current tab's top tabs) while the
        // page shown lets the tab bar show.
        static void AddShellLines(Shell shell, Page page, List<ScreenWalker.Line> lines)
        {
            if (shell.FlyoutBehavior == FlyoutBehavior.Flyout)
                lines.Add(new ScreenWalker.Line(shell, shell.FlyoutIsPresented ? "(close menu)" : "(menu)", "menu", 0) { Tap = () => shell.FlyoutIsPresented = !shell.FlyoutIsPresented });
            var item = shell.CurrentItem;
            if (item == null || shell.FlyoutIsPresented || !Shell.GetTabBarIsVisible(page))
                return;
            if (item.Items.Count > 1)
                foreach (var section in item.Items.Where(s => s.IsVisible))
                {
                    var tab = section;
                    lines.Add(new ScreenWalker.Line(tab, $"tab: {(tab == item.CurrentItem ? "*" : "")}{tab.Title}", tab.Title ?? "", 0) { Tap = () => ((IShellItemController)item).ProposeSection(tab) });
                }
            var current = item.CurrentItem;
            if (current != null && current.Items.Count > 1)
                foreach (var content in current.Items.Where(c => c.IsVisible))
                {
                    var tab = content;
                    lines.Add(new ScreenWalker.Line(tab, $"tab: {(tab == current.CurrentItem ? "*" : "")}{tab.Title}", tab.Title ?? "", 0) { Tap = () => current.CurrentItem = tab });
                }
        }

        static void AddMenuItems(Shell shell, List<ScreenWalker.Line> lines)
        {
            var controller = (IShellController)shell;
            foreach (var group in controller.GenerateFlyoutGrouping())
                foreach (var element in group)
                {
                    var entry = element;
                    var text = (entry as BaseShellItem)?.Title ?? (entry as MenuItem)?.Text ?? entry.ToString();
                    var selected = entry == shell.CurrentItem || entry == shell.CurrentItem?.CurrentItem;
                    lines.Add(new ScreenWalker.Line(entry, $"{(selected ? "*" : "-")} {text}", text ?? "", 0)
                    {
                        Tap = () =>
                        {
                            shell.FlyoutIsPresented = false;
                            controller.OnFlyoutItemSelected(entry);
                        }
                    });
                }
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
