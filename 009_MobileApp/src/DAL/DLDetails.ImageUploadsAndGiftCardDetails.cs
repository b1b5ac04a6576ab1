/*
 * Reads and writes merchant, gift card and invoice data through MobileApp_Entities, and stores
 * uploaded images under keys in a storage bucket whose base URL comes from the BucketPath app
 * setting. The lookups find a merchant's display name, or a digital gift card together with its
 * logo, background and newest valid offer. The upload methods decode a base64 image and send it
 * with S3Bucket.sendMyFileToS3. Only after the upload succeeds do they save the file name on the
 * invoice or user, or in a new InvoiceAttachments row. The gift card and upload methods catch
 * exceptions, log them and report failure through Status, StatusCode and Message instead of
 * throwing. The key layouts are shared across methods: logos go under "<UserId>/Logo", signatures
 * under "<InvoiceNumber>/SignatureImage" and attachments under "InvoiceAttachment/<ReferenceID>".
 */
using MobileApp.Database;
using MobileApp.Model;
using MobileApp.Utility;
using System;
using System.Configuration;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using WCFParadigmGateway.Utility;
namespace MobileApp.DAL
{
    public partial class DLDetails
    {
        /// <summary>
        /// Finds the name to show for a merchant by looking up the merchant record by ParentUserId.
        /// userId only decides whether the lookup runs; when it is zero or negative, the result is
        /// an empty string.
        /// </summary>
        public string GetMerchantBusinessNameData(int userId, int ParentUserId, string AppName)
        {
            // Stays empty unless userId is positive; every branch inside that check assigns a
            // value.
            string CyvevioBusinessName = string.Empty;
            BusinessDetail BusinessDetail = new BusinessDetail();
            using (MobileApp_Entities objMobileAppEntities = new MobileApp_Entities())
            {
                if (userId > 0)
                {
                    // Takes the first merchant whose UserID equals ParentUserId, not userId.
                    var objMerchantBasicInformation = objMobileAppEntities.MerchantBasicInformation.Where(x => x.UserID == ParentUserId).FirstOrDefault();

                    // A merchant ID of 0 is treated the same as no merchant, which leads to the
                    // AppName fallback.
                    if (objMerchantBasicInformation != null && objMerchantBasicInformation.ID != 0)
                    {
                        // Replaces the placeholder instance created above. FirstOrDefault gives
                        // null when the merchant has no business detail, and the next check
                        // handles that case.
                        BusinessDetail = objMobileAppEntities.BusinessDetail.Where(x => x.MerchantId == objMerchantBasicInformation.ID).FirstOrDefault();
                        if (!Object.Equals(BusinessDetail, null))
                        {
                            CyvevioBusinessName = BusinessDetail.BusinessName;
                        }
                        else
                        {
                            // With no business detail row, the app name stands in for the business
                            // name.
                            CyvevioBusinessName = AppName;
                        }

                       // Catches both a null BusinessName on the row and a null AppName from the
                       // branch above. An empty but non-null BusinessName is returned as it is.
                       // For example, BusinessName null and AppName "Shop" gives "Shop"; both null
                       // gives the fixed default name.
                       if (CyvevioBusinessName == null)
                        {
                            CyvevioBusinessName = string.IsNullOrEmpty(AppName) ? "Belviria" : AppName;
                        }
                    } 
                    else
                    {
                        // With no merchant row, AppName is used unless it is null or empty, in
                        // which case the fixed default name is returned.
                        CyvevioBusinessName = string.IsNullOrEmpty(AppName) ? "Belviria" : AppName;
                    }
                }
            }
            return CyvevioBusinessName;
        }
        /// <summary>
        /// Turns EMV track 2 equivalent data, given as hex text, into magnetic-stripe track 2 form.
        /// The 'D' field separator becomes '=' and the 'F' padding is dropped. For example,
        /// "1234D5678F" becomes "1234=5678".
        /// </summary>
        public string ConvertIntoTrack2Data(String trackData)
        {
            ErrorLogging.LogTrace("Track2 Raw Data from EMV received");
            string Track2Data = string.Empty;

            // An empty input skips the conversion and returns an empty string.
            if (trackData.Length > 0)
            {
                // Lowercasing first lets one Replace call cover both 'D' and 'd', and both 'F' and
                // 'f'. Any other hex letters stay lowercase in the result.
                Track2Data = trackData.ToLower().Replace("d", "=").Replace("f", String.Empty);
            }
            ErrorLogging.LogTrace("Converted into Track2 Data");
            return Track2Data;
        }



        /// <summary>
        /// Builds a cash receipt response whose strings are all empty and whose numbers and flags
        /// are zero or false. A caller that fills in only some fields therefore sends no nulls.
        /// </summary>
        public CashReceiptResponseData RemoveNullValues()
        {
            return new CashReceiptResponseData
            {
                AmountChanges = 0.0,
                AmountTender = 0.0,
                CardNumber = string.Empty,
                CompanyName = string.Empty,
                CountryCode = string.Empty,
                CustomerLastName = string.Empty,
                CustomerEmailId = string.Empty,
                CustomerFirstName = string.Empty,
                InvoiceNumber = string.Empty,
                Id = 0,
                IsRefundable = false,
                IsRefundedTip = false,
                Latitude = string.Empty,
                Longitude = string.Empty,
                M_Language = string.Empty,
                MerchantId = string.Empty,
                PaymentMode = string.Empty,
                MobileNumber = string.Empty,
                Reason = string.Empty,
                ReceiptNumber = string.Empty,
                TaxAmount = 0.0,
                TaxPercentage = 0.0,
                TipAmount = 0.0,
                TenderType = string.Empty,
                TotalAmount = 0.0,
                SubTotalAmount = 0.0,
                SendVia = string.Empty,
                PaymentStatus = string.Empty
            };
        }
        /// <summary>
        /// Fills defaults the same way as RemoveNullValues, for the invoice details response,
        /// including its refund, recurring-payment and parent-invoice fields.
        /// </summary>
        private InvoiceInfoResponse RemoveNullValuesFromInvoiceDetails()
        {
            return new InvoiceInfoResponse
            {
                AmountChanges = 0.0,
                AmountTender = 0.0,
                SubTotalAmount = 0.0,
                TaxAmount = 0.0,
                TaxPercentage = 0.0,
                TipAmount = 0.0,
                TotalAmount = 0.0,
                InvoiceNumber = string.Empty,
                Id = 0,
                ReceiptNumber = string.Empty,
                Reason = string.Empty,
                RefundedItemId = string.Empty,
                Language = string.Empty,
                CardNumber = string.Empty,
                CompanyName = string.Empty,
                CountryCode = string.Empty,
                CustomerEmailId = string.Empty,
                CustomerFirstName = string.Empty,
                CustomerLastName = string.Empty,
                IsRecurringPayment = false,
                MerchantId = string.Empty,
                MobileNumber = string.Empty,
                PaymentMode = string.Empty,
                PaymentStatus = string.Empty,
                Parent_InvoiceNumber = string.Empty,
                Longitude = string.Empty,
                Latitude = string.Empty,
                SendVia = string.Empty,
                TenderType = string.Empty,
                UserId = 0
            };
        }
        /// <summary>
        /// Finds a digital gift card by its encoded request ID. It then fills in the owning
        /// merchant's logo and background image URLs and the newest offer that the database reports
        /// as valid. A missing card, an unresolved user or an error comes back as a failed response
        /// rather than an exception.
        /// </summary>
        public MobileDigitalGiftCardDetailsResponse GetDigitalGiftCardDetailsByRequestId(string RequestId)
        {
            MobileDigitalGiftCardDetailsResponse objDigitalGiftCardResponse = new MobileDigitalGiftCardDetailsResponse();
            ErrorLogging.GiftCardOfferLog("GetDigitalGiftCardDetailsByRequestId API called with RequestId:" + RequestId);
            // Base URL put in front of bucket keys to build the image paths returned to the
            // client. The existence checks below use the keys without it.
            string BucketPath = ConfigurationManager.AppSettings["BucketPath"];
            const string LogoImageBucketPath = "/Logo";
            try
            {
                using (MobileApp_Entities objEntityDB = new MobileApp_Entities())
                {
                    // The incoming ID is decoded before the query, so the view is matched on the
                    // decoded value. A value that cannot be decoded ends in the catch block.
                    RequestId = EncryptManager.Base64Decode(RequestId);
                    // Only the first matching row is used. If there is none, ResponseData is null
                    // and the request fails with "Request id not found".
                    objDigitalGiftCardResponse.ResponseData = objEntityDB.VGetDigitalGiftCardDetails.Where(x => x.RequestId == RequestId).Select(x => new DigitalGiftCardResponseData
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
                        MerchantName = x.MerchantName,
                        AppleNotificationMsg=x.AppleNotificationMsg,
                        WOMHeader=x.WOMHeader,
                        WOMMessage=x.WOMMessage,
                        BusinessName=x.BusinessName,
                        GiftCardBackGroundImage=x.GiftCardBackgroundImage
                    }).FirstOrDefault();
                    if (!Object.Equals(objDigitalGiftCardResponse.ResponseData, null))
                    {
                        var userId = objDigitalGiftCardResponse.ResponseData.UserId;
                        // The card's UserId may belong to a merchant or to a sub user; only active
                        // users count.
                        var objUserDetails = objEntityDB.User.Where(x => x.UserId == userId && x.IsActive).FirstOrDefault();
                        if (objUserDetails == null)
                        {
                            // Falls back to an active sub user record with RoleID 1, so the card
                            // is tied to that sub user's parent merchant.
                            var subUserDetail = objEntityDB.MobileUserDetails.Where(x => x.SubUserId == userId && x.RoleID == 1 && x.IsActive).FirstOrDefault();
                            if (subUserDetail == null)
                            {
                                // The else branch below sets these same values again, because
                                // objUserDetails is still null on this path.
                                objDigitalGiftCardResponse.Message = "Invalid Subuser";
                                objDigitalGiftCardResponse.Status = MessageLog.Failed.ToString();
                                objDigitalGiftCardResponse.StatusCode = MobileAppStaticValue.statusCodeFailed;
                            }
                            else
                            {
                                // The parent must also be active. If not, objUserDetails stays
                                // null and the request fails as an invalid sub user.
                                objUserDetails = objEntityDB.User.Where(x => x.UserId == subUserDetail.Parent_UserId && x.IsActive).FirstOrDefault();
                            }
                        }
                       
                        if (objUserDetails != null)
                        {
                            // Gets the logo file name for the resolved merchant and the card's
                            // industry types. If no row comes back, the image and offer fields are
                            // left unset, but the response is still marked as success.
                            var logoPath = objEntityDB.Usp_GetUserDetailsById(objUserDetails.UserId, objDigitalGiftCardResponse.ResponseData.IndustryTypes).FirstOrDefault();
                            if (!Object.Equals(logoPath, null))
                            {
                                // Example: with logoPath.UserId 42, the background folder key is
                                // "GiftCard/42/GiftCard".
                                string Folderpath = "GiftCard/" + logoPath.UserId + "/GiftCard";
                                // With UserId 42 and logo file "a.jpeg", this is BucketPath
                                // followed by "42/Logo/a.jpeg". An empty logo name leaves the path
                                // ending in "/Logo/".
                                objDigitalGiftCardResponse.ResponseData.LogoImagePath = BucketPath + objUserDetails.UserId + LogoImageBucketPath + "/" + (!string.IsNullOrEmpty(logoPath.LogoImagePath) ? logoPath.LogoImagePath : string.Empty);
                                objDigitalGiftCardResponse.ResponseData.BackgroundImagePath = BucketPath + Folderpath + "/" + (!string.IsNullOrEmpty(objDigitalGiftCardResponse.ResponseData.GiftCardBackGroundImage) ? objDigitalGiftCardResponse.ResponseData.GiftCardBackGroundImage : string.Empty);
                                // The same key without the BucketPath prefix, checked against the
                                // bucket named in the BucketName setting.
                                string bucketKeyPathLogo = objUserDetails.UserId + LogoImageBucketPath + "/" + logoPath.LogoImagePath;
                                var BucketName = ConfigurationManager.AppSettings["BucketName"];
                                // When S3Bucket.Exists reports that the logo key is missing, the
                                // URL from the BucketLogoImage setting replaces the built path.
                                if (!S3Bucket.Exists(bucketKeyPathLogo, BucketName))
                                {
                                    objDigitalGiftCardResponse.ResponseData.LogoImagePath = ConfigurationManager.AppSettings["BucketLogoImage"];
                                }
                                // Same fallback for the background image, using the
                                // BucketBackgroundImage setting.
                                if (!S3Bucket.Exists(Folderpath + "/" + objDigitalGiftCardResponse.ResponseData.GiftCardBackGroundImage, BucketName))
                                {
                                    objDigitalGiftCardResponse.ResponseData.BackgroundImagePath = ConfigurationManager.AppSettings["BucketBackgroundImage"];
                                }

                                // Copies the transaction type from the gift card row with the same
                                // card number.
                                var objGiftCardDetail = objEntityDB.GiftCard.Where(x => x.GiftCardNumber == objDigitalGiftCardResponse.ResponseData.GiftCardNumber).FirstOrDefault();
                                objDigitalGiftCardResponse.ResponseData.TransactionType = objGiftCardDetail.TransactionType;
                                // Offers are matched by merchant name against the card's
                                // BusinessName and walked from the highest ID down, so the newest
                                // offer is checked first.
                                foreach (var item in objEntityDB.GiftCardOfferAd.Where(y => y.MerchantName == objDigitalGiftCardResponse.ResponseData.BusinessName).OrderByDescending(x => x.ID).ToList())
                                {
                                    // The stored procedure is called once per offer until one of
                                    // them returns "1".
                                    string isofferValid = objEntityDB.Ups_GiftCardOfferCheckdemo2(Convert.ToInt32(item.ID)).FirstOrDefault();
                                    if(isofferValid.ToString()=="1")
                                    {
                                        objDigitalGiftCardResponse.ResponseData.StartDate = Convert.ToString(item.StartDate);
                                        objDigitalGiftCardResponse.ResponseData.EndDate = Convert.ToString(item.EndDate);
                                        objDigitalGiftCardResponse.ResponseData.AssignedAmount =item.AssignedAmount;
                                        objDigitalGiftCardResponse.ResponseData.OrderAmount =item.OrderAmount;
                                        objDigitalGiftCardResponse.ResponseData.IsPercentage =item.IsPercentage;
                                        objDigitalGiftCardResponse.ResponseData.IsCouponCard = item.IsCouponCard;
                                        objDigitalGiftCardResponse.ResponseData.applicableOn = item.applicableOn;
                                        objDigitalGiftCardResponse.ResponseData.BgImageUrl=item.BgImageUrl;
                                        objDigitalGiftCardResponse.ResponseData.LogoImageUrl=item.LogoImageUrl;
                                        // MaxDiscount comes from TotalAmountSpent and
                                        // AvailableBalance from AssignedAmount. Convert.ToDecimal
                                        // turns a null into 0.
                                        objDigitalGiftCardResponse.ResponseData.MaxDiscount = Convert.ToDecimal(item.TotalAmountSpent);
                                        
                                        objDigitalGiftCardResponse.ResponseData.AvailableBalance = Convert.ToDecimal(item.AssignedAmount);
                                        ErrorLogging.GiftCardOfferLog("GetDigitalGiftCardDetailsByRequestId response: Offer is Valid: " +isofferValid.ToString());
                                        // Stops at the first valid offer, so at most one offer's
                                        // dates and amounts are copied into the response.
                                        break;

                                    }                                   
                                }


                            }
                            // Success is set whenever a user was resolved, whether or not image
                            // data or an offer was found.
                            objDigitalGiftCardResponse.Status = MessageLog.Success.ToString();
                            objDigitalGiftCardResponse.StatusCode = MobileAppStaticValue.statusCodeSuccess;
                        }
                        else
                        {
                            objDigitalGiftCardResponse.Message = "Invalid Subuser";
                            objDigitalGiftCardResponse.Status = MessageLog.Failed.ToString();
                            objDigitalGiftCardResponse.StatusCode = MobileAppStaticValue.statusCodeFailed;
                        }
                    }
                    else
                    {
                        objDigitalGiftCardResponse.Status = MessageLog.Failed.ToString();
                        objDigitalGiftCardResponse.StatusCode = MobileAppStaticValue.statusCodeFailed;
                        objDigitalGiftCardResponse.Message = "Request id not found";
                    }
                }
            }
            catch (Exception ex)
            {
                objDigitalGiftCardResponse.Status = MessageLog.Failed.ToString();
                objDigitalGiftCardResponse.StatusCode = MobileAppStaticValue.statusCodeFailed;
                // Errors report the same message as a missing request ID, so callers cannot tell
                // the two apart. The exception goes to both logs.
                objDigitalGiftCardResponse.Message = "Request id not found";
                ErrorLogging.LogError(ex);
                ErrorLogging.GiftCardOfferLog("GetDigitalGiftCardDetailsByRequestId Error Message: " + ex);
            }
            // Written on every path, including the not-found and error paths above.
            ErrorLogging.GiftCardOfferLog("GetDigitalGiftCardDetailsByRequestId get successed");
            return objDigitalGiftCardResponse;

        }

        /// <summary>
        /// Uploads a signature image for an invoice and stores its file name on the invoice. The
        /// user is found from LoggedInUserName and ParentUserId and must own the invoice directly
        /// or through the parent account. An empty Picture clears the invoice's stored image name
        /// and still reports success.
        /// </summary>
        public UpdateImageResponseModel UpdateSignatureImageOfInvoice(ResendReceiptRequest resendReceiptRequest)
        {
            UpdateImageResponseModel objUpdateSignatureImageResponse = new UpdateImageResponseModel();
            UpdateImageResponseData objUpdateImageResponse = new UpdateImageResponseData();
            // Stays empty until the user is found, so messages for an unknown user are looked up
            // with an empty language.
            string UserLanguage = string.Empty;
            string ImageByte = resendReceiptRequest.Picture;
            string invoiceNumber = resendReceiptRequest.InvoiceNumber;
            string fileName = string.Empty;
            string LoggedInUserName = resendReceiptRequest.LoggedInUserName;
            try
            {
                using (var objEntity = new MobileApp_Entities())
                {
                    var objUserDetails = objEntity.usp_MultipleMobileMerchantIdByEmailId(LoggedInUserName, resendReceiptRequest.ParentUserId).FirstOrDefault();
                    if (!Object.Equals(objUserDetails, null))
                    {
                        // The sub-user flag is passed so the language can be found for either kind
                        // of account.
                        UserLanguage = GetUserLanguage(Convert.ToInt32(objUserDetails.UserId), Convert.ToBoolean(objUserDetails.IsSubUser));
                    }
                    // Without a user, the invoice lookup is skipped, which leads to the
                    // InvalidUserLoginName response.
                    var objInvoiceDetails = Object.Equals(objUserDetails, null) ? null : objEntity.InvoiceDetails.Where(x => x.InvoiceNumber == invoiceNumber && (x.UserId == objUserDetails.UserId || x.UserId == objUserDetails.Parent_UserId)).FirstOrDefault();
                    if (!Object.Equals(objInvoiceDetails, null))
                    {

                        if (!string.IsNullOrEmpty(ImageByte))
                        {
                            var BucketPath = ConfigurationManager.AppSettings["BucketPath"];
                            // Strips a data URL prefix for png, jpg or jpeg before decoding. Any
                            // other prefix is left in place and makes the base64 decode throw,
                            // which ends in the DataNotUpdated response.
                            var bytes = new System.IO.MemoryStream(Convert.FromBase64String((ImageByte.Replace("data:image/png;base64,", "").Replace("data:image/jpg;base64,", "").Replace("data:image/jpeg;base64,", ""))));
                            // A new GUID name for each upload means earlier signatures for the
                            // invoice are not overwritten in the bucket. The saved name always
                            // ends in ".jpeg", whatever the input format.
                            fileName = Guid.NewGuid().ToString() + ".jpeg";
                            // Signature images for invoice "INV1" go under the key
                            // "INV1/SignatureImage".
                            string bucketKeyPath = objInvoiceDetails.InvoiceNumber + "/SignatureImage";
                            bool success = S3Bucket.sendMyFileToS3(bytes, bucketKeyPath, fileName);
                            if (success)
                            {
                                objUpdateImageResponse.ImageName = fileName;
                                if (string.IsNullOrWhiteSpace(objUpdateImageResponse.ImageName))
                                {
                                    objUpdateImageResponse.ImagePath = string.Empty;
                                    objUpdateImageResponse.IsUpdated = false;
                                    objUpdateSignatureImageResponse.Message = GenericHandler.GetResourceValue("InvalidImage", UserLanguage);
                                    objUpdateSignatureImageResponse.Status = MessageLog.Failed.ToString();
                                    objUpdateSignatureImageResponse.StatusCode = MobileAppStaticValue.statusCodeFailed;
                                    return objUpdateSignatureImageResponse;
                                }
                                else
                                {
                                    objUpdateImageResponse.ImagePath = BucketPath + bucketKeyPath + "/" + fileName;
                                    objUpdateImageResponse.IsUpdated = true;
                                }
                            }
                            else
                            {
                                // A failed upload returns before SaveChanges, so the invoice's
                                // stored image name is unchanged.
                                objUpdateSignatureImageResponse.Message = GenericHandler.GetResourceValue("ImageNotUploaded", UserLanguage);
                                objUpdateSignatureImageResponse.Status = MessageLog.Failed.ToString();
                                objUpdateSignatureImageResponse.StatusCode = MobileAppStaticValue.statusCodeFailed;
                                return objUpdateSignatureImageResponse;
                            }
                        }
                        else
                        {
                            objUpdateImageResponse.IsUpdated = false;
                            objUpdateImageResponse.ImagePath = string.Empty;
                        }
                        // fileName is still empty when no picture was sent, so this clears the
                        // stored name.
                        objInvoiceDetails.ImagePath = fileName;
                        objEntity.SaveChanges();
                        objUpdateSignatureImageResponse.ResponseData = objUpdateImageResponse;
                        objUpdateSignatureImageResponse.Status = MessageLog.Success.ToString();
                        objUpdateSignatureImageResponse.StatusCode = MobileAppStaticValue.statusCodeSuccess;
                    }
                    else
                    {
                        objUpdateImageResponse.IsUpdated = false;
                        objUpdateImageResponse.ImagePath = string.Empty;
                        // Reached both when the user is unknown and when the invoice belongs to
                        // another account.
                        objUpdateSignatureImageResponse.Message = GenericHandler.GetResourceValue("InvalidUserLoginName", UserLanguage);
                        objUpdateSignatureImageResponse.Status = MessageLog.Failed.ToString();
                        objUpdateSignatureImageResponse.StatusCode = MobileAppStaticValue.statusCodeFailed;
                    }
                    objEntity.Dispose();
                }
            }
            catch (Exception ae)
            {
                objUpdateSignatureImageResponse.Message = GenericHandler.GetResourceValue("DataNotUpdated", UserLanguage);
                objUpdateSignatureImageResponse.Status = MessageLog.Failed.ToString();
                objUpdateSignatureImageResponse.StatusCode = MobileAppStaticValue.statusCodeFailed;
                ErrorLogging.LogError(ae);
            }
            return objUpdateSignatureImageResponse;
        }

        /// <summary>
        /// Uploads a merchant logo and stores its file name on the User row of the account found by
        /// LoggedInUserName. The logo is written under the same "&lt;UserId&gt;/Logo" folder that
        /// GetDigitalGiftCardDetailsByRequestId checks when it builds logo paths.
        /// </summary>
        public UpdateImageResponseModel UploadLogoImage(string Picture, string LoggedInUserName)
        {
            UpdateImageResponseModel objUpdateLogoImageResponse = new UpdateImageResponseModel();
            UpdateImageResponseData objUpdateImageResponse = new UpdateImageResponseData();
            string UserLanguage = string.Empty;
            string fileName = string.Empty;
            try
            {
                using (var objEntityDB = new MobileApp_Entities())
                {
                    // The account is looked up by login email through a stored procedure; its
                    // UserId also names the bucket folder.
                    var objUserDetails = objEntityDB.usp_GetDataEmailId(LoggedInUserName).FirstOrDefault();
                    if (!Object.Equals(objUserDetails, null))
                    {
                        UserLanguage = GetUserLanguage(Convert.ToInt32(objUserDetails.UserId), Convert.ToBoolean(objUserDetails.IsSubUser));
                    }
                    // The entity is loaded from the same context, so the LogoImagePath change
                    // below is tracked and saved.
                    var objUserdetail = objEntityDB.User.Where(x => x.UserId == objUserDetails.UserId).FirstOrDefault();
                    if (!Object.Equals(objUserdetail, null))
                    {
                        if (!string.IsNullOrEmpty(Picture))
                        {
                            var BucketPath = ConfigurationManager.AppSettings["BucketPath"];
                            // Strips the data URL prefix the same way the signature upload does.
                            var bytes = new System.IO.MemoryStream(Convert.FromBase64String((Picture.Replace("data:image/png;base64,", "").Replace("data:image/jpg;base64,", "").Replace("data:image/jpeg;base64,", ""))));
                            fileName = Guid.NewGuid().ToString() + ".jpeg";
                            // Despite the variable name, this is the folder key, for example
                            // "42/Logo" for user 42.
                            string userId = objUserDetails.UserId + "/Logo";
                            var result = S3Bucket.sendMyFileToS3(bytes, userId, fileName);
                            if (result)
                            {
                                objUpdateImageResponse.ImageName = fileName;
                                if (string.IsNullOrWhiteSpace(objUpdateImageResponse.ImageName))
                                {
                                    objUpdateImageResponse.ImagePath = string.Empty;
                                    objUpdateImageResponse.IsUpdated = false;
                                    objUpdateLogoImageResponse.Message = GenericHandler.GetResourceValue("InvalidImage", UserLanguage);
                                    objUpdateLogoImageResponse.Status = MessageLog.Failed.ToString();
                                    objUpdateLogoImageResponse.StatusCode = MobileAppStaticValue.statusCodeFailed;
                                    return objUpdateLogoImageResponse;
                                }
                                else
                                {
                                    objUpdateImageResponse.ImagePath = BucketPath + userId + "/" + fileName;
                                    objUpdateImageResponse.IsUpdated = true;
                                }
                            }
                            else
                            {
                                // A failed upload returns before the user row is changed.
                                objUpdateLogoImageResponse.Message = GenericHandler.GetResourceValue("LogoNotUploaded", UserLanguage);
                                objUpdateLogoImageResponse.Status = MessageLog.Failed.ToString();
                                objUpdateLogoImageResponse.StatusCode = MobileAppStaticValue.statusCodeFailed;
                                return objUpdateLogoImageResponse;
                            }
                        }
                        else
                        {
                            objUpdateImageResponse.ImagePath = string.Empty;
                            objUpdateImageResponse.IsUpdated = false;
                        }

                        // An empty Picture leaves fileName empty, so the stored logo name is
                        // cleared and the response still reports success.
                        objUserdetail.LogoImagePath = fileName;
                        objEntityDB.SaveChanges();
                        objUpdateLogoImageResponse.ResponseData = objUpdateImageResponse;
                        objUpdateLogoImageResponse.Status = MessageLog.Success.ToString();
                        objUpdateLogoImageResponse.StatusCode = MobileAppStaticValue.statusCodeSuccess;
                    }
                    else
                    {
                        objUpdateImageResponse.ImagePath = string.Empty;
                        objUpdateLogoImageResponse.Message = GenericHandler.GetResourceValue("InvalidUserLoginName", UserLanguage);
                        objUpdateLogoImageResponse.Status = MessageLog.Failed.ToString();
                        objUpdateLogoImageResponse.StatusCode = MobileAppStaticValue.statusCodeFailed;
                    }
                }
            }
            catch (Exception ae)
            {
                // Any exception, including a failed base64 decode, is logged and turned into the
                // DataNotUpdated response.
                objUpdateLogoImageResponse.Message = GenericHandler.GetResourceValue("DataNotUpdated", UserLanguage);
                objUpdateLogoImageResponse.Status = MessageLog.Failed.ToString();
                objUpdateLogoImageResponse.StatusCode = MobileAppStaticValue.statusCodeFailed;
                ErrorLogging.LogError(ae);
            }
            return objUpdateLogoImageResponse;
        }

        #region  [UPLOAD INVOICE & ORDER ATTACHMENT]
        /// <summary>
        /// Uploads an attachment image to
        /// "InvoiceAttachment/&lt;ReferenceID&gt;/&lt;FileName&gt;.jpeg" and records it as a new
        /// InvoiceAttachments row. Here the caller chooses the file name, so both parts are checked
        /// first to be single key segments. A second upload with the same name goes to the same
        /// key.
        /// </summary>
        public UpdateAttachementResponseModel UploadInvoiceImage(string ReferenceID, string Picture, string FileName)
        {
            UpdateAttachementResponseModel objUpdateLogoImageResponse = new UpdateAttachementResponseModel();
            UpdateAttachementResponseData objUpdateImageResponse = new UpdateAttachementResponseData();
            // Nothing in this method sets UserLanguage, so every message is looked up with an
            // empty language.
            string UserLanguage = string.Empty;
            string fileName = string.Empty;
            try
            {
                using (var objEntityDB = new MobileApp_Entities())
                {
                    if (!string.IsNullOrEmpty(ReferenceID))
                    {
                        // Rejects a reference ID or file name that contains a slash or backslash
                        // or is "." or "..", so the key cannot leave the attachment's own folder.
                        // For example, ReferenceID "a/b" is refused.
                        if (!IsSingleKeySegment(ReferenceID) || !IsSingleKeySegment(FileName + ".jpeg"))
                        {
                            objUpdateLogoImageResponse.Message = GenericHandler.GetResourceValue("DataNotUpdated", UserLanguage);
                            objUpdateLogoImageResponse.Status = MessageLog.Failed.ToString();
                            objUpdateLogoImageResponse.StatusCode = MobileAppStaticValue.statusCodeFailed;
                            return objUpdateLogoImageResponse;
                        }
                        var BucketPath = ConfigurationManager.AppSettings["BucketPath"];
                        var bytes = new System.IO.MemoryStream(Convert.FromBase64String((Picture.Replace("data:image/png;base64,", "").Replace("data:image/jpg;base64,", "").Replace("data:image/jpeg;base64,", ""))));
                        fileName = FileName + ".jpeg";
                        string userId = "InvoiceAttachment" + "/" + ReferenceID;
                        string fileSize = "";
                        var objFile = new FileManager();
                        // The size is derived from the length of the encoded Picture string,
                        // prefix included, rather than from the decoded bytes.
                        fileSize = objFile.GetSizeInMemory(Picture.Length);
                        // Orignal Attachment (Request - IMG).
                        var result = S3Bucket.sendMyFileToS3(bytes, userId, fileName);
                        if (result)
                        {
                            ErrorLogging.LogInfo("Saving into database, filepath is : " + BucketPath + userId + "/" + fileName);

                            // The database row is written only after the upload succeeds.
                            var objInvoice = new InvoiceAttachments();
                            objInvoice.FileName = fileName;
                            objInvoice.ReferenceId = ReferenceID;
                            objInvoice.FileSize = fileSize;
                            objInvoice.CreatedDate = DateTime.UtcNow;

                            objEntityDB.InvoiceAttachments.Add(objInvoice);
                            objEntityDB.SaveChanges();
                            ErrorLogging.LogInfo("Record Saved");

                            objUpdateImageResponse.FileName = fileName;
                            objUpdateImageResponse.FilePath = BucketPath + userId + "/" + fileName;
                            objUpdateImageResponse.ReferenceId = ReferenceID;
                            // Read after SaveChanges, so the response carries the Id of the saved
                            // row.
                            objUpdateImageResponse.Id = Convert.ToInt32(objInvoice.Id);

                            objUpdateLogoImageResponse.ResponseData = objUpdateImageResponse;
                            objUpdateLogoImageResponse.Message = GenericHandler.GetResourceValue("AttachmentUpdated", UserLanguage);
                            objUpdateLogoImageResponse.Status = MessageLog.Success.ToString();
                            objUpdateLogoImageResponse.StatusCode = MobileAppStaticValue.statusCodeSuccess;
                        }
                    }
                    else
                    {
                        objUpdateLogoImageResponse.Message = GenericHandler.GetResourceValue("ReferenceIDNull", UserLanguage);
                        objUpdateLogoImageResponse.Status = MessageLog.Failed.ToString();
                        objUpdateLogoImageResponse.StatusCode = MobileAppStaticValue.statusCodeFailed;
                    }

                    objEntityDB.Dispose();
                }
            }
            catch (Exception ae)
            {
                objUpdateLogoImageResponse.Message = GenericHandler.GetResourceValue("DataNotUpdated", UserLanguage);
                objUpdateLogoImageResponse.Status = MessageLog.Failed.ToString();
                objUpdateLogoImageResponse.StatusCode = MobileAppStaticValue.statusCodeFailed;
                ErrorLogging.LogError(ae);
            }
            return objUpdateLogoImageResponse;
        }

        /// <summary>
        /// True only for a non-empty value that has no '/' or '\' and is not "." or "..", that is,
        /// a name that fills exactly one level of a bucket key. For example, "photo.jpeg" passes
        /// and "../x.jpeg" fails.
        /// </summary>
        private static bool IsSingleKeySegment(string value)
        {
            return !string.IsNullOrEmpty(value)
                && value.IndexOfAny(new[] { '/', '\\' }) < 0
                && value != "."
                && value != "..";
        }
        #endregion
    }
}
