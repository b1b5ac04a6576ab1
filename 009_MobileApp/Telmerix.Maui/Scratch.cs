namespace MobileApp.Ui.Defaults {
public class ButtonDefault : Button { public ButtonDefault(params object[] a){} }
public class LabelDefault : Label { public LabelDefault(params object[] a){} }
public class EntryContainerDefault : ContentView { public EntryContainerDefault(params object[] a){} }
public class PassordEntryContainerDefault : ContentView { public PassordEntryContainerDefault(params object[] a){} }
public class CollectionViewDefault : CollectionView { public CollectionViewDefault(params object[] a){} }
public class RefreshCollectionViewDefault : RefreshView { public RefreshCollectionViewDefault(params object[] a){} }
public class PopupPageDefault : Mopups.Pages.PopupPage { public PopupPageDefault(params object[] a){} }
public class EntryDefault : Entry { public EntryDefault(params object[] a){} }
public class ListViewDefault : ListView { public ListViewDefault(params object[] a){} }
public class ImageCarouselWithThumbnailsDefault : ContentView { public ImageCarouselWithThumbnailsDefault(params object[] a){} }
public class ImageDefault : Image { public ImageDefault(params object[] a){} }
}
namespace MobileApp.Ui.Navigation {
public class NavigationMenu : Shell {}
public class MenuEntryCell : ContentView {}
public class MenuMainDetail : MobileApp.Ui.Pages.ContentPageExtended { public MenuMainDetail():base(null,(DesignStylePage)null){} }
}
namespace MobileApp.Ui.Navigation.EventViewModels { public class GoToTabEventViewModel{} public class OpenOutFromMenuViewEventViewModel{} }
namespace MobileApp.PlatformControls { public class ExtendedMap : Microsoft.Maui.Controls.Maps.Map { public virtual void Clean(){} } public class PlatformWebView : View {} public class ExtendedDatePicker : DatePicker {} }
namespace MobileApp.Logic { public class GPSLocalizationManager { public GPSLocalizationManager(params object[] a){} } public class CancellableTimer { public CancellableTimer(params object[] a){} } }
namespace MobileApp.Ui.Controls { public class PickerDateModal {} }
