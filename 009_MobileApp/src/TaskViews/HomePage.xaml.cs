namespace MobileApp.TaskViews
{
    // Xamarin.Forms
    using Xamarin.Forms;
    using Xamarin.Forms.Xaml;

    /// <summary>
    /// 홈 페이지(TASK 메인 페이지)
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class HomePage : ContentPage
    {
        public HomePage()
        {
            // InitializeComponent builds the XAML-defined layout; named elements are null until it
            // runs.
            this.InitializeComponent();
            // The rows of the lists are built in code (HomePage.CreateTaskColorFilterTemplate, .TaskRowTemplate, .CreateSubFolderTemplate, .CreateFolderItemTemplate).
            BindableLayout.SetItemTemplate(this.TodayTasksLayout, new DataTemplate(() => new kh(this).LoadDataTemplate()));
            BindableLayout.SetItemTemplate(this.TaskColorFiltersLayout, this.CreateTaskColorFilterTemplate());
            BindableLayout.SetItemTemplate(this.FoldersLayout, this.CreateFolderItemTemplate());
            BindableLayout.SetItemTemplate(this.SubfoldersLayout, this.CreateSubFolderTemplate());
        }

        /// <summary>
        /// Builds a task row; names and resources are looked up on the given parents, nearest first.
        /// </summary>
        private sealed partial class kh
        {
            private readonly object[] parentValues;

            public kh(params object[] parentValues)
            {
                this.parentValues = parentValues;
            }
        }
    }
}
