// Namespaces the head's files import that hold nothing they call.
namespace MobileApp.Logic.Utils { }
namespace MobileApp.Ui.Managers { }
namespace MobileApp.Logic.Services.Notifications { }
namespace Android.Annotation { }
