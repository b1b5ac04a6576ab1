using System;
using System.Windows.Input;
using CommunityToolkit.Mvvm.Input;
using LocalizationResourceManager.Maui;
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Internals;
using Microsoft.Maui.Controls.Xaml;
using MobileApp.Shared.Models.Accounts.Details.Timeline;
using MobileApp.Shared.ViewControls.BottomSheet;
using MobileApp.Shared.ViewControls.Common;
using MobileApp.Shared.ViewModels.Accounts.Details;
using QuaroNo.Response;
using ZalriFen.Frontend.Shared.Modules.Beneficiaries.Models;

namespace MobileApp.Shared.ViewControls.BankAccount.BottomSheet;

/// <summary>
/// Account detail transaction detail control
/// </summary>
public partial class AccountDetailTransactionDetailControl : BottomSheetContentControl
{
    [System.CodeDom.Compiler.GeneratedCode("Microsoft.Maui.Controls.SourceGen", "1.0.0.0")]
    [global::System.Diagnostics.CodeAnalysis.MemberNotNull("Grid")]
    [global::System.Diagnostics.CodeAnalysis.MemberNotNull("FirstControl")]
    [global::System.Diagnostics.CodeAnalysis.MemberNotNull("FromAccountControl")]
    [global::System.Diagnostics.CodeAnalysis.MemberNotNull("ToAccountControl")]
    private void InitializeComponent()
    {
        object Resource(string key) =>
            Resources.TryGetValue(key, out var value) ? value : Application.Current.Resources[key];

        static BindingBase Translate(string key) =>
            ((IMarkupExtension<BindingBase>)new TranslateExtension { Text = key }).ProvideValue(null);

        static Tuple<Func<AccountDetailTransactionDetailViewModel, object>, string> Part(
            Func<AccountDetailTransactionDetailViewModel, object> getter, string name) => new(getter, name);

        static void Register(INameScope scope, string name, Element element)
        {
            scope.RegisterName(name, element);
            if (element.StyleId == null)
            {
                element.StyleId = name;
            }
        }

        INameScope nameScope = NameScope.GetNameScope(this) ?? new NameScope();
        NameScope.SetNameScope(this, nameScope);

        var rootGrid = new Microsoft.Maui.Controls.Grid();
        var scrollView = new ScrollView();
        var detailsGrid = new Microsoft.Maui.Controls.Grid();
        var firstControl = new ExtendedContentView();
        var fromAccountControl = new AccountControl();
        var toAccountControl = new AccountControl();

        Register(nameScope, "Grid", detailsGrid);
        Register(nameScope, "FirstControl", firstControl);
        Register(nameScope, "FromAccountControl", fromAccountControl);
        Register(nameScope, "ToAccountControl", toAccountControl);

        Grid = detailsGrid;
        FirstControl = firstControl;
        FromAccountControl = fromAccountControl;
        ToAccountControl = toAccountControl;

        rootGrid.RowSpacing = 0;
        rootGrid.Padding = new Thickness(16, 24);
        rootGrid.RowDefinitions.Add(new RowDefinition(GridLength.Star));
        rootGrid.RowDefinitions.Add(new RowDefinition(GridLength.Auto));
        rootGrid.RowDefinitions.Add(new RowDefinition(GridLength.Auto));
        rootGrid.RowDefinitions.Add(new RowDefinition(GridLength.Auto));

        Microsoft.Maui.Controls.Grid.SetRow(scrollView, 0);

        detailsGrid.RowSpacing = 0;
        for (var row = 0; row < 11; row++)
        {
            detailsGrid.RowDefinitions.Add(new RowDefinition(GridLength.Auto));
        }

        // Amount
        Microsoft.Maui.Controls.Grid.SetRow(firstControl, 0);
        firstControl.SetValue(ExtendedContentView.CornerRadiusProperty, new CornerRadius(8, 8, 0, 0));
        firstControl.SetValue(ExtendedContentView.BorderColorProperty, Resource("Neutral-200"));
        firstControl.SetValue(ExtendedContentView.BorderThicknessProperty, new Thickness(1));
        firstControl.SetValue(ExtendedContentView.ContentBackgroundColorProperty, Resource("White"));
        firstControl.SetValue(AutomationProperties.IsInAccessibleTreeProperty, true);

        var amountLayout = new StackLayout { Spacing = 0, Padding = new Thickness(12) };

        var amountLabel = new SelectableLabel();
        amountLabel.SetBinding(Editor.TextProperty, Translate("account_detail_transaction_detail_amount"));
        amountLabel.SetValue(Editor.FontFamilyProperty, Resource("Mulish-700"));
        amountLabel.SetValue(Editor.FontSizeProperty, 14d);
        amountLabel.SetValue(Editor.TextColorProperty, Resource("Neutral-700"));
        var amountLabelMargin = new OnPlatform<Thickness>
        {
            Platforms =
            {
                new On { Platform = ["iOS"], Value = "-8, -12, 0, 4" },
                new On { Platform = ["Android"], Value = "0, 0, 0, 4" },
            },
        };
        amountLabel.SetValue(View.MarginProperty, (Thickness)amountLabelMargin);
        amountLayout.Children.Add(amountLabel);

        var amountControl = new TransactionAmountControl();
        amountControl.SetValue(View.HorizontalOptionsProperty, LayoutOptions.Start);
        amountControl.SetBinding(TransactionAmountControl.TransactionProperty,
            new TypedBinding<AccountDetailTransactionDetailViewModel, Transaction>(
                static vm => (vm.AccountDetailManager.SelectedTransaction, true),
                static (vm, _) => { },
                [
                    Part(static vm => vm.AccountDetailManager, "AccountDetailManager"),
                    Part(static vm => vm.AccountDetailManager.SelectedTransaction, "SelectedTransaction"),
                ]));
        amountLayout.Children.Add(amountControl);

        firstControl.SetValue(ContentView.ContentProperty, amountLayout);
        detailsGrid.Children.Add(firstControl);

        // From account
        var fromAccountView = new ExtendedContentView();
        Microsoft.Maui.Controls.Grid.SetRow(fromAccountView, 1);
        fromAccountView.SetValue(ExtendedContentView.BorderThicknessProperty, new Thickness(1, 0, 1, 1));
        fromAccountView.SetValue(ExtendedContentView.BorderColorProperty, Resource("Neutral-200"));
        fromAccountView.SetValue(ExtendedContentView.ContentBackgroundColorProperty, Resource("White"));
        fromAccountView.SetBinding(VisualElement.IsVisibleProperty,
            new TypedBinding<AccountDetailTransactionDetailViewModel, string>(
                static vm => (vm.AccountDetailManager.SelectedTransaction.FromAccountName, true),
                static (vm, _) => { },
                [
                    Part(static vm => vm.AccountDetailManager, "AccountDetailManager"),
                    Part(static vm => vm.AccountDetailManager.SelectedTransaction, "SelectedTransaction"),
                    Part(static vm => vm.AccountDetailManager.SelectedTransaction.FromAccountName, "FromAccountName"),
                ])
            {
                Converter = (IValueConverter)Resource("StringIsNullOrEmptyToBoolConverterInverted"),
            });

        fromAccountControl.SetValue(AccountControl.IsSelectableProperty, true);
        fromAccountControl.SetBinding(AccountControl.LabelTextProperty, Translate("account_detail_transaction_detail_from"));
        fromAccountControl.SetBinding(AccountControl.NameTextProperty,
            new TypedBinding<AccountDetailTransactionDetailViewModel, string>(
                static vm => (vm.AccountDetailManager.SelectedTransaction.FromAccountName, true),
                static (vm, _) => { },
                [
                    Part(static vm => vm.AccountDetailManager, "AccountDetailManager"),
                    Part(static vm => vm.AccountDetailManager.SelectedTransaction, "SelectedTransaction"),
                    Part(static vm => vm.AccountDetailManager.SelectedTransaction.FromAccountName, "FromAccountName"),
                ]));
        fromAccountControl.SetBinding(AccountControl.AccountTextProperty,
            new TypedBinding<AccountDetailTransactionDetailViewModel, string>(
                static vm => (vm.AccountDetailManager.SelectedTransaction.FromDescription, true),
                static (vm, _) => { },
                [
                    Part(static vm => vm.AccountDetailManager, "AccountDetailManager"),
                    Part(static vm => vm.AccountDetailManager.SelectedTransaction, "SelectedTransaction"),
                    Part(static vm => vm.AccountDetailManager.SelectedTransaction.FromDescription, "FromDescription"),
                ]));
        fromAccountControl.SetValue(AccountControl.BackgroundColorProperty, Resource("White"));
        fromAccountView.SetValue(ContentView.ContentProperty, fromAccountControl);
        detailsGrid.Children.Add(fromAccountView);

        // To account
        var toAccountView = new ExtendedContentView();
        Microsoft.Maui.Controls.Grid.SetRow(toAccountView, 2);
        toAccountView.SetValue(ExtendedContentView.BorderThicknessProperty, new Thickness(1, 0));
        toAccountView.SetValue(ExtendedContentView.BorderColorProperty, Resource("Neutral-200"));
        toAccountView.SetValue(ExtendedContentView.ContentBackgroundColorProperty, Resource("White"));
        toAccountView.SetBinding(VisualElement.IsVisibleProperty,
            new TypedBinding<AccountDetailTransactionDetailViewModel, string>(
                static vm => (vm.AccountDetailManager.SelectedTransaction.ToAccountName, true),
                static (vm, _) => { },
                [
                    Part(static vm => vm.AccountDetailManager, "AccountDetailManager"),
                    Part(static vm => vm.AccountDetailManager.SelectedTransaction, "SelectedTransaction"),
                    Part(static vm => vm.AccountDetailManager.SelectedTransaction.ToAccountName, "ToAccountName"),
                ])
            {
                Converter = (IValueConverter)Resource("StringIsNullOrEmptyToBoolConverterInverted"),
            });

        toAccountControl.SetValue(AccountControl.IsSelectableProperty, true);
        toAccountControl.SetBinding(AccountControl.LabelTextProperty, Translate("account_detail_transaction_detail_to"));
        toAccountControl.SetBinding(AccountControl.NameTextProperty,
            new TypedBinding<AccountDetailTransactionDetailViewModel, string>(
                static vm => (vm.AccountDetailManager.SelectedTransaction.ToAccountName, true),
                static (vm, _) => { },
                [
                    Part(static vm => vm.AccountDetailManager, "AccountDetailManager"),
                    Part(static vm => vm.AccountDetailManager.SelectedTransaction, "SelectedTransaction"),
                    Part(static vm => vm.AccountDetailManager.SelectedTransaction.ToAccountName, "ToAccountName"),
                ]));
        toAccountControl.SetBinding(AccountControl.AccountTextProperty,
            new TypedBinding<AccountDetailTransactionDetailViewModel, string>(
                static vm => (vm.AccountDetailManager.SelectedTransaction.ToDescription, true),
                static (vm, _) => { },
                [
                    Part(static vm => vm.AccountDetailManager, "AccountDetailManager"),
                    Part(static vm => vm.AccountDetailManager.SelectedTransaction, "SelectedTransaction"),
                    Part(static vm => vm.AccountDetailManager.SelectedTransaction.ToDescription, "ToDescription"),
                ]));
        toAccountControl.SetValue(AccountControl.BackgroundColorProperty, Resource("White"));
        toAccountView.SetValue(ContentView.ContentProperty, toAccountControl);
        detailsGrid.Children.Add(toAccountView);

        // Beneficiary verification
        var verificationView = new ExtendedContentView();
        Microsoft.Maui.Controls.Grid.SetRow(verificationView, 3);
        verificationView.SetValue(ExtendedContentView.BorderThicknessProperty, new Thickness(1, 0));
        verificationView.SetValue(ExtendedContentView.BorderColorProperty, Resource("Neutral-200"));
        verificationView.SetValue(ExtendedContentView.ContentBackgroundColorProperty, Resource("White"));

        var verificationVisibility = new MultiBinding
        {
            Converter = (IMultiValueConverter)Resource("AllTrueConverter"),
        };
        verificationVisibility.Bindings.Add(
            new TypedBinding<AccountDetailTransactionDetailViewModel, bool>(
                static vm => (vm.BeneficiaryManager.IsVerificationOfPayeeEnabled, true),
                null,
                [
                    Part(static vm => vm.BeneficiaryManager, "BeneficiaryManager"),
                    Part(static vm => vm.BeneficiaryManager.IsVerificationOfPayeeEnabled, "IsVerificationOfPayeeEnabled"),
                ]));
        verificationVisibility.Bindings.Add(
            new TypedBinding<AccountDetailTransactionDetailViewModel, BeneficiaryVerificationModel>(
                static vm => (vm.BeneficiaryVerification, true),
                static (vm, _) => { },
                [
                    Part(static vm => vm.BeneficiaryVerification, "BeneficiaryVerification"),
                ])
            {
                Converter = (IValueConverter)Resource("HasValueConverter"),
            });
        verificationVisibility.Bindings.Add(
            new TypedBinding<AccountDetailTransactionDetailViewModel, string>(
                static vm => (vm.AccountDetailManager.SelectedTransaction.ToAccountName, true),
                static (vm, _) => { },
                [
                    Part(static vm => vm.AccountDetailManager, "AccountDetailManager"),
                    Part(static vm => vm.AccountDetailManager.SelectedTransaction, "SelectedTransaction"),
                    Part(static vm => vm.AccountDetailManager.SelectedTransaction.ToAccountName, "ToAccountName"),
                ])
            {
                Converter = (IValueConverter)Resource("StringIsNullOrEmptyToBoolConverterInverted"),
            });
        verificationView.SetBinding(VisualElement.IsVisibleProperty, verificationVisibility);

        var verificationControl = new BeneficiaryVerificationControl();
        verificationControl.SetBinding(BeneficiaryVerificationControl.BeneficiaryVerificationProperty,
            new TypedBinding<AccountDetailTransactionDetailViewModel, BeneficiaryVerificationModel>(
                static vm => (vm.BeneficiaryVerification, true),
                static (vm, _) => { },
                [
                    Part(static vm => vm.BeneficiaryVerification, "BeneficiaryVerification"),
                ]));
        verificationControl.SetBinding(BeneficiaryVerificationControl.MoreInfoCommandProperty,
            new TypedBinding<AccountDetailTransactionDetailViewModel, IAsyncRelayCommand>(
                static vm => (vm.BeneficiaryVerificationMoreInfoCommand, true),
                null,
                [
                    Part(static vm => vm.BeneficiaryVerificationMoreInfoCommand, "BeneficiaryVerificationMoreInfoCommand"),
                ]));
        verificationControl.SetValue(BeneficiaryVerificationControl.ShowMessageProperty, true);
        verificationControl.SetValue(View.MarginProperty, new Thickness(12, 0, 12, 12));
        verificationView.SetValue(ContentView.ContentProperty, verificationControl);
        detailsGrid.Children.Add(verificationView);

        // Statement
        var statementView = new ExtendedContentView();
        Microsoft.Maui.Controls.Grid.SetRow(statementView, 4);
        statementView.SetValue(ExtendedContentView.BorderColorProperty, Resource("Neutral-200"));
        statementView.SetValue(ExtendedContentView.BorderThicknessProperty, new Thickness(1));
        statementView.SetValue(ExtendedContentView.ContentBackgroundColorProperty, Resource("White"));

        var statementControl = new LabelValueControl();
        statementControl.SetValue(LabelValueControl.IsSelectableProperty, true);
        statementControl.SetBinding(LabelValueControl.LabelTextProperty, Translate("account_detail_transaction_detail_statement"));
        statementControl.SetBinding(LabelValueControl.ValueTextProperty,
            new TypedBinding<AccountDetailTransactionDetailViewModel, string>(
                static vm => (vm.AccountDetailManager.SelectedTransaction.Statement, true),
                static (vm, _) => { },
                [
                    Part(static vm => vm.AccountDetailManager, "AccountDetailManager"),
                    Part(static vm => vm.AccountDetailManager.SelectedTransaction, "SelectedTransaction"),
                    Part(static vm => vm.AccountDetailManager.SelectedTransaction.Statement, "Statement"),
                ])
            {
                Converter = (IValueConverter)Resource("StatementToStringConverter"),
            });
        statementControl.SetValue(LabelValueControl.BackgroundColorProperty, Resource("White"));
        statementControl.SetValue(LabelValueControl.LineBreakModeProperty, LineBreakMode.WordWrap);
        statementView.SetValue(ContentView.ContentProperty, statementControl);
        detailsGrid.Children.Add(statementView);

        // Execution date
        var executionDateView = new ExtendedContentView();
        Microsoft.Maui.Controls.Grid.SetRow(executionDateView, 5);
        executionDateView.SetValue(ExtendedContentView.BorderColorProperty, Resource("Neutral-200"));
        executionDateView.SetValue(ExtendedContentView.BorderThicknessProperty, new Thickness(1, 0, 1, 1));
        executionDateView.SetValue(ExtendedContentView.ContentBackgroundColorProperty, Resource("White"));

        var executionDateControl = new LabelValueControl();
        executionDateControl.SetValue(LabelValueControl.IsSelectableProperty, true);
        executionDateControl.SetBinding(LabelValueControl.LabelTextProperty, Translate("account_detail_transaction_detail_execution_date"));
        executionDateControl.SetBinding(LabelValueControl.ValueTextProperty,
            new TypedBinding<AccountDetailTransactionDetailViewModel, DateTime>(
                static vm => (vm.AccountDetailManager.SelectedTransaction.ExecutionDate, true),
                static (vm, _) => { },
                [
                    Part(static vm => vm.AccountDetailManager, "AccountDetailManager"),
                    Part(static vm => vm.AccountDetailManager.SelectedTransaction, "SelectedTransaction"),
                    Part(static vm => vm.AccountDetailManager.SelectedTransaction.ExecutionDate, "ExecutionDate"),
                ])
            {
                Converter = (IValueConverter)Resource("DateTimeToStringConverter"),
                ConverterParameter = "ShowTime",
            });
        executionDateControl.SetValue(LabelValueControl.BackgroundColorProperty, Resource("White"));
        executionDateView.SetValue(ContentView.ContentProperty, executionDateControl);
        detailsGrid.Children.Add(executionDateView);

        // Type
        var typeView = new ExtendedContentView();
        Microsoft.Maui.Controls.Grid.SetRow(typeView, 6);
        typeView.SetValue(ExtendedContentView.BorderColorProperty, Resource("Neutral-200"));
        typeView.SetValue(ExtendedContentView.BorderThicknessProperty, new Thickness(1, 0, 1, 1));
        typeView.SetBinding(ExtendedContentView.CornerRadiusProperty,
            new TypedBinding<AccountDetailTransactionDetailViewModel, CornerRadius>(
                static vm => (vm.CornerRadiusExecutionDate, true),
                static (vm, _) => { },
                [
                    Part(static vm => vm.CornerRadiusExecutionDate, "CornerRadiusExecutionDate"),
                ]));
        typeView.SetValue(ExtendedContentView.ContentBackgroundColorProperty, Resource("White"));

        var typeControl = new LabelValueControl();
        typeControl.SetValue(LabelValueControl.IsSelectableProperty, true);
        typeControl.SetBinding(LabelValueControl.LabelTextProperty, Translate("account_detail_transaction_detail_type"));
        typeControl.SetBinding(LabelValueControl.ValueTextProperty,
            new TypedBinding<AccountDetailTransactionDetailViewModel, string>(
                static vm => (vm.AccountDetailManager.SelectedTransaction.Description, true),
                static (vm, _) => { },
                [
                    Part(static vm => vm.AccountDetailManager, "AccountDetailManager"),
                    Part(static vm => vm.AccountDetailManager.SelectedTransaction, "SelectedTransaction"),
                    Part(static vm => vm.AccountDetailManager.SelectedTransaction.Description, "Description"),
                ]));
        typeControl.SetValue(LabelValueControl.BackgroundColorProperty, Resource("White"));
        typeView.SetValue(ContentView.ContentProperty, typeControl);
        detailsGrid.Children.Add(typeView);

        // Currency date
        var currencyDateView = new ExtendedContentView();
        Microsoft.Maui.Controls.Grid.SetRow(currencyDateView, 7);
        currencyDateView.SetValue(ExtendedContentView.BorderColorProperty, Resource("Neutral-200"));
        currencyDateView.SetValue(ExtendedContentView.BorderThicknessProperty, new Thickness(1, 0, 1, 1));
        currencyDateView.SetValue(ExtendedContentView.ContentBackgroundColorProperty, Resource("White"));
        currencyDateView.SetBinding(VisualElement.IsVisibleProperty,
            new TypedBinding<AccountDetailTransactionDetailViewModel, bool>(
                static vm => (vm.AccountDetailManager.SelectedTransaction.InProgress, true),
                static (vm, _) => { },
                [
                    Part(static vm => vm.AccountDetailManager, "AccountDetailManager"),
                    Part(static vm => vm.AccountDetailManager.SelectedTransaction, "SelectedTransaction"),
                    Part(static vm => vm.AccountDetailManager.SelectedTransaction.InProgress, "InProgress"),
                ])
            {
                Converter = (IValueConverter)Resource("InvertedBoolConverter"),
            });

        var currencyDateControl = new LabelValueControl();
        currencyDateControl.SetValue(LabelValueControl.IsSelectableProperty, true);
        currencyDateControl.SetBinding(LabelValueControl.LabelTextProperty, Translate("account_detail_transaction_detail_currency_date"));
        currencyDateControl.SetBinding(LabelValueControl.ValueTextProperty,
            new TypedBinding<AccountDetailTransactionDetailViewModel, DateTime>(
                static vm => (vm.AccountDetailManager.SelectedTransaction.CurrencyDate, true),
                static (vm, _) => { },
                [
                    Part(static vm => vm.AccountDetailManager, "AccountDetailManager"),
                    Part(static vm => vm.AccountDetailManager.SelectedTransaction, "SelectedTransaction"),
                    Part(static vm => vm.AccountDetailManager.SelectedTransaction.CurrencyDate, "CurrencyDate"),
                ])
            {
                Converter = (IValueConverter)Resource("DateTimeToStringConverter"),
                ConverterParameter = "ShowTime",
            });
        currencyDateControl.SetValue(LabelValueControl.BackgroundColorProperty, Resource("White"));
        currencyDateView.SetValue(ContentView.ContentProperty, currencyDateControl);
        detailsGrid.Children.Add(currencyDateView);

        // Reference number
        var referenceNumberView = new ExtendedContentView();
        Microsoft.Maui.Controls.Grid.SetRow(referenceNumberView, 8);
        referenceNumberView.SetValue(ExtendedContentView.CornerRadiusProperty, new CornerRadius(0, 0, 8, 8));
        referenceNumberView.SetValue(ExtendedContentView.BorderColorProperty, Resource("Neutral-200"));
        referenceNumberView.SetValue(ExtendedContentView.BorderThicknessProperty, new Thickness(1, 0, 1, 1));
        referenceNumberView.SetValue(ExtendedContentView.ContentBackgroundColorProperty, Resource("White"));
        referenceNumberView.SetBinding(VisualElement.IsVisibleProperty,
            new TypedBinding<AccountDetailTransactionDetailViewModel, bool>(
                static vm => (vm.AccountDetailManager.SelectedTransaction.InProgress, true),
                static (vm, _) => { },
                [
                    Part(static vm => vm.AccountDetailManager, "AccountDetailManager"),
                    Part(static vm => vm.AccountDetailManager.SelectedTransaction, "SelectedTransaction"),
                    Part(static vm => vm.AccountDetailManager.SelectedTransaction.InProgress, "InProgress"),
                ])
            {
                Converter = (IValueConverter)Resource("InvertedBoolConverter"),
            });

        var referenceNumberControl = new LabelValueControl();
        referenceNumberControl.SetValue(LabelValueControl.IsSelectableProperty, true);
        referenceNumberControl.SetBinding(LabelValueControl.LabelTextProperty, Translate("account_detail_transaction_detail_reference_number"));
        referenceNumberControl.SetBinding(LabelValueControl.ValueTextProperty,
            new TypedBinding<AccountDetailTransactionDetailViewModel, string>(
                static vm => (vm.AccountDetailManager.SelectedTransaction.ReferenceNumber, true),
                static (vm, _) => { },
                [
                    Part(static vm => vm.AccountDetailManager, "AccountDetailManager"),
                    Part(static vm => vm.AccountDetailManager.SelectedTransaction, "SelectedTransaction"),
                    Part(static vm => vm.AccountDetailManager.SelectedTransaction.ReferenceNumber, "ReferenceNumber"),
                ]));
        referenceNumberControl.SetValue(LabelValueControl.BackgroundColorProperty, Resource("White"));
        referenceNumberView.SetValue(ContentView.ContentProperty, referenceNumberControl);
        detailsGrid.Children.Add(referenceNumberView);

        // Message
        var messageControl = new BindableMessageControl();
        Microsoft.Maui.Controls.Grid.SetRow(messageControl, 9);
        messageControl.SetValue(View.MarginProperty, new Thickness(0, 16, 0, 0));
        messageControl.SetBinding(BindableMessageControl.MessageProperty,
            new TypedBinding<AccountDetailTransactionDetailViewModel, MessageModel>(
                static vm => (vm.AccountDetailManager.SelectedTransaction.Message, true),
                static (vm, _) => { },
                [
                    Part(static vm => vm.AccountDetailManager, "AccountDetailManager"),
                    Part(static vm => vm.AccountDetailManager.SelectedTransaction, "SelectedTransaction"),
                    Part(static vm => vm.AccountDetailManager.SelectedTransaction.Message, "Message"),
                ]));
        detailsGrid.Children.Add(messageControl);

        // Share
        var shareButton = new ExtendedButton();
        Microsoft.Maui.Controls.Grid.SetRow(shareButton, 10);
        shareButton.SetBinding(Button.TextProperty, Translate("account_detail_transaction_detail_share"));
        shareButton.SetValue(VisualElement.StyleProperty, Resource("SecondaryButtonStyle"));
        shareButton.SetValue(View.HorizontalOptionsProperty, LayoutOptions.FillAndExpand);
        shareButton.SetValue(View.MarginProperty, new Thickness(0, 16));
        shareButton.SetValue(Button.ImageSourceProperty, ImageSource.FromFile("icon_account_share"));
        shareButton.SetValue(ExtendedButton.IconPositionProperty, Resource("LeadingIcon"));
        shareButton.SetValue(VisualElement.IsVisibleProperty, false);
        detailsGrid.Children.Add(shareButton);

        scrollView.Content = detailsGrid;
        rootGrid.Children.Add(scrollView);

        var rule = new RuleControl();
        Microsoft.Maui.Controls.Grid.SetRow(rule, 1);
        rule.SetValue(View.MarginProperty, new Thickness(0, 16));
        rule.SetValue(BoxView.ColorProperty, Resource("Neutral-200"));
        rootGrid.Children.Add(rule);

        // Repeat
        var repeatButton = new ExtendedButton();
        Microsoft.Maui.Controls.Grid.SetRow(repeatButton, 2);
        repeatButton.SetBinding(Button.TextProperty, Translate("account_detail_transaction_detail_again"));
        repeatButton.SetValue(VisualElement.StyleProperty, Resource("SecondaryButtonStyle"));
        repeatButton.SetValue(View.HorizontalOptionsProperty, LayoutOptions.FillAndExpand);
        repeatButton.SetValue(Button.ImageSourceProperty, ImageSource.FromFile("icon_replace"));
        repeatButton.SetValue(ExtendedButton.IconPositionProperty, Resource("LeadingIcon"));
        repeatButton.SetBinding(VisualElement.IsVisibleProperty,
            new TypedBinding<AccountDetailTransactionDetailViewModel, bool>(
                static vm => (vm.AccountDetailManager.SelectedTransaction.CanRepeat, true),
                static (vm, _) => { },
                [
                    Part(static vm => vm.AccountDetailManager, "AccountDetailManager"),
                    Part(static vm => vm.AccountDetailManager.SelectedTransaction, "SelectedTransaction"),
                    Part(static vm => vm.AccountDetailManager.SelectedTransaction.CanRepeat, "CanRepeat"),
                ]));
        repeatButton.SetBinding(Button.CommandProperty,
            new TypedBinding<AccountDetailTransactionDetailViewModel, IAsyncRelayCommand>(
                static vm => (vm.RepeatCommand, true),
                null,
                [
                    Part(static vm => vm.RepeatCommand, "RepeatCommand"),
                ]));
        rootGrid.Children.Add(repeatButton);

        // Close
        var closeButton = new ExtendedButton();
        Microsoft.Maui.Controls.Grid.SetRow(closeButton, 3);
        closeButton.SetBinding(Button.TextProperty, Translate("account_detail_transaction_detail_close"));
        closeButton.SetValue(VisualElement.StyleProperty, Resource("SecondaryButtonStyle"));
        closeButton.SetValue(View.HorizontalOptionsProperty, LayoutOptions.FillAndExpand);
        closeButton.SetBinding(Button.CommandProperty,
            new TypedBinding<AccountDetailTransactionDetailViewModel, ICommand>(
                static vm => (vm.CloseCommand, true),
                null,
                [
                    Part(static vm => vm.CloseCommand, "CloseCommand"),
                ]));
        rootGrid.Children.Add(closeButton);

        SetValue(ContentView.ContentProperty, rootGrid);
    }
}
