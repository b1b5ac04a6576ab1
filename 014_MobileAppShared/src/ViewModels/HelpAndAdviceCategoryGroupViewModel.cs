/*
 * Drives the help-and-advice screen. It loads categories through AdviceController into Items,
 * wrapping each one in a HelpAndAdviceCategoryViewModel. RefreshItemsCommand toggles categories so
 * that at most one is expanded at a time. ShowAdviceCommand fetches an article and pushes a
 * FullPageBrowser showing its HTML. The isBusy field keeps a load and an article open from
 * overlapping. Loss of connectivity is broadcast through MessagingCenter instead of being thrown.
 */
using MobileApp.Shared.Constants;
using MobileApp.Shared.Controllers;
using MobileApp.Shared.Views;
using CYVETO.Api.ApiClient;
using CYVETO.Api.PublicInterface.Models;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using Xamarin.Forms;
using static MobileApp.Shared.Common.Helpers.LogHelper;

namespace MobileApp.Shared.ViewModels
{
    public class HelpAndAdviceCategoryGroupViewModel : BaseViewModel
    {
        /// <summary>
        /// The category last toggled through RefreshItemsCommand, kept so it can be collapsed when
        /// a different one is chosen.
        /// </summary>
        HelpAndAdviceCategoryViewModel _oldHelpAndAdviceCategoryViewModel;
        /// <summary>
        /// The commands write this field directly rather than through IsBusy, so views bound to
        /// IsBusy receive no change notification from them.
        /// </summary>
        bool isBusy = false;
        public bool isExpanded = false;

        public bool IsBusy
        {
            get => isBusy;
            set => SetProperty(ref isBusy, value);
        }

        ObservableCollection<HelpAndAdviceCategoryViewModel> items;

        public ObservableCollection<HelpAndAdviceCategoryViewModel> Items
        {
            get => items; set => SetProperty(ref items, value);
        }
        public Command LoadHelpAndAdviceCategoriesCommand { get; set; }
        public Command<HelpAndAdviceCategoryViewModel> RefreshItemsCommand { get; set; }
        public Command<string> ShowAdviceCommand { get; set; }

        /// <summary>
        /// This stays null with the parameterless constructor, which also leaves Items and every
        /// command null.
        /// </summary>
        INavigation Navigation;

        public HelpAndAdviceCategoryGroupViewModel()
        {
        }

        public HelpAndAdviceCategoryGroupViewModel(INavigation navigation)
        {
            Navigation = navigation;
            items = new ObservableCollection<HelpAndAdviceCategoryViewModel>();

            // Replaces the collection assigned just above, going through SetProperty so that
            // bindings are notified.
            Items = new ObservableCollection<HelpAndAdviceCategoryViewModel>();
            LoadHelpAndAdviceCategoriesCommand = new Command(async () => await ExecuteLoadItemsCommandAsync());
            RefreshItemsCommand = new Command<HelpAndAdviceCategoryViewModel>((HelpAndAdviceCategoryViewModel item) => ExecuteRefreshItemsCommand(item));
            ShowAdviceCommand = new Command<string>(async (string eGainArticleID) => await ExecuteShowAdviceCommandAsync(eGainArticleID));
        }

        void ExecuteRefreshItemsCommand(HelpAndAdviceCategoryViewModel item)
        {
            // For example: tapping A expands it, tapping A again collapses it, and tapping B then
            // collapses A and expands B.
            if(_oldHelpAndAdviceCategoryViewModel == item)
            {
                item.Expanded = !item.Expanded;
            }
            else
            {
                if (_oldHelpAndAdviceCategoryViewModel != null)
                {
                    _oldHelpAndAdviceCategoryViewModel.Expanded = false;
                }
                item.Expanded = true;
            }
            _oldHelpAndAdviceCategoryViewModel = item;
        }

        async Task ExecuteLoadItemsCommandAsync()
        {
            System.Collections.Generic.IEnumerable<HelpAndAdviceCategory> helpAndAdviceCategories = null;

            // A load or article fetch already in progress makes this call return without doing
            // anything.
            if (isBusy)
                return;

            try
            {
                isBusy = true;

                if (!Helpers.CommonHelper.HasConnectivity)
                {
                    MessagingCenter.Send(this, MessagingCenterConstants.NoConnectivityException);
                    isBusy = false;
                    return;
                }

                // Cleared before the fetch, so a failed fetch leaves the list empty.
                Items.Clear();

                try
                {
                    helpAndAdviceCategories = await AdviceController.GetHelpAndAdviceCategories();
                }
                catch (NoConnectivityException)
                {
                    MessagingCenter.Send(this, MessagingCenterConstants.NoConnectivityException);
                }
                catch (System.Exception ex)
                {
                    Logger?.Error(ex);
                }
                finally
                {
                    // After a thrown exception the variable is still null, so nothing is added.
                    // Only a successful result fills Items.
                    if (helpAndAdviceCategories != null)
                    {
                        foreach (HelpAndAdviceCategory helpAndAdviceCategory in helpAndAdviceCategories)
                            Items.Add(new HelpAndAdviceCategoryViewModel(helpAndAdviceCategory));
                    }
                }
            }
            catch (System.Exception ex)
            {
                isBusy = false;
                Logger?.Error(ex);
            }
            finally
            {
                // Reset on every exit path, so a failure cannot leave later commands blocked.
                isBusy = false;
            }
        }

        async Task ExecuteShowAdviceCommandAsync(string eGainArticleID)
        {
            // Shares the same busy flag as loading, so a tap during a load is ignored.
            if (isBusy)
                return;

            isBusy = true;

            if (!Helpers.CommonHelper.HasConnectivity)
            {
                MessagingCenter.Send(this, MessagingCenterConstants.NoConnectivityException);
                isBusy = false;
                return;
            }

            Article article = null;

            try
            {
                article = await AdviceController.GetKnowledgeBaseArticle(eGainArticleID);
            }
            catch (NoConnectivityException)
            {
                MessagingCenter.Send(this, MessagingCenterConstants.NoConnectivityException);
            }
            catch (System.Exception ex)
            {
                Logger?.Error(ex);
                isBusy = false;
            }
            finally
            {
                isBusy = false;
            }

            // Navigation runs after isBusy is reset, and only when the article was fetched.
            if (article != null)
                await Navigation.PushAsync(new FullPageBrowser(FullPageBrowserViewType.HTMLContent, article.ContentFullyPathed, "Advice"));
        }
    }
}
