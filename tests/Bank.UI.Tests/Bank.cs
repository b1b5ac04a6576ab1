using System.Collections.Concurrent;
using System.Diagnostics;
using DrameLix.Util;
using MobileApp.App;
using MobileApp.Shared.Managers;
using MobileApp.Shared.Models.Register;
using MobileApp.Shared.ViewModels.Authentication;
using MobileApp.Shared.ViewModels.Login;
using MobileApp.Shared.ViewModels.Registration;
using MobileApp.Shared.Views.Phone.Main;
using Xunit;

/// <summary>
/// The stand-in bank server (stubs/BankServer, a child process on a free port, its console lines kept) for the test
/// run, BANK_SERVER_URL pointed at it; what the bank prints (letters, web-banking codes, card reader answers) is read
/// from its lines, and what customers do outside the app (confirming in web banking, itsme, a shop) is posted to it.
/// </summary>
public static class Bank
{
    private static readonly ConcurrentQueue<string> ServerLines = new();
    private static readonly HttpClient Http = new();

    public const string AnaSubscription = "735000010189", BartSubscription = "735000020293", BakerySubscription = "735000030397";
    public const string AnaNationalNumber = "85071012345", Pin = "24680";

    static Bank()
    {
        var dll = Path.Combine(AppContext.BaseDirectory, "BankServer.dll");
        var server = Process.Start(new ProcessStartInfo("dotnet", $"\"{dll}\" --urls http://127.0.0.1:0")
        {
            RedirectStandardOutput = true, RedirectStandardError = true, UseShellExecute = false, WorkingDirectory = AppContext.BaseDirectory
        })!;
        AppDomain.CurrentDomain.ProcessExit += (_, _) => { try { server.Kill(true); } catch (InvalidOperationException) { } };
        var lines = ServerLines;
        var started = new TaskCompletionSource<string>(TaskCreationOptions.RunContinuationsAsynchronously);
        server.OutputDataReceived += (_, e) =>
        {
            if (e.Data == null) { started.TrySetException(new InvalidOperationException("BankServer ended")); return; }
            lines.Enqueue(e.Data);
            if (e.Data.StartsWith("BankServer listening on ")) started.TrySetResult(e.Data[24..].Split(',')[0].Trim());
        };
        server.ErrorDataReceived += (_, e) => { if (e.Data != null) lines.Enqueue(e.Data); };
        server.BeginOutputReadLine();
        server.BeginErrorReadLine();
        if (!started.Task.Wait(TimeSpan.FromSeconds(60)))
        {
            throw new TimeoutException("BankServer did not start: " + string.Join("\n", ServerLines));
        }

        Url = started.Task.Result.TrimEnd('/') + "/";
        Environment.SetEnvironmentVariable("BANK_SERVER_URL", Url);
        Environment.SetEnvironmentVariable("BANK_ENVIRONMENT", "Local");
        RegistrationManager.ConfirmationPollInterval = TimeSpan.FromMilliseconds(100);
    }

    public static string Url { get; }

    /// <summary>How many lines the server printed so far (to wait for lines after it).</summary>
    public static int Mark => ServerLines.Count;

    /// <summary>The last server line holding every part, waited for without holding up the device's main loop.</summary>
    public static Task<string> Line(params string[] parts) => Line(0, parts);

    /// <summary>The last server line after the mark holding every part.</summary>
    public static async Task<string> Line(int mark, params string[] parts)
    {
        for (var waited = 0; waited < 15_000; waited += 50)
        {
            var line = ServerLines.Skip(mark).LastOrDefault(l => parts.All(p => l.Contains(p, StringComparison.OrdinalIgnoreCase)));
            if (line != null)
            {
                return line;
            }

            await Task.Delay(50);
        }

        throw new TimeoutException("No server line with " + string.Join(", ", parts));
    }

    /// <summary>The last word of the last line holding the parts (a code, a number).</summary>
    public static async Task<string> Last(params string[] parts) => Word(await Line(parts));

    public static async Task<string> Last(int mark, params string[] parts) => Word(await Line(mark, parts));

    private static string Word(string line) => line.Split(' ', StringSplitOptions.RemoveEmptyEntries)[^1].Trim('.', ')');

    public static async Task<string> Post(string pathAndQuery)
    {
        var response = await Http.PostAsync(Url + pathAndQuery.TrimStart('/'), null);
        var text = await response.Content.ReadAsStringAsync();
        Assert.True(response.IsSuccessStatusCode, text);
        return text.Trim('"');
    }

    /// <summary>
    /// The app started as the phone starts it (the head's MauiProgram with this device's platform) on the device,
    /// its first pages shown until the log-in page.
    /// </summary>
    public static async Task<LoginViewModelGalvelio> StartApp()
    {
        _ = Url;
        MauiDevice.Device.Start(MauiProgram.CreateMauiApp(new BankApp.DevicePlatform()));
        for (var waited = 0; waited < 10_000 && Ui.Current?.BindingContext is not LoginViewModelGalvelio; waited += 50)
        {
            await Task.Delay(50);
        }

        var login = Assert.IsType<LoginViewModelGalvelio>(Ui.Current.BindingContext);
        for (var waited = 0; waited < 5_000 && login.IsInitializing; waited += 50)
        {
            await Task.Delay(50);
        }

        return login;
    }

    /// <summary>
    /// Enrols this device for the subscription through the app's registration pages: the codes of the last letter,
    /// the PIN twice, then the customer confirms the code in web banking; ends on the log-in page.
    /// </summary>
    public static async Task<LoginViewModelGalvelio> Enrol(string subscription = AnaSubscription)
    {
        var login = await StartApp();
        var selection = await Next<RegistrationFlowSelectionViewModel>(login.RegisterCommand);
        var numbers = await Next<RegistrationNumbersViewModel, FlowSelectionType>(selection.SelectOptionCommand, FlowSelectionType.Numbers);
        numbers.RegistrationManager.SubscriptionNumber = subscription;
        numbers.RegistrationManager.InstallationNumber = await Last("[letter]", $"subscription number {subscription},");
        var code = await Next<AuthenticationViewModel>(numbers.ConfirmCommand);
        await Type(code, Pin);
        await Ui.Settle();
        var mark = Mark;
        var repeated = Type(code, Pin);
        var confirmation = await Last(mark, "[web banking]", $"subscription={subscription}&");
        await Post("webbanking/confirm?" + confirmation.Split('?')[1].TrimEnd(')'));
        await repeated;
        return await Shown<LoginViewModelGalvelio>();
    }

    /// <summary>Enrols this device and logs in with the PIN; with several subscriptions the one given is chosen.</summary>
    public static async Task LogIn(string subscription = AnaSubscription)
    {
        var login = await Enrol(subscription);
        await login.LoginCommand.ExecuteAsync(null);
        await Type(await Shown<AuthenticationViewModel>(), Pin);
        if (await Shown<object>() is MobileApp.Shared.ViewModels.Login.SubscriptionSelectionViewModel choose)
        {
            choose.SelectedSubscription = choose.Subscriptions.Single(s => s.UserAccountNumber == subscription);
        }

        for (var waited = 0; waited < 5_000 && Ui.Current is not ServicesPage; waited += 50)
        {
            await Task.Delay(50);
        }

        Assert.IsType<ServicesPage>(Ui.Current);
    }

    /// <summary>Types the digits on the PIN pad of the authentication page.</summary>
    public static async Task Type(AuthenticationViewModel model, string pin)
    {
        foreach (var digit in pin)
        {
            await model.HitKeyCommand.ExecuteAsync(digit.ToString());
        }
    }

    /// <summary>The view model of the page on screen once the navigation under way is done.</summary>
    public static async Task<T> Shown<T>()
    {
        await Ui.Appear();
        for (var waited = 0; waited < 5_000 && Ui.Current?.BindingContext is not T; waited += 50)
        {
            await Task.Delay(50);
        }

        await Ui.Settle();
        return Assert.IsAssignableFrom<T>(Ui.Current.BindingContext);
    }

    public static async Task<T> Next<T>(CommunityToolkit.Mvvm.Input.IAsyncRelayCommand command)
    {
        await command.ExecuteAsync(null);
        return await Shown<T>();
    }

    public static async Task<T> Next<T, TParameter>(CommunityToolkit.Mvvm.Input.IAsyncRelayCommand<TParameter> command, TParameter parameter)
    {
        await command.ExecuteAsync(parameter);
        return await Shown<T>();
    }

    /// <summary>Opens a route of the app's shell and gives its page's view model.</summary>
    public static async Task<T> Open<T>(string route)
    {
        await Shell.Current.GoToAsync(route);
        return await Shown<T>();
    }

    public static T Get<T>() => DependencyUtils.GetDependency<T>();
}
