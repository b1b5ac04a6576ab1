using System.Linq;
using MobileApp.ViewModels;
using Xamarin.Forms;

namespace MobileApp.Views
{
    /// <summary>
    /// The pupil's chats with teachers (ChatModel): each chat with its unread count and last message,
    /// refreshed while the page is shown. MainPage's back handler and the "Сообщения" settings name it;
    /// the tree holds its view model only.
    /// </summary>
    public class ChatPage : ContentPage
    {
        readonly ChatModel viewModel = new ChatModel();
        readonly StackLayout chats = new StackLayout { Padding = new Thickness(10), Spacing = 10 };

        public ChatPage()
        {
            NavigationPage.SetTitleView(this, new Label { Text = "Сообщения", Style = (Style)Application.Current.Resources["page_title"] });
            Content = new ScrollView { Content = chats };
            BindingContext = viewModel;
            viewModel.PropertyChanged += (s, e) =>
            {
                if (e.PropertyName == nameof(ChatModel.IsBusy) && !viewModel.IsBusy)
                    Fill();
            };
        }

        void Fill()
        {
            chats.Children.Clear();
            if (viewModel.allChat == null || viewModel.allChat.Count == 0)
                chats.Children.Add(AppSetting.GetStackPageNotLoad("Нет сообщений"));
            foreach (var chat in viewModel.allChat ?? Enumerable.Empty<Entity.Chat>())
            {
                var unread = chat.NotReadCount > 0 ? $" ({chat.NotReadCount})" : "";
                chats.Children.Add(new StackLayout
                {
                    Children =
                    {
                        new Label { Text = chat.PeerFIO + unread, FontSize = 16, FontAttributes = chat.NotReadCount > 0 ? FontAttributes.Bold : FontAttributes.None },
                        new Label { Text = chat.LastMessage == null ? "" : chat.LastMessage.SendDate.ToString("dd.MM.yyyy HH:mm") + " " + chat.LastMessage.Text, FontSize = 14, TextColor = Color.Gray }
                    }
                });
            }
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            AppSetting.Get.SendLog("Страница-Сообщения");
            // Shown again after OnDisappearing stopped the polling: it starts again.
            if (!viewModel.СycleUpdate)
            {
                viewModel.СycleUpdate = true;
                _ = viewModel.UpdateData();
            }
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            viewModel.СycleUpdate = false;
        }
    }
}
