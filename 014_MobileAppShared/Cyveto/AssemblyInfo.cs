using Xamarin.Forms.Xaml;

// Every page and control of the app has its XAML compiled at build time.
[assembly: XamlCompilation(XamlCompilationOptions.Compile)]
