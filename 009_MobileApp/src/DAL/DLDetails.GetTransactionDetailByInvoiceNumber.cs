/*
 * Looks up one stored transaction by invoice number and copies its receipt fields into a
 * TransactionResponseModel. The IsRetail flag picks which stored procedure supplies the row: the
 * retail auth lookup or the restaurant lookup by transaction id. A fresh database context is
 * opened and disposed per call, and any exception is absorbed so that the caller always gets a
 * model back.
 */
using DigitalGiftCard.Core.Model;
using System;
using System.Linq;
using System.Data.Entity;
using System.Data.SqlClient;
using LogService;
using System.Data.Entity.Validation;
using System.Net.Mail;
using Dukpt;
using Dukpt.Models;
using MobileApp.Model;
using BerTlv;
using MobileApp.Model.Request;
using TwilioMessageService;
using DigitalGiftCard.Core.Service;
using System.Linq.Expressions;
using WCFParadigmGateway.Utility;
using System.Web;
using Tanneryd.BulkOperations.EF6;
using System.Xml.Serialization;
using MobileApp.Model.Request.AccountBalanceCheck;
using MobileApp.Model.Response;
using DigitalGiftCard.Service;


namespace MobileApp.DAL
{
    public class DLDetails
    {
        public Model.TransactionResponseModel GetTransactionDetail(string invoiceNumber, bool IsRetail = true)
        {
            TransactionResponseModel transaction = new TransactionResponseModel();
            try
            {
                using (var db = new MobileApp_Entities())
                {
                    // Declared dynamic so either procedure's row type can be assigned; the
                    // property reads below are bound at run time, so a column missing from the
                    // chosen result throws inside the try and ends in the empty catch.
                    dynamic res = null;
                    res = db.usp_GetAuthNumber(invoiceNumber).FirstOrDefault();

                    if (IsRetail)
                    {
                        res = db.usp_GetAuthNumber(invoiceNumber).FirstOrDefault();
                    }
                    else
                    {
                        res = db.usp_getRestaurantTransactionInfoUsingTransactionId(invoiceNumber).FirstOrDefault();
                    }

                    // When no row matches, every field of the returned model keeps its default
                    // value.
                    if (res != null)
                    {
                        transaction.TransactionID = res.TransactionID;
                        transaction.AuthCode = res.AuthCode;
                        transaction.SystemTrace = res.SystemTrace;
                        // The loto id is turned into a string so the emptiness check below can set
                        // IsIVULotoIDGenerate; for example, an empty string gives false.
                        transaction.IVULottoNumber = Convert.ToString(res.IVULotoID);
                        transaction.Host = res.Host;
                        transaction.TerminalID = res.TerminalID;
                        transaction.AID = res.AID;
                        transaction.APPLabel = res.APPLabel;
                        transaction.IAD = res.IAD;
                        transaction.UserID = res.UserId;
                        transaction.TSI = res.TSI;
                        transaction.TVR = res.TVR;
                        transaction.ActualCardType = res.ActualCardType;
                        transaction.CardDigits = res.CardNumber;
                        transaction.CardIssuer = res.CardIssuer;
                        transaction.PaymentMode = res.PaymentMode;
                        transaction.TransactionType = res.TransactionType;
                        transaction.RetrievalRefNo = res.RetrievalReferenceNumber;

                        if (!string.IsNullOrEmpty(transaction.IVULottoNumber))
                        {
                            transaction.IsIVULotoIDGenerate = true;
                        }
                        else
                        {
                            transaction.IsIVULotoIDGenerate = false;
                        }
                        transaction.ApprovedOrDeclinedMessage = res.ApprovedOrDeclinedMessage;
                    }
                }
            }
            catch
            {

            }
            // Reached both on success and after a caught exception, in which case only the fields
            // assigned before the failure are filled.
            return transaction;
        }
    }
}
