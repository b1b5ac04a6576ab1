/*
 * Shows one payment file entry in a bordered cell. A bindable PaymentFile property holds the item.
 * The constructor binds the icon, name, transactions, date, error marker and total to paths under
 * that property. The status label is instead set by hand in the property-changed callback.
 */
using MobileApp.Shared.Converters.Payment;
using MobileApp.Shared.Extensions;
using MobileApp.Shared.Localization;
using MobileApp.Shared.Models.Payment;
using MobileApp.Shared.Utils;
using ZalriFen.Frontend.Shared.Modules.PaymentFiles.Enums;

namespace MobileApp.Shared.ViewControls.Payment;

public partial class PaymentFileControl : Border
{
    #region Properties

    /// <summary>
    /// Binds two-way by default and starts as null, so the labels stay empty until an item is
    /// assigned.
    /// </summary>
    public static readonly BindableProperty PaymentFileProperty = BindableProperty.Create(
        "PaymentFile",
        typeof(PaymentFileModelListItem),
        typeof(PaymentFileControl),
        null,
        BindingMode.TwoWay, null, OnPaymentFilePropertyChanged
    );

    private static void OnPaymentFilePropertyChanged(BindableObject bindable, object oldValue, object newValue)
    {
        PaymentFileControl? control = bindable as PaymentFileControl;
        PaymentFileModelListItem? view = newValue as PaymentFileModelListItem;
        // A null or wrongly typed value returns early, so the status label keeps its previous
        // text.
        if (control == null || view == null)
            return;

        // This runs only when the whole PaymentFile object is replaced, so a later change to
        // StatusDescription on the same item does not show. The CannotSign status takes precedence
        // over the item's own description.
        control.LabelStatus.Text =
            (view.Item.SigningStatus == PaymentFileSigningStatus.CannotSign)
                ? AppResources.paymentfiles_no_permissions
                : view.StatusDescription;
    }

    public PaymentFileModelListItem PaymentFile
    {
        get { return (PaymentFileModelListItem)GetValue(PaymentFileProperty); }
        set { SetValue(PaymentFileProperty, value); }
    }
    #endregion

    public PaymentFileControl()
    {
        InitializeComponent();

        // Each binding uses this control as its Source rather than the BindingContext. The icon
        // converter gets the whole item.
        ImageIcon.SetBinding(Image.SourceProperty, new Binding()
        {
            Source = this,
            Path = nameof(PaymentFile),
            Converter = ResourceUtils.GetSharedResource<PaymentFileToIconConverter>(nameof(PaymentFileToIconConverter))!
        });
        
        // nameof yields only the last identifier, so the nested path is built by hand, giving
        // "PaymentFile.Item.Name".
        LabelName.SetBinding(Label.TextProperty, new Binding()
        {
            Source = this,
            Path = $"{nameof(PaymentFile)}.{nameof(PaymentFile.Item)}.{nameof(PaymentFile.Item.Name)}"
        });
        
        LabelTransactions.SetBinding(Label.TextProperty, new Binding()
        {
            Source = this,
            Path = $"{nameof(PaymentFile)}.{nameof(PaymentFile.TransactionsDescription)}"
        });
        
        LabelDate.SetBinding(Label.TextProperty, new Binding()
        {
            Source = this,
            Path = $"{nameof(PaymentFile)}.{nameof(PaymentFile.DateDescription)}"
        });

        Error.SetBinding(IsVisibleProperty, new Binding()
        {
            Source = this,
            Path = $"{nameof(PaymentFile)}.{nameof(PaymentFile.HasError)}"
        });
        
        LabelTotal.SetBinding(Label.TextProperty, new Binding()
        {
            Source = this,
            Path = $"{nameof(PaymentFile)}.{nameof(PaymentFile.TotalDescription)}"
        });
    }

    protected override void OnBindingContextChanged()
    {
        base.OnBindingContextChanged();
        // Runs after the base call, so the new BindingContext is already in place.
        this.AddSemanticPropertyDescription();
    }
}
