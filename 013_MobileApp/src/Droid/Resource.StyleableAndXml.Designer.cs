#pragma warning disable 1591

namespace MobileApp.Droid {
    public partial class Resource {
        
        public partial class Styleable {
            
            private Styleable() {
            }
        }
        
        public partial class Xml {
            
            public const int file_paths = 2131820544;
            
            public const int image_share_filepaths = 2131820545;
            
            public const int standalone_badge = 2131820546;
            
            public const int standalone_badge_gravity_bottom_end = 2131820547;
            
            public const int standalone_badge_gravity_bottom_start = 2131820548;
            
            public const int standalone_badge_gravity_top_start = 2131820549;
            
            public const int standalone_badge_offset = 2131820550;
            
            public const int xamarin_essentials_fileprovider_file_paths = 2131820551;
            
            static Xml() {
                global::Android.Runtime.ResourceIdManager.UpdateIdValues();
            }
            
            private Xml() {
            }
        }
    }
}
#pragma warning restore 1591
