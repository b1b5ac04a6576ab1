/*
 * JSON model of one page element in a content tree, read from short Newtonsoft keys, with nested
 * elements in Childs. The JsonIgnore helpers turn that data into list and news row values: text,
 * heights, colors and image sources. Style always comes from DesignStylePageSafe, which falls back
 * to the current data content's default page style in LogicState. Row-height helpers first look up
 * the parent element by ParentId, so a child is sized by its parent's list style. Runtime-only
 * members (default colors, thumbnail overrides, favorite fields) must be set by callers before the
 * getters that read them.
 */
using MobileApp.Common.Enums;
using MobileApp.Helpers;
using MobileApp.Logic;
using MobileApp.Logic.Platform.Hook;
using MobileApp.Logic.Service;
using MobileApp.Ui.Helper;
using MobileApp.Ui.Platform;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json;
using Xamarin.Forms;

namespace MobileApp.Common.ApiContainer
{
    public class DataContentPageElement
    {
        #region Content
        /// <summary>
        /// Height of a small text line: 18 plus the extra height for the user's font scale, rounded
        /// and then cast to int. Example: an extra 4.6 gives 22.6, which rounds to 23.
        /// </summary>
        static public int FontHeightSmall
        {
            get
            {
                DependencyService.Get<IDeviceHook>();
                return (int)(Math.Round(18f + UiHelper.TextAdditionalHeightForFontScale()));
            }
        }

        /// <summary>
        /// The attribute strings are the wire format, so changing one stops that value from
        /// deserializing, while renaming the C# property does not.
        /// </summary>
        [JsonProperty("id")]
        public int Id { get; set; }
        [JsonProperty("pid")]
        public int? ParentId { get; set; }
        [JsonProperty("tp")]
        public int Type { get; set; }
        [JsonProperty("stp")]
        public int Subtype { get; set; }
        [JsonProperty("t")]
        public string Title { get; set; }
        [JsonProperty("st")]
        public string Subtitle { get; set; }
        [JsonProperty("oi")]
        public string OptionalInfo { get; set; }
        [JsonProperty("ti")]
        public string ThumbImage { get; set; }
        [JsonProperty("en_ico")]
        public string NewsIcon { get; set; }
        [JsonProperty("p")]
        public int Position { get; set; }
        [JsonProperty("c")]
        public string Color { get; set; }
        [JsonProperty("if")]
        public bool IsFeatured { get; set; }
        [JsonProperty("smi")]
        public bool IsSlidingMenuInactive { get; set; }
        [JsonProperty("lg")]
        public float Longitude { get; set; }
        [JsonProperty("lt")]
        public float Latitude { get; set; }
        [JsonProperty("detrad")]
        public int? DetectionRadius { get; set; }
        [JsonProperty("a")]
        public float Altitude { get; set; }
        [JsonProperty("sve")]
        public bool StreetViewEnabled { get; set; }
        [JsonProperty("svr")]
        public string StreetViewReference { get; set; }
        [JsonProperty("sva")]
        public float StreetViewAltitude { get; set; }
        [JsonProperty("tags")]
        public string[] Tags { get; set; }
        [JsonProperty("ds")]
        public DataContentDate[] Dates { get; set; }
        /// <summary>
        /// Child elements deserialize recursively into this same type, which is how the element
        /// tree is built.
        /// </summary>
        [JsonProperty("cs")]
        public DataContentPageElement[] Childs { get; set; }
        /// <summary>
        /// Often absent in the data; read style through DesignStylePageSafe rather than this
        /// property directly.
        /// </summary>
        [JsonProperty("dsp")]
        public DesignStylePage DesignStylePage { get; set; }
        [JsonProperty("ea_a")]
        public string Audio { get; set; }
        [JsonProperty("ect_t")]
        public string Tel { get; set; }
        [JsonProperty("ect_c")]
        public string City { get; set; }
        [JsonProperty("ect_ct")]
        public string Country { get; set; }
        [JsonProperty("ect_w")]
        public string Website { get; set; }
        [JsonProperty("ef_es")]
        public string EmailSubject { get; set; }
        [JsonProperty("ef_eb")]
        public string EmailBody { get; set; }
        [JsonProperty("ef_tm")]
        public string ThanksMessage { get; set; }
        [JsonProperty("ef_olel")]
        public string ObjectsListEmptyLabel { get; set; }
        [JsonProperty("ef_ol")]
        public FormObject[] ObjectsList { get; set; }
        [JsonProperty("ef_ft")]
        public int FormType { get; set; }
        [JsonProperty("ei_i")]
        public string Image { get; set; }
        [JsonProperty("ei_l")]
        public string Legend { get; set; }
        [JsonProperty("el_wt")]
        public bool WideThumbnails { get; set; }
        [JsonProperty("el_thfit")]
        public bool ThumbnailsFit { get; set; }
        [JsonProperty("el_aice")]
        public bool AddInCalendarEnabled { get; set; }
        [JsonProperty("elg_fle")]
        public bool FacebookLoginEnabled { get; set; }
		[JsonProperty("elg_gle")]
		public bool GoogleLoginEnabled { get; set; }
		[JsonProperty("elg_ure")]
        public bool UserRegistrationEnabled { get; set; }
		[JsonProperty("elg_pte")]
		public bool PrivilegeTokenEnabled { get; set; }
		[JsonProperty("elg_ptp")]
		public string PrivilegeTokenPlaceholder { get; set; }
		[JsonProperty("elg_rse")]
        public bool RegistrationSexEnabled { get; set; }
        [JsonProperty("elg_rne")]
        public bool RegistrationNameEnabled { get; set; }
        [JsonProperty("elg_rbe")]
        public bool RegistrationBirthdateEnabled { get; set; }
        [JsonProperty("elg_rpe")]
        public bool RegistrationPhoneEnabled { get; set; }
        [JsonProperty("elg_rae")]
        public bool RegistrationAddressEnabled { get; set; }
        [JsonProperty("elg_gcl")]
        public string GeneralConditionsLink { get; set; }
        [JsonProperty("em_mt")]
        public MapType MapType { get; set; }
        [JsonProperty("em_msul")]
        public bool MapShowUserLocation { get; set; }
        [JsonProperty("em_gpstrack")]
        public bool GpsPositionTracking { get; set; }
        /// <summary>
        /// landscape support
        /// </summary>
        [JsonProperty("elem_land")]
        public bool SupportLandscape { get; set; }
        /// <summary>
        /// Not read from JSON; only set in code at runtime.
        /// </summary>
        [JsonIgnore]
        public bool MapShowUserLocationForce { get; set; }
        [JsonProperty("em_msts")]
        public bool MapShowTypeSwitch { get; set; }
        [JsonProperty("em_mzl")]
        public float MapZoomLevel { get; set; }
        [JsonProperty("em_mze")]
        public bool MapZoomEnabled { get; set; }
        [JsonProperty("em_mct")]
        public MapContentType MapOverlayType { get; set; }
        [JsonProperty("em_cor")]
        public int CircleOverlayRadius { get; set; }
        [JsonProperty("emm_pci")]
        public string PinContentImage { get; set; }
        [JsonProperty("emm_pct")]
        public string PinContentThumbnail { get; set; }
        [JsonProperty("emm_nott")]
        public string NotificationText { get; set; }
        [JsonProperty("en_hc")]
        public string HtmlContent { get; set; }
        [JsonProperty("elbcr_bpf")]
        public string BarcodePossibleFormats { get; set; }
        [JsonProperty("c_sal")]
        public string ScriptAfterload { get; set; }
        [JsonProperty("c_rtb")]
        public bool RefreshToolBar { get; set; }
        [JsonProperty("c_hebt")]
        public bool HideExternalBrowserToolBar { get; set; }
        [JsonProperty("c_hbfn")]
        public bool HideBackForwardNavigation { get; set; }
        [JsonProperty("c_e")]
        public string Email { get; set; }
        [JsonProperty("c_sive")]
        public bool SingleImageViewerEnabled { get; set; }
        [JsonProperty("c_dt")]
        public string DisplayText { get; set; }
        /// <summary>
        /// Backing field for DisplayTextFormatted; while it is null or empty, the getter returns
        /// DisplayText instead.
        /// </summary>
        private string displayTextFormatted;
        [JsonProperty("c_are")]
        public bool AugmentedRealityEnabled { get; set; }
        [JsonProperty("c_armde")]
        public int AugmentedRealityMaxDisplayedElements { get; set; }
        [JsonProperty("c_ardr")]
        public int AugmentedRealityDisplayRange { get; set; }
        [JsonProperty("c_a")]
        public string Address { get; set; }
        [JsonProperty("c_pi")]
        public string PinIcon { get; set; }
        [JsonProperty("c_lpid")]
        public int LinkedPageId { get; set; }
        [JsonProperty("c_u")]
        public string Url { get; set; }
        private string urlFormatted;
        [JsonIgnore]
        public string UrlFormatted { get { return string.IsNullOrEmpty(this.urlFormatted) ? Url : this.urlFormatted; } set { this.urlFormatted = value; } }
        [JsonProperty("c_c")]
        public string Content { get; set; }
        [JsonProperty("c_advtime")]
        public int DisplayTime { get; set; }
        [JsonProperty("c_advclose")]
        public bool CanUserClose { get; set; }
        [JsonProperty("qe_tgps")]
        public bool TriggeredByGps { get; set; }
        [JsonProperty("qe_tman")]
        public bool TriggeredManually { get; set; }
        [JsonProperty("qe_change")]
        public bool ChangeAnswerAllowed { get; set; }
        [JsonProperty("qe_res")]
        public bool CanRestart { get; set; }
        [JsonProperty("qq_cal")]
        public int CorrectAnswerElement { get; set; }
        [JsonProperty("qq_auto")]
        public int AnswerViewAutoClose { get; set; }
        [JsonProperty("qq_trig")]
        public int OpenTriggerAgain { get; set; }
        [JsonProperty("c_sih")]
        public string ScriptInHeader { get; set; }
        [JsonProperty("c_norop")]
        public bool NoResizeOfPictures { get; set; }
        /// <summary>
        /// Uses the element's own page style if present, otherwise the default page style of
        /// LogicState.CurrentDataContent. That data content must therefore be loaded before any
        /// style-based helper runs on an element without its own style.
        /// </summary>
        public DesignStylePage DesignStylePageSafe()
        {
            return this.DesignStylePage ?? LogicState.CurrentDataContent.DesignStyleSafe().PageDefault;
        }
        #endregion

        #region Helpers
        /// <summary>
        /// The cast accepts any int, including values that no enum member names, and the result is
        /// never null despite the nullable type.
        /// </summary>
        [JsonIgnore]
        public ElementType? ElementType => (ElementType)Type;
        [JsonIgnore]
        public ElementSubType? ElementSubType => (ElementSubType)Subtype;

        [JsonIgnore]
        public string DisplayTextFormatted { get { return string.IsNullOrEmpty(this.displayTextFormatted) ? DisplayText : this.displayTextFormatted; } set { this.displayTextFormatted = value; } }

        /// <summary>
        /// Null when there is no image; otherwise an absolute picture URL cropped to the device
        /// width, truncated to int.
        /// </summary>
        [JsonIgnore]
        public string ImageForZoom =>
            string.IsNullOrEmpty(Image) ? null :
            ExternalApi.PictureAbsolutePathCropWidth(Image, (int)UiHelper.DeviceWidth);

        /// <summary>
        /// Replaces the literal four-character text \r\n with a real line break; a null or empty
        /// title gives an empty string, never null.
        /// </summary>
        [JsonIgnore]
        public string TitleForList => string.IsNullOrEmpty(Title) ? string.Empty : Title.Replace("\\r\\n", "\r\n");
        [JsonIgnore]
        public double TitleHeightForList
        {
            get
            {
				DataContentBasePageOrElement parent = ParentId != null ? DataContentSearchHelper.GetDataContentPageElementFromId(LogicState.CurrentDataContent, (int)ParentId) : null;
                // Takes the row height from the parent's style when the parent and its Element are
                // both found, else from this element's style. It then subtracts the subtitle and
                // optional-info heights. Example: row 100, two subtitle lines at 23 each, no
                // optional info: 100 - 46 - 0 = 54. The two subtracted getters each repeat the
                // parent lookup.
                return (parent != null && parent.Element != null ? parent.Element.DesignStylePageSafe() : DesignStylePageSafe()).List.RowHeightPlatform - this.SubtitleHeightForList - this.OptionalInfoHeightForList;
            }
        }
        /// <summary>
        /// Zero without a title, the full row height when there is no subtitle, otherwise half the
        /// row height. Example: row 100 with both texts gives 50. Unlike TitleHeightForList, this
        /// uses this element's own style, not the parent's.
        /// </summary>
        [JsonIgnore]
        public double TitleHeightHalfForList => string.IsNullOrEmpty(Title) ? 0 : (string.IsNullOrEmpty(Subtitle) ? this.DesignStylePageSafe().List.RowHeightPlatform : this.DesignStylePageSafe().List.RowHeightPlatform / 2);

        /// <summary>
        /// Unlike TitleForList, a null subtitle stays null and an empty one stays empty.
        /// </summary>
        [JsonIgnore]
        public string SubtitleForList => Subtitle == null ? Subtitle : Subtitle.Replace("\\r\\n", "\r\n");
        /// <summary>
        /// Mirror of TitleHeightHalfForList: zero without a subtitle, the full row height without a
        /// title, half the row otherwise.
        /// </summary>
        [JsonIgnore]
        public double SubtitleHeightHalfForList => string.IsNullOrEmpty(Subtitle) ? 0 : (string.IsNullOrEmpty(Title) ? this.DesignStylePageSafe().List.RowHeightPlatform : this.DesignStylePageSafe().List.RowHeightPlatform / 2);
        [JsonIgnore]
        public double SubtitleHeightForList
        {
            get
            {
				DataContentBasePageOrElement parent = ParentId != null ? DataContentSearchHelper.GetDataContentPageElementFromId(LogicState.CurrentDataContent, (int)ParentId) : null;
                DesignStylePage design = parent != null && parent.Element != null ? parent.Element.DesignStylePageSafe() : this.DesignStylePageSafe();
				// Subtitle line count from the parent's or this element's list style, times
				// FontHeightSmall. Example: 2 lines at 23 gives 46. It is zero whenever the
				// subtitle is null or empty, whatever the line count.
				return string.IsNullOrEmpty(Subtitle) ? 0 : design.List.ItemSubtitleLineCount * FontHeightSmall;
            }
        }

		public string OptionalInfoForList => OptionalInfo;

		[JsonIgnore]
        public double OptionalInfoHeightForList
        {
            get
            {
				DataContentBasePageOrElement parent = ParentId != null ? DataContentSearchHelper.GetDataContentPageElementFromId(LogicState.CurrentDataContent, (int)ParentId) : null;
				DesignStylePage design = parent != null && parent.Element != null ? parent.Element.DesignStylePageSafe() : this.DesignStylePageSafe();
				// Same rule as the subtitle height, but using ItemOptionalLineCount. An empty
				// OptionalInfo contributes nothing to the title height.
				return string.IsNullOrEmpty(OptionalInfo) ? 0 : design.List.ItemOptionalLineCount * FontHeightSmall;
            }
        }

		/// <summary>
		/// Runtime-only fallback, used by TitleListColor when Color is empty.
		/// </summary>
		[JsonIgnore]
        public Color TitleListColorDefault { get; set; }
        [JsonIgnore]
        public Color TitleListColor => !string.IsNullOrEmpty(Color) ? DesignStyleHelper.ConvertFromHex(Color) : TitleListColorDefault;
        [JsonIgnore]
        public Color SubtitleListColorDefault { get; set; }
        [JsonIgnore]
        public Color SubtitleListColor => !string.IsNullOrEmpty(Color) ? DesignStyleHelper.ConvertFromHex(Color) : SubtitleListColorDefault;
        [JsonIgnore]
        public Color OptionalInfoListColorDefault { get; set; }
        [JsonIgnore]
        public Color OptionalInfoListColor
        {
            get
            {
                // Case-insensitive search for a tag of the form optionalinfo.listcolor.<hex>.
                // Example: optionalinfo.listcolor.#FF0000 yields #FF0000. Only the first matching
                // tag counts. Without Tags or a matching tag, the runtime default is used.
                if (this.Tags != null && this.Tags.Any(t => t.StartsWith("optionalinfo.listcolor.", StringComparison.OrdinalIgnoreCase)))
                {
                    return DesignStyleHelper.ConvertFromHex(this.Tags.First(t => t.StartsWith("optionalinfo.listcolor.", StringComparison.OrdinalIgnoreCase)).Substring("optionalinfo.listcolor.".Length));
                }
                return OptionalInfoListColorDefault;
            }
        }

        /// <summary>
        /// Runtime override set by the owning list; any value above zero replaces the style's
        /// ItemThumbnailWidthRatio.
        /// </summary>
        [JsonIgnore]
        public double ItemThumbnailWidthRatioParentList { get; set; }
        /// <summary>
        /// When true, the list thumbnail download passes width -1 instead of a computed width.
        /// </summary>
        [JsonIgnore]
        public bool ItemThumbnailFitParentList { get; set; }
        [JsonIgnore]
        public ImageSource ThumbImageForList
        {
            get
            {
                // An empty or null ThumbImage yields null, so the row shows no image.
                if (!String.IsNullOrEmpty(ThumbImage))
                {
                    DesignStylePage design = this.DesignStylePageSafe();
                    // Files cached on the device are only used when not in always-online mode; in
                    // always-online mode the image is always downloaded.
                    if (!LogicState.AlwaysOnline)
                    {
                        IFileSystemHook fileSystemHook = DependencyService.Get<IFileSystemHook>();
                        // The file name is the text after the last '/'. With no '/', LastIndexOf
                        // gives -1, so the whole string is used.
                        string filename = ThumbImage.Substring(ThumbImage.LastIndexOf("/") + 1);
                        string file = Path.Combine(fileSystemHook.LocalBaseFolder(Path.Combine("medias", "pictures")), filename);
                        if (fileSystemHook.Exists(Path.Combine("medias", "pictures"), filename))
                        {
                            return ImageSource.FromFile(file);
                        }
                    }

                    Logger.LogInfo("Download " + ThumbImage);
                    // Download size: height is the row height minus top and bottom thumbnail
                    // padding, truncated to int. Width is height times the ratio, or -1 when
                    // fitting. Example: row 100, padding 10 + 10, ratio 1.5 gives 80 high and 120
                    // wide.
                    double ratioImage = (ItemThumbnailWidthRatioParentList > 0 ? ItemThumbnailWidthRatioParentList : design.List.ItemThumbnailWidthRatio);
					int heigth = (int)(DesignStylePageSafe().List.RowHeightPlatform - (design.List.ItemThumbnailPaddingPlatform.Top + design.List.ItemThumbnailPaddingPlatform.Bottom));
					int width = ItemThumbnailFitParentList ? -1 : (int)(heigth * ratioImage);
					// The download is cached by the image source for
					// LogicConstants.ImageCacheForPictureTimeSpan.
					return new UriImageSource { CachingEnabled = true, CacheValidity = LogicConstants.ImageCacheForPictureTimeSpan, Uri = new Uri(ExternalApi.PictureAbsolutePathCropWidthHeight(ThumbImage, width, heigth)) };
                }
                return null;
            }
        }
        [JsonIgnore]
        public ImageSource ThumbImageForNews
        {
            get
            {
                // Without ThumbImage this returns the bundled logo_square picture rather than
                // null, unlike the list variant.
                if (!String.IsNullOrEmpty(ThumbImage))
                {
                    DesignStylePage design = this.DesignStylePageSafe();
                    if (!LogicState.AlwaysOnline)
                    {
                        IFileSystemHook fileSystemHook = DependencyService.Get<IFileSystemHook>();
                        string filename = ThumbImage.Substring(ThumbImage.LastIndexOf("/") + 1);
                        string file = Path.Combine(fileSystemHook.LocalBaseFolder(Path.Combine("medias", "pictures")), filename);
                        if (fileSystemHook.Exists(Path.Combine("medias", "pictures"), filename))
                        {
                            return ImageSource.FromFile(file);
                        }
                    }

                    Logger.LogInfo("Download " + ThumbImage);
                    double ratioImage = (ItemThumbnailWidthRatioParentList > 0 ? ItemThumbnailWidthRatioParentList : design.List.ItemThumbnailWidthRatio);
					int heigth = (int)(DesignStylePageSafe().List.RowHeightPlatform - (design.List.ItemThumbnailPaddingPlatform.Top + design.List.ItemThumbnailPaddingPlatform.Bottom));
					// The news download always uses the style's own ratio times the full row
					// height. Parent overrides and padding play no part. Example: row 100, ratio
					// 1.5 gives a 150 by 100 crop.
					int width = (int)(design.List.RowHeightPlatform * design.List.ItemThumbnailWidthRatio);

                    return new UriImageSource { CachingEnabled = true, CacheValidity = LogicConstants.ImageCacheForPictureTimeSpan, Uri = new Uri(ExternalApi.PictureAbsolutePathCropWidthHeight(ThumbImage, width, design.List.RowHeightPlatform)) };
                }
                return ImageSource.FromFile(PlatformHelper.PictureName("logo_square"));
            }
        }
        [JsonIgnore]
        public ImageSource ThumbImageForListWideThumbnails
        {
            get
            {
                // Same local-file check as the list thumbnail; returns null without ThumbImage.
                if (!String.IsNullOrEmpty(ThumbImage))
                {
                    DesignStylePage design = this.DesignStylePageSafe();
                    if (!LogicState.AlwaysOnline)
                    {
                        IFileSystemHook fileSystemHook = DependencyService.Get<IFileSystemHook>();
                        string filename = ThumbImage.Substring(ThumbImage.LastIndexOf("/") + 1);
                        string file = Path.Combine(fileSystemHook.LocalBaseFolder(Path.Combine("medias", "pictures")), filename);
                        if (fileSystemHook.Exists(Path.Combine("medias", "pictures"), filename))
                        {
                            return ImageSource.FromFile(file);
                        }
                    }

                    Logger.LogInfo("Download " + ThumbImage);
					// Requests the device width, truncated to int, with height -1.
					return new UriImageSource { CachingEnabled = true, CacheValidity = LogicConstants.ImageCacheForPictureTimeSpan, Uri = new Uri(ExternalApi.PictureAbsolutePathCropWidthHeight(ThumbImage, (int)UiHelper.DeviceWidth, -1)) };
                }
                return null;
            }
        }
        [JsonIgnore]
        public ImageSource NewsIconForNews
        {
            get
            {
                // Same local-then-download flow as the thumbnails, but for the NewsIcon path;
                // returns null when NewsIcon is empty.
                if (!String.IsNullOrEmpty(NewsIcon))
                {
                    DesignStylePage design = this.DesignStylePageSafe();
                    if (!LogicState.AlwaysOnline)
                    {
                        IFileSystemHook fileSystemHook = DependencyService.Get<IFileSystemHook>();
                        string filename = NewsIcon.Substring(NewsIcon.LastIndexOf("/") + 1);
                        string file = Path.Combine(fileSystemHook.LocalBaseFolder(Path.Combine("medias", "pictures")), filename);
                        if (fileSystemHook.Exists(Path.Combine("medias", "pictures"), filename))
                        {
                            return ImageSource.FromFile(file);
						}
					}

                    Logger.LogInfo("Download " + NewsIcon);
					double ratioImage = (ItemThumbnailWidthRatioParentList > 0 ? ItemThumbnailWidthRatioParentList : design.List.ItemThumbnailWidthRatio);
					int heigth = (int)(DesignStylePageSafe().List.RowHeightPlatform - (design.List.ItemThumbnailPaddingPlatform.Top + design.List.ItemThumbnailPaddingPlatform.Bottom));
                    int width = ItemThumbnailFitParentList ? -1 : (int)(heigth * ratioImage);
					// The crop is the style's ratio times the row height by the full row height,
					// as for the news thumbnail.
					return new UriImageSource { CachingEnabled = true, CacheValidity = LogicConstants.ImageCacheForPictureTimeSpan, Uri = new Uri(ExternalApi.PictureAbsolutePathCropWidthHeight(NewsIcon, (int)(design.List.RowHeightPlatform * design.List.ItemThumbnailWidthRatio), design.List.RowHeightPlatform)) };
				}
                return null;
            }
        }

        /// <summary>
        /// Runtime-only values not read from JSON, used for favorite sorting and display and set by
        /// the code that builds those lists.
        /// </summary>
        [JsonIgnore]
        public string FavoriteSort { get; set; }
        [JsonIgnore]
        public string FavoriteSortVirtual { get; set; }
        [JsonIgnore]
		public string FavoriteSubTitle { get; set; }

		#endregion
	}
}
