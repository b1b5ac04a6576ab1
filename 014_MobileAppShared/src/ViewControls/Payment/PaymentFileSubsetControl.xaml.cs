/*
 * A card that shows one payment file subset: an icon, a name, and transaction, account and total
 * texts. Each of the five views is bound in code to a sub-property of the PaymentFileSubset
 * bindable property, so setting that property updates all of them at once. When the binding
 * context changes, a semantic description is added to the control.
 */
using MobileApp.Shared.Converters.Payment;
using MobileApp.Shared.Extensions;
using MobileApp.Shared.Models.Payment;
using MobileApp.Shared.Utils;
using System.Diagnostics.CodeAnalysis;


namespace MobileApp.Shared.ViewControls.Payment;

public partial class PaymentFileSubsetControl : Border
{
    /// <summary>
    /// Defaults to null with one-way flow, so while it is unset the path bindings below resolve
    /// nothing.
    /// </summary>
    public static readonly BindableProperty PaymentFileSubsetProperty =
        BindableProperty.Create(nameof(PaymentFileSubset), typeof(PaymentFileSubsetModelListItem), typeof(PaymentFileSubsetControl), null, BindingMode.OneWay);
    
    public PaymentFileSubsetModelListItem PaymentFileSubset
    {
        get => (PaymentFileSubsetModelListItem)GetValue(PaymentFileSubsetProperty);
        set => SetValue(PaymentFileSubsetProperty, value);
    }

    public PaymentFileSubsetControl()
    {
        // Must run first, because it creates the named views that the bindings below reference.
        InitializeComponent();
        
        // Using Source = this ties the bindings to this control's own property rather than to
        // BindingContext, and nameof keeps the paths matched to the model's members.
        ImageIcon.SetBinding(Image.SourceProperty, 
            new Binding
            {
                Source = this,
                Path = $"{nameof(PaymentFileSubset)}.{nameof(PaymentFileSubset.PaymentFile)}",
                Converter = ResourceUtils.GetSharedResource<PaymentFileToIconConverter>("PaymentFileToIconConverter")
            }
        );

        LabelName.SetBinding(Label.TextProperty, new Binding
        {
            Source = this,
            Path = $"{nameof(PaymentFileSubset)}.{nameof(PaymentFileSubset.Name)}"
        });

        LabelTransactions.SetBinding(Label.TextProperty, new Binding
        {
            Source = this,
            Path = $"{nameof(PaymentFileSubset)}.{nameof(PaymentFileSubset.TransactionsDescription)}"
        });

        LabelAccount.SetBinding(Label.TextProperty, new Binding
        {
            Source = this,
            Path = $"{nameof(PaymentFileSubset)}.{nameof(PaymentFileSubset.AccountDescription)}"
        });

        LabelTotal.SetBinding(Label.TextProperty, new Binding
        {
            Source = this,
            Path = $"{nameof(PaymentFileSubset)}.{nameof(PaymentFileSubset.TotalDescription)}"
        });
    }
    
    protected override void OnBindingContextChanged()
    {
        // The base call comes first so that the inherited context is applied before the semantic
        // description is built.
        base.OnBindingContextChanged();
        
        this.AddSemanticPropertyDescription(slideDetail: false);
    }
}
