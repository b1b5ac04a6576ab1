using MobileApp.Shared.ViewModels.Cards.NewCreditCard;
using Microsoft.Maui.Controls.Xaml;

namespace MobileApp.Shared.Views.Phone.Cards.NewCreditCard;
#if false // repeats the attribute and constructor of NewCreditCardInfoPage.xaml.cs, which the build keeps
[XamlCompilation(XamlCompilationOptions.Compile)]
#endif
public partial class NewCreditCardInfoPage : BaseContentPage
{
#if false // repeats the constructor of NewCreditCardInfoPage.xaml.cs
    public NewCreditCardInfoPage()
    {
        InitializeComponent();
    }

#endif
    protected override bool OnBackButtonPressed()
    {
        if (CanNavigateBack())
        {
            return base.OnBackButtonPressed();
        }
        // Returning true consumes the press, so the page stays while a request runs.
        return true;
    }

    private bool CanNavigateBack()
    {
        // Back is allowed when the view model is null or another type.
        return ViewModel is not NewCreditCardInfoViewModel vm
            || !(vm.NewCardAndPinManager.IsBusy);
    }

    /// <summary>
    /// This is a fix for a problem with the progress bar not showing correctly.
    /// The first time the page is shown, the progress bar has size 0. This is to force a layout pass.
    /// See: https://github.com/dotnet/maui/issues/9796
    /// </summary>
    private async void ForceLayoutPass(object sender, EventArgs e)
    {
        if (ViewModel is not NewCreditCardInfoViewModel vm)
        {
            return;
        }
        vm.NewCardAndPinManager.MarginHack = vm.NewCardAndPinManager.MarginHack.Add(1, 1);
        // The yield lets a layout pass run with the nudged margin before it is restored, leaving
        // the net margin unchanged.
        await Task.Delay(1);
        vm.NewCardAndPinManager.MarginHack = vm.NewCardAndPinManager.MarginHack.Add(-1, -1);
    }
}
