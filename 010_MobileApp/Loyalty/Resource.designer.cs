// The resource ids of the loyalty app, as the Android build names them from Resources/ (written here: no Android build runs).
[assembly: Android.Runtime.ResourceDesigner("MobileApp.Android.Resource", IsApplication = true)]

namespace MobileApp.Android
{
    public partial class Resource
    {
        public partial class Animation
        {
            public const int no_animation = 0x7f010001;
            public const int slide_in_left = 0x7f010002;
            public const int slide_in_up = 0x7f010003;
            public const int slide_out_left = 0x7f010004;
        }
        public partial class Drawable
        {
            public const int AndroidStockFallbackSplash = 0x7f020001;
            public const int favorite = 0x7f020002;
            public const int favorite_outline = 0x7f020003;
            public const int ic_business_black_24dp = 0x7f020004;
            public const int ic_menu_white = 0x7f020005;
            public const int icon_64 = 0x7f020006;
            public const int icons_error_medium_custom = 0x7f020007;
            public const int icons_information_medium = 0x7f020008;
            public const int icons_notification_medium = 0x7f020009;
            public const int icons_success_medium = 0x7f02000a;
            public const int pin = 0x7f02000b;
        }
        public partial class Id
        {
            public const int ContentLayout = 0x7f030001;
            public const int Header_Image = 0x7f030002;
            public const int Header_Video = 0x7f030003;
            public const int Home = 0x7f030004;
            public const int QuantityLeft_HeaderText = 0x7f030005;
            public const int QuantityLeft_QtyText = 0x7f030006;
            public const int RedeemOffer_LoggedInAsText = 0x7f030007;
            public const int RedeemOffer_LoggedInFrame = 0x7f030008;
            public const int RedeemOffer_LoggedOutFrame = 0x7f030009;
            public const int RedeemOffer_QuantityFrame = 0x7f03000a;
            public const int RedeemOffer_ScanFrame = 0x7f03000b;
            public const int RedeemOffer_TextWebView = 0x7f03000c;
            public const int Redeem_Login_Btn = 0x7f03000d;
            public const int Reward_Locations = 0x7f03000e;
            public const int ScanBtn = 0x7f03000f;
            public const int Text1 = 0x7f030010;
            public const int TileImage = 0x7f030011;
            public const int TileLayout = 0x7f030012;
            public const int TileText = 0x7f030013;
            public const int Title = 0x7f030014;
            public const int action_alert = 0x7f030015;
            public const int action_chat = 0x7f030016;
            public const int backdrop = 0x7f030017;
            public const int boughtLabel = 0x7f030018;
            public const int btnLogout = 0x7f030019;
            public const int button_login = 0x7f03001a;
            public const int button_logout = 0x7f03001b;
            public const int button_next = 0x7f03001c;
            public const int cancelButton = 0x7f03001d;
            public const int closeButton = 0x7f03001e;
            public const int commentButton = 0x7f03001f;
            public const int completeButton = 0x7f030020;
            public const int confirm_password_entry = 0x7f030021;
            public const int costTextView = 0x7f030022;
            public const int cost_label = 0x7f030023;
            public const int description = 0x7f030024;
            public const int dialog_image = 0x7f030025;
            public const int dialog_text = 0x7f030026;
            public const int dialog_title = 0x7f030027;
            public const int drawer_layout = 0x7f030028;
            public const int emailLoginButton = 0x7f030029;
            public const int emailLoginCancelButton = 0x7f03002a;
            public const int emailLoginEmailText = 0x7f03002b;
            public const int emailLoginLayout = 0x7f03002c;
            public const int emailLoginPasswordText = 0x7f03002d;
            public const int emailLoginSignupLayout = 0x7f03002e;
            public const int emailLoginTitlePicker = 0x7f03002f;
            public const int emailSignupBirthdayText = 0x7f030030;
            public const int emailSignupCancelButton = 0x7f030031;
            public const int emailSignupDoneButton = 0x7f030032;
            public const int emailSignupEmailText = 0x7f030033;
            public const int emailSignupFirstNameText = 0x7f030034;
            public const int emailSignupLastNameText = 0x7f030035;
            public const int emailSignupLayout = 0x7f030036;
            public const int emailSignupLoginButton = 0x7f030037;
            public const int emailSignupPasswordText = 0x7f030038;
            public const int emailaddress_entry = 0x7f030039;
            public const int fakePaddingViewPromptMessage = 0x7f03003a;
            public const int firstname_entry = 0x7f03003b;
            public const int frameLayoutMain = 0x7f03003c;
            public const int headerImage = 0x7f03003d;
            public const int headerImageView = 0x7f03003e;
            public const int headerImageViewForVideo = 0x7f03003f;
            public const int header_image = 0x7f030040;
            public const int header_video = 0x7f030041;
            public const int item = 0x7f030042;
            public const int keepShoppingButton = 0x7f030043;
            public const int lastname_entry = 0x7f030044;
            public const int layoutHome = 0x7f030045;
            public const int layout_main = 0x7f030046;
            public const int likeButton = 0x7f030047;
            public const int loadingIndicator = 0x7f030048;
            public const int loadingSpinner = 0x7f030049;
            public const int loading_bar = 0x7f03004a;
            public const int loggedInFrame = 0x7f03004b;
            public const int loggedInLabel = 0x7f03004c;
            public const int loginBotRightGradient = 0x7f03004d;
            public const int loginButton = 0x7f03004e;
            public const int loginButtonsLayout = 0x7f03004f;
            public const int loginFacebookButton = 0x7f030050;
            public const int loginSkipButton = 0x7f030051;
            public const int loginSplashImageView = 0x7f030052;
            public const int loginViaEmailButton = 0x7f030053;
            public const int loginViaEmailButtonText = 0x7f030054;
            public const int loginViaEmailButtonTextShadow = 0x7f030055;
            public const int login_dialog_email_entry = 0x7f030056;
            public const int login_dialog_password_entry = 0x7f030057;
            public const int logo = 0x7f030058;
            public const int loyaltyGrid = 0x7f030059;
            public const int loyaltyPointIcon = 0x7f03005a;
            public const int loyaltyPointNumber = 0x7f03005b;
            public const int map = 0x7f03005c;
            public const int myLayout = 0x7f03005d;
            public const int my_content = 0x7f03005e;
            public const int nav_header_frame = 0x7f03005f;
            public const int nav_header_title = 0x7f030060;
            public const int nav_login = 0x7f030061;
            public const int nav_logout = 0x7f030062;
            public const int nav_logout_preview = 0x7f030063;
            public const int nav_main = 0x7f030064;
            public const int nav_view = 0x7f030065;
            public const int okButton = 0x7f030066;
            public const int pageScrollView = 0x7f030067;
            public const int pageTitle = 0x7f030068;
            public const int page_comment_btn = 0x7f030069;
            public const int page_like_btn = 0x7f03006a;
            public const int page_share_btn = 0x7f03006b;
            public const int pager = 0x7f03006c;
            public const int password_entry = 0x7f03006d;
            public const int phonenumber_entry = 0x7f03006e;
            public const int postcode_entry = 0x7f03006f;
            public const int poweredby = 0x7f030070;
            public const int promptMessageFrame = 0x7f030071;
            public const int promptMessageText = 0x7f030072;
            public const int purchaseCompleteFrame = 0x7f030073;
            public const int purchaseOfferScrollView = 0x7f030074;
            public const int qty_entry = 0x7f030075;
            public const int quantityFrame = 0x7f030076;
            public const int quantity_label = 0x7f030077;
            public const int receiptVendor = 0x7f030078;
            public const int receiptVendorAddress = 0x7f030079;
            public const int recyclerView = 0x7f03007a;
            public const int red = 0x7f03007b;
            public const int red2 = 0x7f03007c;
            public const int redeemNowButton = 0x7f03007d;
            public const int salutation_entry = 0x7f03007e;
            public const int scanButton = 0x7f03007f;
            public const int scanQrTextView = 0x7f030080;
            public const int scanSubTitle = 0x7f030081;
            public const int scanUnavailableMessage = 0x7f030082;
            public const int shareButton = 0x7f030083;
            public const int signupFrame = 0x7f030084;
            public const int signupNowFrame = 0x7f030085;
            public const int swiperefresh = 0x7f030086;
            public const int tab_layout = 0x7f030087;
            public const int tabs = 0x7f030088;
            public const int textViewAddressContent = 0x7f030089;
            public const int textViewAddressHeader = 0x7f03008a;
            public const int textViewEmailContent = 0x7f03008b;
            public const int textViewEmailHeader = 0x7f03008c;
            public const int textViewPhoneContent = 0x7f03008d;
            public const int textViewPhoneHeader = 0x7f03008e;
            public const int textViewSocialFacebook = 0x7f03008f;
            public const int textViewSocialInstagram = 0x7f030090;
            public const int textViewSocialSnapchat = 0x7f030091;
            public const int textViewSocialTwitter = 0x7f030092;
            public const int textViewWebsiteContent = 0x7f030093;
            public const int textViewWebsiteHeader = 0x7f030094;
            public const int tileContainer = 0x7f030095;
            public const int tileSubText = 0x7f030096;
            public const int tileText = 0x7f030097;
            public const int titleTextView = 0x7f030098;
            public const int title_label = 0x7f030099;
            public const int toolbar = 0x7f03009a;
            public const int tvBody = 0x7f03009b;
            public const int tvSubTitle = 0x7f03009c;
            public const int tvTitle = 0x7f03009d;
            public const int txtBadge = 0x7f03009e;
            public const int video = 0x7f03009f;
            public const int videoPlayButton = 0x7f0300a0;
            public const int videoViewHeader = 0x7f0300a1;
            public const int webView1 = 0x7f0300a2;
            public const int webviewFrame = 0x7f0300a3;
            public const int wvBody = 0x7f0300a4;
            public const int yourDetailsLabel = 0x7f0300a5;
        }
        public partial class Layout
        {
            public const int ActivityMap = 0x7f040001;
            public const int LoadingPart = 0x7f040002;
            public const int Login = 0x7f040003;
            public const int LoginDialogPart = 0x7f040004;
            public const int LoyaltyPointLayout = 0x7f040005;
            public const int LoyaltyProgramFragment = 0x7f040006;
            public const int LoyaltyProgramRedeemRewardDialogFragment = 0x7f040007;
            public const int PageDetailSlider = 0x7f040008;
            public const int PageTileLayout = 0x7f040009;
            public const int PageTileLayoutV2 = 0x7f04000a;
            public const int PromptPasswordPart = 0x7f04000b;
            public const int PurchaseOfferActivityLayout = 0x7f04000c;
            public const int RedeemOfferPage = 0x7f04000d;
            public const int SimpleMessagePart = 0x7f04000e;
            public const int activityContainerHome = 0x7f04000f;
            public const int activityLoyaltyProgramDetail = 0x7f040010;
            public const int activityLoyaltyProgramList = 0x7f040011;
            public const int activityPageDetail = 0x7f040012;
            public const int activityWebChatPage = 0x7f040013;
            public const int activity_home = 0x7f040014;
            public const int fragmentLoyaltyProgramTileStyle = 0x7f040015;
            public const int fragment_page_contact = 0x7f040016;
            public const int fragment_page_detail_header = 0x7f040017;
            public const int nav_header = 0x7f040101;
            public const int menu_badge_item = 0x7f040102;
            public const int zoomImage = 0x7f040018;
        }
        public partial class Menu
        {
            public const int drawer_menu = 0x7f050002;
            public const int menu_main = 0x7f050001;
        }
        public partial class Raw
        {
            public const int failure = 0x7f060001;
            public const int success = 0x7f060002;
            public const int unlock_reward = 0x7f060003;
        }
        public partial class String
        {
            public const int app_name = 0x7f070101;
            public const int API_GOOGLE_MAPS_KEY = 0x7f070001;
            public const int FONT_THAI_TEXT = 0x7f070002;
            public const int app_pm_portal_url_name = 0x7f070003;
            public const int container_application_key = 0x7f070004;
        }
    }
}
