using System.Net;
using System.Text;
using System.Net.Http.Headers;
using CalraRa.Helpers;
using CalraRa.Models;
using CalraRa.Models.AccessTokens;
using CalraRa.Models.Device;
using Microsoft.Maui.Devices;
using Microsoft.Maui.ApplicationModel;
using CalraRa.ResponseModels;
using Newtonsoft.Json;

namespace CalraRa.Service
{
    /// <summary>
    /// Base class for API services. It holds the shared HttpClient, the credentials (kept encrypted
    /// under _accessID), and the flow that refreshes the management and user tokens.
    /// </summary>
    internal class BaseService
    {
        internal IFirebaseCrashlyticsService _firebaseCrashlyticsService;

        internal string _accessID;
        internal string _username;
        internal string _password;

        /// <summary>
        /// This field is static, so every service instance shares it. Client() replaces it, and the
        /// header methods do nothing while it is null.
        /// </summary>
        internal static HttpClient? client;

        /// <summary>
        /// Decrypts the username
        /// </summary>
        /// <returns>Current decrypted username</returns>
        private string DecryptUsername()
        {
            // The username is stored encrypted with _accessID as the key and is only decrypted at
            // the point of use.
            return DataSecs.DecryptString(_username, DataSecs.ToSecureString(_accessID));
        }

        /// <summary>
        /// Decrypts the password
        /// </summary>
        /// <returns>Current decrypted password</returns>
        private string DecryptPassword()
        {
            return DataSecs.DecryptString(_password, DataSecs.ToSecureString(_accessID));
        }

        /// <summary>
        /// Base method for checking all token expiries
        /// </summary>
        /// <param name="checkUserTokenExpiry">Optional, Defaults to true, check user token as well as management token, or just management token</param>
        /// <returns>RC Response</returns>
        internal async Task<RCResponse> BaseCheckAuthenticationTokensAreValid(bool checkUserTokenExpiry = true)
        {
            RCResponse response = new RCResponse();
            // The connectivity check runs first so that no token request is attempted offline.
            // Callers get rc 911 for this case.
            if (!Settings.HasInternet())
            {
                return new RCResponse(911, "There is currently no internet access available, please try again later.");
            }
            else
            {
                // The management token is checked first because a user token reissue sends it in
                // the request.
                var managementTokenResponse = await BaseCheckManagementTokenExpiry();
                response = managementTokenResponse.status;

                if (managementTokenResponse.status.success)
                {
                    if (checkUserTokenExpiry)
                    {
                        // The user token is only checked once the management check has succeeded.
                        // Its status then replaces the management status.
                        response = BaseCheckUserTokenExpiry(managementTokenResponse).status;
                    }
                }
            }
            return response;
        }

        /// <summary>
        /// Finds and returns current device information
        /// Can use as your device ID when you dont have a unique machine identifier
        /// </summary>
        /// <returns>Device information as serialised string</returns>
        internal string BaseCollectDeviceData()
        {
            // The ?? "" fallbacks keep every field a string, so the serialised JSON carries no
            // nulls.
            DeviceInformation device = new DeviceInformation
            {
                device = DeviceInfo.Model ?? "",
                manufacturer = DeviceInfo.Manufacturer ?? "",
                deviceName = DeviceInfo.Name ?? "",
                version = DeviceInfo.VersionString ?? "",
                platform = DeviceInfo.Platform.ToString() ?? "",
                idiom = DeviceInfo.Idiom.ToString() ?? "",
                deviceType = DeviceInfo.DeviceType.ToString() ?? "",
                appVersion = AppInfo.Version.ToString() ?? ""
            };
            return Newtonsoft.Json.JsonConvert.SerializeObject(device);
        }

        /// <summary>
        /// Backup method for refreshing user tokens
        /// </summary>
        internal async Task GetNewUserTokenFromBadResponse(RCResponse r)
        {
            if (!r.success)
            {
                // Only rc 19901 triggers a refresh. Any other failure code is ignored here.
                if (r.rc == 19901)
                {
                    var userTokenClass = DeserializeAndReturnUserTokenClass();
                    // Marks the stored user token as expired now, so the check that follows takes
                    // the reissue path instead of waiting for the real expiry.
                    userTokenClass.expiryDate = DateTime.UtcNow;
                    Settings.ManagementUserTokenClass = JsonConvert.SerializeObject(userTokenClass);

                    await BaseCheckAuthenticationTokensAreValid();
                }
            }
        }

        /// <summary>
        /// Pulls and decrypts the Management Access Token from storage
        /// </summary>
        /// <returns>Returns a Management Token Response</returns>
        internal async Task<ManagementTokenResponse> GetManagementAccessToken()
        {
            // When nothing is stored, this returns a default response, and its status decides
            // whether a new token is fetched.
            var managementTokenClass = DeserializeAndReturnManagementTokenClass();

            //if its past time get a new one
            if (!managementTokenClass.status.success)
            {
                managementTokenClass = await GetNewManagementAccessToken();
            }
            return managementTokenClass;
        }

        /// <summary>
        /// Creates a new management token and attempts to login to the PRTAPI
        /// </summary>
        /// <returns>Returns a Management Token Response</returns>
        internal async Task<ManagementTokenResponse> GetNewManagementAccessToken()
        {
            var managementTokenClass = new ManagementTokenResponse();
            var delimiter = "|";
            // The UTC time goes into the credentials in the form 2023/07/16 10:30:00.
            var newDate = ConvertDateYMDhhmmss(DateTime.UtcNow);

            // The plaintext is "username|password|timestamp", encrypted with the username as the
            // key. The server also receives authID beside it.
            var encryptString = DataSecs.EncryptString(DecryptUsername() + delimiter + DecryptPassword() + delimiter + newDate, DataSecs.ToSecureString(DecryptUsername()));

            ManagementTokenRequest request = new ManagementTokenRequest() { authID = _accessID, credentials = encryptString };
            managementTokenClass = await Management_Token_Login(request);
            if (managementTokenClass.status.success)
            {
                // The token is only persisted on success, so a failed login leaves the last stored
                // token in place.
                Settings.ManagementTokenClass = JsonConvert.SerializeObject(managementTokenClass);
                // Resets the shared client headers so that later calls carry the new token.
                PopulateHttpClientHeaders(managementTokenClass.token);
            }
            return managementTokenClass;
        }

        /// <summary>
        /// Wrapper to avoid direct settings calls
        /// </summary>
        /// <returns>Returns a Management User Token Response</returns>
        internal ManagementUserTokenResponse DeserializeAndReturnUserTokenClass()
        {
            var managementUserTokenClass = new ManagementUserTokenResponse();
            var userTokenClass = Settings.ManagementUserTokenClass;
            if (!string.IsNullOrEmpty(userTokenClass))
            {
                managementUserTokenClass = JsonConvert.DeserializeObject<ManagementUserTokenResponse>(userTokenClass);
            }
            return managementUserTokenClass;
        }

        /// <summary>
        /// Wrapper to avoid direct settings calls
        /// </summary>
        /// <returns>Returns a Management Token  Response</returns>
        internal ManagementTokenResponse DeserializeAndReturnManagementTokenClass()
        {
            var managementTokenClass = new ManagementTokenResponse();
            var tokenClass = Settings.ManagementTokenClass;
            if (!string.IsNullOrEmpty(tokenClass))
            {
                managementTokenClass = JsonConvert.DeserializeObject<ManagementTokenResponse>(tokenClass);
            }
            return managementTokenClass;
        }

        /// <summary>
        /// Checks the Management Token expiry
        /// </summary>
        /// <returns>Returns a Management Token Response</returns>
        internal async Task<ManagementTokenResponse> BaseCheckManagementTokenExpiry()
        {
            var managementTokenClass = new ManagementTokenResponse();

            try
            {
                managementTokenClass = DeserializeAndReturnManagementTokenClass();

                if (managementTokenClass.status.success)
                {
                    //if its past time get a new one
                    if (managementTokenClass.expiryDate.ToUniversalTime() < DateTime.UtcNow)
                    {
                        managementTokenClass = await GetNewManagementAccessToken();
                    }
                }
                else
                {
                    // A stored token with an unsuccessful status, or none at all, always leads to
                    // a fresh login.
                    managementTokenClass = await GetNewManagementAccessToken();
                }

                //if null, re establish headers
                if (client != null)
                {
                    if (!client.DefaultRequestHeaders.Contains("x-credentials-auth"))
                    {
                        client.DefaultRequestHeaders.Add("x-credentials-auth", managementTokenClass.token);
                    }

                    if (!client.DefaultRequestHeaders.Contains("x-access-ID"))
                    {
                        client.DefaultRequestHeaders.Add("x-access-ID", _accessID);
                    }
                }

            }
            catch (Exception ex)
            {
                // Only the message is set here. The success flag stays as it was before the
                // exception.
                managementTokenClass.status.response = "A token validation issue has occured please try again later.";
            }

            return managementTokenClass;
        }

        /// <summary>
        /// Checks user token expiry
        /// </summary>
        /// <param name="managementToken">Currently active management token</param>
        /// <returns>Returns a Management User Token Response</returns>
        internal ManagementUserTokenResponse BaseCheckUserTokenExpiry(ManagementTokenResponse managementToken)
        {
            var managementUserTokenClass = new ManagementUserTokenResponse();

            try
            {
                managementUserTokenClass = DeserializeAndReturnUserTokenClass();

                // A stored user token with an unsuccessful status is returned as it is, without a
                // reissue.
                if (managementUserTokenClass.status.success)
                {
                    //if its past time get a new one
                    if (managementUserTokenClass.expiryDate.ToUniversalTime() < DateTime.UtcNow)
                    {
                        var reIssueTokenRequest = new ReIssueTokenRequest();
                        reIssueTokenRequest.managementToken = managementToken.token;
                        reIssueTokenRequest.reissueKey = managementUserTokenClass.ReIssueKey;
                        reIssueTokenRequest.token = managementUserTokenClass.token;

                        //this one should be synchronous, User Tokens are critical
                        managementUserTokenClass = Customer_Reissue_Token(reIssueTokenRequest);
                        if (managementUserTokenClass.status.success)
                        {
                            // Saved only on success. UserAuthenticationToken is updated together
                            // with the stored class.
                            Settings.ManagementUserTokenClass = JsonConvert.SerializeObject(managementUserTokenClass);
                            Settings.UserAuthenticationToken = managementUserTokenClass.token;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                managementUserTokenClass.status.response = "A token expiry issue has occured, please try again later.";
            }

            return managementUserTokenClass;
        }

        internal HttpClient Client()
        {
            // Each call creates a new shared client, which drops the auth headers until
            // PopulateHttpClientHeaders or the expiry check adds them again.
            client = new HttpClient();
            client.DefaultRequestHeaders.Clear();
            client.DefaultRequestHeaders.Accept.Clear();
            client.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
            return client;
        }

        internal void BaseSwapApiAddress()
        {
            // Any address other than the primary, including an unset value, switches to the
            // primary.
            if (Settings.APIAddress.Equals("https://bookings-primary.example/PRTAPI/"))
            {
                Settings.APIAddress = "https://bookings-backup.example/PRTAPI/";
            }
            else
            {
                Settings.APIAddress = "https://bookings-primary.example/PRTAPI/";
            }
        }

        internal void PopulateHttpClientHeaders(string token)
        {
            if (client != null)
            {
                // Clear also removes the Accept header that Client() added.
                client.DefaultRequestHeaders.Clear();
                client.DefaultRequestHeaders.Add("x-credentials-auth", token);
                client.DefaultRequestHeaders.Add("x-access-ID", _accessID);
            }
        }

        /// <summary>
        /// Simply mushes the base URL and endpoint together, avoids calling the address multiple times
        /// </summary>
        /// <param name="endpoint">Endpoint on API to access</param>
        /// <returns>Returns URL as string</returns>
        internal string ReturnURL(string endpoint)
        {
            // No separator is inserted. APIAddress ends with "/", so the endpoint must not start
            // with one.
            return Settings.APIAddress + endpoint;
        }

        #region API Methods

        /// <summary>
        /// Management Token Request, this aquires the session tokens from the API which will be used in all further transactions in the app
        /// </summary>
        /// <returns>Returns a Request Response</returns>
        public async Task<ManagementTokenResponse> Management_Token_Login(
            ManagementTokenRequest model)
        {
            var responseToReturn = new ManagementTokenResponse();
            try
            {
                HttpResponseMessage result = await client.PostAsync(ReturnURL("Management/Login"), JsonString(model));
                if (result.IsSuccessStatusCode)
                {
                    responseToReturn = Newtonsoft.Json.JsonConvert.DeserializeObject<ManagementTokenResponse>(await result.Content.ReadAsStringAsync());
                }
                else
                {
                    // retryManToken is false so that a 401 from the login call does not start
                    // another management login.
                    responseToReturn.status = FailedToConnectRCResponse(result.StatusCode, false);
                }
            }
            catch (Exception ex)
            {
                responseToReturn.status = ExceptionFailureResponse(ex);
            }
            return responseToReturn;
        }

        /// <summary>
        /// User login
        /// </summary>
        /// <returns>Returns a Request Response, contains user information as well as token</returns>
        public async Task<LoginResponse> Customer_Token_Login(
            LoginRequest model)
        {
            var responseToReturn = new LoginResponse();
            try
            {
                var checkTokenResult = await BaseCheckManagementTokenExpiry();

                if (checkTokenResult.status.success)
                {
                    model.managementToken = checkTokenResult.token;
                    //a slot for passing deviceID
                    model.loginPass += "|";

                    //deviceID
                    string deviceID = "";

                    //collect device data
                    string deviceData = " " + BaseCollectDeviceData();
                    // The device block is encrypted with the login name as the key. Its plaintext
                    // is deviceID, then a space, then the device JSON.
                    var encryptString = DataSecs.EncryptString(deviceID + deviceData, DataSecs.ToSecureString(model.loginName));
                    model.loginPass += encryptString;

                    HttpResponseMessage result = await client.PostAsync(ReturnURL("Subscriber/Login"), JsonString(model));
                    if (result.IsSuccessStatusCode)
                    {
                        responseToReturn = Newtonsoft.Json.JsonConvert.DeserializeObject<LoginResponse>(await result.Content.ReadAsStringAsync());
                    }
                    else
                    {
                        responseToReturn.status = FailedToConnectRCResponse(result.StatusCode);
                    }
                }
                else
                {
                    responseToReturn.status = checkTokenResult.status;
                }
            }
            catch (Exception ex)
            {
                responseToReturn.status = ExceptionFailureResponse(ex);
            }
            return responseToReturn;
        }

        /// <summary>
        /// Confirms management token tokens and updates it if required
        /// </summary>
        /// <returns>Returns a Management User Token Response</returns>
        public ManagementUserTokenResponse Customer_Reissue_Token(
            ReIssueTokenRequest model)
        {
            var responseToReturn = new ManagementUserTokenResponse();

            try
            {
                // Synchronous by design, matching BaseCheckUserTokenExpiry, which is not async.
                HttpResponseMessage result = client.PostAsync(ReturnURL("Subscriber/Token/ReIssue"), JsonString(model)).Result;
                if (result.IsSuccessStatusCode)
                {
                    responseToReturn = Newtonsoft.Json.JsonConvert.DeserializeObject<ManagementUserTokenResponse>(result.Content.ReadAsStringAsync().Result);
                }
                else
                {
                    responseToReturn.status = FailedToConnectRCResponse(result.StatusCode);
                }
            }
            catch (Exception ex)
            {
                responseToReturn.status = ExceptionFailureResponse(ex);
            }
            return responseToReturn;
        }

        #endregion

        #region Helper Methods

        /// <summary>
        /// Wraps an object and returns it in Json String format
        /// </summary>
        /// <returns>Returns object as a Json string</returns>
        internal StringContent JsonString(object obj)
        {
            return new StringContent(Newtonsoft.Json.JsonConvert.SerializeObject(obj), Encoding.UTF8, "application/json");
        }

        internal RCResponse FailedToConnectRCResponse(HttpStatusCode code, bool retryManToken = true)
        {
            RCResponse rCResponse = new RCResponse();
            // rc -1 marks a failure on the client side or a failed HTTP status.
            rCResponse.rc = -1;

            if (code == HttpStatusCode.Unauthorized && retryManToken)
            {
                rCResponse.response = K.warning_GenericIssueNotice;

                // This call is not awaited. The response returns at once while a new management
                // token is fetched in the background.
                _ = GetNewManagementAccessToken();
            }
            else
            {
                rCResponse.response = string.Format(K.warning_GenericIssueNotice);
            }
            return rCResponse;
        }


        /// <summary>
        /// Wrapper to convert date time into string
        /// </summary>
        /// <param name="dateIn">Date in</param>
        /// <returns>Returns the date in the format '2023/07/16 10:30:00'</returns>
        internal string ConvertDateYMDhhmmss(DateTime dateIn)
        {

            // Builds the year/month/day hour:minute:second form with "/" and ":" separators, for
            // example 2023/07/16 10:30:00.
            return dateIn.Year.ToString() + "/" + PadZero(ToInt(dateIn.Month.ToString())) + "/" +
                PadZero(ToInt(dateIn.Day.ToString())) + " " + PadZero(ToInt(dateIn.Hour.ToString())) + ":" +
                PadZero(ToInt(dateIn.Minute.ToString())) + ":" + PadZero(ToInt(dateIn.Second.ToString()));

        }

        /// <summary>
        /// Wrapper that converts a string into a int with 0 assumption checks
        /// </summary>
        /// <param name="s">String to convert</param>
        /// <returns>Returns converted integer</returns>
        internal int ToInt(string s)
        {
            // An empty string maps to 0, and true/false map to 1/0. Any other non-numeric text
            // throws a FormatException from Convert.ToInt32.
            if (s == "")
            {
                s = "0";
            }
            else if (s.ToLower() == "true")
            {
                s = "1";
            }
            else if (s.ToLower() == "false")
            {
                s = "0";
            }
            return Convert.ToInt32(s);
        }

        /// <summary>
        /// Quick wrapper for date time conversions
        /// </summary>
        /// <returns>String</returns>
        internal string PadZero(int i)
        {
            return FormattingHelper.PadZero(i);
        }

        /// <summary>
        /// Base method to build the failure response when an API call fails
        /// </summary>
        private RCResponse BaseExceptionFailureResponse(Exception ex, string overwriteError = "")
        {
            if (string.IsNullOrEmpty(overwriteError))
            {
                return new RCResponse(-1, K.warning_GenericIssueNotice);
            }
            else
            {
                return new RCResponse(-1, overwriteError);
            }
        }

        /// <summary>
        /// Handles exception failures
        /// </summary>
        internal RCResponse ExceptionFailureResponse(Exception ex, string overwriteError = "")
        {
            // Logging is optional. When no Crashlytics service is set, the failure response is
            // still built.
            if (_firebaseCrashlyticsService != null)
            {
                _firebaseCrashlyticsService.Log(ex);
            }
            return BaseExceptionFailureResponse(ex, overwriteError);
        }

        #endregion

    }
}
