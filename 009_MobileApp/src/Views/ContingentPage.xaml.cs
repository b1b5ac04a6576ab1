/*
 * Shows a class's staff and students, loaded by a view model. The constructor subscribes to the
 * view model's PropertyChanged before calling Init. Every property change switches between the
 * data panel and the no-data panel by the network flag. When ContLoad becomes true, FillContingent
 * runs on the main thread and builds the lists. Leaving the page removes a ContingentPage from the
 * navigation stack.
 */
using Microcharts;
using MobileApp.ViewModels;
using Plugin.Connectivity;
using Plugin.LocalNotifications;
using System.ComponentModel;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using MobileApp.Views;

namespace MobileApp.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ContingentPage : ContentPage
    {
        ContingentViewModel viewModel;
        public ContingentPage()
        {
            InitializeComponent();
            BindingContext = viewModel = new ContingentViewModel();
            // The handler is attached before Init, so a ContLoad change raised from Init is still
            // handled.
            viewModel.PropertyChanged += ViewModel_PropertyChanged;
            viewModel.Init();
        }

        void ViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Visibility is reset on every property change, not only ContLoad. While offline, the
            // lists are never filled from here.
            if (AppSetting.activeNetwork == true)
            {
                if (e.PropertyName == nameof(viewModel.ContLoad) && viewModel.ContLoad)
                {
                    Device.BeginInvokeOnMainThread(() => { FillContingent(); });
                }
                contingentStack.IsVisible = true;
                contingentNoDataStack.IsVisible = false;
            }
            else
            {
                contingentStack.IsVisible = false;
                contingentNoDataStack.IsVisible = true;
            }
        }

        /// <summary>
        /// Each call appends new children to myKlass and teachersList rather than replacing what is
        /// there.
        /// </summary>
        private void FillContingent()
        {
            List<StudentsList> studList = new List<StudentsList>();
            Label klass = new Label
            {
                Text = AppSetting.Get.currentUser.Department?.UserClass,
                FontSize = 22
            };
            klass.Style = (Style)Application.Current.Resources["contingent_title_label"];
            klass.HorizontalOptions = LayoutOptions.Center;
            myKlass.Children.Add(klass);
            StackLayout StackLayoutKlass = new StackLayout() { Orientation = StackOrientation.Vertical };
            StackLayout StackLayoutStudents = new StackLayout() { Orientation = StackOrientation.Vertical };

            StackLayout MainStackLayoutKlass = new StackLayout();
            StackLayout MainStackLayoutStudents = new StackLayout();

            // The sorted list is stored back into the view model. OrderBy is stable, so two
            // entries sharing a surname keep their loaded order.
            viewModel.contingent_list = viewModel.contingent_list.OrderBy(x => x.surname).ToList();

            foreach (Contingent item in viewModel.contingent_list)
            {
                Image img = new Image() { Source = "user_40px.png" };
                img.Margin = new Thickness(15, 0, 10, 0);
                Label FIO = new Label();
                // Parts are joined with single spaces. A null middlename becomes empty, so the
                // name ends with a trailing space, e.g. "A B ".
                FIO.Text = item.surname + " " + item.firstname + " " + item.middlename;
                FIO.FontSize = 14;
                FIO.FontAttributes = FontAttributes.Bold;
                FIO.Style = (Style)Application.Current.Resources["contingent_list_label"];
                // Only "0" (teacher) and "1" (student) are handled; an entry with any other
                // isstudent value appears in neither list. The image and the name block are added
                // as separate children of a vertical stack, so each image sits above its name.
                if (item.isstudent == "0")
                {
                    StackLayoutKlass.Children.Add(img);
                    StackLayout FIOLayout = new StackLayout();

                    FIOLayout.Children.Add(FIO);
                    FIOLayout.Children.Add(new Label() { Text = "Классный руководитель", FontSize = 12, Style = (Style)Application.Current.Resources["contingent_list_label"] });

                    StackLayoutKlass.Children.Add(FIOLayout);
                }

                if (item.isstudent == "1")
                {
                    StudentsList sl = new StudentsList();
                    sl.img = "user_40px.png";
                    sl.FIO = item.surname + " " + item.firstname + " " + item.middlename;
                    studList.Add(sl);
                }
            }

            MainStackLayoutKlass.Children.Add(StackLayoutKlass);
            MainStackLayoutStudents.Children.Add(StackLayoutStudents);

            teachersList.Children.Add(MainStackLayoutKlass);

            // Student rows are drawn through the ListView template below instead of being added as
            // children like the teacher rows.
            students.ItemsSource = studList;
            students.ItemTemplate = new DataTemplate(() =>
            {
                Grid grid = new Grid();
                grid.Padding = 10;
                grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });

                Image img = new Image();
                img.Margin = new Thickness(5, 0, 10, 0);
                // Binding paths are the property names of StudentsList, so renaming those
                // properties silently blanks the rows.
                img.SetBinding(Image.SourceProperty, "img");

                Label name = new Label();

                name.VerticalOptions = LayoutOptions.Center;
                name.VerticalTextAlignment = TextAlignment.Center;
                name.Style = (Style)Application.Current.Resources["contingent_list_label"];
                name.SetBinding(Label.TextProperty, "FIO");

                Grid.SetRowSpan(img, 1);
                grid.Children.Add(img);
                // The name goes to column 1, row 0; the image was added without a position, so it
                // takes column 0.
                grid.Children.Add(name, 1, 0);

                return grid;
            });
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            AppSetting.Get.SendLog("Страница-Класс");
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();

            // Matching is by type name, and the loop stops at the first match, so at most one
            // ContingentPage is removed each time a page disappears.
            foreach (var page in this.Navigation.NavigationStack)
            {
                if (page.GetType().Name == "ContingentPage")
                {
                    Navigation.RemovePage(page);
                    break;
                }
            }
        }

        /// <summary>
        /// Row model for the students list; it is private because only this page's template binds
        /// to it.
        /// </summary>
        private class StudentsList
        {
            public string img { get; set; }
            public string FIO { get; set; }
        }
    }
}
