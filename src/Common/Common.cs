/*
 * Shared helpers for the web API: converting images to and from Base64, hashing and checking
 * passwords, generating random codes, pushing a notification over HTTP, sending SMTP mail and
 * converting UTC times to the Australian Eastern zone. One RandomNumberGenerator per instance
 * supplies both the PBKDF2 salts and the characters for RandomString. EncodePasswordToBase64
 * writes the "salt:hash" form that VerifyPassword parses, and VerifyPassword also accepts the
 * older plain Base64 form that DecodeFrom64ToPassword reverses. Endpoints, SMTP settings and
 * credentials are read from application settings on each call. The nested enums hold filter,
 * activity and role values whose numbers follow declaration order.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Text;
using System.Net;
using System.IO;
using System.Security.Cryptography;
using System.Web.Script.Serialization;
using System.Runtime.Serialization.Json;
using System.Web;


namespace SelreNor.WebAPI.Common
{
    public class Common
    {
        public Image Base64ToImage(string imgPath)
        {
            // imgPath holds the Base64 text itself, not a path, and invalid Base64 throws
            // FormatException.
            byte[] imageBytes = Convert.FromBase64String(imgPath);
            MemoryStream ms = new MemoryStream(imageBytes, 0, imageBytes.Length);
            // The stream wraps imageBytes, so this write copies the same bytes over themselves and
            // leaves the content unchanged. The stream is not disposed, because an image from
            // Image.FromStream needs its stream open while it is used.
            ms.Write(imageBytes, 0, imageBytes.Length);
            Image image = Image.FromStream(ms, true);
            return image;
        }
        public string ImageToBase64(string imgPath)
        {
            using (Image image = Image.FromFile(imgPath))
            {
                using (MemoryStream m = new MemoryStream())
                {
                    image.Save(m, image.RawFormat);
                    byte[] imageBytes = m.ToArray();
                    // Convert byte[] to Base64 String
                    string base64String = Convert.ToBase64String(imageBytes);
                    // The MIME type comes from the encoder whose FormatID matches the image's
                    // stored format, falling back to image/jpeg. For example, a PNG file gives
                    // "data:image/png;base64,...".
                    string mimeType = System.Drawing.Imaging.ImageCodecInfo.GetImageEncoders().FirstOrDefault(codec => codec.FormatID == image.RawFormat.Guid)?.MimeType ?? "image/jpeg";
                    return "data:" + mimeType + ";base64," + base64String;
                }
            }
        }

        public string EncodePasswordToBase64(string password)
        {
            try
            {
                if (!string.IsNullOrEmpty(password))
                {
                    // A salted PBKDF2 hash, stored as "salt:hash" in Base64; VerifyPassword checks it.
                    byte[] salt = new byte[16];
                    random.GetBytes(salt);
                    // The 16 salt bytes give 24 Base64 characters and the 32-byte hash gives 44,
                    // so a stored value is 69 characters including the colon.
                    return Convert.ToBase64String(salt) + ":" + HashPassword(password, salt);
                }
                else
                    return string.Empty;
            }
            catch (Exception ex)
            {
                // Any failure is rethrown as a plain Exception whose message is the fixed prefix
                // joined directly to the original message.
                throw new Exception("Error in base64Encode" + ex.Message);
            }
        }

        /// <summary>
        /// Whether the password matches a value EncodePasswordToBase64 stored. A value without the
        /// salt is one stored before hashing, the password in Base64.
        /// </summary>
        public bool VerifyPassword(string password, string storedPassword)
        {
            // Base64 never contains ':', so a salted value splits into exactly two parts. A null
            // stored value is treated as empty.
            string[] parts = (storedPassword ?? string.Empty).Split(':');
            if (parts.Length != 2)
                return storedPassword == Convert.ToBase64String(Encoding.UTF8.GetBytes(password ?? string.Empty));
            // Recomputes the hash with the stored salt, so a matching password yields an identical
            // Base64 string. A salt that is not valid Base64 throws FormatException.
            return parts[1] == HashPassword(password ?? string.Empty, Convert.FromBase64String(parts[0]));
        }

        private static string HashPassword(string password, byte[] salt)
        {
            // The iteration count of 10,000, SHA-256 and the 32-byte output are fixed. Changing
            // any of them makes every existing stored hash fail VerifyPassword.
            using (var pbkdf2 = new Rfc2898DeriveBytes(password, salt, 10000, HashAlgorithmName.SHA256))
                return Convert.ToBase64String(pbkdf2.GetBytes(32));
        }

        public string DecodeFrom64ToPassword(string encodedData)
        {
            UTF8Encoding encoder = new UTF8Encoding();
            Decoder utf8Decode = encoder.GetDecoder();
            // Only the unsalted form decodes here. A salt:hash value throws FormatException at its
            // colon, and a hash cannot be turned back into a password.
            byte[] todecode_byte = Convert.FromBase64String(encodedData);
            int charCount = utf8Decode.GetCharCount(todecode_byte, 0, todecode_byte.Length);
            char[] decoded_char = new char[charCount];
            utf8Decode.GetChars(todecode_byte, 0, todecode_byte.Length, decoded_char, 0);
            string decpassword = new String(decoded_char);
            return decpassword;
        }
        /// <summary>
        /// A single generator per instance, shared by salt creation and NextIndex.
        /// </summary>
        private RandomNumberGenerator random = RandomNumberGenerator.Create();

        private int NextIndex(int maxValue)
        {
            byte[] buffer = new byte[4];
            random.GetBytes(buffer);
            // Maps four random bytes to 0..maxValue-1 by remainder, so with maxValue 36 a value of
            // 100 gives index 28. A maxValue of 0 throws DivideByZeroException.
            return (int)(BitConverter.ToUInt32(buffer, 0) % (uint)maxValue);
        }

        public string RandomString(int length)
        {
            const string chars = "ABCDEFGHIJKLMNOPQRSTUVWXYZ0123456789";
            // Each of the length positions draws one of the 36 characters independently. A
            // negative length makes Enumerable.Repeat throw ArgumentOutOfRangeException.
            return new string(Enumerable.Repeat(chars, length)
              .Select(s => s[NextIndex(s.Length)]).ToArray());
        }


        public static bool SendFCMNotification(string deviceId, string body,string icon, string titleText)
        {
            bool result = false;
            try
            {
                string SERVER_API_KEY = "YOUR_FCM_SERVER_KEY";
                string SENDER_ID = "YOUR_FCM_SENDER_ID";

                WebRequest tRequest;
                tRequest = WebRequest.Create(System.Web.Configuration.WebConfigurationManager.AppSettings["FCMSendURL"]);
                tRequest.Method = "post";
                tRequest.ContentType = "application/json";
                // The content goes under data rather than notification, and icon is sent as both
                // icon and image.
                var objNotification = new
                {
                    to = deviceId,
                    data = new
                    {
                        body = body,
                        title = titleText,
                        icon = icon,
                        image = icon,
                        show_in_foreground = "Enabled"
                    }
                };
                var jsonNotificationFormat = new JavaScriptSerializer().Serialize(objNotification);

                Byte[] byteArray = Encoding.UTF8.GetBytes(jsonNotificationFormat);

                tRequest.Headers.Add(string.Format("Authorization: key={0}", SERVER_API_KEY));
                tRequest.Headers.Add(string.Format("Sender: id={0}", SENDER_ID));
                // ContentLength has to be set before GetRequestStream is called, because the
                // request rejects the change once the stream is open.
                tRequest.ContentLength = byteArray.Length;

                using (Stream dataStream = tRequest.GetRequestStream())
                {
                    dataStream.Write(byteArray, 0, byteArray.Length);
                    // GetResponse throws WebException for an error status, so reaching the read
                    // below means the server accepted the request. The body itself is not
                    // inspected.
                    using (WebResponse tResponse = tRequest.GetResponse())
                    {
                        using (Stream dataStreamResponse = tResponse.GetResponseStream())
                        {
                            using (StreamReader tReader = new StreamReader(dataStreamResponse))
                            {
                                String sResponseFromServer = tReader.ReadToEnd(); //result is in json format
                                string str = sResponseFromServer;
                                result = true;
                            }
                        }
                    }
                }




            }
            catch (Exception ex)
            {
                // Any failure, from the settings lookup to the response, only yields false, and
                // the exception is neither logged nor rethrown.
                result = false;
                string str = ex.Message;

            }
            return result;
        }

        public string SendEMail(string userEmail,string subject,string body, string ccEmail)
        {
            try
            {
                System.Net.Mail.SmtpClient objSMTPClient = new System.Net.Mail.SmtpClient();

                //Add the Creddentials
                objSMTPClient.DeliveryMethod = System.Net.Mail.SmtpDeliveryMethod.Network;
                // Convert.ToBoolean of a missing setting gives false, so SSL stays off unless
                // EnableSsl is set.
                objSMTPClient.EnableSsl = Convert.ToBoolean(System.Web.Configuration.WebConfigurationManager.AppSettings["EnableSsl"]);
                objSMTPClient.Host = System.Web.Configuration.WebConfigurationManager.AppSettings["SMTPHost"];
                objSMTPClient.Port = Convert.ToInt32(System.Web.Configuration.WebConfigurationManager.AppSettings["SMTPPort"]); // 25 587 465
                System.Net.NetworkCredential objSMTPAuth = new System.Net.NetworkCredential(System.Web.Configuration.WebConfigurationManager.AppSettings["Email"], System.Web.Configuration.WebConfigurationManager.AppSettings["Password"]);
                objSMTPClient.UseDefaultCredentials = false;
                objSMTPClient.Credentials = objSMTPAuth;

                System.Net.Mail.MailMessage objEmail = new System.Net.Mail.MailMessage();
                // The Email setting serves as both the sender address and the login name.
                objEmail.From = new System.Net.Mail.MailAddress(System.Web.Configuration.WebConfigurationManager.AppSettings["Email"]);
                //Add the To Address 
                objEmail.To.Add(new System.Net.Mail.MailAddress(userEmail));
                //Add the CC Address if any                               
                if (!string.IsNullOrEmpty(ccEmail))
                    objEmail.CC.Add(new System.Net.Mail.MailAddress(ccEmail));
                objEmail.Subject = subject;
                // body is sent as HTML exactly as given, with no escaping.
                objEmail.IsBodyHtml = true;
                objEmail.Body = body;
                //Send Email
                objSMTPClient.Send(objEmail);
                // The result is one of two fixed sentences rather than a flag, so callers can tell
                // success from failure only by comparing this text.
                return "Credentials has been sent to respective email address successfully.";
            }
            catch (Exception dbEx)
            {
                SelreNor.WebAPI.LogHandling.ErrorLog("SendEMail", dbEx);
                // Invalid addresses, bad settings and SMTP errors all end up here, after being
                // logged through LogHandling.ErrorLog.
                return "Please check registered email address. Email could not be sent";
                
            }
        }

        /// <summary>
        /// No values are given explicitly, so NoDivision is 0 and Alleno is 4. Inserting or
        /// reordering members renumbers every member after the change.
        /// </summary>
        public enum DivisionFilter
        {
            NoDivision,
            All,
            AspectToowoomba,
            ToowoombaBenchTops,
            Alleno
        }

        public enum StatusFilter
        {
            /// <summary>
            /// All is 0 and Pending is 3, numbered by declaration order.
            /// </summary>
            All,
            Approved,
            Rejected,
            Pending
        }

        public enum ActivityCategories
        {
            /// <summary>
            /// Numbering starts at 1 and runs on implicitly to TimesheetEdited at 23, so inserting
            /// a member shifts every later value.
            /// </summary>
            WorkorderAssigned = 1,
            WorkorderUnassigned,
            WorkOrderUserStared,
            WorkOrderUserStoped,
            WorkOrderUserCompleted,
            WorkOrderUserAccpted,
            WorkOrderUserRejected,
            MaintenanceActSubmitted,
            MaintenanceActApproved,
            MaintenanceActRejected,
            MaintenanceActAssigned,
            MaintenanceUsrAccpted,
            MaintenanceUsrRejected,
            MaintenanceClose,
            ChecklistSubmitted,
            ChecklistAccpted,
            ChecklistRejected,
            DocumentUpload,
            TimesheetRejected,
            TimesheetApproved,
            WorkederDecline,
            WorkorderSended,
            TimesheetEdited
        }

        public enum Roles
        {
            /// <summary>
            /// Manager is 1 through SystemAdmin at 6. No member is 0, so default(Roles) names no
            /// role.
            /// </summary>
            Manager = 1,
            Office,
            ProjectManager,
            WorkerSite,
            WorkerFactory,
            SystemAdmin
        }

        public static DateTime GetCurrentAESTDateTime(DateTime utcDateTime)
        {
            // This is a Windows time zone ID, and where it is not registered
            // FindSystemTimeZoneById throws TimeZoneNotFoundException.
            var sydneyPlatformZone = TimeZoneInfo.FindSystemTimeZoneById("AUS Eastern Standard Time");
            // Daylight saving follows the zone's rules, so 00:00 UTC gives 10:00 outside daylight
            // saving and 11:00 during it. A utcDateTime whose Kind is Local makes
            // ConvertTimeFromUtc throw ArgumentException.
            DateTime currentDT = TimeZoneInfo.ConvertTimeFromUtc(utcDateTime, sydneyPlatformZone);
            return currentDT;
        }
    }
}
