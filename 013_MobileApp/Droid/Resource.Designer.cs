#pragma warning disable 1591

namespace MobileApp.Droid {
    
    
    // Resources the head looks up that the designers of src/Droid do not hold, numbered as the Android build
    // numbers them (package 0x7f, one type id per resource type).
    public partial class Resource {
        
        public partial class Color {
            
            public const int colorWelteZaVerde = 2131034112;
            
            public const int colorWelteZaVerde2 = 2131034113;
            
            public const int colorWelteZaVerde3 = 2131034114;
            
            public const int selector_segment = 2131034115;
            
            static Color() {
                global::Android.Runtime.ResourceIdManager.UpdateIdValues();
            }
            
            private Color() {
            }
        }
        
        public partial class Drawable {
            
            public const int center_selector_boarder = 2131165184;
            
            public const int left_rounded_selector_boarder = 2131165185;
            
            public const int right_rounded_selector_boarder = 2131165186;
            
            public const int tick = 2131165187;
            
            static Drawable() {
                global::Android.Runtime.ResourceIdManager.UpdateIdValues();
            }
            
            private Drawable() {
            }
        }
        
        public partial class Id {
            
            public const int btnnextmanual = 2131230720;
            
            public const int btnpreviousmanual = 2131230721;
            
            public const int btnzoominpdf = 2131230722;
            
            public const int btnzoomoutpdf = 2131230723;
            
            public const int imagemanual = 2131230724;
            
            static Id() {
                global::Android.Runtime.ResourceIdManager.UpdateIdValues();
            }
            
            private Id() {
            }
        }
        
        public partial class Layout {
            
            public const int pdf = 2131427328;
            
            public const int segmented_radio_button = 2131427329;
            
            public const int segmented_radio_group = 2131427330;
            
            static Layout() {
                global::Android.Runtime.ResourceIdManager.UpdateIdValues();
            }
            
            private Layout() {
            }
        }
    }
}
#pragma warning restore 1591
