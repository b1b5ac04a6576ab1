/*
 * Keeps the ObvaDex screens' shared state in one eagerly created instance reached through
 * Instance(). That state covers the selected period indices, catalog, employee, project, event and
 * picture data, plus flags telling a parent page what to do after a child page is popped. Cells
 * raise their actions through the two Send methods, which forward them unchanged to subscribers of
 * the matching event. Static helpers supply layout sizes, colors taken from the current design
 * style, picture lookups from the tagged gallery element, a signed time-clock QR code image and a
 * person's initials.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using WelvaVan.DataObjects.Business;
using WelvaVan.DataObjects.Business.Containers;
using MobileApp.Common.ApiContainer;
using MobileApp.Helpers;
using MobileApp.Logic;
using MobileApp.Ui;
using MobileApp.Ui.Helper;
using Newtonsoft.Json;
using QRCoder;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace MobileApp.Specific.Logic.ObvaDex
{
    public class ObvaDexManager
    {
        public const int PictureMaxWidth = 1200;
        public const int PictureMaxHeight = 1200;
        public const int PictureMaxKb = 300;
        public const string TimeClockRole = "TimeClock";

        /// <summary>
        /// Also used as StatusPictogramWidth, so changing the photo limit changes that width too.
        /// </summary>
        public const int MaxPhoto = 25;

        public const string SpecificFontBold = "muli_bold.ttf";
        public const string SpecificFontLight = "muli_light.ttf";
        public const string SpecificFontRegular = "muli_regular.ttf";
        public const string SpecificFontSemiBold = "muli_semibold.ttf";

        /// <summary>
        /// Raised only through SendCellEventToRegistered and SendCommentInfoCellEventToRegistered
        /// below; handlers run synchronously on the caller's thread.
        /// </summary>
        public event OnExpenseCellEvent ExpenseCellEvent;
        public event OnCommentInfoCellEvent CommentInfoCellEvent;

        /// <summary>
        /// Set to fr-CH by the private constructor and never reassigned.
        /// </summary>
        public CultureInfo Culture { get; }

        /// <summary>
        /// Both widths are fractions of the device width truncated to int; on a 400-unit wide
        /// device this gives 320 here and 240 for the variant below.
        /// </summary>
        public static int ProgressBarWidth => (int)(UiHelper.DeviceWidth * 0.8);

        public static int ProgressBarWidthWithSpaceForNumeric => (int) (UiHelper.DeviceWidth * 0.6);

        public static int ProgressBarHeight => 10;

        public static int SummaryProgressBarHeight => 20;

        public static int StatusPictogramWidth => MaxPhoto;
        public static int PhotoPictogramWidth => 30;

        public static int AdditionalTimeLabelWidth => 60;

        public static int ExpenseLabelWidth => 90;

        public static Color BrandColor => Color.FromRgb(100, 77, 82);

        public static Color TodoProgressBarColor =>
                DesignStyleHelper.ConvertFromHex(LogicState.CurrentDataContent.DesignStyleSafe().PageDefault.FloatingView.BackgroundColor);
        
        public static Color DoneProgressBarColor =>
            DesignStyleHelper.ConvertFromHex(LogicState.CurrentDataContent.DesignStyleSafe().PageDefault.FloatingView.TitleTextColor);
        
        public static Color OverdoneProgressBarColor =>
            DesignStyleHelper.ConvertFromHex(LogicState.CurrentDataContent.DesignStyleSafe().PageDefault.FloatingView.SubtitleTextColor);
        
        public static Color LockColor =>
            DesignStyleHelper.ConvertFromHex(LogicState.CurrentDataContent.DesignStyleSafe().PageDefault.FloatingView.OptionalTextColor);
        
        public static Color SelectionColor =>
            DesignStyleHelper.ConvertFromHex(LogicState.CurrentDataContent.DesignStyleSafe().PageDefault.FloatingView.BorderColor);

        public static int VirtualPictureId { get; set; } = -1000;
        public static Dictionary<int, int> VirtualPictureMappings { get; set; } = new Dictionary<int, int>();

        /// <summary>
        /// Null or empty text is returned as is, so empty picker entries get no decoration;
        /// otherwise "Plan" becomes "- Plan -".
        /// </summary>
        public static string PickerSelector(string text)
        {
            if (string.IsNullOrEmpty(text))
            {
                return text;
            }

            return "- " + text + " -";
        }

        /// <summary>
        /// The four period indices start at -1 from the constructor and change only through their
        /// public setters.
        /// </summary>
        public int SelectedYearIndex { get; set; }
        public int SelectedMonthIndex { get; set; }
        public int SelectedWeekIndex { get; set; }
        public int SelectedDayIndex { get; set; }

        public int SelectedCatalogId { get; set; }
        public int SelectedEmployeeId { get; set; }
        public int SelectedProjectId { get; set; }
        public int SelectedTaskContainerIdentifier { get; set; }

        public int? SelectedWorkTimeId { get; set; }
        public int? SelectedProjectTaskId { get; set; }

        public bool PhotoGridForInfoComment { get; set; }

        public int SelectedProjectIdInPlanification { get; set; }

        public int SelectedProjectIdInFurniture { get; set; }

        public DataContentPageElement MapContentElement { get; set; }

        public bool ByDayValidationBySup { get; set; }

        public bool ByDayValidationByPm { get; set; }

        public List<Ui.ObvaDex.Cell.PictureContainerNotify> SelectedPictureLinks { get; set; }

        public int[] PhotoGridImagePictureIndices { get; set; }

        public WorkTimeItemContainer SelectedEvent { get; set; }
        public WorkTimeByDayResponse EventsByDay { get; set; }

        public bool ShowMap { get; set; }

        public string CurrentPhotoGridParentViewInstance { get; set; }
        public Ui.ObvaDex.PhotoGridObvaDex CurrentPhotoGrid { get; set; }
        public FurnitureForProjectResponse FurnitureForProjectResponse { get; set; }
        public ProjectInfoResponse ProjectInfoResponse { get; set; }
        public double LayoutFullHeight { get; set; }

        public bool RefreshDataAfterChildPop { get; set; }
        public bool DiscardDataAfterChildPop { get; set; }

        public double LayoutFullHeightDelta => UiHelper.DeviceOnPlatform(-20, -10, 0);

        public static double ListSeperatorHeight => 2d;

        /// <summary>
        /// Returns the single instance created by the static field initializer; the constructor is
        /// private, so all screens share the same selection state.
        /// </summary>
        public static ObvaDexManager Instance()
        {
            return instance;
        }

        private static ObvaDexManager instance = new ObvaDexManager();

        private ObvaDexManager()
        {
            Culture = new CultureInfo("fr-CH");
            SelectedYearIndex = -1;
            SelectedMonthIndex = -1;
            SelectedWeekIndex = -1;
            SelectedDayIndex = -1;
            SelectedEvent = null;
            ByDayValidationBySup = false;
            ByDayValidationByPm = false;
        }

        /// <summary>
        /// Does nothing when no handler is subscribed, because of the null-conditional invoke; the
        /// manager itself is passed as the sender.
        /// </summary>
        public void SendCellEventToRegistered(ExpenseCellEventArgs expenseCellEventArgs)
        {
            ExpenseCellEvent?.Invoke(this, expenseCellEventArgs);
        }

        public void SendCommentInfoCellEventToRegistered(CommentInfoCellEventArgs commentInfoCellEventArgs)
        {
            CommentInfoCellEvent?.Invoke(this, commentInfoCellEventArgs);
        }

        public static ImageSource GetImageSourceFromUrl(string url)
        {
            return GetImageSource(url);
        }

        /// <summary>
        /// Looks up the page element tagged obvadex.pictures in the current data content and
        /// returns the image of its child at index. A missing child list or an index outside 0 to
        /// Count-1 yields null instead of throwing.
        /// </summary>
        public static ImageSource GetImageSourceFromPicturePageIndex(int index)
        {
            DataContentPageElement galleryPageElement =
                DataContentSearchHelper.GetDataContentPageElementFromTagName(LogicState.CurrentDataContent,
                    "obvadex.pictures", false).Element;

            if (galleryPageElement.Childs != null && index > -1 && galleryPageElement.Childs.Count() > index)
            {
                return GetImageSource(galleryPageElement.Childs[index]?.Image);
            }

            return null;
        }

        /// <summary>
        /// Shared funnel so that both the URL and the page-index lookups resolve paths through
        /// UiHelper.GetImageSource.
        /// </summary>
        private static ImageSource GetImageSource(string picturePath)
        {
            return UiHelper.GetImageSource(picturePath);
        }

        /// <summary>
        /// Builds the signed payload text, encodes it with error correction level Q and renders it
        /// as PNG bytes at 20 pixels per module.
        /// </summary>
        public static byte[] TimeClockQRCodeImage(TimeClockParametersResponse timeClockParameters, DateTime date, bool isSynchronized, bool forProjectManager)
        {
            QRCodeGenerator qrGenerator = new QRCodeGenerator();
            string qrCodeContent = TimeClockQRCode(timeClockParameters, date, isSynchronized, forProjectManager);
            QRCodeData qrCodeData = qrGenerator.CreateQrCode(qrCodeContent, QRCodeGenerator.ECCLevel.Q);
            PngByteQRCode qrCode = new PngByteQRCode(qrCodeData);
            return qrCode.GetGraphic(20);
        }

        /// <summary>
        /// The payload is the prefix SWT.1.0, the JSON of the clock, company, project, absence
        /// catalog, time and flags, and an MD5 hash, all joined by '#'. Time is 14-digit
        /// yyyyMMddHHmmss text, and IsSynchronized is sent as 1 or 0.
        /// </summary>
        private static string TimeClockQRCode(TimeClockParametersResponse timeClockParameters, DateTime date,
            bool isSynchronized, bool forProjectManager)
        {
            TimeClockQRCode timeClockQRCode = new TimeClockQRCode()
            {
                TimeClockId = timeClockParameters.TimeClockId,
                CompanyId = timeClockParameters.CompanyId,
                ProjectId = timeClockParameters.ProjectId,
                AbsenceId = timeClockParameters.AbsenceCatalogId,
                Time = date.ToString("yyyyMMddHHmmss"),
                IsSynchronized = isSynchronized ? 1 : 0,
                ProjectManager = forProjectManager
            };

            // The hash covers this JSON text plus ':' and the signature key, so the JSON embedded
            // on the next line must match it exactly; both calls serialize the same unchanged
            // object.
            string md5 = TelmerixHelper.BuildMd5Hash(JsonConvert.SerializeObject(timeClockQRCode) + ":" +
                                        timeClockParameters.SignatureKey);

            return "SWT.1.0#" + JsonConvert.SerializeObject(timeClockQRCode) + "#" + md5;
        }

        /// <summary>
        /// True only when current data content exists, has a role list and that list contains
        /// TimeClockRole; any missing piece gives false.
        /// </summary>
        public static bool IsTimeClockMode
        {
            get
            {
                if (LogicState.CurrentDataContent != null)
                {
                    if (LogicState.CurrentDataContent.Roles != null)
                    {
                        if (LogicState.CurrentDataContent.Roles.Contains(TimeClockRole))
                        {
                            return true;
                        }
                    }

                    return false;
                }

                return false;
            }
        }

        /// <summary>
        /// Return an string with the initials of the firstname and the lastname.
        /// WARNING: The first word of the name must be the first name and the second word the last name.
        /// </summary>
        /// <param name="fullName">First name followed by last name</param>
        /// <returns></returns>
        public static string InitialsOfPerson(string fullName)
        {
            // Null or empty input returns an empty string, as does input made only of spaces,
            // since the split drops empty entries.
            if (string.IsNullOrEmpty(fullName))
            {
                return string.Empty;
            }

            string initials = string.Empty;
            // Only the first two words count: "jean  dupont martin" splits into three words and
            // yields "JD", while the single word "anna" yields "A".
            string[] names = fullName.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);

            if (names.Length != 0)
            {
                initials += names[0].Trim()[0].ToString().ToUpperInvariant();
            }

            if (names.Length > 1)
            {
                initials += names[1].Trim()[0].ToString().ToUpperInvariant();
            }

            return initials;
        }
    }
}
