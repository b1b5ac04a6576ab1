/*
 * Shell navigation query values "signType" and "ucrCards" reach the page through write-only
 * properties, which forward them to the view model only when the binding context is already a
 * UcrSelectionViewModel; otherwise they are dropped.
 */
using MobileApp.Shared.Models.Authentication;
using MobileApp.Shared.ViewModels.ScaSigning;
using ZalriFen.Frontend.Shared.Modules.Cards.Models;
using System.Collections.ObjectModel;

namespace MobileApp.Shared.Views.Phone.ScaSigning;

[XamlCompilation(XamlCompilationOptions.Compile)]
[QueryProperty(nameof(Type), "signType")]
[QueryProperty(nameof(Cards), "ucrCards")]
public partial class UcrSelectionPage : BaseContentPage
{
	public UcrSelectionPage()
	{
		InitializeComponent ();
	}

	public ScaSignType Type
		{ set { if (BindingContext is UcrSelectionViewModel viewModel) viewModel.SignType = value; } }

	/// <summary>
	/// The list is copied into a new ObservableCollection, so a null value throws
	/// ArgumentNullException.
	/// </summary>
	public List<CardInfoModel> Cards
		{ set { if (BindingContext is UcrSelectionViewModel viewModel) viewModel.Cards = new ObservableCollection<CardInfoModel>(value); } }
}
