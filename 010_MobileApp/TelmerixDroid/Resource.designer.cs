#pragma warning disable 1591

namespace MobileApp.Droid {
    
    
    // The head's resources that its files look up and the generated slices (src/Droid/Resource.cs,
    // Resource.designer.cs) do not hold, numbered as the Android build numbers them (package 0x7f, one type
    // id per resource type, names in order).
    public partial class Resource {
        
        public partial class Animation {
            
            public const int fade_in = 2130771968;
            
            public const int fade_out = 2130771969;
            
            public const int fadein = 2130771970;
            
            public const int fadein2 = 2130771971;
            
            public const int fadeout = 2130771972;
            
            public const int fadeout2 = 2130771973;
            
            public const int trans_left_out_rotate = 2130771974;
            
            public const int trans_right_in_rotate = 2130771975;
            
            static Animation() {
                global::Android.Runtime.ResourceIdManager.UpdateIdValues();
            }
            
            private Animation() {
            }
        }
        
        public partial class Color {
            
            public const int colorPrimary = 2131034112;
            
            public const int colorSeparator = 2131034113;
            
            public const int primary_dark = 2131034114;
            
            static Color() {
                global::Android.Runtime.ResourceIdManager.UpdateIdValues();
            }
            
            private Color() {
            }
        }
        
        public partial class Drawable {
            
            public const int bgSplash = 2131165184;
            
            public const int icPin = 2131165185;
            
            public const int ic_notification = 2131165186;
            
            public const int png_cancel = 2131165187;
            
            static Drawable() {
                global::Android.Runtime.ResourceIdManager.UpdateIdValues();
            }
            
            private Drawable() {
            }
        }
        
        public partial class Id {
            
            public const int LayoutPictureSelectionButtonClose = 2131230720;
            
            public const int LayoutPictureSelectionButtonDelete = 2131230721;
            
            public const int LayoutPictureSelectionButtonSelectPicture = 2131230722;
            
            public const int LayoutPictureSelectionButtonShowPicture = 2131230723;
            
            public const int LayoutPictureSelectionButtonTakePicture = 2131230724;
            
            public const int MapInfoAddress = 2131230725;
            
            public const int MapInfoContentImage = 2131230726;
            
            public const int MapInfoContentThumbnail = 2131230727;
            
            public const int MapInfoLabel = 2131230728;
            
            public const int MapInfoRedirect = 2131230729;
            
            static Id() {
                global::Android.Runtime.ResourceIdManager.UpdateIdValues();
            }
            
            private Id() {
            }
        }
        
        public partial class Layout {
            
            public const int MapInfoWindow = 2131427328;
            
            public const int layout_picture_selection = 2131427329;
            
            public const int tabs = 2131427330;
            
            public const int toolbar = 2131427331;
            
            static Layout() {
                global::Android.Runtime.ResourceIdManager.UpdateIdValues();
            }
            
            private Layout() {
            }
        }
    }
}
#pragma warning restore 1591
