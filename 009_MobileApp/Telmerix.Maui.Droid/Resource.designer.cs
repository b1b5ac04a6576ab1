#pragma warning disable 1591
[assembly: Android.Runtime.ResourceDesigner("_Microsoft.Android.Resource.Designer.ResourceConstant", IsApplication = true)]

namespace _Microsoft.Android.Resource.Designer {


    // The head's resources that its files look up (009/src/Resource.cs derives from this class), numbered as the
    // Android build numbers them (package 0x7f, one type id per resource type, names in order).
    public partial class ResourceConstant {

        public partial class Color {

            public const int color_disabled_selector = 2130771968;

            public const int primary_dark = 2130771969;
        }

        public partial class Drawable {

            public const int pin = 2130837504;
        }

        public partial class Id {

            public const int ClosePicture = 2130903040;

            public const int DeletePicture = 2130903041;

            public const int SelectPicture = 2130903042;

            public const int ShowPicture = 2130903043;

            public const int TakePicture = 2130903044;

            public const int map_accessor = 2130903045;

            public const int map_image = 2130903046;

            public const int map_pinsubtitle = 2130903047;

            public const int map_pintitle = 2130903048;

            public const int map_thumbnail = 2130903049;
        }

        public partial class Layout {

            public const int camerapreview = 2130968576;

            public const int map_custompin = 2130968577;

            public const int picturepicker = 2130968578;

            public const int pictureselection = 2130968579;
        }

        public partial class String {

            public const int gcm_defaultSenderId = 2131034112;
        }
    }
}
