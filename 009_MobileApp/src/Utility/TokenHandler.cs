/*
 * Builds and checks authorization tokens for the service. CreateToken joins the user id, a key, an
 * expiry time, a service filter and a SHA-256 hash of the password with '|' and encrypts the
 * result through EncryptManager. ValidateToken reads the Authorization header of the current web
 * request, decrypts it, splits it on '|', checks the expiry, and looks up the user in the table
 * named by the filter. Both methods rely on the same field order and the same hashing.
 */
using MobileApp.DAL;
using System;
using System.Linq;
using System.Security.Cryptography;
using System.ServiceModel.Web;
using System.Text;

namespace MobileApp.Utility
{
    public class TokenHandler
    {
        /// <summary>
        /// dateTime becomes the expiry. It must be text Convert.ToDateTime can read and should be
        /// written in UTC, since ValidateToken compares it with DateTime.UtcNow. Neither dateTime
        /// nor filter may contain '|', or the fields shift on validation.
        /// </summary>
        public static string CreateToken(int UserId,string Passowrd, string dateTime,string filter ,string key=null) 
        {            
            // A null or blank key falls back to a built-in default. Any '|' in a supplied key
            // becomes '?' so the key stays a single field.
            if (key == null || key.Trim() == "")
            {
                key = "TOKEN_KEY_PLACEHOLDER";
            }
            else {
                key = key.Replace('|', '?');
            }          
            // Example: UserId 7 with filter "User" gives "7|key|expiry|User|hash", five fields. A
            // null password hashes to null and adds nothing after the last '|', so the fifth field
            // is empty.
            var token = UserId+"|"+key + "|" + dateTime + "|"+filter+"|"+HashPassword(Passowrd);

            string strEncryptedToken = EncryptManager.Encrypt(token);
            return strEncryptedToken;
        }
        /// <summary>
        /// Returns the Base64 of the SHA-256 digest of the UTF-8 bytes, which is always 44
        /// characters for non-null input, and returns null for null.
        /// </summary>
        private static string HashPassword(string password)
        {
            if (password == null) return null;
            using (SHA256 sha = SHA256.Create())
            {
                return Convert.ToBase64String(sha.ComputeHash(Encoding.UTF8.GetBytes(password)));
            }
        }
        public static bool ValidateToken()
        {
            try
            {
                // Any exception from here on, such as a bad decrypt, a non-integer user id, fewer
                // than four fields or an unreadable date, is caught below and reported as false.
                string token = WebOperationContext.Current.IncomingRequest.Headers["Authorization"];

                string strDecryptedToken = EncryptManager.Decrypt(token);

                // Fields by position: 0 user id, 1 key, 2 expiry, 3 service filter, 4 password
                // hash. The key is carried in the token but never checked here.
                string[] p = strDecryptedToken.Split('|');
                int Userid = int.Parse(p[0]);
                // A fifth field means the token carries a password hash, which must equal the hash
                // of the stored password. A four-field token is checked only for the record's
                // existence.
                if (p.Length > 4)
                {
                    String tt = p[4];

                    // Convert.ToDateTime parses with the current culture, and DateTime comparison
                    // ignores Kind, so the parsed time is treated as if it were UTC.
                    if (System.DateTime.UtcNow < Convert.ToDateTime(p[2]))  //check expiration
                    {
                        string Service = p[3];
                        // The filter picks the table: MobileUserDetails matches on SubUserId,
                        // while User and UserDetails both match UserId in the User table. Any
                        // other filter is rejected.
                        switch (Service)
                        {
                            case "MobileUserDetails":
                               
                                using (MobileApp_Entities entities = new MobileApp_Entities())
                                {
                                    var Matched_MobileUserDetails = entities.MobileUserDetails.Where(x => x.SubUserId == Userid).FirstOrDefault();
                                    // The stored Password is hashed here and compared with the
                                    // token's hash, so CreateToken must have received exactly the
                                    // string held in the database.
                                    if (HashPassword(Matched_MobileUserDetails.Password) == tt)
                                    {
                                        if (Matched_MobileUserDetails != null)
                                        {
                                            return true;
                                        }
                                        else { return false; }
                                    }
                                    else { return false; }
                                }

                            case "User":

                                using (MobileApp_Entities entities = new MobileApp_Entities())
                                {
                                    var Matched_User = entities.User.Where(x => x.UserId == Userid).FirstOrDefault();
                                    if (HashPassword(Matched_User.Password) == tt)
                                    {
                                        if (Matched_User != null)
                                        {
                                            return true;
                                        }
                                        else { return false; }
                                    }
                                    else { return false; }

                                }

                            case "UserDetails":
                              
                                using (MobileApp_Entities entities = new MobileApp_Entities())
                                {
                                    var Matched = entities.User.Where(x => x.UserId == Userid).FirstOrDefault();
                                    if (HashPassword(Matched.Password) == tt)
                                    {
                                        if (Matched != null)
                                        {
                                            return true;
                                        }
                                        else { return false; }
                                    }
                                    else { return false; }
                                }

                            default:
                                return false;
                        }
                    }
                    else { return false; }
                }

                else
                {
                    // Same expiry check and table lookup as the five-field branch, but with no
                    // password comparison.
                    if (System.DateTime.UtcNow < Convert.ToDateTime(p[2]))  //check expiration
                    {
                        string Service = p[3];

                        switch (Service)
                        {
                            case "MobileUserDetails":
                               
                                using (MobileApp_Entities entities = new MobileApp_Entities())
                                {
                                    var Matched_MobileUserDetails = entities.MobileUserDetails.Where(x => x.SubUserId == Userid).FirstOrDefault();
                                    if (Matched_MobileUserDetails != null)
                                    {
                                        return true;
                                    }
                                    else { return false; }
                                }
                            case "User":

                                using (MobileApp_Entities entities = new MobileApp_Entities())
                                {
                                    var Matched_User = entities.User.Where(x => x.UserId == Userid).FirstOrDefault();
                                    if (Matched_User != null)
                                    {
                                        return true;
                                    }
                                    else { return false; }
                                }

                            case "UserDetails":

                                using (MobileApp_Entities entities = new MobileApp_Entities())
                                {
                                    var Matched = entities.User.Where(x => x.UserId == Userid).FirstOrDefault();
                                    if (Matched != null)
                                    {
                                        return true;
                                    }
                                    else { return false; }
                                }

                            default:
                                return false;
                        }                                              

                    }
                    else
                    {
                        return false;
                    }
                }
            }
            catch
            {
                return false;
            }
        }
    }
}
