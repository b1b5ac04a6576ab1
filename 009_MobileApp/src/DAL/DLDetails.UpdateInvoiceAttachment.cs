/*
 * Handles invoice attachments for DLDetails. One path reads a multipart upload stream, takes the
 * ReferenceID field and the file bytes from it, and sends the bytes to an S3 bucket under a key
 * built from that ID. It then records the file name, size and UTC time in the InvoiceAttachments
 * table and returns the stored path and the new row Id. Each failing step maps to a resource
 * message and a failed status code. A second method decodes a base64 string and writes it as a PDF
 * under the site's InvoiceAttachments folder, refusing names that resolve outside it.
 */
using MobileApp.Model;
using MobileApp.Utility;
using Newtonsoft.Json;
using System;
using System.Configuration;
using System.Dynamic;
using System.IO;
using System.Linq.Expressions;
using System.Web.Hosting;

namespace MobileApp.DAL
{
    public partial class DLDetails
    {
        /// <summary>
        /// Always returns a response model: exceptions are caught, logged and turned into a
        /// "DataNotUpdated" failure, and the final model is serialized to the info log before it is
        /// returned.
        /// </summary>
        public UpdateAttachementResponseModel UpdateInvoiceAttachment(Stream stream)
        {
            UpdateAttachementResponseModel JSonResult = new UpdateAttachementResponseModel();
            UpdateAttachementResponseData Response = new UpdateAttachementResponseData();
            // CampaignId is never assigned here, so every resource lookup in this method receives
            // the empty string.
            string CampaignId = string.Empty;
            string ReferenceId = "";
            try
            {
                ErrorLogging.LogInfo("Entered into Updateinvoiceattachment");
                bool fileUpload_Success;
                MultipartParser multipartParser = new MultipartParser(stream);
                if (multipartParser != null && multipartParser.Success)
                {
                    // When several parts are named ReferenceID, the last one wins; carriage
                    // returns are removed from the value before it is used in the key.
                    foreach (MobileApp.Utility.MyContent item in multipartParser.MyContents)
                    {
                        if (item.PropertyName == "ReferenceID")
                        {
                            ReferenceId = item.StringData.Replace("\r", "");
                        }
                    }
                    ErrorLogging.LogInfo("Reference ID : " + ReferenceId);
                    if (!string.IsNullOrEmpty(ReferenceId))
                    {
                        // When the parser found no file part but did capture request data, that
                        // raw data becomes the file content; if both are null, the Length reads
                        // below throw and the catch block reports DataNotUpdated.
                        if (multipartParser.requestData != null && multipartParser.FileContents == null)
                        {
                            multipartParser.FileContents = multipartParser.requestData;
                        }
                        string fileSavedBucketpath = ConfigurationManager.AppSettings["BucketPath"];
                        // For example, ReferenceID "R42" with file "a.pdf" gives key
                        // InvoiceAttachment/R42 and a reported path of BucketPath +
                        // "InvoiceAttachment/R42/a.pdf"; the file name is passed separately to the
                        // upload call.
                        string fileKey = "InvoiceAttachment/" + ReferenceId;
                        MemoryStream FileNameStream2 = new MemoryStream(multipartParser.FileContents);
                        ErrorLogging.LogInfo("FileContent = " + multipartParser.FileContents.Length);

                        ErrorLogging.LogInfo("Calling sendMyFileToS3");
                        ErrorLogging.LogInfo("FileName = " + multipartParser.Filename);
                        fileUpload_Success = WCFParadigmGateway.Utility.S3Bucket.sendMyFileToS3(FileNameStream2, fileKey, multipartParser.Filename);
                        ErrorLogging.LogInfo("is file uploaded " + fileUpload_Success);
                        string fileSize = "";
                        FileManager _file = new FileManager();
                        // Size text is computed from the byte count whatever the upload result,
                        // but it is stored only on success.
                        fileSize = _file.GetSizeInMemory(multipartParser.FileContents.Length);
                        // The database row is written only after the upload reports success, so a
                        // failed upload leaves no record and no Id.
                        if (fileUpload_Success)
                        {
                            ErrorLogging.LogInfo("Saving into database, filepath is : " + fileSavedBucketpath + fileKey + "/" + multipartParser.Filename);
                            using (MobileApp_Entities _entity = new MobileApp_Entities())
                            {
                                InvoiceAttachments _invoice = new InvoiceAttachments();
                                _invoice.FileName = multipartParser.Filename;
                                _invoice.ReferenceId = ReferenceId;
                                _invoice.FileSize = fileSize;
                                _invoice.CreatedDate = DateTime.UtcNow;
                                _entity.InvoiceAttachments.Add(_invoice);
                                _entity.SaveChanges();
                                ErrorLogging.LogInfo("Record Saved");
                                Response.FileName = multipartParser.Filename;
                                Response.FilePath = fileSavedBucketpath + fileKey + "/" + multipartParser.Filename;
                                Response.ReferenceId = ReferenceId;
                                // Id is read after SaveChanges so it carries the key assigned on
                                // insert.
                                Response.Id = Convert.ToInt32(_invoice.Id);
                                JSonResult.ResponseData = Response;
                                JSonResult.Message = GenericHandler.GetResourceValue("AttachmentUpdated", CampaignId);
                                JSonResult.Status = MessageLog.Success.ToString();
                                JSonResult.StatusCode = MobileAppStaticValue.statusCodeSuccess;
                            }
                        }
                        else
                        {
                            JSonResult.Message = GenericHandler.GetResourceValue("FileNotUploaded", CampaignId);
                            JSonResult.Status = MessageLog.Failed.ToString();
                            JSonResult.StatusCode = MobileAppStaticValue.statusCodeFailed;
                        }
                    }
                    else
                    {
                        JSonResult.Message = GenericHandler.GetResourceValue("ReferenceIDNull", CampaignId);
                        JSonResult.Status = MessageLog.Failed.ToString();
                        JSonResult.StatusCode = MobileAppStaticValue.statusCodeFailed;
                    }
                }
                else
                {
                    JSonResult.Message = GenericHandler.GetResourceValue("MultiParseEror", CampaignId);
                    JSonResult.Status = MessageLog.Failed.ToString();
                    JSonResult.StatusCode = MobileAppStaticValue.statusCodeFailed;
                }
            }
            catch (Exception ex)
            {
                ErrorLogging.LogInfo(ex.ToString());
                JSonResult.Message = GenericHandler.GetResourceValue("DataNotUpdated", CampaignId);
                JSonResult.Status = MessageLog.Failed.ToString();
                JSonResult.StatusCode = MobileAppStaticValue.statusCodeFailed;
                ErrorLogging.LogError(ex);
            }
            ErrorLogging.LogInfo(JsonConvert.SerializeObject(JSonResult));
            return JSonResult;
        }

        /// <summary>
        /// Builds "Invoice_" + fileName + invoiceNumber + ".pdf", e.g. "abc" and "7" give
        /// Invoice_abc7.pdf, and returns that name even when the write failed, since errors are
        /// only logged; a bad base64 string fails before the name is set, so the empty string comes
        /// back.
        /// </summary>
        public string DecodeBase64ToFile(string base64BinaryStr, string fileName, string invoiceNumber)
        {
            string fileNameGuid = string.Empty;
            try
            {
                byte[] data = Convert.FromBase64String(base64BinaryStr);
                fileNameGuid = "Invoice_" + fileName + invoiceNumber + ".pdf";
                string folderPath = Path.GetFullPath(HostingEnvironment.MapPath(@"\InvoiceAttachments\"));
                // The trailing separator keeps the prefix check below from accepting a sibling
                // folder whose name merely begins with the same text.
                if (!folderPath.EndsWith(Path.DirectorySeparatorChar.ToString()))
                {
                    folderPath += Path.DirectorySeparatorChar;
                }
                string filePath = Path.GetFullPath(Path.Combine(folderPath, fileNameGuid));
                // Because the path is combined and normalized first, a name with ".." segments or
                // an absolute path resolves outside the folder and is refused; the exception is
                // caught below, so the caller still receives the name.
                if (!filePath.StartsWith(folderPath, StringComparison.OrdinalIgnoreCase))
                {
                    throw new ArgumentException("Invalid invoice file name: " + fileNameGuid);
                }
                // An existing file with the same name is overwritten.
                File.WriteAllBytes(filePath, data);
            }
            catch (Exception ex)
            {
                ErrorLogging.LogError(ex);
            }

            return fileNameGuid;
        }
    }
}
