using Xamarin.Forms;
using Xamarin.Forms.Xaml;

// Every XAML of the UI is compiled at build time (XamlC), App.xaml included.
[assembly: XamlCompilation(XamlCompilationOptions.Compile)]

// The icon font the pages name as "icons" (and "icons.ttf"). The font file is a blank placeholder: the
// original glyph font is not in the code base.
[assembly: ExportFont("icons.ttf", Alias = "icons")]

// The tests (tests/TaskApp.Tests) drive the view models the code declares internal.
[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("TaskApp.Tests")]
