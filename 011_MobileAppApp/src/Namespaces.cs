// Namespaces the head imports (MauiProgram.cs, AppGalvelio.xaml.cs) that hold nothing it calls.
namespace MobileApp.App.Extensions { }
namespace DrameLix.Deserialization { }
namespace DrameLix.Communication.Services.Interfaces { }
namespace MobileApp.Shared.Views.Phone.HelpArticles { }
namespace MobileApp.Shared.Views.Phone.Account { }
