/*
 * Builds the page's stack of payment-file groups in code: one tappable summary row per group, with
 * two rows wrapped in sections that stay hidden until the view model reports Initialized, plus a
 * spinner shown while it has not. Every binding is a string path resolved against the inherited
 * binding context, so these paths and command names must match view model members.
 */
using Microsoft.Maui.Controls.Xaml;
using CommunityToolkit.Maui.Converters;
using MobileApp.Shared.Models.Payment;
using MobileApp.Shared.ViewModels.Payment;

namespace MobileApp.Shared.Views.Phone.Payment;

public partial class PaymentFilesOverviewPage : BaseContentPage
{
    /// <summary>
    /// Each collection path is used both as the tap command parameter and as the base of a ".Count"
    /// binding, so it must lead to an object with a Count property.
    /// </summary>
    private const string PaymentFilesPartlyToSignPath = "PaymentFileManager.PaymentFilesPartlyToSign";
    private const string PaymentFilesToExecutePath = "PaymentFileManager.PaymentFilesToExecute";
    private const string PaymentFilesWaitingForSignaturePath = "PaymentFileManager.PaymentFilesWaitingForSignature";

    private View CreatePaymentFilesOverviewSections()
    {
        var sections = new VerticalStackLayout { Spacing = 16 };

        // This summary is added directly, with no section wrapper, so it has neither the
        // Initialized visibility binding nor a section-level semantic description.
        sections.Add(CreatePaymentFilesSummary(
            nameof(PaymentFilesOverviewViewModel.GoToPaymentFilesPartlyToSignCommand),
            PaymentFilesPartlyToSignPath,
            "PaymentFileManager.PaymentFilesPartlyToSignTotal"));

        sections.Add(CreatePaymentFilesSection(
            "PaymentFileManager.AccessibilityPaymentFilesToExecuteDescription",
            PaymentFilesToExecutePath,
            nameof(PaymentFilesOverviewViewModel.GoToPaymentFilesToExecuteCommand),
            "PaymentFileManager.PaymentFilesToExecuteTotal"));

        sections.Add(CreatePaymentFilesSection(
            "PaymentFileManager.AccessibilityPaymentFilesWaitingForSignatureDescription",
            PaymentFilesWaitingForSignaturePath,
            nameof(PaymentFilesOverviewViewModel.GoToPaymentFilesWaitingForSignatureCommand),
            "PaymentFileManager.PaymentFilesWaitingForSignatureTotal"));

        var loadingIndicator = new ActivityIndicator();
        // The inverted binding runs the spinner exactly while Initialized is false, the opposite
        // of the wrapped sections' visibility.
        loadingIndicator.SetBinding(ActivityIndicator.IsRunningProperty,
            new Binding(nameof(PaymentFilesOverviewViewModel.Initialized), converter: new InvertedBoolConverter()));
        sections.Add(loadingIndicator);

        return sections;
    }

    private View CreatePaymentFilesSection(string descriptionPath, string collectionPath, string commandPath, string totalPath)
    {
        var section = new VerticalStackLayout();
        section.SetBinding(SemanticProperties.DescriptionProperty, descriptionPath);
        section.SetBinding(IsVisibleProperty, nameof(PaymentFilesOverviewViewModel.Initialized));
        section.Add(CreatePaymentFilesSummary(commandPath, collectionPath, totalPath));
        return section;
    }

    private View CreatePaymentFilesSummary(string commandPath, string collectionPath, string totalPath)
    {
        var tapGesture = new TapGestureRecognizer();
        tapGesture.SetBinding(TapGestureRecognizer.CommandParameterProperty, collectionPath);
        tapGesture.SetBinding(TapGestureRecognizer.CommandProperty, commandPath);

        var countLabel = new Label { VerticalOptions = LayoutOptions.Center };
        countLabel.SetBinding(Label.TextProperty, $"{collectionPath}.Count");
        // IntToBoolConverter hides the count for an empty group: Count 0 gives false, while Count
        // 3 shows "3".
        countLabel.SetBinding(IsVisibleProperty,
            new Binding($"{collectionPath}.Count", converter: new IntToBoolConverter()));

        var totalLabel = new Label
        {
            HorizontalOptions = LayoutOptions.End,
            VerticalOptions = LayoutOptions.Center
        };
        totalLabel.SetBinding(Label.TextProperty, totalPath);
        // The total text doubles as the screen-reader description, so it is read aloud the same as
        // it is shown.
        totalLabel.SetBinding(SemanticProperties.DescriptionProperty, totalPath);

        // The star column gives the count the leftover width, and the auto column sizes to the
        // total, keeping it at the right edge.
        var grid = new Grid
        {
            ColumnDefinitions =
            {
                new ColumnDefinition(GridLength.Star),
                new ColumnDefinition(GridLength.Auto)
            }
        };
        grid.Add(countLabel, 0);
        grid.Add(totalLabel, 1);
        // Attaching the gesture to the grid makes a tap anywhere on the row run the bound command.
        grid.GestureRecognizers.Add(tapGesture);

        return grid;
    }
}
