#pragma warning disable 1591

namespace MobileApp.Droid {
    
    
    // The school head's resources that its files look up, numbered as the Android build numbers them
    // (package 0x7f, one type id per resource type).
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Xamarin.Android.Build.Tasks", "13.2.2.120")]
    public partial class Resource {
        
        static Resource() {
            global::Android.Runtime.ResourceIdManager.UpdateIdValues();
        }
        
        public partial class Drawable {
            
            public const int Icon = 2131165184;
            
            static Drawable() {
                global::Android.Runtime.ResourceIdManager.UpdateIdValues();
            }
            
            private Drawable() {
            }
        }
        
        public partial class Raw {
            
            public const int sound_talvovio = 2131689472;
            
            static Raw() {
                global::Android.Runtime.ResourceIdManager.UpdateIdValues();
            }
            
            private Raw() {
            }
        }
        
        public partial class Style {
            
            public const int AppTheme = 2131755008;
            
            public const int AppTheme_Night = 2131755009;
            
            static Style() {
                global::Android.Runtime.ResourceIdManager.UpdateIdValues();
            }
            
            private Style() {
            }
        }
    }
}
#pragma warning restore 1591
