/*
 * Loads one transaction by its key and copies its stored fields into a response model for the
 * caller. It returns null when no row has that key. If anything throws, the error is logged and
 * not rethrown, and the model built so far is returned.
 */
using MobileApp.Utility;
using System;


namespace MobileApp.DAL
{
    public partial class DLDetails
    {
        /// <summary>
        /// Get Transaction Detail
        /// </summary>
        /// <param name="TransactionID"></param>
        /// <returns></returns>
        public Model.TransactionResponseModel GetTransactionDetail(int TransactionID)
        {
            // Created before the try so it can still be returned after a caught exception, empty
            // or with only the fields set before the failure.
            var row = new Model.TransactionResponseModel();
            try
            {
                using (MobileApp_Entities context = new MobileApp_Entities())
                {
                    // Find looks the row up by primary key.
                    var ts = context.TransactionInfo.Find(TransactionID);
                    if (ts != null)
                    {
                        row.TransactionID = ts.TransactionID;
                        row.AuthCode = ts.AuthCode;
                        row.SystemTrace = ts.SystemTrace;
                        // Convert.ToString turns a null ID into an empty string and, for example,
                        // 42 into "42".
                        row.IVULottoNumber = Convert.ToString((object)ts.IVULotoID);
                        row.Host = ts.Host;
                        row.TerminalID = ts.TerminalID;
                        row.AID = ts.AID;
                        row.APPLabel = ts.APPLabel;
                        row.IAD = ts.IAD;
                        row.UserID = ts.UserId;
                        row.TSI = ts.TSI;
                        row.TVR = ts.TVR;
                        row.ActualCardType = ts.ActualCardType;
                        row.CardDigits = ts.CardNumber;
                        row.CardIssuer = ts.CardIssuer;
                        row.PaymentMode = ts.PaymentMode;
                        row.TransactionType = ts.TransactionType;
                        row.RetrievalRefNo = ts.RetrievalReferenceNumber;
                        // True only when the transaction has a lottery ID.
                        row.IsIVULotoIDGenerate = !string.IsNullOrEmpty(row.IVULottoNumber);
                        row.ApprovedOrDeclinedMessage = ts.ApprovedOrDeclinedMessage;
                        row.DeviceModel = ts.DeviceModel;
                    }
                    else
                    {
                        // A missing row gives null, unlike a failure, which gives a model.
                        return null;
                    }
                }
            }
            catch (Exception ex)
            {
                // The exception is logged and not rethrown, so control falls through to the return
                // below.
                ErrorLogging.LogError(ex);
            }
            return row;
        }
    }
}
