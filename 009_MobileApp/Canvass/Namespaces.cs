// Namespaces the pages import (vwHome.cs, constituentData.cs) that hold nothing this app calls.
namespace MobileApp.Models { }
namespace MobileApp.Models.Base { }
namespace MobileApp.Models.Json { }
namespace MobileApp.Partials { }
namespace WebAddress { }
