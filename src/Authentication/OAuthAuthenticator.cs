/*
 * Obtains an OAuth client-credentials access token from a configured URL, then uses it as a bearer
 * token for two JSON calls: provisioning a number and sending an SMS message. GetSMSAccessToken
 * must run first. The token it returns carries a local-time expiry that GetProvisionNumber and
 * SendSMS each check before calling out, and both return null once it has passed. Endpoint URLs
 * come from application settings. Failures during the requests are logged through
 * LogHandling.ErrorLog and become empty or null results rather than exceptions. SMSMessage,
 * SMSStatus and TelstraToken are plain property holders for these results.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Net.Http;
using System.Net;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;


namespace SelreNor.WebAPI.Authentication
{
    public class OAuthAuthenticator
    {

        public async Task<TelstraToken> GetSMSAccessToken()
        {
            TelstraToken Token = new TelstraToken();
            string AccessUrl = System.Configuration.ConfigurationManager.AppSettings["SMSTokenURL"];

            HttpClient authClient = new HttpClient();

            // The four fields make a client-credentials grant, and FormUrlEncodedContent sends
            // them as an application/x-www-form-urlencoded body.
            var dict = new Dictionary<string, string>();
            dict.Add("client_id", "YOUR_CLIENT_ID");
            dict.Add("client_secret", "YOUR_CLIENT_SECRET");
            dict.Add("grant_type", "client_credentials");
            dict.Add("scope", "NSMS");

            HttpContent httpContent = new FormUrlEncodedContent(dict);

            // AccessUrl comes from the SMSTokenURL setting. If that setting is absent, new Uri
            // throws here, before the try, so the caller gets the exception instead of a log
            // entry.
            var Request = new HttpRequestMessage()
            {
                Method = HttpMethod.Post,
                RequestUri = new Uri(AccessUrl),
                Content = httpContent
            };
            
                       
            try
            {
                HttpResponseMessage ResponseMessage = await authClient.SendAsync(Request);
                string Response = await ResponseMessage.Content.ReadAsStringAsync();
                // On a failure status nothing is set, so the returned token keeps a null
                // AccessToken and an ExpiryDt of DateTime.MinValue. GetProvisionNumber and SendSMS
                // treat that as expired.
                if (ResponseMessage.IsSuccessStatusCode)
                {
                    var AuthToken =  JsonConvert.DeserializeObject(Response);
                    var jObj = JObject.Parse(AuthToken.ToString());
                    Token.AccessToken = jObj["access_token"].ToString();
                    // expires_in is in seconds and is added to local time, so 3600 received at
                    // 10:00 gives 11:00. If this field is missing, AccessToken is already set but
                    // ExpiryDt stays at MinValue.
                    Token.ExpiryDt = DateTime.Now.AddSeconds(double.Parse(jObj["expires_in"].ToString()));
                }
            }
            catch (Exception ex)
            {
                LogHandling.ErrorLog("GetSMSAccessToken", ex);
            }
            return Token;
        }

        public string GetProvisionNumber(TelstraToken token)
        {
            string MobileNo = string.Empty;
            // Null means the token had expired, while the string.Empty returned below means the
            // call or its parsing failed.
            if (token.ExpiryDt <= DateTime.Now)
            {
                return null;
            }
            else
            {              

                System.Net.WebClient authClient = new System.Net.WebClient();
                authClient.Headers.Clear();
                authClient.Headers.Add("Authorization: Bearer " + token.AccessToken);
                authClient.Headers.Add("Content-Type", "application/json");

                // The request body is a fixed JSON string, and nothing from the caller goes into
                // it.
                string data = "{\"activeDays\":\"30\",\"notifyURL\":\"http://example.com/callback\",\"callbackData\":{\"anything\":\"some data\"} }";

                try
                {
                    var dd = authClient.UploadData(System.Configuration.ConfigurationManager.AppSettings["SMSProvisioningURL"], "POST", System.Text.Encoding.Default.GetBytes(data));
                    // The system default encoding is used both to encode the body and to decode
                    // the reply.
                    string resultString = System.Text.Encoding.Default.GetString(dd);
                    var jObj = JObject.Parse(resultString);
                    MobileNo = jObj["destinationAddress"].ToString();
                }
                catch (Exception ex)
                {
                    LogHandling.ErrorLog("GetProvisionNumber", ex);
                }
                return MobileNo;
            }

        }

        public SMSMessage SendSMS(string toMobileNo, string fromMobileNo, string message, TelstraToken token)
        {

            SMSMessage sMSMessage = new SMSMessage();
            if ( token.ExpiryDt <= DateTime.Now)
            {
                return null;
            }
            else
            {
                System.Net.WebClient authClient = new System.Net.WebClient();
                authClient.Headers.Clear();
                authClient.Headers.Add("Authorization: Bearer "+token.AccessToken);
                authClient.Headers.Add("Content-Type", "application/json");

                // message goes through JsonConvert.ToString, which adds the quotes and escapes it.
                // toMobileNo and fromMobileNo are placed between literal quotes exactly as given.
                string data = "{\"to\":\"" + toMobileNo + "\",\"body\":" + JsonConvert.ToString(message) + ",\"from\": \"" + fromMobileNo + "\",\"validity\": 5,\"scheduledDelivery\": 1, \"notifyURL\": \"\",\"replyRequest\": false}";

                try
                {
                    var dd = authClient.UploadData(System.Configuration.ConfigurationManager.AppSettings["SMSSendURL"], "POST", System.Text.Encoding.Default.GetBytes(data));
                    string resultString = System.Text.Encoding.Default.GetString(dd);
                    var jObj = JObject.Parse(resultString);
                    // Without a messages array the result has a null MessageId. Only the first
                    // entry's messageId is read.
                    if (jObj["messages"] != null)
                    {
                        sMSMessage.MessageId = jObj["messages"][0]["messageId"].ToString();
                    }
                }
                catch (Exception ex)
                {
                    LogHandling.ErrorLog("SendSMS", ex);
                    // A failed send returns null just as an expired token does, so the result
                    // alone does not tell the two apart.
                    sMSMessage = null;
                }
                return sMSMessage;
            }

            
        }


    }

    /// <summary>
    /// SendSMS fills only MessageId, and the other properties keep their defaults.
    /// </summary>
    public class SMSMessage
    {
        public string MessageId { get; set; }
        public DateTime SendDt { get; set; }
        public string Status { get; set; }
        public string Message { get; set; }
        public string Mobile { get; set; }
        public DateTime AcknowledgedDt { get; set; }
        public string ResponseContent { get; set; }
    }

    public class SMSStatus
    {
        public SMSMessage messages { get; set; }
    }

    public class TelstraToken
    {
        public string AccessToken { get; set; }
        /// <summary>
        /// Local time taken from DateTime.Now, and compared against DateTime.Now before each call.
        /// </summary>
        public DateTime ExpiryDt { get; set; }
    }
}
