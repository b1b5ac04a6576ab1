using System.Reflection;
using Xamarin.Forms;

[assembly:global::Xamarin.Forms.Xaml.XamlResourceIdAttribute("MobileApp.Views.NewsDetaliPage.xaml", "Views/NewsDetaliPage.xaml", typeof(global::MobileApp.Views.NewsDetaliPage))]

namespace MobileApp.Views {
    
    
    [global::Xamarin.Forms.Xaml.XamlFilePathAttribute("Views\\NewsDetaliPage.xaml")]
    [global::Xamarin.Forms.Xaml.XamlCompilationAttribute(global::Xamarin.Forms.Xaml.XamlCompilationOptions.Compile)]
    public class NewsDetaliPage : global::Xamarin.Forms.ContentPage {
        
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Xamarin.Forms.Build.Tasks.XamlG", "2.0.0.0")]
        private global::Xamarin.Forms.Label newsPageTitle;
        
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Xamarin.Forms.Build.Tasks.XamlG", "2.0.0.0")]
        private global::Xamarin.Forms.StackLayout stacknews;
        
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Xamarin.Forms.Build.Tasks.XamlG", "2.0.0.0")]
        private global::Xamarin.Forms.WebView Browser;
        
        public bool Load = true;

        public NewsDetaliPage(Entity.News news)
        {
            InitializeComponent();
            var theme = Xamarin.Forms.Application.Current.RequestedTheme;
            string bg_color = "";
            string sub_color = "";
            string text_color = "";
            if (theme == Xamarin.Forms.OSAppTheme.Dark)
            {
                bg_color = "#151515";
                sub_color = "#181C1F";
                text_color = "#C0C0C0";
            } else if (theme == Xamarin.Forms.OSAppTheme.Light)
            {
                bg_color = "#FFFFFF";
                sub_color = "#E9F0F5";
                text_color = "#000000";
            }


            Browser.Source = new HtmlWebViewSource
            {
                Html = @"<head><style>.news img{display: block; max-width: 100%; height: auto;}</style></head><body text="""+text_color + @""" style=""background: " + bg_color + @";""><div class=""news"" style=""display: block; width: 100%; padding: 1rem; background: "+sub_color+@"; box-sizing: border-box; margin: 0; border-radius: 10px;"">" + System.Net.WebUtility.HtmlDecode(news.TextContent) + "</div></body>"
            };
            this.newsPageTitle.Text = news.Title;
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            for (var i = 0; i < Navigation.NavigationStack.Count; i++)
            {
                var page = Navigation.NavigationStack[i];
                if (page.GetType().Name == nameof(NewsDetaliPage))
                {
                    Navigation.RemovePage(page);
                    break;
                }
            }
        }

        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Xamarin.Forms.Build.Tasks.XamlG", "2.0.0.0")]
        private void InitializeComponent() {
            if (global::Xamarin.Forms.Internals.ResourceLoader.IsEnabled) {
                var assembly = typeof(NewsDetaliPage).GetTypeInfo().Assembly;
                var canProvideIdOrPath = global::Xamarin.Forms.Internals.ResourceLoader.CanProvideContentFor(new Xamarin.Forms.Internals.ResourceLoader.ResourceLoadingQuery{ AssemblyName = assembly.GetName(), ResourcePath = "Views/NewsDetaliPage.xaml", Instance = this });
                if (canProvideIdOrPath) {
                    __InitComponentRuntime();
                    return;
                }
            }
            if (global::Xamarin.Forms.Xaml.Internals.XamlLoader.XamlFileProvider != null && global::Xamarin.Forms.Xaml.Internals.XamlLoader.XamlFileProvider(this.GetType()) != null) {
                __InitComponentRuntime();
                return;
            }
#line 15
            global::Xamarin.Forms.Xaml.StaticResourceExtension _StaticResourceExtension_1;
            global::Xamarin.Forms.Xaml.Diagnostics.VisualDiagnostics.RegisterSourceInfo((_StaticResourceExtension_1 = new global::Xamarin.Forms.Xaml.StaticResourceExtension()), new global::System.Uri("Views\\NewsDetaliPage.xaml" + ";assembly=MobileApp", global::System.UriKind.Relative), 15, 39);
#line 15
            global::Xamarin.Forms.Label _Label_1;
            global::Xamarin.Forms.Xaml.Diagnostics.VisualDiagnostics.RegisterSourceInfo((_Label_1 = new global::Xamarin.Forms.Label()), new global::System.Uri("Views\\NewsDetaliPage.xaml" + ";assembly=MobileApp", global::System.UriKind.Relative), 15, 10);
#line 18
            global::Xamarin.Forms.Xaml.StaticResourceExtension _StaticResourceExtension_2;
            global::Xamarin.Forms.Xaml.Diagnostics.VisualDiagnostics.RegisterSourceInfo((_StaticResourceExtension_2 = new global::Xamarin.Forms.Xaml.StaticResourceExtension()), new global::System.Uri("Views\\NewsDetaliPage.xaml" + ";assembly=MobileApp", global::System.UriKind.Relative), 18, 18);
#line 18
            global::Xamarin.Forms.Xaml.StaticResourceExtension _StaticResourceExtension_3;
            global::Xamarin.Forms.Xaml.Diagnostics.VisualDiagnostics.RegisterSourceInfo((_StaticResourceExtension_3 = new global::Xamarin.Forms.Xaml.StaticResourceExtension()), new global::System.Uri("Views\\NewsDetaliPage.xaml" + ";assembly=MobileApp", global::System.UriKind.Relative), 18, 18);
#line 18
            global::Xamarin.Forms.Xaml.AppThemeBindingExtension _AppThemeBindingExtension_1;
            global::Xamarin.Forms.Xaml.Diagnostics.VisualDiagnostics.RegisterSourceInfo((_AppThemeBindingExtension_1 = new global::Xamarin.Forms.Xaml.AppThemeBindingExtension()), new global::System.Uri("Views\\NewsDetaliPage.xaml" + ";assembly=MobileApp", global::System.UriKind.Relative), 18, 18);
#line 19
            global::Xamarin.Forms.WebView _WebView_1;
            global::Xamarin.Forms.Xaml.Diagnostics.VisualDiagnostics.RegisterSourceInfo((_WebView_1 = new global::Xamarin.Forms.WebView()), new global::System.Uri("Views\\NewsDetaliPage.xaml" + ";assembly=MobileApp", global::System.UriKind.Relative), 19, 10);
#line 17
            global::Xamarin.Forms.StackLayout _StackLayout_1;
            global::Xamarin.Forms.Xaml.Diagnostics.VisualDiagnostics.RegisterSourceInfo((_StackLayout_1 = new global::Xamarin.Forms.StackLayout()), new global::System.Uri("Views\\NewsDetaliPage.xaml" + ";assembly=MobileApp", global::System.UriKind.Relative), 17, 6);
#line 2
            NewsDetaliPage __rootElement;
            global::Xamarin.Forms.Xaml.Diagnostics.VisualDiagnostics.RegisterSourceInfo((__rootElement = this), new global::System.Uri("Views\\NewsDetaliPage.xaml" + ";assembly=MobileApp", global::System.UriKind.Relative), 2, 2);
            var nameScope = global::Xamarin.Forms.Internals.NameScope.GetNameScope (__rootElement) ?? new global::Xamarin.Forms.Internals.NameScope();
            global::Xamarin.Forms.Internals.NameScope.SetNameScope (__rootElement, nameScope);
            
            nameScope.RegisterName ("newsPageTitle", _Label_1);
            if (_Label_1.StyleId == null)
                _Label_1.StyleId = "newsPageTitle";
            nameScope.RegisterName ("stacknews", _StackLayout_1);
            if (_StackLayout_1.StyleId == null)
                _StackLayout_1.StyleId = "stacknews";
            nameScope.RegisterName ("Browser", _WebView_1);
            if (_WebView_1.StyleId == null)
                _WebView_1.StyleId = "Browser";
            this.newsPageTitle = _Label_1;
            this.stacknews = _StackLayout_1;
            this.Browser = _WebView_1;

            global::Xamarin.Forms.Xaml.Internals.XamlServiceProvider CreateServiceProvider(object[] objectAndParents, object targetProperty, int lineNumber, int linePosition) {
                var serviceProvider = new global::Xamarin.Forms.Xaml.Internals.XamlServiceProvider();
                var valueTargetProvider = new global::Xamarin.Forms.Xaml.Internals.SimpleValueTargetProvider(objectAndParents, targetProperty, nameScope);
                serviceProvider.Add(typeof(global::Xamarin.Forms.Xaml.IProvideValueTarget), valueTargetProvider);
                serviceProvider.Add(typeof(global::Xamarin.Forms.Xaml.IReferenceProvider), valueTargetProvider);
                var namespaceResolver = new global::Xamarin.Forms.Xaml.Internals.XmlNamespaceResolver();
                namespaceResolver.Add("", "http://xamarin.com/schemas/2014/forms");
                namespaceResolver.Add("x", "http://schemas.microsoft.com/winfx/2009/xaml");
                namespaceResolver.Add("controls", "clr-namespace:MobileApp.Controls;assembly=MobileApp");
                serviceProvider.Add(typeof(global::Xamarin.Forms.Xaml.IXamlTypeResolver), new global::Xamarin.Forms.Xaml.Internals.XamlTypeResolver(namespaceResolver, typeof(NewsDetaliPage).GetTypeInfo().Assembly));
                serviceProvider.Add(typeof(global::Xamarin.Forms.Xaml.IXmlLineInfoProvider), new global::Xamarin.Forms.Xaml.Internals.XmlLineInfoProvider(new global::Xamarin.Forms.Xaml.XmlLineInfo(lineNumber, linePosition)));
                return serviceProvider;
            }

#line 15
            _StaticResourceExtension_1.Key = "page_title";
            object _StaticResourceExtension_1_ProvideValue_Result = _StaticResourceExtension_1.ProvideValue(CreateServiceProvider(new object[]{_Label_1, __rootElement}, global::Xamarin.Forms.VisualElement.StyleProperty, 15, 39));
#line 15
            _Label_1.Style = (global::Xamarin.Forms.Style)_StaticResourceExtension_1_ProvideValue_Result;
#line 15
            _Label_1.SetValue(global::Xamarin.Forms.View.MarginProperty, new global::Xamarin.Forms.Thickness(0.0, 0.0, 50.0, 0.0));
#line 15
            __rootElement.SetValue(global::Xamarin.Forms.NavigationPage.TitleViewProperty, _Label_1);
#line 17
            _StackLayout_1.SetValue(global::Xamarin.Forms.Layout.PaddingProperty, new global::Xamarin.Forms.Thickness(0.0));
#line 17
            _StackLayout_1.SetValue(global::Xamarin.Forms.View.HorizontalOptionsProperty, global::Xamarin.Forms.LayoutOptions.FillAndExpand);
#line 17
            _StackLayout_1.SetValue(global::Xamarin.Forms.View.VerticalOptionsProperty, global::Xamarin.Forms.LayoutOptions.FillAndExpand);
#line 18
            _StaticResourceExtension_2.Key = "background_page_light";
            object _StaticResourceExtension_2_ProvideValue_Result = _StaticResourceExtension_2.ProvideValue(CreateServiceProvider(new object[]{_AppThemeBindingExtension_1, _StackLayout_1, __rootElement}, typeof(global::Xamarin.Forms.Xaml.AppThemeBindingExtension).GetRuntimeProperty("Light"), 18, 18));
#line 18
            _AppThemeBindingExtension_1.Light = (object)_StaticResourceExtension_2_ProvideValue_Result;
#line 18
            _StaticResourceExtension_3.Key = "background_page_dark";
            object _StaticResourceExtension_3_ProvideValue_Result = _StaticResourceExtension_3.ProvideValue(CreateServiceProvider(new object[]{_AppThemeBindingExtension_1, _StackLayout_1, __rootElement}, typeof(global::Xamarin.Forms.Xaml.AppThemeBindingExtension).GetRuntimeProperty("Dark"), 18, 18));
#line 18
            _AppThemeBindingExtension_1.Dark = (object)_StaticResourceExtension_3_ProvideValue_Result;
#line 18
            global::Xamarin.Forms.BindingBase _AppThemeBindingExtension_1_ProvideValue_Result = ((global::Xamarin.Forms.Xaml.IMarkupExtension<global::Xamarin.Forms.BindingBase>)_AppThemeBindingExtension_1).ProvideValue(CreateServiceProvider(new object[]{_StackLayout_1, __rootElement}, global::Xamarin.Forms.VisualElement.BackgroundColorProperty, 18, 18));
#line 18
            _StackLayout_1.SetBinding(global::Xamarin.Forms.StackLayout.BackgroundColorProperty, _AppThemeBindingExtension_1_ProvideValue_Result);
#line 19
            _WebView_1.SetValue(global::Xamarin.Forms.View.HorizontalOptionsProperty, global::Xamarin.Forms.LayoutOptions.FillAndExpand);
#line 19
            _WebView_1.SetValue(global::Xamarin.Forms.View.VerticalOptionsProperty, global::Xamarin.Forms.LayoutOptions.FillAndExpand);
#line 17
            ((global::Xamarin.Forms.Layout<global::Xamarin.Forms.View>)_StackLayout_1).Children.Add(_WebView_1);
#line 17
            ((global::Xamarin.Forms.ContentPage)__rootElement).SetValue(global::Xamarin.Forms.ContentPage.ContentProperty, _StackLayout_1);
#line default
        }
        
        private void __InitComponentRuntime() {
            global::Xamarin.Forms.Xaml.Extensions.LoadFromXaml(this, typeof(global::MobileApp.Views.NewsDetaliPage));
            this.newsPageTitle = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.Label>(this, "newsPageTitle");
            this.stacknews = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.StackLayout>(this, "stacknews");
            this.Browser = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.WebView>(this, "Browser");
        }
    }
}
