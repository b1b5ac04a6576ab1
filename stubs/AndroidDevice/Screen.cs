// The Android device's screen. After each command it prints what is on top: a system dialog (a permission), the
// camera, else the top activity's dialog, else the top activity's window: a title line, then one numbered line per
// visible view (see ScreenWalker), the toolbar's up button and options first; above them the notifications not yet
// opened. New toasts and what other apps are asked to do (a browser, a viewer, a share sheet) print as they come.
// Commands, one a line on the input (end of input = quit), as on the other console devices:
//   tap N | tap <text>    a button, clickable view or layout, list item, link of a web page, menu item, notification
//   type N <text>         types into an edit text
//   pick N <item>         chooses an item of a spinner
//   back                  the back key: cancels a dialog (a cancelable one) or the camera, else the activity handles it
//   answer <text>         answers the dialog shown: one of its buttons or items, a date (yyyy-MM-dd), a system dialog
//   scan <text>           the camera, when open, reads a code with that text
//   push <text|json>      a push message reaches the device (the app's messaging service)
//   open <url>            a link opened on the phone: the app's activity whose intent filter takes it, else the browser
//   show | wait [ms] | quit
// The screen waits after a command until the app is idle: no queued work, no async handler, Handler post or HTTP
// request under way and no progress dialog, for FORMSDEVICE_QUIET_MS (150 ms), at most FORMSDEVICE_WAIT_MS (10 s),
// or until a dialog or the camera waits for the user.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Views;
using Android.Widget;

namespace AndroidDevice
{
    public static class Screen
    {
        static readonly object Gate = new object();
        static readonly TimeSpan Quiet = Setting("FORMSDEVICE_QUIET_MS", 150);
        static readonly TimeSpan MaxWait = Setting("FORMSDEVICE_WAIT_MS", 10000);
        static readonly List<Question> Questions = new List<Question>();
        static readonly HashSet<Notification> Opened = new HashSet<Notification>();
        static TextWriter output;
        static List<Line> shown = new List<Line>();
        static int toastsShown;
        static bool quitting;
        static Question camera;

        // Shows the app until quit or the end of the input. Call on the thread that called Device.Init.
        public static void Run(TextReader input, TextWriter output)
        {
            var loop = Device.Loop ?? throw new InvalidOperationException("AndroidDevice.Device.Init must be called first.");
            Screen.output = output ?? throw new ArgumentNullException(nameof(output));
            quitting = false;
            loop.OnError = e => Print($"!! {e.GetType().Name}: {e.Message}{Environment.NewLine}{e.StackTrace}");
            Android.App.AndroidDevice.Current.SystemDialog = Ask;
            var commands = new ConcurrentQueue<string>();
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
            }) { IsBackground = true, Name = "AndroidDevice input" };
            try
            {
                reader.Start();
                while (true)
                {
                    Settle();
                    if (quitting)
                        break;
                    Guard(ShowScreen);
                    string line;
                    while (!commands.TryDequeue(out line))
                        loop.RunOne(TimeSpan.FromSeconds(1));
                    if (line == null)
                        break;
                    lock (Gate)
                        output.WriteLine($"> {line}");
                    Guard(() => Execute(line.Trim(), loop));
                    loop.LastActivity = loop.Now;
                }
            }
            finally
            {
                output.Flush();
                Screen.output = null;
            }
        }

        // A line on the screen: what another app or the system shows.
        public static void Print(string text)
        {
            lock (Gate)
                (output ?? Console.Out).WriteLine(text);
        }

        // A system dialog: the answer is the button chosen, or with no buttons the text typed; null on back.
        internal static Task<string> Ask(string title, string message, string[] buttons)
        {
            var question = new Question(title, message, buttons ?? Array.Empty<string>());
            Device.Loop.Post(_ => Questions.Add(question), null);
            return question.Answer.Task;
        }

        // A link opened on the phone (`open <url>`): as Android does, the app's activity whose intent filter takes the
        // link's scheme and host gets it (as a new intent when it is on top and single-top), else the browser shows it.
        public static void Open(string url)
        {
            var intent = new Intent(Intent.ActionView, Android.Net.Uri.Parse(url)).AddCategory(Intent.CategoryBrowsable).AddFlags(ActivityFlags.NewTask);
            var activity = AppDomain.CurrentDomain.GetAssemblies().SelectMany(Types).FirstOrDefault(t => typeof(Activity).IsAssignableFrom(t)
                && t.GetCustomAttributes(typeof(IntentFilterAttribute), false).Cast<IntentFilterAttribute>().Any(f => f.Actions.Contains(Intent.ActionView)
                    && string.Equals(f.DataScheme, intent.Data.Scheme, StringComparison.OrdinalIgnoreCase)
                    && (f.DataHost == null || string.Equals(f.DataHost, intent.Data.Host, StringComparison.OrdinalIgnoreCase))));
            if (activity == null)
                ShowOtherApp(intent);
            else
                Application.Context.StartActivity(intent.SetClass(Application.Context, activity));
        }

        static IEnumerable<Type> Types(System.Reflection.Assembly assembly)
        {
            try
            {
                return assembly.GetTypes();
            }
            catch (System.Reflection.ReflectionTypeLoadException e)
            {
                return e.Types.Where(t => t != null);
            }
        }

        // The camera, open until it reads a code (`scan`) or the user goes back (null).
        internal static Task<string> Camera(string prompt)
        {
            var question = new Question("Camera", prompt, Array.Empty<string>());
            Device.Loop.Post(_ => camera = question, null);
            return question.Answer.Task;
        }

        // What another app is asked to do (a browser, a viewer, a share sheet): printed.
        public static void ShowOtherApp(Intent intent)
        {
            var target = intent.Chooser ?? intent;
            if (intent.Chooser != null)
                Print($"[share] {(target.GetStringExtra(Intent.ExtraSubject) is string subject ? subject + ": " : "")}{target.GetStringExtra(Intent.ExtraText)}");
            else if (intent.Action == Intent.ActionView && intent.Data?.Scheme == "file")
                Print($"[viewer] {intent.Data.Path} ({intent.Type})");
            else if (intent.Action == Intent.ActionView)
                Print($"[browser] {intent.Data}");
            else
                Print($"[intent] {intent.Action} {intent.Data}");
        }

        static TimeSpan Setting(string name, int milliseconds) =>
            TimeSpan.FromMilliseconds(int.TryParse(Environment.GetEnvironmentVariable(name), out var value) ? value : milliseconds);

        // What the app throws is printed, as a crash report would be, and the device goes on.
        static void Guard(Action action)
        {
            try
            {
                action();
            }
            catch (Exception e)
            {
                Device.Loop.OnError?.Invoke(e);
            }
        }

        // Runs the app until it is idle (see the top of the file).
        internal static void Settle()
        {
            var loop = Device.Loop;
            var start = loop.Now;
            while (!quitting)
            {
                loop.RunOne(TimeSpan.FromMilliseconds(20));
                Guard(() => Lines());
                var dialog = Dialog();
                var waiting = Questions.Count > 0 || camera != null || (dialog != null && !(dialog is ProgressDialog));
                if ((waiting || (!loop.Busy && !(dialog is ProgressDialog))) && !loop.Queued && loop.Now - loop.LastActivity >= Quiet)
                    return;
                if (loop.Now - start >= MaxWait)
                {
                    Print($"(the app is still busy after {MaxWait.TotalSeconds:0} s)");
                    return;
                }
            }
        }

        // The dialog of the activity on top (or of no activity), the last one shown.
        static AlertDialog Dialog()
        {
            lock (AlertDialog.Showing)
                return AlertDialog.Showing.LastOrDefault(d => d.IsShowing && (d.Context == ActivityStack.Top || !(d.Context is Activity)));
        }

        // The screen's lines and title; reading them also reads the pages of the web views shown.
        static (string title, string marks, List<Line> lines) Lines()
        {
            var lines = new List<Line>();
            var walker = new ScreenWalker(lines);
            var manager = (NotificationManager)Application.Context.GetSystemService(Context.NotificationService);
            lock (manager.Posted)
                foreach (var posted in manager.Posted.ToList())
                {
                    var (id, notification) = (posted.Key, posted.Value);
                    if (Opened.Contains(notification))
                        continue;
                    lines.Add(new Line($"(notification) {notification.Title}: {notification.Text}", $"notification {notification.Title}: {notification.Text}", 0)
                    {
                        Tap = () =>
                        {
                            Opened.Add(notification);
                            if ((notification.Flags & NotificationFlags.AutoCancel) != 0)
                                manager.Cancel(id);
                            if (notification.ContentIntent?.Kind == "activity")
                                Application.Context.StartActivity(notification.ContentIntent.Intent);
                        },
                    });
                }
            var activity = ActivityStack.Top;
            if (Questions.Count > 0 || camera != null)
                return (Questions.Count > 0 ? Questions[0].Title : "Camera", " (dialog)", lines);
            var title = activity?.Title ?? activity?.GetType().Name ?? "(no activity)";
            var dialog = Dialog();
            if (dialog is ProgressDialog progress)
            {
                lines.Add(new Line($"(busy) {progress.Message}", progress.Message, 0));
                return (title, " (busy)", lines);
            }
            if (dialog != null)
            {
                walker.Walk(dialog.Window.DecorView, 0);
                if (dialog is DatePickerDialog picker)
                    lines.Add(new Line($"[date] = {picker.Date:yyyy-MM-dd}", "date", 0) { Type = text => picker.SetDate(DateTime.ParseExact(text, "yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture)) });
                if (!string.IsNullOrEmpty(dialog.Message))
                    lines.Add(new Line(dialog.Message, dialog.Message, 0));
                for (var i = 0; dialog.ListView?.Items != null && i < dialog.ListView.Items.Length; i++)
                {
                    var index = i;
                    lines.Add(new Line($"({(index == dialog.ListView.CheckedItemPosition ? "*" : "")}{dialog.ListView.Items[i]})", dialog.ListView.Items[i], 0) { Tap = () => dialog.ChooseItem(index) });
                }
                foreach (var (which, text) in dialog.ButtonTexts.OrderBy(b => -b.which))
                    lines.Add(new Line($"({text})", text, 0) { Tap = () => dialog.Tap(which) });
                return (dialog.Title ?? title, " (dialog)", lines);
            }
            if (activity == null)
                return (title, "", lines);
            if (activity is Android.Support.V7.App.AppCompatActivity compat && compat.SupportActionBar?.DisplayHomeAsUp == true)
                lines.Add(new Line("(up)", "up", 0) { Tap = () => activity.OnOptionsItemSelected(new MenuItem(Android.Resource.Id.Home, "up")) });
            foreach (var item in ActivityStack.OptionsMenu(activity)?.Items.Where(i => i.IsVisible) ?? Enumerable.Empty<MenuItem>())
                lines.Add(new Line($"({item.Title}) toolbar", item.Title ?? "", 0)
                {
                    Tap = () =>
                    {
                        if (item.ActionView != null && item.ActionView.HasClickHandlers)
                            item.ActionView.PerformClick();
                        else
                            activity.OnOptionsItemSelected(item);
                    },
                });
            walker.Walk(activity.Window.DecorView, 0);
            return (title, "", lines);
        }

        static void ShowScreen()
        {
            lock (Toast.Shown)
            {
                for (; toastsShown < Toast.Shown.Count; toastsShown++)
                    Print($"(toast) {Toast.Shown[toastsShown]}");
            }
            var (title, marks, lines) = Lines();
            lock (Gate)
            {
                output.WriteLine($"== {title} =={marks}");
                for (var i = 0; i < lines.Count; i++)
                    output.WriteLine($"{i + 1,3}. {new string(' ', lines[i].Depth * 2)}{System.Text.RegularExpressions.Regex.Replace(lines[i].Text, @"\s*\n\s*", " ")}");
                var question = Questions.FirstOrDefault() ?? camera;
                if (question != null)
                {
                    output.WriteLine($"!! {question.Title}");
                    if (!string.IsNullOrEmpty(question.Message))
                        output.WriteLine($"!! {question.Message}");
                    output.WriteLine(question == camera ? "!! scan <code> (back closes the camera)"
                        : question.Buttons.Length == 0 ? "!! answer: <text> (back cancels)" : $"!! answer: {string.Join(" | ", question.Buttons)}");
                }
            }
            shown = lines;
        }

        static void Execute(string line, MainLoop loop)
        {
            var parts = line.Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
            var verb = parts.Length > 0 ? parts[0].ToLowerInvariant() : "show";
            var rest = parts.Length > 1 ? parts[1].Trim() : "";
            if ((Questions.Count > 0 || camera != null) && (verb == "tap" || verb == "type" || verb == "pick"))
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
                    else if (target.View != null && !target.View.Enabled)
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
                    else if (field.View != null && !field.View.Enabled)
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
                case "scan":
                    if (camera == null)
                        Print("!! the camera is not open");
                    else
                        Complete(ref camera, rest);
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
                            : new Dictionary<string, string> { ["message"] = rest });
                    }
                    catch (JsonException)
                    {
                        Print("!! push takes a text or a JSON object");
                    }
                    break;
                case "open":
                    Open(rest);
                    break;
                case "quit":
                    quitting = true;
                    break;
                default:
                    Print("!! commands: tap N|text, type N text, pick N item, back, answer text, scan code, push text|json, open url, show, wait [ms], quit");
                    break;
            }
        }

        // A number of the last screen, else the first line whose text is the given one, starts with it or holds it,
        // tappable lines first.
        static Line Find(string what)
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
            if (Questions.Count > 0)
            {
                var question = Questions[0];
                Questions.RemoveAt(0);
                question.Answer.TrySetResult(null);
                return;
            }
            if (camera != null)
            {
                Complete(ref camera, null);
                return;
            }
            var dialog = Dialog();
            if (dialog != null)
            {
                if (dialog.Cancelable)
                    dialog.Cancel();
                else
                    Print("(the dialog cannot be cancelled)");
                return;
            }
            ActivityStack.Back();
        }

        static void Answer(string text)
        {
            if (Questions.Count > 0)
            {
                var question = Questions[0];
                var button = question.Buttons.Length == 0 ? text : question.Buttons.FirstOrDefault(b => string.Equals(b, text, StringComparison.OrdinalIgnoreCase));
                if (button == null)
                {
                    Print($"!! answer one of: {string.Join(" | ", question.Buttons)}");
                    return;
                }
                Questions.RemoveAt(0);
                question.Answer.TrySetResult(button);
                return;
            }
            if (camera != null)
            {
                Complete(ref camera, text);
                return;
            }
            var dialog = Dialog();
            if (dialog is DatePickerDialog picker && DateTime.TryParse(text, System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.None, out var date))
                picker.SetDate(date);
            else if (dialog != null && dialog.ButtonTexts.Any(b => string.Equals(b.text, text, StringComparison.OrdinalIgnoreCase)))
                dialog.Tap(dialog.ButtonTexts.First(b => string.Equals(b.text, text, StringComparison.OrdinalIgnoreCase)).which);
            else if (dialog?.ListView?.Items != null && Array.FindIndex(dialog.ListView.Items, i => string.Equals(i, text, StringComparison.OrdinalIgnoreCase)) is var index && index >= 0)
                dialog.ChooseItem(index);
            else if (dialog != null)
                Print($"!! answer one of: {string.Join(" | ", (dialog.ListView?.Items ?? Array.Empty<string>()).Concat(dialog.ButtonTexts.Select(b => b.text)))}");
            else
                Print("!! no dialog to answer");
        }

        static void Complete(ref Question question, string answer)
        {
            var done = question;
            question = null;
            done.Answer.TrySetResult(answer);
        }

        sealed class Question
        {
            internal Question(string title, string message, string[] buttons)
            {
                Title = title;
                Message = message;
                Buttons = buttons;
            }

            internal string Title { get; }
            internal string Message { get; }
            internal string[] Buttons { get; }
            internal TaskCompletionSource<string> Answer { get; } = new TaskCompletionSource<string>(TaskCreationOptions.RunContinuationsAsynchronously);
        }
    }
}
