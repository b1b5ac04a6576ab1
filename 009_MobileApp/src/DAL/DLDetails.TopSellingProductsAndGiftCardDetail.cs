/*
 * Reads and updates merchant, inventory, push-token and gift card data through the Entity
 * Framework context MobileApp_Entities. setCountryCode and setInventorystock work on a context the
 * caller passes in and leaves open. The other three methods each open and dispose their own
 * context. GetTopSellingProducts and GiftCardDetail both map a sub-user to its parent account
 * before loading data. Most failures are logged with ErrorLogging and returned as an empty value
 * or a failed status, but setInventorystock has no catch, so its exceptions reach the caller.
 */
#region using
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data.Entity;
using System.Data.SqlClient;

using MobileApp.Model;
using MobileApp.Utility;
using MobileApp.Business;
#endregion

namespace MobileApp.DAL
{
    public partial class DLDetails
    {
        /// <summary>
        /// Returns the CountryCode of the active user whose UserId matches. If no active user
        /// matches, FirstOrDefault yields null and reading CountryCode throws
        /// NullReferenceException; that exception is caught and logged, and the method returns the
        /// empty string.
        /// </summary>
        public string setCountryCode(int? userId, MobileApp_Entities dbEntities)
        {
            // Keeps the empty-string result when the lookup fails before any assignment.
            string countryCode = string.Empty;
            try
            {
                countryCode = dbEntities.User.Where(x => x.UserId == userId && x.IsActive == true).FirstOrDefault().CountryCode;
            }
            catch (Exception ex)
            {
                ErrorLogging.LogError(ex);
            }
            return countryCode;
        }

        /// <summary>
        /// For each item row of the invoice, passes inventory items to
        /// blQuantitymanage.AddInventoryItemStock, then passes each modifier row of that invoice
        /// and item to AddModiferStock. A reorder-level check follows each stock call. All work
        /// goes through the caller's dbEntities, and the method returns the empty string in every
        /// case.
        /// </summary>
        public string setInventorystock(int? InvoiceId, int? UserId, MobileApp_Entities dbEntities)
        {
            string result = string.Empty;
            // An invoice with no item rows leaves the loop unentered, so no stock method is
            // called.
            List<MobileItemsDetails> lstItemData = dbEntities.MobileItemsDetails.Where(x => x.InvoiceId == InvoiceId).ToList();
            if (lstItemData != null && lstItemData.Count > 0)
            {
                foreach (MobileItemsDetails itemdata in lstItemData)
                {
                    

                    if (itemdata.IsInventoryItem == true)
                    {
                        //Inventory Management bussiness logic here, Only for item not for modifier, Because modifier does not affect inventory
                        // Check inventory tabel is updateable for selected item ID                                                
                        if (itemdata.InventoryID > 0)
                        {
                            // The null-coalescing turns a missing Quantity into 0. InventoryID is
                            // known to be positive here, so its fallback is never used. The
                            // reorder check below runs after the stock call for the same inventory
                            // id.
                            blQuantitymanage.AddInventoryItemStock(itemdata.InventoryID ?? 0, itemdata.Quantity ?? 0, itemdata.ItemId, "MobileItemsDetails", dbEntities);
                            ChkInventoryReorderQuantityLevel(itemdata.InventoryID??0, UserId??0, dbEntities);
                        }
                    }
                    // For modifier
                    foreach (MobileItemModifier modifier in dbEntities.MobileItemModifier.Where(x => x.InvoiceId == InvoiceId && x.ItemId == itemdata.ItemId).ToList())
                    if (modifier != null)
                    {
                        //Check this item have modifier atatched, get modifier details
                        blQuantitymanage.AddModiferStock(Convert.ToInt32(modifier.ModifierID), modifier.Quantity, modifier.ID, "MobileItemModifier", dbEntities);
                        // Modifier rows are processed for every item row, whether or not it is an
                        // inventory item. A null ModifierID becomes 0 both in Convert.ToInt32
                        // above and in the ?? 0 here.
                        ChkModifierReorderQuantityLevel(modifier.ModifierID??0, UserId??0, dbEntities);
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Resolves the login to a merchant id, then copies each row from
        /// usp_GetTopSellingProductsByUserID into a TopSellingProducts object, keeping the order
        /// the procedure returns.
        /// </summary>
        public List<TopSellingProducts> GetTopSellingProducts(string loginUserName, int ParentUserId)
        {
            int UserId = 0;
            List<TopSellingProducts> lstTopSellingProducts = new List<TopSellingProducts>();
            try
            {
                using (var dbEntities = new MobileApp_Entities())
                {
                    // Only the first row from usp_MultipleMobileMerchantIdByEmailId is used, even
                    // when a login maps to several merchants.
                    var OriginalUserID = dbEntities.usp_MultipleMobileMerchantIdByEmailId(loginUserName, ParentUserId).FirstOrDefault();
                    if (!object.Equals(OriginalUserID, null))
                    {
                        // Convert.ToBoolean returns false for a null IsSubUser, so such a row is
                        // treated as a main user and its own UserId is used.
                        if (Convert.ToBoolean(OriginalUserID.IsSubUser))
                        {
                            UserId = Convert.ToInt32(OriginalUserID.Parent_UserId);
                        }
                        else
                        {
                            UserId = Convert.ToInt32(OriginalUserID.UserId);
                        }
                    }
                    // UserId is a non-nullable int, so this test always passes. When no merchant
                    // row was found, the procedure still runs with UserId 0.
                    if (!object.Equals(UserId, null))
                    {
                        List<usp_GetTopSellingProductsByUserID_Result> lstTopProducts = dbEntities.usp_GetTopSellingProductsByUserID(UserId).ToList();

                        if (!object.Equals(lstTopProducts, null))
                        {
                            foreach (usp_GetTopSellingProductsByUserID_Result result in lstTopProducts)
                            {
                                TopSellingProducts topProductResult = new TopSellingProducts()
                                {
                                    ItemId = result.ItemId,
                                    ItemName = result.ItemName,
                                    Quantity = result.Quantity,
                                    InventoryID = result.InventoryID,
                                    InvoiceNumber = result.InvoiceNumber,
                                    UserId = result.UserId,
                                    TotalAmount = result.TotalAmount,
                                    IssueDate = result.IssueDate
                                };
                                lstTopSellingProducts.Add(topProductResult);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // On any exception the rows added so far are returned, so the caller may receive a
                // partial or empty list.
                ErrorLogging.LogError(ex);
            }
            return lstTopSellingProducts;
        }
        /// <summary>
        /// Stores a push token once per RequestId. If any row with that RequestId already exists,
        /// including one marked deleted, the method returns a failed status with "Duplicate record"
        /// and inserts nothing.
        /// </summary>
        public ApplePushTokenDetailsResponse SaveApplePushTokenDetails(ApplePushTokenDetailsRequest applePushTokenDetailsRequest)
        {
            ApplePushTokenDetailsResponse response = new ApplePushTokenDetailsResponse();
            ApplePushTokenDetails ApplePushToken = new ApplePushTokenDetails();
            try
            {
                using (var dbEntities = new MobileApp_Entities())
                {
                    var RecordDetails = dbEntities.ApplePushTokenDetails.Where(x => x.RequestId == applePushTokenDetailsRequest.RequestId).FirstOrDefault();
                    if (!Object.Equals(RecordDetails,null))
                    {
                        response.StatusCode = MobileAppStaticValue.statusCodeFailed;
                        response.Message = "Duplicate record";
                        return response;
                    }
                    // The server's local time is stamped as the creation date, and the new row
                    // always starts with IsDeleted false.
                    ApplePushToken.CreatedDate = DateTime.Now;
                    ApplePushToken.IsDeleted = false;
                    ApplePushToken.PushToken = applePushTokenDetailsRequest.PushToken;
                    ApplePushToken.RequestId = applePushTokenDetailsRequest.RequestId;
                    dbEntities.ApplePushTokenDetails.Add(ApplePushToken);
                    dbEntities.SaveChanges();
                    // These fields are copied only after SaveChanges, so any key value generated
                    // by the store is already set on the entity.
                    response.ResponseData.Id = ApplePushToken.Id;
                    response.ResponseData.CreatedDate = ApplePushToken.CreatedDate;
                    response.ResponseData.IsDeleted = ApplePushToken.IsDeleted;
                    response.ResponseData.RequestId = ApplePushToken.RequestId;
                }
                response.StatusCode = MobileAppStaticValue.statusCodeSuccess;
                response.Message = "Success";
            }
            catch (Exception ex)
            {
                // Database or save errors return a failed status with the message "Error" instead
                // of throwing.
                ErrorLogging.LogError(ex);
                response.StatusCode = MobileAppStaticValue.statusCodeFailed;
                response.Message = "Error";
                return response;
            }
            return response;
        }

        /// <summary>
        /// Takes a Base64-encoded card number and builds the card details. It first looks in
        /// MobileDigitalGiftCardDetails. If no digital row exists, it falls back to the GiftCard
        /// table, matching on the last 16 characters. Either way, the card's user is resolved to an
        /// active account, and the logo and background paths are replaced by configured defaults
        /// when the S3 object is missing.
        /// </summary>
        public MobileDigitalGiftCardDetailsResponse GiftCardDetail(string GiftCardNumber)
        {
            string resourceValue = string.Empty;
            MobileDigitalGiftCardDetailsResponse objGiftCardDetailResponse = new MobileDigitalGiftCardDetailsResponse();
            DigitalGiftCardResponseData objGiftCardDetails = new DigitalGiftCardResponseData();
            ErrorLogging.LogInfo("Get Digital Gift Card Details By GiftCardNumber");
            // bucketPath is joined directly with the user id. For example, "B/" with user 42 and
            // logo "a.png" gives "B/42/Logo/a.png", so the setting must end with a separator to
            // form a usable path.
            string bucketPath = System.Configuration.ConfigurationManager.AppSettings["BucketPath"];
            string Logo = "/Logo";
            try
            {
                using (var dbEntities = new MobileApp_Entities())
                {
                    if (!string.IsNullOrEmpty(GiftCardNumber))
                    {
                        // Every later query and the 16-character tail use the decoded number, not
                        // the value the caller passed.
                        GiftCardNumber = EncryptManager.Base64Decode(GiftCardNumber);
                        // FirstOrDefault leaves ResponseData null when no digital card row
                        // matches, which selects the GiftCard-table branch below.
                        objGiftCardDetailResponse.ResponseData = dbEntities.MobileDigitalGiftCardDetails.Where(x => x.GiftCardNumber == GiftCardNumber).Select(x => new DigitalGiftCardResponseData
                        {
                            GiftCardNumber = x.GiftCardNumber,
                            MobileNumber = x.PhoneNumber,
                            EmailId = x.EmailId,
                            QRCode = x.QRCode,
                            Latitude = x.Latitude,
                            Longitude = x.Longitude,
                            RequestId = x.RequestId,
                            MerchantId = x.MerchantId,
                            UserId = x.UserId,
                            IndustryTypes = x.IndustryTypes,
                            ObjectID = x.GiftCardObjectId,
                            GiftCardBackGroundImage = x.GiftCardBackgroundImage
                        }).FirstOrDefault();
                        if (!Object.Equals(objGiftCardDetailResponse.ResponseData, null))
                        {
                            // The owner is the card's UserId when it is an active user. Otherwise
                            // an active sub-user row with a nonzero RoleID is looked up, and its
                            // parent account is used instead.
                            User objUser = dbEntities.User.Where(x => x.UserId == objGiftCardDetailResponse.ResponseData.UserId && x.IsActive == true).FirstOrDefault();
                            if (objUser == null)
                            {
                                MobileUserDetails subUserDetail = dbEntities.MobileUserDetails.Where(x => x.SubUserId == objGiftCardDetailResponse.ResponseData.UserId && x.RoleID != 0 && x.IsActive == true).FirstOrDefault();
                                if (subUserDetail == null)
                                {
                                    // These failure values are set again by the else branch below,
                                    // because objUser stays null in this path.
                                    objGiftCardDetailResponse.Message = GenericHandler.GetResourceValue("InvalidSubUser", resourceValue);
                                    objGiftCardDetailResponse.Status = MessageLog.Failed.ToString();
                                    objGiftCardDetailResponse.StatusCode = MobileAppStaticValue.statusCodeFailed;
                                }
                                else
                                {
                                    // If the parent account is inactive or missing, objUser stays
                                    // null and the response ends as a failure.
                                    objUser = dbEntities.User.Where(x => x.UserId == subUserDetail.Parent_UserId && x.IsActive == true).FirstOrDefault();
                                }
                            }
                            if (objUser != null)
                            {
                                // When the procedure returns no details, no image paths or balance
                                // are filled in, but the response is still marked successful.
                                Usp_GetUserDetailsById_Result objUserDetails = dbEntities.Usp_GetUserDetailsById(objUser.UserId, objGiftCardDetailResponse.ResponseData.IndustryTypes).FirstOrDefault();
                                if (!Object.Equals(objUserDetails, null))
                                {
                                    objGiftCardDetailResponse.ResponseData.LogoImagePath = bucketPath + objUser.UserId + Logo + "/" + (!string.IsNullOrEmpty(objUserDetails.LogoImagePath) ? objUserDetails.LogoImagePath : string.Empty);
                                    // The S3 key omits bucketPath. For user 42 with logo "a.png"
                                    // the key is "42/Logo/a.png", checked in the bucket named by
                                    // the BucketName setting.
                                    string FileName = Convert.ToString(objUser.UserId) + Logo + "/" + objUserDetails.LogoImagePath;
                                    string BucketName = System.Configuration.ConfigurationManager.AppSettings["BucketName"];
                                    bool result = WCFParadigmGateway.Utility.S3Bucket.Exists(FileName, BucketName);
                                    if (!result)
                                    {
                                        objGiftCardDetailResponse.ResponseData.LogoImagePath = System.Configuration.ConfigurationManager.AppSettings["BucketLogoImage"];
                                    }
                                    // For user 42 the folder is "GiftCard/42/GiftCard". The
                                    // background path and key both append the stored background
                                    // file name to it.
                                    string Folder = "GiftCard/" + objUser.UserId + "/GiftCard";
                                    objGiftCardDetailResponse.ResponseData.BackgroundImagePath = bucketPath + Folder + "/" + (!string.IsNullOrEmpty(objGiftCardDetailResponse.ResponseData.GiftCardBackGroundImage) ? objGiftCardDetailResponse.ResponseData.GiftCardBackGroundImage : string.Empty);
                                    string BackFileName = Folder + "/" + objGiftCardDetailResponse.ResponseData.GiftCardBackGroundImage;
                                    result = WCFParadigmGateway.Utility.S3Bucket.Exists(BackFileName, BucketName);
                                    if (!result)
                                    {
                                        objGiftCardDetailResponse.ResponseData.BackgroundImagePath = System.Configuration.ConfigurationManager.AppSettings["BucketBackgroundImage"];
                                    }
                                    // The balance comes from GiftCard.AssignedAmount, not from the
                                    // digital card row. The two tables are joined by the full card
                                    // number or its trailing 16 digits.
                                    string giftCardTail = GiftCardNumber.Length > 16 ? GiftCardNumber.Substring(GiftCardNumber.Length - 16) : GiftCardNumber;
                                    // If neither form of the number matches, AvailableBalance and
                                    // TransactionType keep their defaults and the call still
                                    // reports success.
                                    GiftCard objGiftCard = dbEntities.GiftCard.Where(x => x.GiftCardNumber == GiftCardNumber || x.GiftCardNumber == giftCardTail).FirstOrDefault();
                                    if (objGiftCard != null)
                                    {
                                        objGiftCardDetailResponse.ResponseData.AvailableBalance = Convert.ToDecimal(objGiftCard.AssignedAmount);
                                        objGiftCardDetailResponse.ResponseData.TransactionType = objGiftCard.TransactionType;
                                    }
                                }
                                // Success is reported once an owner account is found, whatever the
                                // image and balance lookups produced.
                                objGiftCardDetailResponse.Status = MessageLog.Success.ToString();
                                objGiftCardDetailResponse.StatusCode = MobileAppStaticValue.statusCodeSuccess;
                            }
                            else
                            {
                                // Reached when neither an active user nor an active sub-user's
                                // active parent owns the card.
                                objGiftCardDetailResponse.Message = GenericHandler.GetResourceValue("InvalidSubUser", resourceValue);
                                objGiftCardDetailResponse.Status = MessageLog.Failed.ToString();
                                objGiftCardDetailResponse.StatusCode = MobileAppStaticValue.statusCodeFailed;
                            }
                        }
                        else
                        {
                            // Takes the last 16 characters. For a 20-character number this is
                            // characters 4 to 19. A number shorter than 16 characters makes
                            // Substring throw, and the catch below turns that into
                            // GiftCardNotFound.
                            string giftCardLastNumber = GiftCardNumber.Substring(GiftCardNumber.Length - 16);
                            GiftCard objGiftCard = dbEntities.GiftCard.Where(x => x.GiftCardNumber == giftCardLastNumber).FirstOrDefault();
                            if (objGiftCard != null)
                            {
                                {
                                    // In this branch the response is built only from the GiftCard
                                    // row, so GiftCardBackGroundImage is unset. The background key
                                    // then ends with the folder and a trailing slash.
                                    objGiftCardDetails.AvailableBalance = Convert.ToDecimal(objGiftCard.AssignedAmount);
                                    objGiftCardDetails.TransactionType = objGiftCard.TransactionType;
                                    objGiftCardDetails.CreatedBy = Convert.ToString(objGiftCard.CreatedBy);
                                    objGiftCardDetails.GiftCardNumber = objGiftCard.GiftCardNumber;
                                    objGiftCardDetailResponse.ResponseData = objGiftCardDetails;
                                    if (objGiftCardDetailResponse.ResponseData != null)
                                    {
                                        // The owner is resolved from the GiftCard row's UserID
                                        // with the same user and sub-user rules as the digital
                                        // branch.
                                        long userid = objGiftCard.UserID;
                                        User objUser = dbEntities.User.Where(x => x.UserId == userid && x.IsActive == true).FirstOrDefault();
                                        if (objUser == null)
                                        {
                                            MobileUserDetails subUserDetail = dbEntities.MobileUserDetails.Where(x => x.SubUserId == userid && x.RoleID != 0 && x.IsActive == true).FirstOrDefault();
                                            if (subUserDetail == null)
                                            {
                                                // No else branch follows for a null objUser here, so
                                                // these failure values are the ones returned.
                                                objGiftCardDetailResponse.Message = GenericHandler.GetResourceValue("InvalidSubUser", resourceValue);
                                                objGiftCardDetailResponse.Status = MessageLog.Failed.ToString();
                                                objGiftCardDetailResponse.StatusCode = MobileAppStaticValue.statusCodeFailed;
                                            }
                                            else
                                            {
                                                objUser = dbEntities.User.Where(x => x.UserId == subUserDetail.Parent_UserId && x.IsActive == true).FirstOrDefault();
                                            }
                                        }
                                        if (objUser != null)
                                        {
                                            // This branch reads the logo file name from the User
                                            // row, whereas the digital branch reads it from
                                            // Usp_GetUserDetailsById.
                                            objGiftCardDetailResponse.ResponseData.LogoImagePath = bucketPath + objUser.UserId + Logo + "/" + (!string.IsNullOrEmpty(objUser.LogoImagePath) ? objUser.LogoImagePath : string.Empty);
                                            string FileName = Convert.ToString(objUser.UserId) + Logo + "/" + objUser.LogoImagePath;
                                            string BucketName = System.Configuration.ConfigurationManager.AppSettings["BucketName"];
                                            bool result = WCFParadigmGateway.Utility.S3Bucket.Exists(FileName, BucketName);
                                            if (!result)
                                            {
                                                objGiftCardDetailResponse.ResponseData.LogoImagePath = System.Configuration.ConfigurationManager.AppSettings["BucketLogoImage"];
                                            }
                                            string Folder = "GiftCard/" + objUser.UserId + "/GiftCard";
                                            objGiftCardDetailResponse.ResponseData.BackgroundImagePath = bucketPath + Folder + "/" + (!string.IsNullOrEmpty(objGiftCardDetailResponse.ResponseData.GiftCardBackGroundImage) ? objGiftCardDetailResponse.ResponseData.GiftCardBackGroundImage : string.Empty);
                                            string BackFileName = Folder + "/" + objGiftCardDetailResponse.ResponseData.GiftCardBackGroundImage;
                                            result = WCFParadigmGateway.Utility.S3Bucket.Exists(BackFileName, BucketName);
                                            if (!result)
                                            {
                                                objGiftCardDetailResponse.ResponseData.BackgroundImagePath = System.Configuration.ConfigurationManager.AppSettings["BucketBackgroundImage"];
                                            }
                                            // Only this branch overwrites UserId, setting it to
                                            // the resolved owner, which is the parent account when
                                            // the card belongs to a sub-user.
                                            objGiftCardDetailResponse.ResponseData.UserId = objUser.UserId;
                                            objGiftCardDetailResponse.Status = MessageLog.Success.ToString();
                                            objGiftCardDetailResponse.StatusCode = MobileAppStaticValue.statusCodeSuccess;
                                        }
                                    }
                                }
                            }
                            else
                            {
                                // No GiftCard row matched the 16-character tail.
                                objGiftCardDetailResponse.Status = MessageLog.Failed.ToString();
                                objGiftCardDetailResponse.StatusCode = MobileAppStaticValue.statusCodeFailed;
                                objGiftCardDetailResponse.Message = GenericHandler.GetResourceValue("GiftCardNotFound", resourceValue);
                            }
                        }
                    }
                    else
                    {
                        // An empty or null input is reported as GiftCardNotFound without any
                        // query.
                        objGiftCardDetailResponse.Status = MessageLog.Failed.ToString();
                        objGiftCardDetailResponse.StatusCode = MobileAppStaticValue.statusCodeFailed;
                        objGiftCardDetailResponse.Message = GenericHandler.GetResourceValue("GiftCardNotFound", resourceValue);
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception, including a Base64 decoding or Substring failure, is reported as
                // GiftCardNotFound. Fields filled in before the failure are kept in the response.
                objGiftCardDetailResponse.Status = MessageLog.Failed.ToString();
                objGiftCardDetailResponse.StatusCode = MobileAppStaticValue.statusCodeFailed;
                objGiftCardDetailResponse.Message = GenericHandler.GetResourceValue("GiftCardNotFound", resourceValue);
                ErrorLogging.LogError(ex);
            }
            return objGiftCardDetailResponse;
        }
    }
}
