/*
 * Builds and sends low-stock alert emails, one for a modifier and one for an inventory item, from
 * a shared HTML template file named in app settings. Each method reads the whole template and
 * fills its branding placeholders from the Tap or Belviria settings. It then builds an HTML
 * fragment describing the stock and puts it at the [Body] placeholder. Sender settings come from
 * SetEmailConfigurationForInvoiceByAppName, using a database context that stays open for that
 * lookup and the send. The filled template goes to SendEmail under an event name and is also
 * returned, so the caller gets exactly the body that was sent.
 */
using log4net;
using MobileApp.Model;
using System;
using System.Configuration;
using System.Data.Entity;
using System.IO;
using System.Net.Mail;

namespace MobileApp.DAL
{
    public partial class DLDetails
    {
        /// <summary>
        /// SendModifierQuantityNotificationTemplate is to send Modifier Quantity Notification Template.
        /// </summary>
        public string SendModifierQuantityNotificationTemplate(string EmailId, MobileModifier mobileModifier, int UserId, string AppName = "")
        {
            _ = string.Empty;
            // The template path comes from the ItemQuantityNotificationTemplate setting. The item
            // alert reads the same setting, so both alerts share one layout file and differ only
            // in the fragment placed at [Body].
            StreamReader streamReader = new StreamReader(ConfigurationManager.AppSettings["ItemQuantityNotificationTemplate"]);
            string templateBody = streamReader.ReadToEnd();
             string CurrentYear = string.Empty;
            string Body = string.Empty;
            string requestPayload = string.Empty;
            // The reader is closed once the whole template is in memory and before the database
            // context opens, so the file is not held open while the email is prepared and sent.
            streamReader.Close();
             // The context is used only to look up sender settings. Because the return sits inside
             // the block, the context is disposed only after SendEmail has run.
             using (MobileApp_Entities mobileApp_Entities = new MobileApp_Entities())
            {
                EmailRequest emailRequest = new EmailRequest();
                // The check ignores case because AppName is lowered first. The default empty
                // AppName, and any other value, gets the Belviria branding. A null AppName throws
                // here.
                if (AppName.ToLower() == "taplocal")
                {
                    templateBody = templateBody.Replace("[logo]", ConfigurationManager.AppSettings["Tap_logo"]);
                    templateBody = templateBody.Replace("[CurrentYear]", CurrentYear);
                    templateBody = templateBody.Replace("[themeColor]", ConfigurationManager.AppSettings["Tap_themeColor"]);
                    templateBody = templateBody.Replace("[demoUrl]", ConfigurationManager.AppSettings["Tap_demoUrl"]);
                    // Replacing "[Company]" before "[CompanyStreet]" leaves the street token
                    // intact. The closing bracket is part of the search text, and
                    // "[CompanyStreet]" has "S" where that bracket would need to be.
                    templateBody = templateBody.Replace("[Company]", ConfigurationManager.AppSettings["Tap_Company"]);
                    templateBody = templateBody.Replace("[CompanyStreet]", ConfigurationManager.AppSettings["Tap_CompanyStreet"]);
                    templateBody = templateBody.Replace("[supportEmailFormate]", ConfigurationManager.AppSettings["supportEmailFormateTap"]);
                    templateBody = templateBody.Replace("[CompanyCityStateZip]", ConfigurationManager.AppSettings["Tap_CompanyCityStateZip"]);
                }
                else
                {
                    templateBody = templateBody.Replace("[logo]", ConfigurationManager.AppSettings["Belviria_logo"]);
                    templateBody = templateBody.Replace("[CurrentYear]", CurrentYear);
                    templateBody = templateBody.Replace("[themeColor]", ConfigurationManager.AppSettings["Belviria_themeColor"]);
                    templateBody = templateBody.Replace("[demoUrl]", ConfigurationManager.AppSettings["Belviria_demoUrl"]);
                    templateBody = templateBody.Replace("[Company]", ConfigurationManager.AppSettings["Belviria_Company"]);
                    templateBody = templateBody.Replace("[CompanyStreet]", ConfigurationManager.AppSettings["Belviria_CompanyStreet"]);
                    templateBody = templateBody.Replace("[supportEmailFormate]", ConfigurationManager.AppSettings["supportEmailFormateTap"]);
                    templateBody = templateBody.Replace("[CompanyCityStateZip]", ConfigurationManager.AppSettings["supportEmailFormateDratetra"]);
                }
                // This call replaces the request created above. Recipient and subject must
                // therefore be set after it, or they would be lost.
                emailRequest = SetEmailConfigurationForInvoiceByAppName(AppName, mobileApp_Entities);
                emailRequest.ToEmailId = EmailId;
                emailRequest.Subject = "Stock Level Alert";
                 // Body is itself a complete HTML document with its own head and title, and it is
                 // inserted whole at the template's [Body] placeholder.
                 Body = "<html><head><meta http-equiv='Content-Type' content = 'text/html; charset=us-ascii'>";
                Body += "<title> Stock Level Alert </title></head><body>";
                Body += "<div style = 'text-align: center;background-image: linear-gradient(to bottom right, skyblue, white);padding: 50px;'>";
                Body += "<hr><h3 style='color:green;'>Modifier Quantity Stock Level Alert!</h3>";
                Body+= "<p>A modifier in your inventory is at or below your reorder level. Please check your inventory and reorder the modifiers.</p>";
                Body += "<div style='text-align: left;display:inline-block;'>";
                Body += "<ul style='list-style-type:circle;'>";
                // The modifier name is concatenated as given, and a null mobileModifier throws at
                // this point.
                Body += "<li>Modifier Name: <span style='color: orange'>" + mobileModifier.Modifier + "</span></li><br>";
                // Only a positive count is printed as a number. For example, Quantity 3 shows "3"
                // in orange, while 0 or a negative value such as -2 shows "Out of Stock" in red.
                if (mobileModifier.Quantity > 0)
                {
                    Body += "<li>Current Stock Count: <span style='color:orange'>" + mobileModifier.Quantity + "</span></li>";
                }
                else
                {
                    Body += "<li>Current Stock Count: <span style='color:red'>Out of Stock</span></li>";
                }
                
                Body += "</ul>";
                Body += "</div>";
                Body += "</div><hr></body></html>";
                // [Body] is filled last, after the branding replacements. Any bracketed tokens
                // inside the modifier name are therefore not touched by the branding step.
                templateBody = templateBody.Replace("[Body]", Body);
                emailRequest.Body = templateBody;
                // The request is passed with the event name "ModifierStockLevelAlert", along with
                // AppName, UserId and an empty request payload.
                SendEmail(emailRequest, "ModifierStockLevelAlert", AppName, UserId, requestPayload);
                // The returned string is the same filled template that was assigned to
                // emailRequest.Body.
                return templateBody;
            }
        }
         /// <summary>
        /// SendItemQuantityNotificationTemplate is to send INventory Item Count Notification Template.
        /// </summary>
        public string SendItemQuantityNotificationTempalte(string EmailId, MobileInventoryDetails mobileInventoryDetails, string CategoryName, int UserId, string AppName = "")
        {
            _ = string.Empty;
            // This reads the same template file as the modifier alert, in full, and closes it
            // before the context opens.
            StreamReader streamReader = new StreamReader(ConfigurationManager.AppSettings["ItemQuantityNotificationTemplate"]);
            string templateBody = streamReader.ReadToEnd();
            string CurrentYear = string.Empty;
            string Body = string.Empty;
            string requestPayload = string.Empty;
            streamReader.Close();
            using (MobileApp_Entities mobileApp_Entities = new MobileApp_Entities())
            {
                EmailRequest emailRequest = new EmailRequest();
                // AppName is lowered, so "TapLocal" in any case selects the Tap branding. Every
                // other value falls to the Belviria settings. A null AppName throws.
                if (AppName.ToLower() == "taplocal")
                {
                    templateBody = templateBody.Replace("[logo]", ConfigurationManager.AppSettings["Tap_logo"]);
                    templateBody = templateBody.Replace("[CurrentYear]", CurrentYear);
                    templateBody = templateBody.Replace("[themeColor]", ConfigurationManager.AppSettings["Tap_themeColor"]);
                    templateBody = templateBody.Replace("[demoUrl]", ConfigurationManager.AppSettings["Tap_demoUrl"]);
                    templateBody = templateBody.Replace("[Company]", ConfigurationManager.AppSettings["Tap_Company"]);
                    templateBody = templateBody.Replace("[CompanyStreet]", ConfigurationManager.AppSettings["Tap_CompanyStreet"]);
                    templateBody = templateBody.Replace("[supportEmailFormate]", ConfigurationManager.AppSettings["supportEmailFormateTap"]);
                    templateBody = templateBody.Replace("[CompanyCityStateZip]", ConfigurationManager.AppSettings["Tap_CompanyCityStateZip"]);
                }
                else
                {
                    templateBody = templateBody.Replace("[logo]", ConfigurationManager.AppSettings["Belviria_logo"]);
                    templateBody = templateBody.Replace("[CurrentYear]", CurrentYear);
                    templateBody = templateBody.Replace("[themeColor]", ConfigurationManager.AppSettings["Belviria_themeColor"]);
                    templateBody = templateBody.Replace("[demoUrl]", ConfigurationManager.AppSettings["Belviria_demoUrl"]);
                    templateBody = templateBody.Replace("[Company]", ConfigurationManager.AppSettings["Belviria_Company"]);
                    templateBody = templateBody.Replace("[CompanyStreet]", ConfigurationManager.AppSettings["Belviria_CompanyStreet"]);
                    templateBody = templateBody.Replace("[supportEmailFormate]", ConfigurationManager.AppSettings["supportEmailFormateTap"]);
                    templateBody = templateBody.Replace("[CompanyCityStateZip]", ConfigurationManager.AppSettings["supportEmailFormateDratetra"]);
                }
                // This call overwrites the request object, which is why recipient and subject are
                // assigned after it.
                emailRequest = SetEmailConfigurationForInvoiceByAppName(AppName, mobileApp_Entities);
                emailRequest.ToEmailId = EmailId;
                emailRequest.Subject = "Stock Level Alert";
                Body = "<html><head><meta http-equiv='Content-Type' content = 'text/html; charset=us-ascii'>";
                Body += "<title> Stock Level Alert </title></head><body>";
                Body += "<div style = 'text-align: center;background-image: linear-gradient(to bottom right, skyblue, white);padding: 50px;'>";
                Body += "<hr><h3 style='color:green;'>Item Quantity Inventory Item Stock Level Alert!</h3>";
                Body+="<p>An item in your inventory is at or below your reorder level. Please check your inventory and reorder the items.</p><br>";
                Body += "<div style='text-align: left;display:inline-block;'>";
                Body += "<ul style='list-style-type:circle;'>";
                // A null mobileInventoryDetails throws here. The item name is inserted without any
                // change.
                Body += "<li>Item Name: <span style='color: orange'>" + mobileInventoryDetails.ItemName + "</span></li><br>";
                // CategoryName is supplied by the caller rather than read from
                // mobileInventoryDetails, and it is inserted as given.
                Body += "<li>Category: <span style='color: orange'>" + CategoryName + "</span></li><br>";
                // This follows the same rule as the modifier alert. Quantity 5 prints "5" in
                // orange, while 0 or below prints a red "Out of Stock".
                if (mobileInventoryDetails.Quantity > 0)
                {
                    Body += "<li>Current Stock Count: <span style='color:orange'>" + mobileInventoryDetails.Quantity + "</span></li>";
                }
                else
                {
                    Body += "<li>Current Stock Count: <span style='color:red'> Out of Stock</span></li>";
                }
                Body += "</ul>";
                Body += "</div>";
                Body += "</div><hr></body></html>";
                // The branding placeholders are already filled at this point, so the item name and
                // category text are not scanned for them.
                templateBody = templateBody.Replace("[Body]", Body);
                emailRequest.Body = templateBody;
                // The request is sent under the "ItemStockLevelAlert" event name with an empty
                // request payload. The caller then receives the same body that was sent.
                SendEmail(emailRequest, "ItemStockLevelAlert", AppName, UserId, requestPayload);
                return templateBody;
            }
        }
    }
}
