/*
 * Plain data carriers with no logic. They cover the saved per-app logins kept on the device, and
 * the pages, loyalty programs, offers, messages, menus and ticker images that the API's JSON
 * answers carry. They also cover a loyalty stamp, a vendor's contact and map data, and a
 * latitude/longitude pair. The initializers matter because JSON deserialisation leaves a property
 * at its start value when an answer omits it. AppApiPage holds its own type in ChildPages, so a
 * whole tree of pages can arrive in one answer.
 */
using System;
using System.Collections.Generic;
using static MobileApps.Common.SharedMobileHelper;

namespace MobileApps.Common.Models
{
    /// <summary>An app saved on the device, with the member logged in to it.</summary>
    public class AppSetting
    {
        public AppSetting() { }
        /// <summary>
        /// Sets only the key, the authorisation flag and the title; every login field stays null
        /// and IsLoggedIn false until a login fills them.
        /// </summary>
        public AppSetting(string applicationKey, bool isAuthorised, string appTitle = null)
        {
            ApplicationKey = applicationKey;
            IsAuthorised = isAuthorised;
            AppTitle = appTitle;
        }

        public string ApplicationKey { get; set; }
        public string AppTitle { get; set; }
        public bool IsAuthorised { get; set; }
        /// <summary>
        /// SharedMobileHelper.GLOBAL_PROFILE takes the first saved non-container entry with this
        /// flag set. If several entries are logged in, the list order decides which member counts
        /// as the device's member.
        /// </summary>
        public bool IsLoggedIn { get; set; }
        public string LoginType { get; set; }
        public string OAuthProvider { get; set; }
        public string OAuthExternalAccessToken { get; set; }
        public string Username { get; set; }
        public string CryptedPassword { get; set; }
        /// <summary>
        /// Starts at None, the picker's last entry, rather than at Undefined, so a fresh setting
        /// holds a value the picker can show.
        /// </summary>
        public Salutation MemberSalutation { get; set; } = Salutation.None;
        public string MemberFirstName { get; set; }
        public string MemberLastName { get; set; }
        public string MemberPhoneNumber { get; set; }
        public string MemberPostcode { get; set; }
    }

    public class AppApiPage
    {
        public Guid UniqueID { get; set; }
        public string Code { get; set; }
        public string PageTypeCode { get; set; }
        public string Title { get; set; }
        public string SubTitle { get; set; }
        /// <summary>
        /// Starts empty, not null, and stays empty when an answer omits it.
        /// </summary>
        public string Body { get; set; } = "";
        public string TileImageUrl { get; set; }
        public string HeaderImageUrl { get; set; }
        public bool IsHeaderVideo { get; set; }
        public bool IsTitleShownOnTile { get; set; } = true;
        public double? TileRatio { get; set; }
        public TileVAlignment TileVerticalAlignment { get; set; } = TileVAlignment.BOTTOM;
        public TileHAlignment TileHorizontalAlignment { get; set; } = TileHAlignment.Left;
        public string LinkUrl { get; set; }
        public bool IsContainer { get; set; }
        public bool LoginWall { get; set; }
        public string LoginWallText { get; set; }
        public bool AllowLikes { get; set; }
        public bool AllowComments { get; set; }
        public bool HasLiked { get; set; }
        public int LikeCount { get; set; }
        public int? LikeCountDisplayThreshold { get; set; }
        public Guid? OfferUniqueID { get; set; }
        public Vendor.AppApiContactMetaData ContactMetaData { get; set; }
        public Vendor.AppApiMapMetaData MapMetaData { get; set; }
        /// <summary>
        /// Starts as an empty list, so walking the page tree needs no null check unless an answer
        /// sends null explicitly.
        /// </summary>
        public List<AppApiPage> ChildPages { get; set; } = new List<AppApiPage>();
    }

    public class AppApiLoyaltyProgram
    {
        public Guid UniqueID { get; set; }
        public string Reward { get; set; }
        public string TileImageUrl { get; set; }
        public bool IsTitleShownOnTile { get; set; } = true;
    }

    public class AppApiOffer
    {
        public Guid UniqueID { get; set; }
        public string Title { get; set; }
        public string Description { get; set; }
        public decimal Cost { get; set; }
        public string TileImageUrl { get; set; }
        public string HeaderImageUrl { get; set; }
        public bool IsHeaderVideo { get; set; }
        public int RedemptionsRemaining { get; set; }
    }

    public class AppApiMessage
    {
        public Guid UniqueID { get; set; }
        public string Title { get; set; }
        public string Body { get; set; }
        public bool IsAnnouncement { get; set; }
        public bool HasRead { get; set; }
    }

    public class AppApiMenu
    {
        public string Key { get; set; }
        /// <summary>
        /// Starts empty like ChildPages; an answer without items leaves the menu with none.
        /// </summary>
        public List<AppApiMenuItem> MenuItems { get; set; } = new List<AppApiMenuItem>();
    }

    public class AppApiMenuItem
    {
        public string Key { get; set; }
        public string Name { get; set; }
        public string IconImage { get; set; }
    }

    public class AppApiTickerImage
    {
        public string ImageUrl { get; set; }
        public string Title { get; set; }
        public string SubTitle { get; set; }
        public bool IsTitleShownOnTile { get; set; }
    }
}

namespace MobileApps.Common.Models.App
{
    /// <summary>One stamp of a loyalty card as the card's grid shows it.</summary>
    public class AppLoyaltyPoint
    {
        public int PointNumber { get; set; }
        public bool IsReward { get; set; }
        public bool IsStamped { get; set; }
        public string Reward { get; set; }
        public bool ShouldAnimate { get; set; }
    }
}

namespace MobileApps.Common.Models.Vendor
{
    public class AppApiContactMetaData
    {
        public string VendorAddress { get; set; }
        public string VendorPhone { get; set; }
        public string VendorWebsite { get; set; }
        public string VendorEmailAddress { get; set; }
        public string VendorEmailTrackingAddress { get; set; }
        public string VendorSocialFacebookUrl { get; set; }
        public string VendorSocialInstagramUrl { get; set; }
        public string VendorSocialTwitterUrl { get; set; }
        public string VendorSocialSnapchatUrl { get; set; }
    }

    public class AppApiMapMetaData
    {
        public string VendorAddress { get; set; }
        public double? VendorAddressLat { get; set; }
        public double? VendorAddressLng { get; set; }
    }
}


namespace MobileApps.Common.Models.Maps
{
    public class Coordinates
    {
        public Coordinates() { }
        /// <summary>
        /// The lower-case property names are used as they stand; with default serialisation they
        /// match keys spelled "lat" and "lng".
        /// </summary>
        public Coordinates(double lat, double lng) { this.lat = lat; this.lng = lng; }
        public double lat { get; set; }
        public double lng { get; set; }
    }
}
