// Namespaces the MAUI generation's files import that hold nothing they call (the missing ones of the port), and
// the Xamarin.Forms generation's namespaces that the shared files (Common/ApiContainer, LogicConstants, the
// Specific constants) import: in this generation their names come from the MAUI namespaces of the same family,
// which the project imports (MobileApp.Ui.Helpers, MobileApp.Logic.Services, MobileApp.PlatformsHooks,
// MobileApp.Resources for the MAUI files' MobileApp.Translations).
namespace Xamarin.Forms { }
namespace MobileApp.Ui.Container { }
namespace MobileApp.Logic.Service { }
namespace MobileApp.Logic.Platform.Hook { }
namespace MobileApp.Common.Helper { }
namespace MobileApp.Translations { }
namespace MobileApp.Specific.Translations { }
namespace MobileApp.Backend { }
namespace MobileApp.Common.ApiDataContainer { }
namespace MobileApp.Common.Attributes { }
namespace MobileApp.Common.Extensions { }
namespace MobileApp.Common.Helpers { }
namespace MobileApp.Common.Logging { }
namespace MobileApp.Common.SerializeTypes { }
namespace MobileApp.Logic.Geometry { }
namespace MobileApp.Logic.Helpers.FileManagement { }
namespace MobileApp.Logic.Messaging { }
namespace MobileApp.Logic.Models.FrontObjects { }
namespace MobileApp.Logic.Rest.Api { }
namespace MobileApp.Logic.WSL { }
namespace MobileApp.Resources.Strings { }
namespace MobileApp.Static { }
namespace MobileApp.Styling { }
namespace MobileApp.Ui.Administration { }
namespace MobileApp.Ui.BoundControls { }
namespace MobileApp.Ui.Cells { }
namespace MobileApp.Ui.Definitions { }
namespace MobileApp.Ui.Deserializer { }
namespace MobileApp.Ui.Dialogs { }
namespace MobileApp.Ui.Extensions { }
namespace MobileApp.Ui.Navigation.EventViewModels { }
namespace MobileApp.Ui.PageElements { }
namespace MobileApp.Ui.Pages.Extended { }
namespace MobileApp.Ui.Popups { }
namespace MobileApp.Ui.Popus { }
namespace MobileApp.Ui.Resources.Languages { }
namespace MobileApp.Ui.Services { }
namespace MobileApp.Ui.TemplateSelectors { }
namespace MobileApp.Ui.ViewModels { }
namespace MobileApp.Ui.Views { }
namespace MobileApp.Ui.Defaults { }

