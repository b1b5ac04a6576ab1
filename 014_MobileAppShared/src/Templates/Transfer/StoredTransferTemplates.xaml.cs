/*
 * Registers four data templates in this resource dictionary under string keys. Each template's
 * LoadTemplate delegate points at a loader object that holds the dictionary and a shared
 * NameScope, so a row's view is built only when MAUI instantiates that template. The signature
 * template builds a label whose text comes from a converter.
 */
using System;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Internals;

namespace MobileApp.Shared.Templates.Transfer
{
	[global::Microsoft.Maui.Controls.Xaml.XamlFilePathAttribute("Templates\\Transfer\\StoredTransferTemplates.xaml")]
	public partial class StoredTransferTemplates : global::Microsoft.Maui.Controls.ResourceDictionary
	{
		public StoredTransferTemplates()
		{
			InitializeComponent();
		}
		
		/// <summary>
		/// All four loaders get the same NameScope in every slot, and each is registered under its
		/// key right after its delegate is set.
		/// </summary>
		[global::System.CodeDom.Compiler.GeneratedCode("Microsoft.Maui.Controls.SourceGen", "1.0.0.0")]
		private void InitializeComponent() {
			var toSignTemplate = new DataTemplate();
			var waitingForSignatureTemplate = new DataTemplate();
			var toExecuteTemplate = new DataTemplate();
			var signatureTemplate = new DataTemplate();
			var nameScope = new NameScope();

			var signLoader = new SignTemplateLoader
			{
				_scope0 = nameScope, _scope1 = nameScope, _scope2 = nameScope, _scope3 = nameScope,
				_scope4 = nameScope, _scope5 = nameScope, _scope6 = nameScope, _scope7 = nameScope,
				_scope8 = nameScope, _scope9 = nameScope, _scope10 = nameScope, _scope11 = nameScope,
				_scope12 = nameScope,
				parentValues = new object[] { toSignTemplate, this },
				root = this
			};
			toSignTemplate.LoadTemplate = new Func<object>(signLoader.LoadDataTemplate);
			Add("StoredTransferToSignDataTemplate", toSignTemplate);

			var waitingLoader = new WaitingForSignatureTemplateLoader
			{
				_scope0 = nameScope, _scope1 = nameScope, _scope2 = nameScope, _scope3 = nameScope,
				_scope4 = nameScope, _scope5 = nameScope, _scope6 = nameScope, _scope7 = nameScope,
				_scope8 = nameScope, _scope9 = nameScope, _scope10 = nameScope, _scope11 = nameScope,
				_scope12 = nameScope,
				parentValues = new object[] { waitingForSignatureTemplate, this },
				root = this
			};
			waitingForSignatureTemplate.LoadTemplate = new Func<object>(waitingLoader.LoadDataTemplate);
			Add("StoredTransferWaitingForSignatureDataTemplate", waitingForSignatureTemplate);

			var executeLoader = new ExecuteTemplateLoader
			{
				_scope0 = nameScope, _scope1 = nameScope, _scope2 = nameScope, _scope3 = nameScope,
				_scope4 = nameScope, _scope5 = nameScope, _scope6 = nameScope, _scope7 = nameScope,
				_scope8 = nameScope, _scope9 = nameScope, _scope10 = nameScope, _scope11 = nameScope,
				_scope12 = nameScope,
				parentValues = new object[] { toExecuteTemplate, this },
				root = this
			};
			toExecuteTemplate.LoadTemplate = new Func<object>(executeLoader.LoadDataTemplate);
			Add("StoredTransferToExecuteDataTemplate", toExecuteTemplate);

			var signatureLoader = new SignatureTemplateLoader
			{
				_scope0 = nameScope, _scope1 = nameScope, _scope2 = nameScope, _scope3 = nameScope,
				_scope4 = nameScope, _scope5 = nameScope, _scope6 = nameScope, _scope7 = nameScope,
				_scope8 = nameScope, _scope9 = nameScope, _scope10 = nameScope, _scope11 = nameScope,
				_scope12 = nameScope,
				parentValues = new object[] { signatureTemplate, this },
				root = this
			};
			signatureTemplate.LoadTemplate = new Func<object>(signatureLoader.LoadDataTemplate);
			Add("StoredTransferSignatureDataTemplate", signatureTemplate);
		}

		/// <summary>
		/// The rows to sign (LoadStoredTransferItemTemplate), waiting for others' signatures and to
		/// execute are built by their loaders; a signature is its signer and date.
		/// </summary>
		private sealed class SignTemplateLoader : TemplateLoader
		{
			/// <summary>
			/// This loader uses only root, passing row construction to the dictionary's
			/// LoadStoredTransferItemTemplate.
			/// </summary>
			internal object LoadDataTemplate() => root.LoadStoredTransferItemTemplate();
		}

		private sealed partial class WaitingForSignatureTemplateLoader : TemplateLoader;

		private sealed partial class ExecuteTemplateLoader : TemplateLoader;

		private sealed class SignatureTemplateLoader : TemplateLoader
		{
			internal object LoadDataTemplate()
			{
				var signature = new Label { FontSize = 14 };
				// Path "." binds the whole item, so the converter receives the signature model
				// itself rather than one property.
				signature.SetBinding(Label.TextProperty, new Binding(".", converter: new SignatureToTextConverter()));
				return signature;
			}
		}

		private sealed class SignatureToTextConverter : IValueConverter
		{
			/// <summary>
			/// Yields "Name, date" with the date in DdMMyyyy form; any value that is not a
			/// signature model gives null.
			/// </summary>
			public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture) => value is ZalriFen.Frontend.Shared.Modules.StoredTransfers.Models.StoredTransferSignatureModel signature
				? $"{signature.Name}, {DrameLix.Util.UtilFormatting.FormatDate(signature.DateSignature, DrameLix.Util.UtilFormatting.DateTimeFormat.DdMMyyyy)}" : null;

			/// <summary>
			/// The binding is display-only, so converting back throws.
			/// </summary>
			public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture) => throw new NotSupportedException();
		}

		private class TemplateLoader
		{
			/// <summary>
			/// Holds the owning template first, then this dictionary.
			/// </summary>
			internal object[] parentValues;
			internal StoredTransferTemplates root;
			internal NameScope _scope0;
			internal NameScope _scope1;
			internal NameScope _scope2;
			internal NameScope _scope3;
			internal NameScope _scope4;
			internal NameScope _scope5;
			internal NameScope _scope6;
			internal NameScope _scope7;
			internal NameScope _scope8;
			internal NameScope _scope9;
			internal NameScope _scope10;
			internal NameScope _scope11;
			internal NameScope _scope12;
		}
	}
}
