/*
 * Shows one payment-file validation result as a bordered card. Setting the bindable
 * PaymentFileValidation property runs a static change callback, which picks an icon and tint from
 * the validation type and copies the model's texts into the named XAML elements. A change of
 * binding context separately adds a semantic description for accessibility.
 */
using System;
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Xaml;
using Microsoft.Maui.Graphics;
using MobileApp.Shared.Extensions;
using MobileApp.Shared.Utils;
using MobileApp.Shared.ViewControls.Common;
using ZalriFen.Frontend.Shared.Modules.PaymentFiles.Enums;
using ZalriFen.Frontend.Shared.Modules.PaymentFiles.Models;

namespace MobileApp.Shared.ViewControls.Payment;

public partial class PaymentFileValidationControl : Border
{
	public static readonly BindableProperty PaymentFileValidationProperty =
		BindableProperty.Create(
			nameof(PaymentFileValidation),
			typeof(PaymentFileValidationModel),
			typeof(PaymentFileValidationControl),
			default(PaymentFileValidationModel),
			BindingMode.OneWay,
			propertyChanged: OnPaymentFileValidationPropertyChanged);

	public PaymentFileValidationModel PaymentFileValidation
	{
		get => (PaymentFileValidationModel)GetValue(PaymentFileValidationProperty);
		set => SetValue(PaymentFileValidationProperty, value);
	}


	public PaymentFileValidationControl()
	{
		InitializeComponent();
	}

	protected override void OnBindingContextChanged()
	{
		base.OnBindingContextChanged();

		this.AddSemanticPropertyDescription();
	}

	private static void OnPaymentFileValidationPropertyChanged(BindableObject bindable, object oldValue, object newValue)
	{
		// A null value or a non-model value returns early, so the previous icon and texts stay on
		// screen.
		if (bindable is not PaymentFileValidationControl control || newValue is not PaymentFileValidationModel validation)
			return;

		// Warning and Info map to the same colour and icon, so they look identical; any other enum
		// value throws.
		var (tintColor, icon) = validation.Type switch
		{
			PaymentFileValidationType.Error   => (ResourceUtils.GetSharedResourceColor("Error-600"), "icon_validation_error"),
			PaymentFileValidationType.Warning => (ResourceUtils.GetSharedResourceColor("Secondary-600"), "icon_info"),
			PaymentFileValidationType.Info    => (ResourceUtils.GetSharedResourceColor("Secondary-600"), "icon_info"),
			_                                 => throw new ArgumentOutOfRangeException()
		};

		control.ImageIcon.Source = icon;
		control.ImageIcon.TintColor = tintColor;
		control.LabelHeader.Text = validation.ExtraInformation;
		control.LabelDescription.Text = validation.Description;
		// A null code leaves the label text null instead of throwing, and surrounding whitespace
		// is trimmed.
		control.LabelCode.Text = validation.Code?.Trim();
	}
}
