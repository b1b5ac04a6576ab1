/*
 * Lists and saves a merchant's discounts, summarises open batches and issues or checks tokens.
 * GetDiscountList, GetOpenBatchTransactionList and AddUpdateDiscount each open their own
 * MobileApp_Entities context and look up the logged-in user with
 * usp_MultipleMobileMerchantIdByEmailId. They then take that user's language for resource messages
 * and use the parent's id as the owner when the user is a sub-user, so a sub-user reads and writes
 * the parent's records. Results go back in a response object whose Message, Status and StatusCode
 * are set on every path. Exceptions are logged and turned into a failed response, and paths that
 * do not return early end by logging the serialized response. GetToken works apart from these: it
 * runs two gift-card calls, then either reports whether a supplied token is valid or issues a new
 * one for the user named in the request.
 */
using System;
using System.Linq;
using MobileApp.Model;
using System.Data.Entity;

using System.Data.SqlClient;
using MobileApp.Utility;
using System.Web.Script.Serialization;
using MobileApp.Utility.ProfitStar;
using ACH.DataAccess;
using Tanneryd.BulkOperations.EF6;
using DigitalGiftCard;


namespace MobileApp.DAL
{
    public partial class DLDetails
    {
        /// <summary>
        /// Returns the owner's discounts whose name contains Discount, optionally only those
        /// modified on or after StartDateTime; IsRetail is taken but not read here. Sub-users get
        /// the parent's discounts, and an unknown user gets an invalidUser failure.
        /// </summary>
        public DiscountDataResponse GetDiscountList(string Discount, string LoggedInUserName, DateTime StartDateTime, bool IsRetail,int ParentUserId)
        {
            var discountDetails = new DiscountDataResponse();
            string userLanguage = string.Empty;
            try
            {
                using (MobileApp_Entities dbEntities = new MobileApp_Entities())
                {
                    // The first matching row decides the user; with no row the method goes
                    // straight to the invalidUser branch, and userLanguage is still the initial
                    // value there.
                    var userDetails = dbEntities.usp_MultipleMobileMerchantIdByEmailId(LoggedInUserName, ParentUserId).FirstOrDefault();
                    if (!Equals(userDetails, null))
                    {
                        // The language is looked up with the user's own id and sub-user flag,
                        // before the owner id is swapped to the parent's.
                        userLanguage = GetUserLanguage(Convert.ToInt32(userDetails.UserId), Convert.ToBoolean(userDetails.IsSubUser));
                        int userId;
                        if (userDetails.IsSubUser == true)
                        {
                            userId = Convert.ToInt32(userDetails.Parent_UserId);
                        }
                        else
                        {
                            userId = Convert.ToInt32(userDetails.UserId);
                        }
                        // This date is the default DateTime value, so a caller that sends no start
                        // date gets the unfiltered list; any other value turns on the ModifiedDate
                        // filter in the branch below.
                        if (StartDateTime == Convert.ToDateTime("1/1/0001 12:00:00 AM"))
                        {
                            // Contains is a substring match, so a partial name such as "Sum" finds
                            // "Summer Sale"; only discounts created by the owner id are searched.
                            var discount = dbEntities.MobileDiscount.Where(x => x.CreatedBy == userId && x.Discount.Contains(Discount)).ToList();
                            if (discount != null && discount.Count > 0)
                            {
                                // The projection runs over an in-memory list, so the Type lookup
                                // is a separate query against MobileDiscountType for each
                                // discount, run when ToList executes below. The Value and IsDollar
                                // nulls become 0 and false.
                                var disDetails = discount.Select(obj =>
                                        new DiscountDetails
                                        {
                                            DiscountID = obj.DiscountID,
                                            DiscountName = obj.Discount,
                                            MerchantID = obj.MerchantID,
                                            TypeID = obj.TypeID,
                                            Type = dbEntities.MobileDiscountType.Where(x => x.TypeID == obj.TypeID).Select(y => y.Type).FirstOrDefault(),
                                            IsActive = obj.IsActive,
                                            CreatedBy = obj.CreatedBy,
                                            CreatedDate = Convert.ToString(obj.CreatedDate),
                                            ModifiedBy = obj.ModifiedBy,
                                            ModifiedDate = Convert.ToString(obj.ModifiedDate),
                                            Value = obj.Value ?? 0,
                                            IsDollar = obj.IsDollar ?? false,
                                            IsDeleted = obj.IsDelete
                                        }
                                );
                                // ToList must run here inside the using block, because the
                                // deferred Select queries the context and would fail once it is
                                // disposed.
                                discountDetails.ResponseData = disDetails.ToList();
                                discountDetails.Message = GenericHandler.GetResourceValue("Success", userLanguage);
                                discountDetails.Status = GenericHandler.GetResourceValue("Success", userLanguage);
                                discountDetails.StatusCode = MobileAppStaticValue.statusCodeSuccess;
                                return discountDetails;
                            }
                            else
                                discountDetails.Message = GenericHandler.GetResourceValue("ModuleNotFound", userLanguage);
                            // The else above covers only the Message line, but the success branch
                            // has already returned, so these failure lines run only when no
                            // discount matched.
                            discountDetails.Status = MessageLog.Failed.ToString();
                            discountDetails.StatusCode = MobileAppStaticValue.statusCodeFailed;
                            return discountDetails;
                        }
                        else
                        {
                            // The same owner and name filter as the branch above, with rows
                            // modified before StartDateTime dropped first.
                            var discount = dbEntities.MobileDiscount
                           .Where(x => x.ModifiedDate >= StartDateTime)
                           .Where(x => x.CreatedBy == userId && x.Discount.Contains(Discount))
                           .ToList();
                            if (discount != null && discount.Count > 0)
                            {
                                var disDetails = discount.Select(obj =>
                                        new DiscountDetails
                                        {
                                            DiscountID = obj.DiscountID,
                                            DiscountName = obj.Discount,
                                            MerchantID = obj.MerchantID,
                                            TypeID = obj.TypeID,
                                            IsActive = obj.IsActive,
                                            CreatedBy = obj.CreatedBy,
                                            Type = dbEntities.MobileDiscountType.Where(x => x.TypeID == obj.TypeID).Select(y => y.Type).FirstOrDefault(),
                                            CreatedDate = Convert.ToString(obj.CreatedDate),
                                            ModifiedBy = obj.ModifiedBy,
                                            ModifiedDate = Convert.ToString(obj.ModifiedDate),
                                            Value = obj.Value ?? 0,
                                            IsDollar = obj.IsDollar ?? false,
                                            IsDeleted = obj.IsDelete
                                        }
                                );
                                discountDetails.ResponseData = disDetails.ToList();
                                discountDetails.Message = GenericHandler.GetResourceValue("Success", userLanguage);
                                discountDetails.Status = GenericHandler.GetResourceValue("Success", userLanguage);
                                discountDetails.StatusCode = MobileAppStaticValue.statusCodeSuccess;
                                return discountDetails;
                            }
                            else
                                discountDetails.Message = GenericHandler.GetResourceValue("ModuleNotFound", userLanguage);
                            discountDetails.Status = MessageLog.Failed.ToString();
                            discountDetails.StatusCode = MobileAppStaticValue.statusCodeFailed;
                            return discountDetails;
                        }
                    }
                    else
                    {
                        discountDetails.Message = GenericHandler.GetResourceValue("invalidUser", userLanguage);
                        discountDetails.Status = GenericHandler.GetResourceValue("Failed", userLanguage);
                        discountDetails.StatusCode = MobileAppStaticValue.statusCodeFailed;
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception, including one from the per-discount Type queries, ends here with
                // a ModuleNotFound failure and the exception logged.
                discountDetails.Message = GenericHandler.GetResourceValue("ModuleNotFound", userLanguage);
                discountDetails.Status = MessageLog.Failed.ToString();
                discountDetails.StatusCode = MobileAppStaticValue.statusCodeFailed;
                ErrorLogging.LogError(ex);
            }
            // Both list branches return early, so this response log is written only for an unknown
            // user or after an exception.
            ErrorLogging.LogInfo("Entered Discount Get list Method Response:" + new JavaScriptSerializer().Serialize(discountDetails));
            return discountDetails;
        }

        /// <summary>
        /// Builds the open-batch summary rows for the owner and adds to each the same count of EMV
        /// credit payments still waiting for a tip.
        /// </summary>
        public OpenBatchResponse GetOpenBatchTransactionList(string LoggedInUserName,int ParentUserId)
        {
            var batchResponse = new OpenBatchResponse();
            string userLanguage = string.Empty;
            // The page size is passed to the stored procedure together with 0 and three empty
            // strings; rows beyond what the procedure returns for these arguments are not fetched.
            int pageSize = 1000;
            int userId = 0;
            int TotalUnEnteredTipCount = 0;
            try
            {
                using (MobileApp_Entities dbEntities = new MobileApp_Entities())
                {
                    var userDetails = dbEntities.usp_MultipleMobileMerchantIdByEmailId(LoggedInUserName, ParentUserId).FirstOrDefault();
                    if (!Equals(userDetails, null))
                    {
                        userLanguage = GetUserLanguage(Convert.ToInt32(userDetails.UserId), Convert.ToBoolean(userDetails.IsSubUser));
                        if (userDetails.IsSubUser == true)
                        {
                            userId = Convert.ToInt32(userDetails.Parent_UserId);
                        }
                        else
                        {
                            userId = Convert.ToInt32(userDetails.UserId);
                        }
                        // The sub-user flag goes to the procedure as it stands, while the id has
                        // already been swapped to the parent's for sub-users.
                        var batchDetailsTemp = dbEntities.sp_OpenBatchTransactionDetail(userId, userDetails.IsSubUser, 0, pageSize, "", "", "").ToList();
                        // The tip count is computed only when the procedure returned rows; with
                        // none, the else branch reports invalidUser even though the user was
                        // found.
                        if (batchDetailsTemp != null && batchDetailsTemp.Count > 0)
                        {
                            // Joins invoices to payments on invoice number equals order number and
                            // counts the owner's non-retail, undeleted EMV credit payments that
                            // are not tip-adjusted or captured and not refunded, partially
                            // refunded or voided. The orderby has no effect on a Count; one joined
                            // pair counts once, so an invoice with two matching payments adds 2.
                            TotalUnEnteredTipCount = (    from ids in dbEntities.InvoiceDetails
                                                        join mpd in dbEntities.MobilePaymentDetail on ids.InvoiceNumber equals mpd.OrderNumber
                                                        where
                                                        ids.Parent_UserID == userId &&
                                                        ids.IsRetail == false &&
                                                        ids.IsDeleted == false &&
                                                        mpd.TenderType.ToLower() == "emv" &&
                                                        mpd.PaymentMode.ToLower() =="credit" &&
                                                        mpd.IsTipAdjusted == false &&
                                                        mpd.PaymentStatus != MobileAppStaticValue.Captured &&
                                                        mpd.IsCaptured == false &&
                                                        ids.PaymentStatus != MobileAppStaticValue.Refunded &&
                                                        ids.PaymentStatus != MobileAppStaticValue.Voided &&
                                                        mpd.PaymentStatus != MobileAppStaticValue.Voided &&
                                                        ids.PaymentStatus != MobileAppStaticValue.PartiallyRefunded
                                                        orderby ids.CreatedDate descending

                                                        select mpd.ReceiptNumber).Count();


                            // Copies the procedure's columns as they are and puts the one
                            // owner-wide tip count on every row, so with 3 terminals all 3 rows
                            // carry the same TotalUnEnteredTipCount.
                            var batchDetails = batchDetailsTemp.Select(x => new OpenBatchTransactionDetailsModel
                            {
                                SumOfAmount = x.SumOfAmount,
                                AVGTransaction = x.AVGTransaction,
                                NoOfTransaction = x.NoOfTransaction,
                                ReturnAmount = x.ReturnAmount,
                                RowNum = x.RowNum,
                                SortCol = x.SortCol,
                                NetAmount = x.NetAmount,
                                TerminalID = x.TerminalID,
                                TotalUnEnteredTipCount = TotalUnEnteredTipCount,
                                TotalCount = x.TotalCount
                            });

                            
                            // Materialising the Select inside the using keeps it within the
                            // context's lifetime, although it only reads the in-memory list and
                            // the local count.
                            batchResponse.ResponseData = batchDetails.ToList();
                            batchResponse.Message = GenericHandler.GetResourceValue("Success", userLanguage);
                            batchResponse.Status = GenericHandler.GetResourceValue("Success", userLanguage);
                            batchResponse.StatusCode = MobileAppStaticValue.statusCodeSuccess;
                            return batchResponse;
                        }
                        else
                        {
                            batchResponse.Message = GenericHandler.GetResourceValue("invalidUser", userLanguage);
                            batchResponse.Status = GenericHandler.GetResourceValue("Failed", userLanguage);
                            batchResponse.StatusCode = MobileAppStaticValue.statusCodeFailed;
                        }
                    }
                    else
                    {
                        batchResponse.Message = GenericHandler.GetResourceValue("invalidUser", userLanguage);
                        batchResponse.Status = GenericHandler.GetResourceValue("Failed", userLanguage);
                        batchResponse.StatusCode = MobileAppStaticValue.statusCodeFailed;
                    }
                }
            }
            catch (Exception ex)
            {
                // An exception from the procedure or from the count query gives this failure; the
                // resource key is passed as written, spaces included.
                batchResponse.Message = GenericHandler.GetResourceValue("Batch Not Found", userLanguage);
                batchResponse.Status = MessageLog.Failed.ToString();
                batchResponse.StatusCode = MobileAppStaticValue.statusCodeFailed;
                ErrorLogging.LogError(ex);
            }
            // The success path returns early, so this log records only the empty, unknown-user and
            // exception outcomes.
            ErrorLogging.LogInfo("Entered Open Batch list Method Response:" + new JavaScriptSerializer().Serialize(batchResponse));
            return batchResponse;
        }

        /// <summary>
        /// A DiscountID of 0 adds a discount and any other id updates one, with the name required
        /// to be unique per owner among that owner's other discounts. On success ResponseData
        /// carries the saved discount with its type name.
        /// </summary>
        public AddUpdateDiscountResponse AddUpdateDiscount(DiscountRequest discountRequest)
        {
            var discountResponse = new AddUpdateDiscountResponse();
            var mobileDiscount = new MobileDiscount();
            var resDetails = new DiscountDetails();
            string userLanguage = string.Empty;
            int userId = 0;
            try
            {
                using (MobileApp_Entities dbEntities = new MobileApp_Entities())
                {
                    // The user comes from the request's LoggedInUserName and ParentUserId, and as
                    // in the list methods the owner id becomes the parent's for sub-users.
                    var userDetails = dbEntities.usp_MultipleMobileMerchantIdByEmailId(discountRequest.LoggedInUserName, discountRequest.ParentUserId).FirstOrDefault();
                    if (userDetails != null)
                    {
                        userLanguage = GetUserLanguage(Convert.ToInt32(userDetails.UserId), Convert.ToBoolean(userDetails.IsSubUser));
                        if (userDetails.IsSubUser == true)
                        {
                            userId = Convert.ToInt32(userDetails.Parent_UserId);
                        }
                        else
                        {
                            userId = Convert.ToInt32(userDetails.UserId);
                        }
                        // An id of 0 is the only value that creates a row; any non-zero id must
                        // match an existing discount of this owner.
                        if (discountRequest.DiscountID == 0)
                        {
                            // The trimmed request name is compared with stored names for this
                            // owner, so adding "Summer " when "Summer" exists is refused.
                            var disDetails = dbEntities.MobileDiscount.Where(x => x.Discount == discountRequest.Discount.Trim() && x.CreatedBy == userId);
                            if (disDetails.Any())
                            {
                                // The first duplicate found decides the message: an inactive one
                                // gives DiscountExistsButInactive, an active one DiscountExist.
                                // Nothing is saved in either case.
                                if (disDetails.FirstOrDefault().IsActive == false)
                                    discountResponse.Message = GenericHandler.GetResourceValue("DiscountExistsButInactive", userLanguage);
                                else
                                    discountResponse.Message = GenericHandler.GetResourceValue("DiscountExist", userLanguage);

                                discountResponse.Status = GenericHandler.GetResourceValue("Failed", userLanguage);
                                discountResponse.StatusCode = MobileAppStaticValue.statusCodeFailed;
                            }
                            else
                            {
                                // The stored name is trimmed, and created and modified user and
                                // time are set to the same owner id and the same moment.
                                mobileDiscount.Discount = discountRequest.Discount.Trim();
                                mobileDiscount.MerchantID = userDetails.MerchantId;
                                mobileDiscount.Value = discountRequest.Value;
                                mobileDiscount.CreatedBy = userId;
                                mobileDiscount.CreatedDate = System.DateTime.Now;
                                mobileDiscount.IsActive = discountRequest.IsActive;
                                mobileDiscount.ModifiedBy = userId;
                                mobileDiscount.ModifiedDate = System.DateTime.Now;
                                mobileDiscount.IsDollar = discountRequest.IsDollar;

                                // TypeID follows IsDollar, 2 for true and 1 for false, and the
                                // type name shown later is read from MobileDiscountType by this
                                // id.
                                if (discountRequest.IsDollar)
                                    mobileDiscount.TypeID = 2;
                                else
                                    mobileDiscount.TypeID = 1;

                                // Add followed by SaveChanges inserts the row. mobileDiscount
                                // keeps pointing at this object, which is what the response is
                                // built from below.
                                dbEntities.MobileDiscount.Add(mobileDiscount);
                                dbEntities.SaveChanges();// Add new Dicount

                                discountResponse.Message = GenericHandler.GetResourceValue("DiscountAdded", userLanguage);
                                discountResponse.Status = GenericHandler.GetResourceValue("Success", userLanguage);
                                discountResponse.StatusCode = MobileAppStaticValue.statusCodeSuccess;
                            }
                        }
                        else
                        {
                            // The duplicate check excludes the discount being edited, so saving a
                            // discount under its own name is not a conflict.
                            var discountDetails = dbEntities.MobileDiscount.Where(x => x.Discount == discountRequest.Discount.Trim() && x.CreatedBy == userId && x.DiscountID != discountRequest.DiscountID);

                            if (discountDetails.Any())
                            {
                                if (discountDetails.FirstOrDefault().IsActive == false)
                                    discountResponse.Message = GenericHandler.GetResourceValue("DiscountExistsButInactive", userLanguage);
                                else
                                    discountResponse.Message = GenericHandler.GetResourceValue("DiscountExist", userLanguage);

                                discountResponse.Status = GenericHandler.GetResourceValue("Failed", userLanguage);
                                discountResponse.StatusCode = MobileAppStaticValue.statusCodeFailed;
                                return discountResponse;
                            }
                            else
                            {
                                // The lookup requires both the id and the owner, so an id
                                // belonging to another owner, or one that does not exist, gets the
                                // DiscountNotUpdated failure.
                                var discounDetails = dbEntities.MobileDiscount.Where(x => x.DiscountID == discountRequest.DiscountID && x.CreatedBy == userId).FirstOrDefault();

                                if (discounDetails != null)
                                {
                                    discounDetails.Discount = discountRequest.Discount;
                                    discounDetails.MerchantID = userDetails.MerchantId;
                                    discounDetails.Value = discountRequest.Value;
                                    discounDetails.IsActive = discountRequest.IsActive;
                                    discounDetails.ModifiedBy = userId;
                                    discounDetails.ModifiedDate = System.DateTime.Now;
                                    discounDetails.IsDollar = discountRequest.IsDollar;

                                    if (discountRequest.IsDollar)
                                        discounDetails.TypeID = 2;
                                    else discounDetails.TypeID = 1;

                                    dbEntities.SaveChanges();// Update Existing Discount
                                    // The tracked entity replaces the blank object created at the
                                    // start, so the response reflects the updated row, including
                                    // its original CreatedBy and CreatedDate.
                                    mobileDiscount = discounDetails;
                                    discountResponse.Message = GenericHandler.GetResourceValue("DiscountUpdated", userLanguage);
                                    discountResponse.Status = GenericHandler.GetResourceValue("Success", userLanguage);
                                    discountResponse.StatusCode = MobileAppStaticValue.statusCodeSuccess;
                                }
                                else
                                {
                                    discountResponse.Message = GenericHandler.GetResourceValue("DiscountNotUpdated", userLanguage);
                                    discountResponse.Status = GenericHandler.GetResourceValue("Failed", userLanguage);
                                    discountResponse.StatusCode = MobileAppStaticValue.statusCodeFailed;
                                    return discountResponse;
                                }
                            }
                        }

                        // mobileDiscount is set when the method starts and reassigned only to a
                        // loaded entity, so this check passes on every path that reaches it; the
                        // details, including the type name query, are built from its current
                        // values.
                        if (mobileDiscount != null)
                        {
                            resDetails = new DiscountDetails
                            {
                                DiscountID = mobileDiscount.DiscountID,
                                MerchantID = mobileDiscount.MerchantID,
                                DiscountName = mobileDiscount.Discount,
                                IsActive = mobileDiscount.IsActive,
                                CreatedBy = mobileDiscount.CreatedBy,
                                CreatedDate = Convert.ToString(mobileDiscount.CreatedDate),
                                ModifiedBy = mobileDiscount.ModifiedBy,
                                ModifiedDate = Convert.ToString(mobileDiscount.ModifiedDate),
                                TypeID = mobileDiscount.TypeID,
                                Value = mobileDiscount.Value ?? 0,
                                IsDollar = mobileDiscount.IsDollar ?? false,
                                Type = dbEntities.MobileDiscountType.Where(x => x.TypeID == mobileDiscount.TypeID).Select(y => y.Type).FirstOrDefault()
                            };
                            discountResponse.ResponseData = resDetails;
                        }
                        else
                        {
                            discountResponse.Message = GenericHandler.GetResourceValue("DiscountFailed", userLanguage);
                            discountResponse.Status = MessageLog.Failed.ToString();
                            discountResponse.StatusCode = MobileAppStaticValue.statusCodeFailed;
                            return discountResponse;
                        }
                    }
                    else
                    {
                        discountResponse.Message = GenericHandler.GetResourceValue("invalidUser", userLanguage);
                        discountResponse.Status = MessageLog.Failed.ToString();
                        discountResponse.StatusCode = MobileAppStaticValue.statusCodeFailed;
                    }
                }
            }
            catch (Exception ex)
            {
                discountResponse.Message = GenericHandler.GetResourceValue("DiscountFailed", userLanguage);
                discountResponse.Status = MessageLog.Failed.ToString();
                discountResponse.StatusCode = MobileAppStaticValue.statusCodeFailed;
                ErrorLogging.LogError(ex);
            }
            // Logged for adds, add conflicts, updates, unknown users and exceptions; the
            // update-conflict and not-found paths returned before this.
            ErrorLogging.LogInfo("Entered Add/Update Discont  Method Response:" + new JavaScriptSerializer().Serialize(discountResponse));
            return discountResponse;
        }



        /// <summary>
        /// Fills in and returns the same request object: Token and Status are overwritten to carry
        /// the result.
        /// </summary>
        public GetToken GetToken(GetToken tokenRequest)
        {
            var giftCardHandler = new GiftCardHandler();

            // Both gift-card calls run first on every call, with the request's Token and Status as
            // received, before any check below.
            giftCardHandler.NotifyAppleDevices(tokenRequest.Token);

            giftCardHandler.UpdateGiftCardBalanceOnGPay(tokenRequest.Status);

            // A supplied token is only checked: Token is replaced by the text "Valid token" or
            // "Invalid Token", Status is left as sent, and no new token is made.
            if (!string.IsNullOrEmpty(tokenRequest.Token))
            {
                // ValidateToken takes no argument, so the verdict does not come from the Token
                // field here, which is only tested for being non-empty.
                if (TokenHandler.ValidateToken())
                {
                    tokenRequest.Token = "Valid token";
                }
                else
                    tokenRequest.Token = "Invalid Token";


                return tokenRequest;
            }
            else if (!TokenHandler.ValidateToken() || EncryptManager.Decrypt(System.ServiceModel.Web.WebOperationContext.Current.IncomingRequest.Headers["Authorization"]).Split('|')[0] != tokenRequest.UserId.ToString())
            {
                tokenRequest.Token = "Invalid Token";
                tokenRequest.Status = "Failed";
            }
            else
            {
                using (MobileApp_Entities dbEntities = new MobileApp_Entities())
                {
                    // IsSubUser picks the table: a main user is read from User by UserId and a
                    // sub-user from MobileUserDetails by SubUserId.
                    if (!tokenRequest.IsSubUser)
                    {
                        var user = dbEntities.User.Where(x => x.UserId == tokenRequest.UserId).FirstOrDefault();
                        if (user != null)
                        {
                            // The new token is built from the id, the stored password, an expiry
                            // one day after the current UTC time written with ToString's
                            // current-culture format, and the table name "User".
                            tokenRequest.Token = TokenHandler.CreateToken(tokenRequest.UserId, user.Password, DateTime.UtcNow.AddDays(1).ToString(), "User", null);
                            tokenRequest.Status = "Success";
                        }
                        else
                        {
                            tokenRequest.Token = "No User found with this ID";
                            tokenRequest.Status = "Failed";
                        }

                    }
                    else
                    {
                        // Sub-users are matched on SubUserId, so the same numeric UserId can
                        // resolve to a different person depending on IsSubUser.
                        var subUser = dbEntities.MobileUserDetails.Where(x => x.SubUserId == tokenRequest.UserId).FirstOrDefault();
                        if (subUser != null)
                        {
                            // Same as the main-user token but with the "MobileUserDetails" name
                            // and the sub-user's stored password.
                            tokenRequest.Token = TokenHandler.CreateToken(tokenRequest.UserId, subUser.Password, DateTime.UtcNow.AddDays(1).ToString(), "MobileUserDetails", null);
                            tokenRequest.Status = "Success";
                        }
                        else
                        {
                            tokenRequest.Token = "No User found with this ID";
                            tokenRequest.Status = "Failed";
                        }


                    }

                }
            }
            // Reached by the failed check and by both issue branches; the supplied-token branch
            // returned earlier.
            return tokenRequest;
        }

       
    }
}
