/*
 * Wraps the server's REST endpoints for accounts, payments, parking, sensors, permits,
 * reservations, tolling and off-street parking, with one method per endpoint that returns a typed
 * response object carrying a status. Most methods follow the same path. They await
 * CheckAuthenticationTokensAreValid and return early if it fails, then copy
 * Settings.UserAuthenticationToken into the request model or onto the URL, and send through the
 * shared client. A success code has its body deserialised with Newtonsoft, while a failure code or
 * an exception is turned into a status by FailedToConnectRCResponse or ExceptionFailureResponse.
 * Many calls then pass the parsed status to GetNewUserTokenFromBadResponse, and several write
 * serialised replies and timestamps into Settings for later reads. The exceptions are the
 * registration, reset and terms calls, which check only the management token, the VelsaVel calls,
 * which check nothing, and the accessible-area list, which reads a ten-minute cache first.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Newtonsoft.Json;
using CalraRa.Models;
using CalraRa.Models.AccessTokens;
using CalraRa.Service;
using System.Net.Http.Json;
using CalraRa.Models.Parking;
using CalraRa.Shared.Models.VehicleManagement;
using CalraRa.Shared.Models.VehicleManagement.Request;
using CalraRa.ResponseModels;
using CalraRa.RequestModels;
using HtmlAgilityPack;
using System.Text.Json;
using Microsoft.Maui.Dispatching;
using CalraRa.Models.Reservation;
using CalraRa.Shared.Models.Payment;
using CalraRa.Models.User;
using Microsoft.Maui.Devices;
using CalraRa.Shared.Models.Unsubscribe;
using CalraRa.Models.SpacefinderModels;
using CalraRa.Shared.Models.VehicleManagement.Response;

namespace CalraRa;

/// <summary>
/// Implements IRestService on top of BaseService. The methods here build each request and map each
/// reply, and they share ReturnURL, JsonString, FailedToConnectRCResponse, ExceptionFailureResponse
/// and GetNewUserTokenFromBadResponse. A new endpoint should follow the same order: token check,
/// user reference, send, parse or map the failure, then return the response object in every case.
/// </summary>
class RestService : BaseService, IRestService
{
    #region Constructor

    /// <summary>
    /// Runs once per instance. It resolves the crashlytics service through ServiceHelper, assigns
    /// the three credential fields, and only then calls Client(), so those fields are already set
    /// when client is built. All request methods below send through this single client field.
    /// </summary>
    public RestService()
    {
        // Resolved at construction time, so ServiceHelper must be able to supply
        // IFirebaseCrashlyticsService before any RestService is created.
        _firebaseCrashlyticsService = ServiceHelper.GetService<IFirebaseCrashlyticsService>();

        _username = K.android_username;
        _password = K.android_password;
        _accessID = K.android_aID;

        // This client is shared by every request in the class. The zone aggregation sends several
        // requests on it at the same time.
        client = Client();
    }
    #endregion

    #region Implementation
    /// <summary>
    /// Exposes BaseSwapApiAddress through the interface. Api_CheckIsAlive calls it whenever its
    /// probe does not end with a successful parsed status.
    /// </summary>
    public void SwapApiAddress()
    {
        BaseSwapApiAddress();
    }

    #region Device Properties Collection

    /// <summary>
    /// Returns the base class's device-data string unchanged, with no request made here.
    /// </summary>
    public string CollectDeviceData()
    {
        return BaseCollectDeviceData();
    }
        #endregion

    #region Checking authentication tokens

    /// <summary>
    /// Most request methods await this before sending. The flag is passed through untouched:
    /// account, payment and parking actions keep the default true, while lookups such as cities,
    /// zones, sensor areas, page content and reservation products pass false.
    /// </summary>
    public async Task<RCResponse> CheckAuthenticationTokensAreValid(bool checkUserTokenExpiry = true)
    {
        return await BaseCheckAuthenticationTokensAreValid(checkUserTokenExpiry);
    }

    /// <summary>
    /// Synchronous pass-through that returns the base result for the given management token without
    /// any network call here.
    /// </summary>
    public ManagementUserTokenResponse CheckUserTokenExpiry(ManagementTokenResponse managementToken)
    {
        return BaseCheckUserTokenExpiry(managementToken);
    }

    /// <summary>
    /// Registration, password reset and registration terms use this instead of the full check, so
    /// those calls need no user token.
    /// </summary>
    public async Task<ManagementTokenResponse> CheckManagementTokenExpiry()
    {
        return await BaseCheckManagementTokenExpiry();
    }

    #endregion

    #region DO NOTHING api call - for switching API address

    /// <summary>
    /// Probes the IsAlive endpoint only to decide whether to change API address. It returns
    /// nothing, and its outcome shows only through the SwapApiAddress call in the finally block.
    /// </summary>
    public async Task Api_CheckIsAlive()
    {
        // This initial object is what the finally block inspects whenever the body is never
        // parsed, for example on a non-success status code or a caught HttpRequestException.
        RCResponse response = new RCResponse();

        try
        {
            // Unlike most calls here, no token check runs first, so the probe works even when
            // tokens are missing or expired.
            var responseTask = await client.GetAsync(ReturnURL($"Account/Status/IsAlive"));

            if (responseTask.IsSuccessStatusCode)
            {
                var content = await responseTask.Content.ReadAsStringAsync();
                // The only place response changes. From here on the server's own success flag
                // decides whether the address is swapped.
                response = JsonConvert.DeserializeObject<RCResponse>(content);
            }
        }
        catch (HttpRequestException e)
        {
            // Only HttpRequestException is caught, and the helper's return value is not assigned,
            // so response keeps its earlier value. Any other exception type still propagates to
            // the caller, but only after finally has run.
            ExceptionFailureResponse(e);
        }
        finally
        {
            // Runs on every exit, including a propagating exception. Any probe that does not
            // produce a parsed successful body therefore switches address before the next request.
            if (!response.success)
                SwapApiAddress();
        }
    }

    #endregion

    #region Registration, Account Update Details, Updating Passwords, Account Countries
    /// <summary>
    /// Creates an account. This call is gated only by the management token and sends the model
    /// as-is, since no user reference is set. A successful HTTP reply also raises
    /// Settings.HasJustRegistered.
    /// </summary>
    public async Task<RegisterResponse> Customer_Register(RegisterRequest model)
    {
        RegisterResponse response = new RegisterResponse();

        try
        {
            // Awaited inside the try, so an exception thrown while checking the management token
            // becomes the failure status and is not rethrown.
            ManagementTokenResponse managementToken = await CheckManagementTokenExpiry();

            if (managementToken.status.success == true)
            {
                // JsonString(model) supplies the request content. The model is posted exactly as
                // the caller built it.
                var responseTask = await client.PostAsync(ReturnURL($"User/Register"), JsonString(model));

                if (responseTask.IsSuccessStatusCode)
                {
                    var content = await responseTask.Content.ReadAsStringAsync();
                    response = JsonConvert.DeserializeObject<RegisterResponse>(content);
                    // Set on any success status code, even when the deserialised body reports
                    // failure, so readers of the flag should also check response.status.
                    Settings.HasJustRegistered = true;
                }
                else
                {
                    response.status = FailedToConnectRCResponse(responseTask.StatusCode, true);
                }
            }
            else
            {
                // Only the message text is copied into the response's existing status, and its
                // success flag keeps whatever the new RegisterResponse started with.
                response.status.response = managementToken.status.response;
            }
        }
        catch (Exception exception)
        {
            response.status = ExceptionFailureResponse(exception);
        }
        return response;
    }

    /// <summary>
    /// Fetches the signed-in user's details with a GET whose last path segment is the user token.
    /// The parsed status then goes to the token-refresh helper.
    /// </summary>
    public async Task<LoginResponse> Customer_GetAccountDetails()
    {
        LoginResponse response = new LoginResponse();
        RCResponse auth = await CheckAuthenticationTokensAreValid();

        // On a failed check, the check's RCResponse becomes the returned status, so the caller
        // sees the reason and no request is sent.
        if (auth.success == false)
        {
            response.status = auth;
            return response;
        }

        
        try
        {
            // The token is concatenated after ReturnURL's result, so it forms the final segment.
            // For example, a token of "abc" gives ReturnURL("Account/Details/") + "abc", and an
            // empty token leaves the path ending in "/".
            var responseTask = await client.GetAsync(ReturnURL($"Account/Details/") + Settings.UserAuthenticationToken);

            if (responseTask.IsSuccessStatusCode)
            {
                var content = await responseTask.Content.ReadAsStringAsync();
                response = JsonConvert.DeserializeObject<LoginResponse>(content);
                // Awaited before returning, so whatever the helper does with a bad status finishes
                // before the caller reads the result.
                await GetNewUserTokenFromBadResponse(response.status);
            }
            else
            {
                // Non-success codes are never parsed. The status is built from the code, and every
                // FailedToConnectRCResponse call in this class passes true as its second argument.
                response.status = FailedToConnectRCResponse(responseTask.StatusCode, true);
            }
        }
        catch (Exception exception)
        {
            // Any exception inside the try, including a parse failure, is turned into a status
            // here rather than rethrown.
            response.status = ExceptionFailureResponse(exception);
        }

        return response;
    }

    /// <summary>
    /// Sends the edited contact details with a PUT. The user reference in the body comes from
    /// Settings, not from the caller.
    /// </summary>
    public async Task<RCResponse> Customer_UpdateAccountDetails(UpdateAccountDetails model)
    {
        RCResponse response = new RCResponse();
        var auth = await CheckAuthenticationTokensAreValid(); ;

        if (auth.success == false)
        {
            return response;
        }

        // Set after the token check, so the model carries whatever token Settings holds once the
        // check finishes. Because this line is outside the try, a null model throws to the caller
        // instead of becoming a failure status.
        model.userReference = Settings.UserAuthenticationToken;
        try
        {
            // PUT with the model as JSON. The parsed RCResponse replaces the local response
            // wholesale.
            var responseTask = await client.PutAsync(ReturnURL($"Account/Update/ContactDetails"), JsonString(model));

            if (responseTask.IsSuccessStatusCode)
            {
                var content = await responseTask.Content.ReadAsStringAsync();
                response = JsonConvert.DeserializeObject<RCResponse>(content);
                // The reply is an RCResponse itself, so it is passed directly rather than through
                // a status property.
                await GetNewUserTokenFromBadResponse(response);
            }
            else
            {
                response = FailedToConnectRCResponse(responseTask.StatusCode, true);
            }
        }
        catch (Exception exception)
        {
            response = ExceptionFailureResponse(exception);
        }

        return response;
    }

    /// <summary>
    /// Changes the password with a PUT. It follows the same sequence as the contact-details update:
    /// check tokens, stamp the user reference, send, parse, refresh.
    /// </summary>
    public async Task<RCResponse> Customer_UpdateAccountPassword(UpdatePasswordRequest model)
    {
        RCResponse response = new RCResponse();
        var auth = await CheckAuthenticationTokensAreValid(); ;

        if (auth.success == false)
        {
            return response;
        }
        
        // Overwrites any user reference the caller supplied, and sits outside the try, so a null
        // model is not caught here.
        model.userReference = Settings.UserAuthenticationToken;

        try
        {
            // Both old and new password values travel in the serialised model body, not in the
            // URL.
            var responseTask = await client.PutAsync(ReturnURL($"Account/Update/Password"), JsonString(model));

            if (responseTask.IsSuccessStatusCode)
            {
                var content = await responseTask.Content.ReadAsStringAsync();
                response = JsonConvert.DeserializeObject<RCResponse>(content);
                await GetNewUserTokenFromBadResponse(response);
            }
            else
            {
                response = FailedToConnectRCResponse(responseTask.StatusCode, true);
            }
        }
        catch (Exception exception)
        {
            response = ExceptionFailureResponse(exception);
        }

        return response;
    }

    /// <summary>
    /// Password reset is gated only by the management token, like registration. Unlike
    /// registration, it also passes the parsed reply to GetNewUserTokenFromBadResponse.
    /// </summary>
    public async Task<RCResponse> Customer_ResetAccountPassword(ResetPasswordRequest model)
    {
        RCResponse response = new RCResponse();

        try
        {
            ManagementTokenResponse managementToken = await CheckManagementTokenExpiry();

            if (managementToken.status.success == true)
            {
                // Posted with the caller's model unchanged, because no user reference is stamped
                // for a reset.
                var responseTask = await client.PostAsync(ReturnURL($"Account/Password/Reset"), JsonString(model));

                if (responseTask.IsSuccessStatusCode)
                {
                    var content = await responseTask.Content.ReadAsStringAsync();
                    response = JsonConvert.DeserializeObject<RCResponse>(content);
                    await GetNewUserTokenFromBadResponse(response);
                }
                else
                {
                    response = FailedToConnectRCResponse(responseTask.StatusCode, true);
                }
            }
            else
            {
                // Copies only the management status message onto the new RCResponse, and its
                // success flag stays at the constructed value.
                response.response = managementToken.status.response;
            }
        }
        catch (Exception exception)
        {
            response = ExceptionFailureResponse(exception);
        }
        return response;
    }

    /// <summary>
    /// Loads the registration terms using only the management token. The parsed reply is returned
    /// without passing through the token-refresh helper.
    /// </summary>
    public async Task<TermsAndConditionsResponse> Customer_GetRegisterTermsAndConditions()
    {
        TermsAndConditionsResponse response = new TermsAndConditionsResponse();

        try
        {
            ManagementTokenResponse managementToken = await CheckManagementTokenExpiry();

            if (managementToken.status.success == true)
            {
                // A plain GET with no user segment, so the same terms are requested for any user.
                var responseTask = await client.GetAsync(ReturnURL($"User/Register/TermsAndConditions"));

                if (responseTask.IsSuccessStatusCode)
                {
                    var content = await responseTask.Content.ReadAsStringAsync();
                    response = JsonConvert.DeserializeObject<TermsAndConditionsResponse>(content);
                }
                else
                {
                    response.status = FailedToConnectRCResponse(responseTask.StatusCode, true);
                }
            }
            else
            {
                // As in registration, only the message text is carried over from the failed
                // management check.
                response.status.response = managementToken.status.response;
            }
        }
        catch (Exception exception)
        {
            response.status = ExceptionFailureResponse(exception);
        }

        return response;
    }

    /// <summary>
    /// Saves marketing preferences with a PUT, using the same guard, stamping and refresh sequence
    /// as the other account updates.
    /// </summary>
    public async Task<RCResponse> Customer_UpdateMarketingPreferences(UpdateMarketingPreferencesRequest model)
    {
        RCResponse response = new RCResponse();
        var auth = await CheckAuthenticationTokensAreValid(); 

        if (auth.success == false)
        {
            return response;
        }

        // Replaces any caller-set reference with the current user token before serialisation.
        model.userReference = Settings.UserAuthenticationToken;
        try
        {
            var responseTask = await client.PutAsync(ReturnURL($"Account/Update/Marketing"), JsonString(model));

            if (responseTask.IsSuccessStatusCode)
            {
                var content = await responseTask.Content.ReadAsStringAsync();
                response = JsonConvert.DeserializeObject<RCResponse>(content);
                await GetNewUserTokenFromBadResponse(response);
            }
            else
            {
                response = FailedToConnectRCResponse(responseTask.StatusCode, true);
            }
        }
        catch (Exception exception)
        {
            response = ExceptionFailureResponse(exception);
        }
        return response;
    }

    /// <summary>
    /// Gets the country list. The full token check runs even though the URL carries no user
    /// segment.
    /// </summary>
    public async Task<CountriesResponse> Customer_GetCountries()
    {
        CountriesResponse response = new CountriesResponse();
        RCResponse auth = await CheckAuthenticationTokensAreValid();

        if (auth.success == false)
        {
            response.status = auth;
            return response;
        }

        try
        {
            // No user token is appended, so the result does not depend on which user is signed in.
            var responseTask = await client.GetAsync(ReturnURL($"Account/Countries"));

            if (responseTask.IsSuccessStatusCode)
            {
                var content = await responseTask.Content.ReadAsStringAsync();
                response = JsonConvert.DeserializeObject<CountriesResponse>(content);
                await GetNewUserTokenFromBadResponse(response.status);
            }
            else
            {
                response.status = FailedToConnectRCResponse(responseTask.StatusCode, true);
            }
        }
        catch (Exception exception)
        {
            response.status = ExceptionFailureResponse(exception);
        }
        return response;
    }
    #endregion

    #region Customer account balance and payment functionality
    /// <summary>
    /// Reads the account balance with a GET keyed by the user token in the path.
    /// </summary>
    public async Task<CustomerBalanceResponse> Customer_GetCustomerBalance()
    {
        CustomerBalanceResponse response = new CustomerBalanceResponse();

        RCResponse auth = await CheckAuthenticationTokensAreValid();

        if (auth.success == false)
        {
            response.status = auth;
            return response;
        }

        try
        {
            // The token is the last path segment, so an empty token still sends the request with
            // the path ending in "/".
            var responseTask = await client.GetAsync(ReturnURL($"Account/Balance/") + Settings.UserAuthenticationToken);

            if (responseTask.IsSuccessStatusCode)
            {
                var content = await responseTask.Content.ReadAsStringAsync();
                response = JsonConvert.DeserializeObject<CustomerBalanceResponse>(content);
                await GetNewUserTokenFromBadResponse(response.status);
            }
            else
            {
                response.status = FailedToConnectRCResponse(responseTask.StatusCode, true);
            }
        }
        catch (Exception exception)
        {
            response.status = ExceptionFailureResponse(exception);
        }
        
        return response;
    }

    /// <summary>
    /// Fetches the payment types and keeps a serialised copy in Settings for later reads without a
    /// request.
    /// </summary>
    public async Task<PaymentTypes> Customer_GetPaymentTypes()
    {
        PaymentTypes response = new PaymentTypes();

        RCResponse auth = await CheckAuthenticationTokensAreValid();

        if (auth.success == false)
        {
            response.status = auth;
            return response;
        }

       
        try
        {
            var responseTask = await client.GetAsync(ReturnURL($"User/PaymentTypes"));

            if (responseTask.IsSuccessStatusCode)
            {
                var content = await responseTask.Content.ReadAsStringAsync();
                response = JsonConvert.DeserializeObject<PaymentTypes>(content);
                // The copy is written before the status is examined, so a reply whose body reports
                // failure still overwrites the stored value.
                Settings.PaymentTypesResponse = JsonConvert.SerializeObject(response);
                // Called after caching, so the stored copy reflects the server reply even if the
                // helper goes on to act on a bad status.
                await GetNewUserTokenFromBadResponse(response.status);
            }
            else
            {                
                response.status = FailedToConnectRCResponse(responseTask.StatusCode, true);
            }
        }
        catch (Exception exception)
        {
            response.status = ExceptionFailureResponse(exception);
        }
        return response;
    }

    /// <summary>
    /// Changes the auto top-up amount with a PUT, using the same stamping and refresh sequence as
    /// the other account updates.
    /// </summary>
    public async Task<RCResponse> Customer_UpdateAutoTopUpSettings(UpdateAmount model)
    {
        RCResponse response = new RCResponse();
        RCResponse auth = await CheckAuthenticationTokensAreValid();

        if (auth.success == false)
        {
            return response;
        }

        model.userReference = Settings.UserAuthenticationToken;
        try
        {
            // The amount travels in the UpdateAmount body, and the user reference is stamped just
            // before.
            var responseTask = await client.PutAsync(ReturnURL($"Account/Update/AutoTopUp/Amount"), JsonString(model));

            if (responseTask.IsSuccessStatusCode)
            {
                var content = await responseTask.Content.ReadAsStringAsync();
                response = JsonConvert.DeserializeObject<RCResponse>(content);
                await GetNewUserTokenFromBadResponse(response);
            }
            else
            {
                response = FailedToConnectRCResponse(responseTask.StatusCode, true);
            }
        }
        catch (Exception exception)
        {
            response = ExceptionFailureResponse(exception);                         
        }

        return response;
    }

    /// <summary>
    /// Changes the account's payment type with a PUT of the UpdatePaymentType model.
    /// </summary>
    public async Task<RCResponse> Customer_UpdatePaymentType(UpdatePaymentType model)
    {
        RCResponse response = new RCResponse();
        RCResponse auth = await CheckAuthenticationTokensAreValid();

        if (auth.success == false)
        {
            return response;
        }

        // Stamped outside the try, so a null model throws to the caller.
        model.userReference = Settings.UserAuthenticationToken;
        try
        {
            var responseTask = await client.PutAsync(ReturnURL($"Account/Update/PaymentType"), JsonString(model));

            if (responseTask.IsSuccessStatusCode)
            {
                var content = await responseTask.Content.ReadAsStringAsync();
                response = JsonConvert.DeserializeObject<RCResponse>(content);
                await GetNewUserTokenFromBadResponse(response);
            }
            else
            {
                response = FailedToConnectRCResponse(responseTask.StatusCode, true);
            }
        }
        catch (Exception exception)
        {
            response = ExceptionFailureResponse(exception);

        }
        return response;
    }
    /// <summary>
    /// Reads the current auto top-up amount and threshold with a GET keyed by the user token.
    /// </summary>
    public async Task<AutoTopupAmountThresholdResponse> Customer_CurrentAmountAndThreshold()
    {
        AutoTopupAmountThresholdResponse response = new AutoTopupAmountThresholdResponse();
        RCResponse auth = await CheckAuthenticationTokensAreValid();

        if (auth.success == false)
        {
            response.status = auth;
            return response;
        }

        try
        {
            // The path segment is spelled as the endpoint expects, and the token follows it
            // directly with no separator added.
            var responseTask = await client.GetAsync(ReturnURL($"Account/AutoTopUp/CurrentAmountAndThrehold/") + Settings.UserAuthenticationToken);

            if (responseTask.IsSuccessStatusCode)
            {
                var content = await responseTask.Content.ReadAsStringAsync();
                response = JsonConvert.DeserializeObject<AutoTopupAmountThresholdResponse>(content);
                await GetNewUserTokenFromBadResponse(response.status);
            }
            else
            {
                response.status = FailedToConnectRCResponse(responseTask.StatusCode, true);
            }
        }                                            
        catch (Exception exception)
        {
            response.status = ExceptionFailureResponse(exception);
        }
        return response;
    }

    /// <summary>
    /// Fetches the selectable auto top-up amounts. No user segment is sent, but the full token
    /// check still runs.
    /// </summary>
    public async Task<TopUpAmountSettings> Customer_GetAutoTopUpAmounts()
    {
        TopUpAmountSettings response = new TopUpAmountSettings();
        RCResponse auth = await CheckAuthenticationTokensAreValid();

        if (auth.success == false)
        {
            response.status = auth;
            return response;
        }

        try
        {
            var responseTask = await client.GetAsync(ReturnURL($"Account/AutoTopUp/Amounts"));

            if (responseTask.IsSuccessStatusCode)
            {
                var content = await responseTask.Content.ReadAsStringAsync();
                response = JsonConvert.DeserializeObject<TopUpAmountSettings>(content);
                await GetNewUserTokenFromBadResponse(response.status);
            }
            else
            {
                response.status = FailedToConnectRCResponse(responseTask.StatusCode, true);
            }
        }                                            
        catch (Exception exception)
        {
            response.status = ExceptionFailureResponse(exception);
        }
        return response;
    }

    #endregion

    #region Parking Functionality
    /// <summary>
    /// Retrieves a list of all vehicles registrations currently occupying a parking space
    /// </summary>
    public async Task<ParkingStatusResponse> Parking_GetParkingStatusList()
    {
        // The response is created first so it can carry the token-check failure back without any
        // request.
        ParkingStatusResponse response = new ParkingStatusResponse();
        RCResponse auth = await CheckAuthenticationTokensAreValid();

        if (auth.success == false)
        {
            response.status = auth;
            return response;
        }

        try
        {
            // The user token is the final path segment of the parked-vehicle lookup.
            var responseTask = await client.GetAsync(ReturnURL($"Parking/Parked/") + Settings.UserAuthenticationToken);

            if (responseTask.IsSuccessStatusCode)
            {
                var content = await responseTask.Content.ReadAsStringAsync();
                // Unlike the neighbouring calls, the parsed status is not passed to
                // GetNewUserTokenFromBadResponse.
                response = JsonConvert.DeserializeObject<ParkingStatusResponse>(content);
            }
            else
            {
                response.status = FailedToConnectRCResponse(responseTask.StatusCode, true);
            }
        }                                            
        catch (Exception exception)
        {
            response.status = ExceptionFailureResponse(exception);
        }
        return response;
    }

    /// <summary>
    /// Retrieves list of VRNs that are accociated with the users account, used to park and also view the users VRN information
    /// </summary>
    public async Task<CustomerVrnResponse> Parking_GetParkingVehicleRegistration()
    {
        // Returned with the token-check status filled in when the check fails, otherwise with the
        // server's parsed reply.
        CustomerVrnResponse response = new CustomerVrnResponse();
        RCResponse auth = await CheckAuthenticationTokensAreValid();

        if (auth.success == false)
        {
            response.status = auth;
            return response;
        }

        try
        {
            // The VRN list endpoint takes the user token as its last segment.
            var responseTask = await client.GetAsync(ReturnURL($"Account/VRNList/") + Settings.UserAuthenticationToken);

            if (responseTask.IsSuccessStatusCode)
            {
                var content = await responseTask.Content.ReadAsStringAsync();
                response = JsonConvert.DeserializeObject<CustomerVrnResponse>(content);
                await GetNewUserTokenFromBadResponse(response.status);
            }
            else
            {
                response.status = FailedToConnectRCResponse(responseTask.StatusCode, true);
            }
        }
        catch (Exception exception)
        {
            response.status = ExceptionFailureResponse(exception);
        }
        
        
        return response;
    }

    /// <summary>
    /// Updates a stored vehicle registration with a PUT. The body gains the user reference just
    /// before sending.
    /// </summary>
    public async Task<RCResponse> Parking_UpdateVehicleRegistration(UpdateRegistrationRequest model)
    {
        RCResponse response = new RCResponse();
        RCResponse auth = await CheckAuthenticationTokensAreValid();

        if (auth.success == false)
        {
            return response;
        }

        model.userReference = Settings.UserAuthenticationToken;
        try
        {
            // The whole UpdateRegistrationRequest, including the stamped reference, is serialised
            // into the PUT body.
            var responseTask = await client.PutAsync(ReturnURL($"Account/Update/VRN"), JsonString(model));

            if (responseTask.IsSuccessStatusCode)
            {
                var content = await responseTask.Content.ReadAsStringAsync();
                response = JsonConvert.DeserializeObject<RCResponse>(content);
                await GetNewUserTokenFromBadResponse(response);
            }
            else
            {
                response = FailedToConnectRCResponse(responseTask.StatusCode, true);
            }
        }
        catch (Exception exception)
        {
            response = ExceptionFailureResponse(exception);
        }
        return response;
    }

    /// <summary>
    /// Lists the cities for one country. It passes false to the token check, and
    /// Parking_GetParkingZonesForMultipleCities relies on this call for the city IDs it fans out
    /// over.
    /// </summary>
    public async Task<ParkingCitiesResponse> Parking_GetParkingCitiesForCountry(string countryID = "3") // Countryd 3 = IRISH
    {
        ParkingCitiesResponse response = new ParkingCitiesResponse();
        RCResponse auth = await CheckAuthenticationTokensAreValid(false);

        if (auth.success == false)
        {
            response.status = auth;
            return response;
        }

        try
        {
            // countryID is concatenated after the base path. With the default, the final segment
            // is "3", and a null ID leaves the path ending in "/".
            var responseTask = await client.GetAsync(ReturnURL($"Parking/Cities/") + countryID);

            if (responseTask.IsSuccessStatusCode)
            {
                var content = await responseTask.Content.ReadAsStringAsync();
                response = JsonConvert.DeserializeObject<ParkingCitiesResponse>(content);

                await GetNewUserTokenFromBadResponse(response.status);
            }
            else
            {
                response.status = FailedToConnectRCResponse(responseTask.StatusCode, true);
            }
        }
        catch (Exception exception)
        {
            response.status = ExceptionFailureResponse(exception);
        }
        return response;
    }

    /// <summary>
    /// Builds one zone list across all cities of country "3". It fetches the city list, requests
    /// each city's zones concurrently, and merges only the successful replies into one response.
    /// </summary>
    public async Task<ParkingZonesResponse> Parking_GetParkingZonesForMultipleCities()
    {
        ParkingZonesResponse response = new ParkingZonesResponse();
        // This is the first of several token checks on this path, because the city call and each
        // per-city call run their own check as well.
        RCResponse auth = await CheckAuthenticationTokensAreValid(false); 

        if (auth.success == false)
        {
            response.status = auth;
            return response;
        }

        // Gets all parking zones accross all available cities
        try
        {
            // The city call's status becomes this method's status and remains so unless an
            // exception occurs while merging.
            var cities = await Parking_GetParkingCitiesForCountry("3");
            response.status = cities.status;

            if (response.status.success)
            {
                // The array length equals the city count, so an empty city list gives zero tasks
                // and a successful response with no zones added.
                var tasks = new Task<ParkingZonesResponse>[cities.cities.Count];

                // All tasks are started in this loop before any is awaited, so the per-city zone
                // requests run at the same time on the shared client.
                for (int i = 0; i < cities.cities.Count; i++)
                {
                    // cityID is converted with ToString. Each call goes through
                    // Parking_GetParkingZonesForCity, with its own token check and error mapping.
                    tasks[i] = Parking_GetParkingZonesForCity(cities.cities[i].cityID.ToString());
                }

                // WhenAll returns results in the same order as the tasks array, so zones are
                // appended in city-list order.
                var results = await Task.WhenAll(tasks);

                foreach (var result in results)
                {
                    try
                    {
                        // A result is merged only if it is non-null, has a non-null and successful
                        // status, and a non-null zone list; anything else is skipped silently. For
                        // example, with three cities where the second request fails, zones from
                        // the first and third are merged and the status stays the cities status.
                        if (result != null)
                        {
                            if (result.status != null)
                            {
                                if (result.status.success)
                                {
                                    if (result.zones != null)
                                    {
                                        // AddRange appends without removing duplicates, so a zone
                                        // returned for two cities would appear twice.
                                        response.zones.AddRange(result.zones);
                                    }
                                }
                            }
                        }
                    }                                                            
                    catch (Exception exception)
                    {
                        // An exception while merging one result replaces the overall status with a
                        // failure but does not stop the loop, so zones merged before and after it
                        // are kept.
                        response.status = ExceptionFailureResponse(exception);
                    }
                }
            }
        }
        catch (Exception exception)
        {
            // Reached if the city call or WhenAll throws. Zones merged up to that point remain in
            // the response.
            response.status = ExceptionFailureResponse(exception);
        }

        return response;
    }

    /// <summary>
    /// Returns the extended zone properties for one city, or the combined list for all cities when
    /// no specific city is given.
    /// </summary>
    public async Task<ParkingZonesResponse> Parking_GetParkingZonesForCity(string cityID)
    {
        ParkingZonesResponse response = new ParkingZonesResponse();
        RCResponse auth = await CheckAuthenticationTokensAreValid(false); 

        if (auth.success == false)
        {
            response.status = auth;
            return response;
        }

        // A null, empty or "0" ID means all cities. This branch runs after this method's own token
        // check, so the aggregate path repeats the check.
        if (String.IsNullOrEmpty(cityID) || cityID == "0")
        {
            return await Parking_GetParkingZonesForMultipleCities();
        }

        try
        {
            // The city ID is appended unchanged after the ExtendedProperties path.
            var responseTask = await client.GetAsync(ReturnURL($"Parking/Zones/ExtendedProperties/") + cityID);

            if (responseTask.IsSuccessStatusCode)
            {
                var content = await responseTask.Content.ReadAsStringAsync();
                response = JsonConvert.DeserializeObject<ParkingZonesResponse>(content);
                await GetNewUserTokenFromBadResponse(response.status);
            }
            else
            {
                response.status = FailedToConnectRCResponse(responseTask.StatusCode, true);
            }
        }                                            
        catch (Exception exception)
        {
            response.status = ExceptionFailureResponse(exception);
        }
        return response;
    }

    /// <summary>
    /// Prices a parking session for a zone and duration with a GET. Both values go into the path.
    /// </summary>
    public async Task<ParkingRateResponse> Parking_GetParkingRate(string zoneID, string duration)
    {
        ParkingRateResponse response = new ParkingRateResponse();
        RCResponse auth = await CheckAuthenticationTokensAreValid();

        if (auth.success == false)
        {
            response.status = auth;
            return response;
        }

        try
        {
            // Both values become path segments separated by "/". For example, zone "12" and
            // duration "60" give ReturnURL("Parking/Rate/") + "12/60".
            var responseTask = await client.GetAsync(ReturnURL($"Parking/Rate/") + zoneID + "/" + duration);

            if (responseTask.IsSuccessStatusCode)
            {
                var content = await responseTask.Content.ReadAsStringAsync();
                response = JsonConvert.DeserializeObject<ParkingRateResponse>(content);               
                await GetNewUserTokenFromBadResponse(response.status);
            }
            else
            {
                response.status = FailedToConnectRCResponse(responseTask.StatusCode, true);
            }
        }                                            
        catch (Exception exception)
        {
            response.status = ExceptionFailureResponse(exception);

        }
        return response;
    }

    /// <summary>
    /// Prices a future session by posting the request model. Unlike most posts here, no user
    /// reference is stamped into it.
    /// </summary>
    public async Task<ParkingRateResponse> Parking_GetParkingRateFuture(ParkingRateFutureRequest model)
    {
        ParkingRateResponse response = new ParkingRateResponse();
        RCResponse auth = await CheckAuthenticationTokensAreValid();

        if (auth.success == false)
        {
            response.status = auth;
            return response;
        }

        try
        {
            // PostAsJsonAsync serialises with System.Text.Json rather than going through
            // JsonString, so attribute settings from the other JSON library do not apply to this
            // body.
            var responseTask = await client.PostAsJsonAsync(ReturnURL($"Parking/Rate/Future"), model);

            if (responseTask.IsSuccessStatusCode)
            {
                var content = await responseTask.Content.ReadAsStringAsync();
                response = JsonConvert.DeserializeObject<ParkingRateResponse>(content);
                await GetNewUserTokenFromBadResponse(response.status);
            }
            else
            {
                response.status = FailedToConnectRCResponse(responseTask.StatusCode, true);
            }
        }                                            
        catch (Exception exception)
        {
            response.status = ExceptionFailureResponse(exception);
        }
        return response;
    }

    /// <summary>
    /// Starts a parking session paid from stored credit. It returns a ParkingPaymentResponse and
    /// runs the token-refresh helper on success.
    /// </summary>
    public async Task<ParkingPaymentResponse> Parking_ParkCustomerStoredCredit(ParkUserStoredCreditRequest model)
    {
        ParkingPaymentResponse response = new ParkingPaymentResponse();
        RCResponse auth = await CheckAuthenticationTokensAreValid();

        if (auth.success == false)
        {
            response.status = auth;
            return response;
        }

        // Set before the try, so a null model throws to the caller instead of being mapped to a
        // status.
        model.userReference = Settings.UserAuthenticationToken;

        try
        {
            var responseTask = await client.PostAsync(ReturnURL($"Park/User/StoredCredit"), JsonString(model));

            if (responseTask.IsSuccessStatusCode)
            {
                var content = await responseTask.Content.ReadAsStringAsync();
                response = JsonConvert.DeserializeObject<ParkingPaymentResponse>(content);
                await GetNewUserTokenFromBadResponse(response.status);
            }
            else
            {
                response.status = FailedToConnectRCResponse(responseTask.StatusCode, true);
            }
        }
        catch (Exception exception)
        {
            response.status = ExceptionFailureResponse(exception);
        }
        return response;
    }

    /// <summary>
    /// Queues a once-off session for a friend's vehicle paid from stored credit. A failed token
    /// check is returned as the result itself.
    /// </summary>
    public async Task<RCResponse> ParkFriendOnceOffQueue_StoredCredit(OnceOffParkFriendQueueStoredCreditRequest model)
    {
        RCResponse response = new RCResponse();
        RCResponse auth = await CheckAuthenticationTokensAreValid();

        if (auth.success == false)
        {
            // Returned as-is, so the caller gets the check's own success flag and message.
            response = auth;
            return response;
        }

        model.userReference = Settings.UserAuthenticationToken;

        try
        {
            // The body is the whole request model with the user reference already written in.
            var responseTask = await client.PostAsync(ReturnURL($"Park/Friend/OnceOff/Queue/StoredCredit"), JsonString(model));

            if (responseTask.IsSuccessStatusCode)
            {
                var content = await responseTask.Content.ReadAsStringAsync();
                response = JsonConvert.DeserializeObject<RCResponse>(content);
                await GetNewUserTokenFromBadResponse(response);
            }
            else
            {
                response = FailedToConnectRCResponse(responseTask.StatusCode, true);
            }
        }
        catch (Exception exception)
        {
            response = ExceptionFailureResponse(exception);
        }
        return response;
    }

    /// <summary>
    /// Same flow as the stored-credit friend queue, but it posts to the stored-card endpoint with
    /// its own request type.
    /// </summary>
    public async Task<RCResponse> ParkFriendOnceOffQueue_StoredCard(OnceOffParkFriendQueueStoredCardRequest model)
    {
        RCResponse response = new RCResponse();
        RCResponse auth = await CheckAuthenticationTokensAreValid();

        if (auth.success == false)
        {
            response = auth;
            return response;
        }

        model.userReference = Settings.UserAuthenticationToken;

        try
        {
            // Only the endpoint and model type differ from the stored-credit variant.
            var responseTask = await client.PostAsync(ReturnURL($"Park/Friend/OnceOff/Queue/StoredCard"), JsonString(model));

            if (responseTask.IsSuccessStatusCode)
            {
                var content = await responseTask.Content.ReadAsStringAsync();
                response = JsonConvert.DeserializeObject<RCResponse>(content);
                await GetNewUserTokenFromBadResponse(response);
            }
            else
            {
                response = FailedToConnectRCResponse(responseTask.StatusCode, true);
            }
        }
        catch (Exception exception)
        {
            response = ExceptionFailureResponse(exception);
        }
        return response;
    }

    /// <summary>
    /// Queues a once-off friend session paid with a new card. It returns a PaymentRequestResult
    /// whose status carries both check and transport failures.
    /// </summary>
    public async Task<PaymentRequestResult> ParkFriendOnceOffQueue_NewCard(OnceOffParkAccountFriendQueueWithNewCard model)
    {
        PaymentRequestResult response = new PaymentRequestResult();
        RCResponse auth = await CheckAuthenticationTokensAreValid();

        if (auth.success == false)
        {
            response.status = auth;
            return response;
        }

        // Set user reference
        model.UserReference = Settings.UserAuthenticationToken;

        try
        {
            // This path sits under Park/Account/Friend, unlike the other friend calls, which use
            // Park/Friend.
            var responseTask = await client.PostAsync(ReturnURL("Park/Account/Friend/OnceOff/Queue/NewCard"), JsonString(model));

            if (responseTask.IsSuccessStatusCode)
            {
                var content = await responseTask.Content.ReadAsStringAsync();
                response = JsonConvert.DeserializeObject<PaymentRequestResult>(content);
                await GetNewUserTokenFromBadResponse(response.status);
            }
            else
            {
                response.status = FailedToConnectRCResponse(responseTask.StatusCode, true);
            }
        }
        catch (Exception exception)
        {
            response.status = ExceptionFailureResponse(exception);
        }
        return response;
    }

    /// <summary>
    /// Pays for the user's own parking with a new card. The user reference lives on the nested
    /// details object, not on the model itself.
    /// </summary>
    public async Task<TopupNewCardResponse> Parking_ParkCustomerNewCard(ParkUserNewCardRequest model)
    {
        TopupNewCardResponse response = new TopupNewCardResponse();
        RCResponse auth = await CheckAuthenticationTokensAreValid();

        if (auth.success == false)
        {
            response.status = auth;
            return response;
        }

        // model.details must be non-null. This line runs outside the try, so a null details object
        // throws to the caller.
        model.details.userReference = Settings.UserAuthenticationToken;
        try
        {
            var responseTask = await client.PostAsync(ReturnURL($"Park/User/NewCard"), JsonString(model));

            if (responseTask.IsSuccessStatusCode)
            {
                var content = await responseTask.Content.ReadAsStringAsync();
                response = JsonConvert.DeserializeObject<TopupNewCardResponse>(content);
                await GetNewUserTokenFromBadResponse(response.status);
            }
            else
            {
                response.status = FailedToConnectRCResponse(responseTask.StatusCode, true);
            }
        }
        catch (Exception exception)
        {
            response.status = ExceptionFailureResponse(exception);
        }

        return response;
    }

    /// <summary>
    /// Pays for the user's own parking with a stored card. Like the new-card variant, it stamps the
    /// nested details object.
    /// </summary>
    public async Task<ParkingPaymentResponse> Parking_ParkCustomerStoredCard(ParkUserStoredCardRequest model)
    {
        ParkingPaymentResponse response = new ParkingPaymentResponse();
        RCResponse auth = await CheckAuthenticationTokensAreValid();

        if (auth.success == false)
        {
            response.status = auth;
            return response;
        }

        // Requires model.details to be set, because a NullReferenceException here is not caught by
        // this method.
        model.details.userReference = Settings.UserAuthenticationToken;
        try
        {
            var responseTask = await client.PostAsync(ReturnURL($"Park/User/StoredCard"), JsonString(model));

            if (responseTask.IsSuccessStatusCode)
            {
                var content = await responseTask.Content.ReadAsStringAsync();
                response = JsonConvert.DeserializeObject<ParkingPaymentResponse>(content);
                await GetNewUserTokenFromBadResponse(response.status);
            }
            else
            {
                response.status = FailedToConnectRCResponse(responseTask.StatusCode, true);
            }
        }
        catch (Exception exception)
        {
            response.status = ExceptionFailureResponse(exception);
        }
        return response;
    }

    /// <summary>
    /// Zone properties for a city, personalised by appending the user token as a second path
    /// segment after the city ID.
    /// </summary>
    public async Task<ParkingZonesResponse> Parking_GetParkingZonesForCityAndUser(string cityID)
    {
        ParkingZonesResponse response = new ParkingZonesResponse();
        RCResponse auth = await CheckAuthenticationTokensAreValid();

        if (auth.success == false)
        {
            response.status = auth;
            return response;
        }

        try
        {
            // The path has two segments. For example, city "5" gives
            // ReturnURL("Parking/Zones/ExtendedProperties/") + "5/" followed by the token.
            var responseTask = await client.GetAsync(ReturnURL($"Parking/Zones/ExtendedProperties/") + cityID + "/" + Settings.UserAuthenticationToken);

            if (responseTask.IsSuccessStatusCode)
            {
                var content = await responseTask.Content.ReadAsStringAsync();
                response = JsonConvert.DeserializeObject<ParkingZonesResponse>(content);
                await GetNewUserTokenFromBadResponse(response.status);
            }
            else
            {
                response.status = FailedToConnectRCResponse(responseTask.StatusCode, true);
            }
        }
        catch (Exception exception)
        {
            response.status = ExceptionFailureResponse(exception);
        }

        return response;
    }
    #endregion

    #region Payment
    /// <summary>
    /// Removes a stored card with a PUT. The card to remove is identified inside RemoveCardRequest.
    /// </summary>
    public async Task<RCResponse> Payment_RemoveCard(RemoveCardRequest model)
    {
        RCResponse response = new RCResponse();
        RCResponse auth = await CheckAuthenticationTokensAreValid();

        if (auth.success == false)
        {
            return response;
        }

        model.userReference = Settings.UserAuthenticationToken;
        try
        {
            // A PUT rather than a DELETE, with the removal described in the serialised body.
            var responseTask = await client.PutAsync(ReturnURL($"Account/StoredCards/RemoveCard"), JsonString(model));

            if (responseTask.IsSuccessStatusCode)
            {
                var content = await responseTask.Content.ReadAsStringAsync();
                response = JsonConvert.DeserializeObject<RCResponse>(content);
                await GetNewUserTokenFromBadResponse(response);
            }
            else
            {
                response = FailedToConnectRCResponse(responseTask.StatusCode, true);
            }
        }
        catch (Exception exception)
        {
            response = ExceptionFailureResponse(exception);
        }
        return response;
    }

    /// <summary>
    /// Lists the user's stored cards with the token as the last path segment.
    /// </summary>
    public async Task<StoredCardsResponse> Payment_GetStoredCards()
    {
        StoredCardsResponse response = new StoredCardsResponse();
        RCResponse auth = await CheckAuthenticationTokensAreValid();

        if (auth.success == false)
        {
            response.status = auth;
            return response;
        }

        try
        {
            var responseTask = await client.GetAsync(ReturnURL($"Account/StoredCards/") + Settings.UserAuthenticationToken);

            if (responseTask.IsSuccessStatusCode)
            {
                var content = await responseTask.Content.ReadAsStringAsync();
                response = JsonConvert.DeserializeObject<StoredCardsResponse>(content);
                await GetNewUserTokenFromBadResponse(response.status);
            }
            else
            {
                response.status = FailedToConnectRCResponse(responseTask.StatusCode, true);
            }
        }
        catch (Exception exception)
        {
            response.status = ExceptionFailureResponse(exception);
        }      
        return response;
    }

    /// <summary>
    /// Stores a new card. Here the token-refresh helper runs on both the parsed and the failure
    /// branch.
    /// </summary>
    public async Task<TopupNewCardResponse> Payment_StoreNewCard(StoredNewCardRequest model)
    {
        TopupNewCardResponse response = new TopupNewCardResponse();
        RCResponse auth = await CheckAuthenticationTokensAreValid();

        if (auth.success == false)
        {
            response.status = auth;
            return response;
        }

        model.userReference = Settings.UserAuthenticationToken;
        try
        {
            var responseTask = await client.PostAsync(ReturnURL($"Account/StoredCards/StoreNewCard"), JsonString(model));

            if (responseTask.IsSuccessStatusCode)
            {
                var content = await responseTask.Content.ReadAsStringAsync();
                // No refresh call sits in this branch because the one after the if/else covers
                // both outcomes.
                response = JsonConvert.DeserializeObject<TopupNewCardResponse>(content);
                
            }
            else
            {
                response.status = FailedToConnectRCResponse(responseTask.StatusCode, true);
            }
            // Placed after the if/else, so it also sees the status built from a non-success HTTP
            // code, not only parsed replies.
            await GetNewUserTokenFromBadResponse(response.status);
        }
        catch (Exception exception)
        {
            response.status = ExceptionFailureResponse(exception);
        }
        return response;
    }
    #endregion

    #region Money/Card Topup functionality
    /// <summary>
    /// Fetches the fixed top-up amounts offered to the user, behind the full token check.
    /// </summary>
    public async Task<TopupAmountsResponse> Topup_GetTopupAmounts()
    {
        TopupAmountsResponse response = new TopupAmountsResponse();
        RCResponse auth = await CheckAuthenticationTokensAreValid();

        if (auth.success == false)
        {
            response.status = auth;
            return response;
        }

        try
        {
            var responseTask = await client.GetAsync(ReturnURL($"Account/TopUp/Amounts"));

            if (responseTask.IsSuccessStatusCode)
            {
                var content = await responseTask.Content.ReadAsStringAsync();
                response = JsonConvert.DeserializeObject<TopupAmountsResponse>(content);
                await GetNewUserTokenFromBadResponse(response.status);
            }
            else
            {
                response.status = FailedToConnectRCResponse(responseTask.StatusCode, true);
            }
        }
        catch (Exception exception)
        {
            response.status = ExceptionFailureResponse(exception);
        }
        return response;
    }

    /// <summary>
    /// Tops up the account with a new card and returns TopupNewCardResponse rather than a bare
    /// RCResponse.
    /// </summary>
    public async Task<TopupNewCardResponse> Topup_TopupNewCard(TopupNewCardRequest model)
    {
        TopupNewCardResponse response = new TopupNewCardResponse();
        RCResponse auth = await CheckAuthenticationTokensAreValid();

        if (auth.success == false)
        {
            response.status = auth;
            return response;
        }

        // Stamped on the model itself. Contrast this with the park calls that use model.details.
        model.userReference = Settings.UserAuthenticationToken;
        try
        {
            var responseTask = await client.PostAsync(ReturnURL($"Account/TopUp/Card/New"), JsonString(model));

            if (responseTask.IsSuccessStatusCode)
            {
                var content = await responseTask.Content.ReadAsStringAsync();
                response = JsonConvert.DeserializeObject<TopupNewCardResponse>(content);
                await GetNewUserTokenFromBadResponse(response.status);
            }
            else
            {
                response.status = FailedToConnectRCResponse(responseTask.StatusCode, true);
            }
        }
        catch (Exception exception) 
        {
            response.status = ExceptionFailureResponse(exception);

        }
        return response;
    }

    /// <summary>
    /// Tops up the account from a stored card. The card details are in the request model.
    /// </summary>
    public async Task<RCResponse> Topup_TopupStoredCard(TopupStoredCardRequest model)
    {
        RCResponse response = new RCResponse();
        RCResponse auth = await CheckAuthenticationTokensAreValid();

        if (auth.success == false)
        {
            return response;
        }

        model.userReference = Settings.UserAuthenticationToken;
        try
        {
            // The stored-card top-up endpoint receives the model with the reference already set.
            var responseTask = await client.PostAsync(ReturnURL($"Account/TopUp/Card/Stored"), JsonString(model));

            if (responseTask.IsSuccessStatusCode)
            {
                var content = await responseTask.Content.ReadAsStringAsync();
                response = JsonConvert.DeserializeObject<RCResponse>(content);
                await GetNewUserTokenFromBadResponse(response);
            }
            else
            {
                response = FailedToConnectRCResponse(responseTask.StatusCode, true);
            }
        }
        catch (Exception exception)
        {
            response = ExceptionFailureResponse(exception);
        }

        return response;
    }

    /// <summary>
    /// Submits a wallet-based top-up. The token-check result is reused as the response variable,
    /// and the parsed reply is not passed to the token-refresh helper.
    /// </summary>
    public async Task<RCResponse> Topup_GooglePayApplePay(Models.GooglePayApplePay.TopupAccountGoogleApplePaymentRequest model)
    {
        RCResponse response = new RCResponse();

        // The token-check result is the starting value of response. A failed check is returned
        // without sending the request.
        response = await CheckAuthenticationTokensAreValid();

        if (response.success == false)
        {
            return response;
        }

        // Stamped after the check succeeds and before the try, so a null model throws to the
        // caller.
        model.userReference = Settings.UserAuthenticationToken;
       
        
        try
        {
            string uriPushEnd = "";
                        
            // The path is fixed to the GooglePay endpoint whatever the wallet type, so wallet
            // differences have to be carried inside the model.
            uriPushEnd = "Account/TopUp/GooglePay";
           
            var responseTask = await client.PostAsync(ReturnURL(uriPushEnd), JsonString(model));

            if (responseTask.IsSuccessStatusCode)
            {
                var content = await responseTask.Content.ReadAsStringAsync();
                // The parsed reply replaces the token-check result that response held until now.
                response = JsonConvert.DeserializeObject<RCResponse>(content);
            }
            else
            {
                response = FailedToConnectRCResponse(responseTask.StatusCode, true);
            }
        }
        catch (Exception exception)
        {
            response = ExceptionFailureResponse(exception);
        }        
        return response;
    }
    #endregion

    #region Transaction History
    /// <summary>
    /// Fetches transactions between the dates held in the model, posted as JSON with the user
    /// reference added.
    /// </summary>
    public async Task<TransactionsResponse> Transactions_GetCustomerTransactions(TransactionHistoryRequest model)
    {
        TransactionsResponse response = new TransactionsResponse();
        RCResponse auth = await CheckAuthenticationTokensAreValid();

        if (auth.success == false)
        {
            response.status = auth;
            return response;
        }

        model.userReference = Settings.UserAuthenticationToken;
        try
        {
            // POST rather than GET, so the date range travels in the body instead of the URL.
            var responseTask = await client.PostAsync(ReturnURL($"History/Transactions/BetweenDates"), JsonString(model));

            if (responseTask.IsSuccessStatusCode)
            {
                var content = await responseTask.Content.ReadAsStringAsync();
                response = JsonConvert.DeserializeObject<TransactionsResponse>(content);
                await GetNewUserTokenFromBadResponse(response.status);
            }
            else
            {
                response.status = FailedToConnectRCResponse(responseTask.StatusCode, true);
            }
        }
        catch (Exception exception)
        {
            response.status = ExceptionFailureResponse(exception);
        }

        return response;
    }

    /// <summary>
    /// Asks the server to email a parking statement for the range in the model. The result is just
    /// an RCResponse.
    /// </summary>
    public async Task<RCResponse> Transactions_SendTransactionStatement(TransactionStatementRequest model)
    {
        RCResponse response = new RCResponse();
        RCResponse auth = await CheckAuthenticationTokensAreValid();

        if (auth.success == false)
        {
            return response;
        }

        model.userReference = Settings.UserAuthenticationToken;
        try
        {
            // The request only triggers the email, and no statement content comes back in the
            // reply.
            var responseTask = await client.PostAsync(ReturnURL($"History/Transactions/Parking/EmailStatement"), JsonString(model));

            if (responseTask.IsSuccessStatusCode)
            {
                var content = await responseTask.Content.ReadAsStringAsync();
                response = JsonConvert.DeserializeObject<RCResponse>(content);
                await GetNewUserTokenFromBadResponse(response);
            }
            else
            {
                response = FailedToConnectRCResponse(responseTask.StatusCode, true);
            }
        }
        catch (Exception exception)
        {
            response = ExceptionFailureResponse(exception);
        }
        return response;
    }
    #endregion

    #region Additional Vehicle

    /// <summary>
    /// Lists the user's additional vehicles, keyed by the token in the path.
    /// </summary>
    public async Task<AdditionalVehicleListResponse> AdditionalVehicle_List()
    {
        AdditionalVehicleListResponse response = new AdditionalVehicleListResponse();
        RCResponse auth = await CheckAuthenticationTokensAreValid();

        if (auth.success == false)
        {
            response.status = auth;
            return response;
        }

        try
        {
            var responseTask = await client.GetAsync(ReturnURL($"Park/Friend/List/") + Settings.UserAuthenticationToken);

            if (responseTask.IsSuccessStatusCode)
            {
                var content = await responseTask.Content.ReadAsStringAsync();
                response = JsonConvert.DeserializeObject<AdditionalVehicleListResponse>(content);
                await GetNewUserTokenFromBadResponse(response.status);
            }
            else
            {
                response.status = FailedToConnectRCResponse(responseTask.StatusCode, true);
            }
        }                                            
        catch (Exception exception)
        {
            response.status = ExceptionFailureResponse(exception);
        }
        return response;
    }

    /// <summary>
    /// Adds an additional vehicle. As with storing a new card, the token-refresh helper runs on
    /// both branches.
    /// </summary>
    public async Task<AddVehicleResponse> AdditionalVehicle_Add(AddVehicleRequest model)
    {
        AddVehicleResponse response = new AddVehicleResponse();
        RCResponse auth = await CheckAuthenticationTokensAreValid();

        if (auth.success == false)
        {
            response.status = auth;
            return response;
        }

        model.userReference = Settings.UserAuthenticationToken;
        try
        {
            var responseTask = await client.PostAsync(ReturnURL($"Park/Friend/Add"), JsonString(model));

            if (responseTask.IsSuccessStatusCode)
            {
                var content = await responseTask.Content.ReadAsStringAsync();
                response = JsonConvert.DeserializeObject<AddVehicleResponse>(content);
            }
            else
            {
                response.status = FailedToConnectRCResponse(responseTask.StatusCode, true);
            }
            // After the if/else, so a status built from a failed HTTP code also reaches the
            // helper.
            await GetNewUserTokenFromBadResponse(response.status);
        }                                            
        catch (Exception exception)
        {
            response.status = ExceptionFailureResponse(exception);
        }

        return response;
    }

    /// <summary>
    /// Edits an additional vehicle with a PUT to the friend edit endpoint.
    /// </summary>
    public async Task<RCResponse> AdditionalVehicle_Edit(EditVehicleRequest model)
    {
        RCResponse response = new RCResponse();
        RCResponse auth = await CheckAuthenticationTokensAreValid();

        if (auth.success == false)
        {
            return response;
        }

        model.userReference = Settings.UserAuthenticationToken;
        try
        {
            // PUT of the whole EditVehicleRequest, including the freshly stamped user reference.
            var responseTask = await client.PutAsync(ReturnURL($"Park/Friend/Edit"), JsonString(model));

            if (responseTask.IsSuccessStatusCode)
            {
                var content = await responseTask.Content.ReadAsStringAsync();
                response = JsonConvert.DeserializeObject<RCResponse>(content);
                await GetNewUserTokenFromBadResponse(response);
            }
            else
            {
                response = FailedToConnectRCResponse(responseTask.StatusCode, true);
            }
        }
        catch (Exception exception)
        {
            response = ExceptionFailureResponse(exception);
        }
        return response;
    }

    /// <summary>
    /// Removes an additional vehicle. This is also a PUT, with the vehicle identified in the body.
    /// </summary>
    public async Task<RCResponse> AdditionalVehicle_Remove(RemoveVehicleRequest model)
    {
        RCResponse response = new RCResponse();
        RCResponse auth = await CheckAuthenticationTokensAreValid();

        if (auth.success == false)
        {
            return response;
        }

        model.userReference = Settings.UserAuthenticationToken;
        try
        {
            var responseTask = await client.PutAsync(ReturnURL($"Park/Friend/Remove"), JsonString(model));

            if (responseTask.IsSuccessStatusCode)
            {
                var content = await responseTask.Content.ReadAsStringAsync();
                response = JsonConvert.DeserializeObject<RCResponse>(content);
                await GetNewUserTokenFromBadResponse(response);
            }
            else
            {
                response = FailedToConnectRCResponse(responseTask.StatusCode, true);
            }
        }
        catch (Exception exception)
        {
            response = ExceptionFailureResponse(exception);
        }
        return response;
    }

    /// <summary>
    /// Lists the additional vehicles that are currently parked, with the token as the final path
    /// segment.
    /// </summary>
    public async Task<AdditionalVehicleParkedResponse> AdditionalVehicle_Parked_List()
    {
        AdditionalVehicleParkedResponse response = new AdditionalVehicleParkedResponse();
        RCResponse auth = await CheckAuthenticationTokensAreValid();

        if (auth.success == false)
        {
            response.status = auth;
            return response;
        }

        try
        {
            var responseTask = await client.GetAsync(ReturnURL($"Park/Friend/List/ParkedFriends/") + Settings.UserAuthenticationToken);

            if (responseTask.IsSuccessStatusCode)
            {
                var content = await responseTask.Content.ReadAsStringAsync();
                response = JsonConvert.DeserializeObject<AdditionalVehicleParkedResponse>(content);
                await GetNewUserTokenFromBadResponse(response.status);
            }
            else
            {
                response.status = FailedToConnectRCResponse(responseTask.StatusCode, true);
            }
        }                                            
        catch (Exception exception)
        {
            response.status = ExceptionFailureResponse(exception);
        }
        return response;
    }

    /// <summary>
    /// Parks an additional vehicle on stored credit, with the reference on the top-level model.
    /// </summary>
    public async Task<RCResponse> AdditionalVehicle_Park_StoredCredit(ParkAdditionalVehicleRequest model)
    {
        RCResponse response = new RCResponse();
        RCResponse auth = await CheckAuthenticationTokensAreValid();

        if (auth.success == false)
        {
            return response;
        }

        model.userReference = Settings.UserAuthenticationToken;
        try
        {
            var responseTask = await client.PostAsync(ReturnURL($"Park/Friend/StoredCredit"), JsonString(model));

            if (responseTask.IsSuccessStatusCode)
            {
                var content = await responseTask.Content.ReadAsStringAsync();
                response = JsonConvert.DeserializeObject<RCResponse>(content);
                await GetNewUserTokenFromBadResponse(response);
            }
            else
            {
                response = FailedToConnectRCResponse(responseTask.StatusCode, true);
            }
        }
        catch (Exception exception)
        {
            response = ExceptionFailureResponse(exception);
        }
        return response;
    }

    /// <summary>
    /// Parks an additional vehicle with a stored card. The user reference goes on the nested
    /// details object.
    /// </summary>
    public async Task<RCResponse> AdditionalVehicle_Park_StoredCard(ParkAdditionalVehicleStoredCardRequest model)
    {
        RCResponse response = new RCResponse();
        RCResponse auth = await CheckAuthenticationTokensAreValid();

        if (auth.success == false)
        {
            return response;
        }

        // model.details must be set before calling, because this line is outside the try.
        model.details.userReference = Settings.UserAuthenticationToken;
        try
        {
            var responseTask = await client.PostAsync(ReturnURL($"Park/Friend/StoredCard"), JsonString(model));

            if (responseTask.IsSuccessStatusCode)
            {
                var content = await responseTask.Content.ReadAsStringAsync();
                response = JsonConvert.DeserializeObject<RCResponse>(content);
                await GetNewUserTokenFromBadResponse(response);
            }
            else
            {
                response = FailedToConnectRCResponse(responseTask.StatusCode, true);
            }
        }
        catch (Exception exception)
        {
            response = ExceptionFailureResponse(exception);
        }
        return response;
    }

    /// <summary>
    /// Parks an additional vehicle with a new card and returns TopupNewCardResponse, stamping the
    /// nested details object.
    /// </summary>
    public async Task<TopupNewCardResponse> AdditionalVehicle_Park_NewCard(ParkAdditionalVehicleNewCardRequest model)
    {
        TopupNewCardResponse response = new TopupNewCardResponse();
        RCResponse auth = await CheckAuthenticationTokensAreValid();

        if (auth.success == false)
        {
            response.status = auth;
            return response;
        }

        model.details.userReference = Settings.UserAuthenticationToken;
        try
        {
            var responseTask = await client.PostAsync(ReturnURL($"Park/Friend/NewCard"), JsonString(model));

            if (responseTask.IsSuccessStatusCode)
            {
                var content = await responseTask.Content.ReadAsStringAsync();
                response = JsonConvert.DeserializeObject<TopupNewCardResponse>(content);
                await GetNewUserTokenFromBadResponse(response.status);
            }
            else
            {
                response.status = FailedToConnectRCResponse(responseTask.StatusCode, true);
            }
        }
        catch (Exception exception)
        {
            response.status = ExceptionFailureResponse(exception);
        }
        return response;
    }
    #endregion

    #region Push Notifications

    /// <summary>
    /// Registers the device's push token with the server under the current user reference.
    /// </summary>
    public async Task<RCResponse> PushNotification_SendTokenToServer(PushTokenRequest model)
    {
        RCResponse response = new RCResponse();
        RCResponse auth = await CheckAuthenticationTokensAreValid();

        if (auth.success == false)
        {
            return response;
        }

        model.userReference = Settings.UserAuthenticationToken;
        try
        {
            // Posted under the Manage/User/Account path, separate from the Account update
            // endpoints.
            var responseTask = await client.PostAsync(ReturnURL($"Manage/User/Account/Token/Add"), JsonString(model));

            if (responseTask.IsSuccessStatusCode)
            {
                var content = await responseTask.Content.ReadAsStringAsync();
                response = JsonConvert.DeserializeObject<RCResponse>(content);
                await GetNewUserTokenFromBadResponse(response);
            }
            else
            {
                response = FailedToConnectRCResponse(responseTask.StatusCode, true);
            }
        }                                            
        catch (Exception exception)
        {
            response = ExceptionFailureResponse(exception);
        }

        return response;                       
    }

    #endregion

    #region Account Unsubscribe submitted for processing
    /// <summary>
    /// Submits an unsubscribe request. The parsed reply is returned without calling the
    /// token-refresh helper.
    /// </summary>
    public async Task<RCResponse> User_Account_UnsubscribeRequest(UnsubscribeUserRequest model)
    {
        RCResponse response = new RCResponse();

        RCResponse auth = await CheckAuthenticationTokensAreValid();

        if (auth.success == false)
        {
            return response;
        }

        model.userReference = Settings.UserAuthenticationToken;

        try
        {
            // POST of the UnsubscribeUserRequest with the current user reference written in.
            var responseTask = await client.PostAsync(ReturnURL($"Account/Unsubscribe/User"), JsonString(model));

            if (responseTask.IsSuccessStatusCode)
            {
                var content = await responseTask.Content.ReadAsStringAsync();
                response = JsonConvert.DeserializeObject<RCResponse>(content);
            }
            else
            {
                response = FailedToConnectRCResponse(responseTask.StatusCode, true);
            }
        }
        catch (Exception exception)
        {
            response = ExceptionFailureResponse(exception);
        }
        return response;
    }
    #endregion

    #region Announcements

    /// <summary>
    /// Lists announcements for the user. The parsed status is not passed to the token-refresh
    /// helper.
    /// </summary>
    public async Task<AnnouncementListResponse> Announcements_GetAnnouncements()
    {
        AnnouncementListResponse response = new AnnouncementListResponse();

        RCResponse auth = await CheckAuthenticationTokensAreValid();

        if (auth.success == false)
        {
            response.status = auth;
            return response;
        }

        try
        {
            // Token appended as the final segment, so announcements are requested per user.
            var responseTask = await client.GetAsync(ReturnURL($"Announcement/List/") + Settings.UserAuthenticationToken);

            if (responseTask.IsSuccessStatusCode)
            {
                var content = await responseTask.Content.ReadAsStringAsync();
                response = JsonConvert.DeserializeObject<AnnouncementListResponse>(content);
            }
            else
            {
                response.status = FailedToConnectRCResponse(responseTask.StatusCode, true);
            }
        }
        catch (Exception exception)
        {
            response.status = ExceptionFailureResponse(exception);
        }
        
        return response;
    }

    /// <summary>
    /// Records that an announcement was opened by posting the model with the user reference.
    /// </summary>
    public async Task<RCResponse> Announcements_Opened(AnnouncementOpened model)
    {
        RCResponse response = new RCResponse();

        RCResponse auth = await CheckAuthenticationTokensAreValid();

        if (auth.success == false)
        {
            return response;
        }

        model.userReference = Settings.UserAuthenticationToken;

        try
        {
            var responseTask = await client.PostAsync(ReturnURL($"Announcement/Opened"), JsonString(model));

            if (responseTask.IsSuccessStatusCode)
            {
                var content = await responseTask.Content.ReadAsStringAsync();
                response = JsonConvert.DeserializeObject<RCResponse>(content);
            }
            else
            {
                response = FailedToConnectRCResponse(responseTask.StatusCode, true);
            }
        }
        catch (Exception exception)
        {
            response = ExceptionFailureResponse(exception);
        }
        return response;
    }
    #endregion

    #region Accessible Sensor
    /// <summary>
    /// Loads the extended properties of one zone. It passes false to the token check, and on a
    /// failed check it returns the fresh response without the check's status.
    /// </summary>
    public async Task<ParkingZoneResponse> Parking_GetZoneInformationForSpecificZone(string zoneID)
    {
        ParkingZoneResponse response = new ParkingZoneResponse();
        RCResponse auth = await CheckAuthenticationTokensAreValid(false);

        if (auth.success == false)
        {
            return response;
        }

        try
        {
            // Singular "Zone" path, with the zone ID appended, distinct from the plural city-wide
            // zone endpoint.
            var responseTask = await client.GetAsync(ReturnURL($"Parking/Zone/ExtendedProperties/") + zoneID);

            if (responseTask.IsSuccessStatusCode)
            {
                var content = await responseTask.Content.ReadAsStringAsync();
                response = JsonConvert.DeserializeObject<ParkingZoneResponse>(content);
            }
            else
            {
                response.status = FailedToConnectRCResponse(responseTask.StatusCode, true);
            }
        }
        catch (Exception exception)
        {
            response.status = ExceptionFailureResponse(exception);
        }
        return response;
    }

    /// <summary>
    /// Records that the loading-bay list was viewed. An exception is mapped with the custom message
    /// passed to ExceptionFailureResponse.
    /// </summary>
    public async Task<RCResponse> RegisterLoadingBayListViewed(LoadingBayViewRequest model)
    {
        RCResponse response = new RCResponse();
        RCResponse auth = await CheckAuthenticationTokensAreValid();

        if (auth.success == false)
        {
            return response;
        }

        model.userReference = Settings.UserAuthenticationToken;

        try
        {
            var responseTask = await client.PostAsync(ReturnURL($"Sensor/LoadingBay/RegisterView"), JsonString(model));

            if (responseTask.IsSuccessStatusCode)
            {
                var content = await responseTask.Content.ReadAsStringAsync();
                response = JsonConvert.DeserializeObject<RCResponse>(content);
            }
            else
            {
                response = FailedToConnectRCResponse(responseTask.StatusCode, true);
            }
        }
        catch (Exception exception)
        {
            // The second argument supplies the message text for this failure, in place of whatever
            // the single-argument form produces.
            response = ExceptionFailureResponse(exception, "Message was not marked as viewed.");
        }
        return response;
    }

    /// <summary>
    /// Bus-bay counterpart of the loading-bay view call. It has the same body stamping and the same
    /// custom exception message.
    /// </summary>
    public async Task<RCResponse> RegisterBusBayListViewed(BusBayViewRequest model)
    {
        RCResponse response = new RCResponse();
        RCResponse auth = await CheckAuthenticationTokensAreValid();

        if (auth.success == false)
        {
            return response;
        }

        model.userReference = Settings.UserAuthenticationToken;

        try
        {
            var responseTask = await client.PostAsync(ReturnURL($"Sensor/BusBay/RegisterView"), JsonString(model));

            if (responseTask.IsSuccessStatusCode)
            {
                var content = await responseTask.Content.ReadAsStringAsync();
                response = JsonConvert.DeserializeObject<RCResponse>(content);
            }
            else
            {
                response = FailedToConnectRCResponse(responseTask.StatusCode, true);
            }
        }
        catch (Exception exception)
        {
            response = ExceptionFailureResponse(exception, "Message was not marked as viewed.");
        }
        return response;
    }

    /// <summary>
    /// Loads sensor location data for a city and stores both the serialised reply and the local
    /// time of the fetch in Settings.
    /// </summary>
    public async Task<SensorLocationDataResponse> Sensor_LocationDataForCity(string cityID)
    {
        SensorLocationDataResponse response = new SensorLocationDataResponse();

        RCResponse auth = await CheckAuthenticationTokensAreValid(false);

        if (auth.success == false)
        {
            return response;
        }

        try
        {
            var responseTask = await client.GetAsync(ReturnURL($"Sensor/Location/Data/") + cityID);

            if (responseTask.IsSuccessStatusCode)
            {
                var content = await responseTask.Content.ReadAsStringAsync();
                response = JsonConvert.DeserializeObject<SensorLocationDataResponse>(content);
                // Written on any success status code, even if the body reports failure, so readers
                // of LastFullSensorResponse should check its status.
                Settings.LastFullSensorResponse = JsonConvert.SerializeObject(response);
                // Stored in local time via DateTime.Now, unlike the accessible-area timestamp
                // below, which is stored in UTC. Comparing one with the other would mix time
                // bases.
                Settings.LastDateTimeCheckOnSensors = DateTime.Now;
            }
            else
            {
                response.status = FailedToConnectRCResponse(responseTask.StatusCode, true);
            }
        }
        catch (Exception exception)
        {
            response.status = ExceptionFailureResponse(exception);
        }
        return response;
    }

    /// <summary>
    /// Shared by the parking, EV, loading-bay and bus-bay area lists. The caller's endpoint is sent
    /// through ReturnURL unchanged, and no user segment is added.
    /// </summary>
    private async Task<SensorAreaGroupResponse> Sensor_Generic_Area_List(string endpoint)
    {
        SensorAreaGroupResponse response = new SensorAreaGroupResponse();
        // Passes false to the token check, like the other sensor lookups, and returns the check's
        // status on failure.
        RCResponse auth = await CheckAuthenticationTokensAreValid(false);

        if (auth.success == false)
        {
            response.status = auth;
            return response;
        }

        try
        {
            var responseTask = await client.GetAsync(ReturnURL(endpoint));

            if (responseTask.IsSuccessStatusCode)
            {
                var content = await responseTask.Content.ReadAsStringAsync();
                response = JsonConvert.DeserializeObject<SensorAreaGroupResponse>(content);
            }
            else
            {
                response.status = FailedToConnectRCResponse(responseTask.StatusCode, true);
            }
        }
        catch (Exception exception)
        {
            response.status = ExceptionFailureResponse(exception);
        }
        return response;
    }

    /// <summary>
    /// Only the endpoint path differs between these wrappers, so any change to the generic method
    /// affects all four.
    /// </summary>
    public async Task<SensorAreaGroupResponse> Sensor_Parking_Area_List()
    {
        return await Sensor_Generic_Area_List("SpacefinderSensors/Sensor/Areas/Parking");
    }

    public async Task<SensorAreaGroupResponse> Sensor_EVCharging_Area_List()
    {
        return await Sensor_Generic_Area_List("SpacefinderSensors/Sensor/Areas/EV");
    }

    public async Task<SensorAreaGroupResponse> Sensor_LoadingBay_Area_List()
    {
        return await Sensor_Generic_Area_List("SpacefinderSensors/Sensor/Areas/LoadingBay");
    }

    public async Task<SensorAreaGroupResponse> Sensor_BusBay_Area_List()
    {
        return await Sensor_Generic_Area_List("SpacefinderSensors/Sensor/Areas/BusBay");
    }

    /// <summary>
    /// The only cached lookup in the class. A stored copy younger than ten minutes is returned
    /// without any request, otherwise the list is fetched and the copy and a UTC timestamp are
    /// saved.
    /// </summary>
    public async Task<SensorAreaGroupResponse> Sensor_Accessible_Area_List()
    {
        // Check if there is a recent stored copy
        SensorAreaGroupResponse storedAreaResult = IsThereAStoredCopyOfSensorAreaGroupResponse(10);
        // The cache is used only when the stored reply was itself successful and holds at least
        // one area, so an empty or failed stored list causes a fresh fetch.
        if (storedAreaResult.status.success && storedAreaResult.areaList.Count > 0)
        {
            // If yes return the stored value
            return storedAreaResult;
        }

        RCResponse auth = await CheckAuthenticationTokensAreValid(false);

        if (auth.success == false)
        {
            // On a failed token check the stale or empty result is returned, and its status is not
            // the token-check result.
            return storedAreaResult;
        }

        try
        {
            // A fixed path with no user segment, so one cached copy serves any user on the device.
            var responseTask = await client.GetAsync(ReturnURL($"SpacefinderSensors/Sensor/Areas/Accessible"));

            if (responseTask.IsSuccessStatusCode)
            {
                var content = await responseTask.Content.ReadAsStringAsync();
                storedAreaResult = JsonConvert.DeserializeObject<SensorAreaGroupResponse>(content);
                // Saved on any success status code, even if the body reports failure. The
                // success-and-non-empty test above keeps such a copy from being served later.
                Settings.LastSensorAreaList = JsonConvert.SerializeObject(storedAreaResult);
                // Stored as UTC, which matches the UTC "now" used by
                // IsThereAStoredCopyOfSensorAreaGroupResponse, so the ten-minute window compares
                // like with like.
                Settings.LastSensorAreaListChecked = DateTime.Now.ToUniversalTime();
            }
            else
            {
                // On a failed HTTP code, only the status of whatever object storedAreaResult held
                // is replaced; nothing is written to Settings.
                storedAreaResult.status = FailedToConnectRCResponse(responseTask.StatusCode, true);
            }
        }
        catch (Exception exception)
        {
            storedAreaResult.status = ExceptionFailureResponse(exception);
        }
        return storedAreaResult;
    }

    /// <summary>
    /// Returns the stored area list when its timestamp falls within the last withinNMin minutes and
    /// the stored text is non-empty. Otherwise it clears both settings and returns an unsuccessful,
    /// empty result.
    /// </summary>
    private SensorAreaGroupResponse IsThereAStoredCopyOfSensorAreaGroupResponse(int withinNMin)
    {
        DateTime checkDateTime = Settings.LastSensorAreaListChecked;
        DateTime checkAgainstNow = DateTime.Now;
        // Converted to UTC to match the UTC value saved by Sensor_Accessible_Area_List.
        checkAgainstNow = checkAgainstNow.ToUniversalTime();

        // Inclusive bound. With withinNMin 10, a copy saved at 10:00 UTC is used at 10:07 (10:00
        // >= 09:57) and again at exactly 10:10, but not at 10:11 (10:00 < 10:01).
        if (checkDateTime >= checkAgainstNow.AddMinutes(-withinNMin) && !String.IsNullOrEmpty(Settings.LastSensorAreaList))
        {
            return Settings.DeserializeAndReturnSensorAreaResponse();
        }
        else
        {
            // Clearing here means a stale copy is never reused, even if the next fetch fails.
            Settings.LastSensorAreaList = String.Empty;
            // MinValue lies before any window start, so the next check also finds no usable copy
            // until a new fetch stores a timestamp.
            Settings.LastSensorAreaListChecked = DateTime.MinValue;
            // This is a new failed RCResponse with an empty list, which is what lets
            // Sensor_Accessible_Area_List go on to fetch.
            return new SensorAreaGroupResponse(new RCResponse(false), new List<SensorArea>());
        }
    }

        /// <summary>
        /// Asks whether the user may view loading-bay sensors and saves the answer in
        /// Settings.HasLoadingBayViewPermission.
        /// </summary>
        public async Task<RCResponse> CheckSensorLoadingBayPermission()
        {
            RCResponse response = new RCResponse();
            RCResponse auth = await CheckAuthenticationTokensAreValid();

            if (auth.success == false)
            {
                // On a failed check, the check's result is returned and the stored permission flag
                // is left unchanged.
                response = auth;
                return response;
            }

            try
            {
                var responseTask = await client.GetAsync(ReturnURL($"Sensor/LoadingBay/Permission/") + Settings.UserAuthenticationToken);

                if (responseTask.IsSuccessStatusCode)
                {
                    var content = await responseTask.Content.ReadAsStringAsync();
                    response = JsonConvert.DeserializeObject<RCResponse>(content);
                    // Only a parsed reply updates the flag. HTTP or exception failures leave the
                    // previous stored value in place.
                    Settings.HasLoadingBayViewPermission = response.success;
                    await GetNewUserTokenFromBadResponse(response);
                }
                else
                {
                    response = FailedToConnectRCResponse(responseTask.StatusCode, true);
                }
            }
            catch (Exception exception)
            {
                response = ExceptionFailureResponse(exception);
            }
            return response;
        }

        /// <summary>
        /// Bus-bay counterpart of the loading-bay permission check, storing its answer in
        /// Settings.HasBusBayViewPermission.
        /// </summary>
        public async Task<RCResponse> CheckSensorBusBayPermission()
        {
            RCResponse response = new RCResponse();
            RCResponse auth = await CheckAuthenticationTokensAreValid();

            if (auth.success == false)
            {
                response = auth;
                return response;
            }

            try
            {
                var responseTask = await client.GetAsync(ReturnURL($"Sensor/BusBay/Permission/") + Settings.UserAuthenticationToken);

                if (responseTask.IsSuccessStatusCode)
                {
                    var content = await responseTask.Content.ReadAsStringAsync();
                    response = JsonConvert.DeserializeObject<RCResponse>(content);
                    // Written before the refresh helper runs, so the flag reflects the reply
                    // exactly as parsed.
                    Settings.HasBusBayViewPermission = response.success;
                    await GetNewUserTokenFromBadResponse(response);
                }
                else
                {
                    response = FailedToConnectRCResponse(responseTask.StatusCode, true);
                }
            }
            catch (Exception exception)
            {
                response = ExceptionFailureResponse(exception);
            }
            return response;
        }

    /// <summary>
    /// Loads the accessible sensor list for a city and stores the serialised reply in
    /// Settings.LastSensorResponse.
    /// </summary>
    public async Task<SensorLocationDataResponse> Sensor_Accessible_List(string cityID)
    {
        SensorLocationDataResponse response = new SensorLocationDataResponse();

        RCResponse auth = await CheckAuthenticationTokensAreValid(false);

        if (auth.success == false)
        {
            response.status = auth;
            return response;
        }

        try
        {
            var responseTask = await client.GetAsync(ReturnURL($"Sensor/Accessible/List/") + cityID);

            if (responseTask.IsSuccessStatusCode)
            {
                var content = await responseTask.Content.ReadAsStringAsync();
                response = JsonConvert.DeserializeObject<SensorLocationDataResponse>(content);
                // A different setting from LastFullSensorResponse in Sensor_LocationDataForCity,
                // so the two city lookups do not overwrite each other.
                Settings.LastSensorResponse = JsonConvert.SerializeObject(response);
            }
            else
            {
                response.status = FailedToConnectRCResponse(responseTask.StatusCode, true);
            }
        }
        catch (Exception exception)
        {
            response.status = ExceptionFailureResponse(exception);
        }
        return response;
    }

    
    #endregion

    #region Useful Content

    /// <summary>
    /// Loads the About page content, passing false to the token check and skipping the refresh
    /// helper.
    /// </summary>
    public async Task<InformationContentResponse> PageContent_About()
    {
        InformationContentResponse response = new InformationContentResponse();

        RCResponse auth = await CheckAuthenticationTokensAreValid(false);

        if (auth.success == false)
        {
            response.status = auth;
            return response;
        }

        try
        {
            // This endpoint returns content, while the terms and privacy calls below hit URL
            // endpoints, yet all three parse into InformationContentResponse.
            var responseTask = await client.GetAsync(ReturnURL($"SpacefinderSensors/About/Content"));

            if (responseTask.IsSuccessStatusCode)
            {
                var content = await responseTask.Content.ReadAsStringAsync();
                response = JsonConvert.DeserializeObject<InformationContentResponse>(content);
            }
            else
            {
                response.status = FailedToConnectRCResponse(responseTask.StatusCode, true);
            }
        }
        catch (Exception exception)
        {
            response.status = ExceptionFailureResponse(exception);
        }
        return response;
    }

    /// <summary>
    /// Loads the terms page reference into InformationContentResponse behind the false token check.
    /// </summary>
    public async Task<InformationContentResponse> PageContent_Terms()
    {
        InformationContentResponse response = new InformationContentResponse();

        RCResponse auth = await CheckAuthenticationTokensAreValid(false);

        if (auth.success == false)
        {
            response.status = auth;
            return response;
        }

        try
        {
            var responseTask = await client.GetAsync(ReturnURL($"SpacefinderSensors/TermsAndConditions/URL"));

            if (responseTask.IsSuccessStatusCode)
            {
                var content = await responseTask.Content.ReadAsStringAsync();
                response = JsonConvert.DeserializeObject<InformationContentResponse>(content);
            }
            else
            {
                response.status = FailedToConnectRCResponse(responseTask.StatusCode, true);
            }
        }
        catch (Exception exception)
        {
            response.status = ExceptionFailureResponse(exception);
        }
        return response;
    }

    /// <summary>
    /// Loads the privacy policy reference, following the same shape as the terms call.
    /// </summary>
    public async Task<InformationContentResponse> PageContent_Privacy()
    {
        InformationContentResponse response = new InformationContentResponse();

        RCResponse auth = await CheckAuthenticationTokensAreValid(false);

        if (auth.success == false)
        {
            response.status = auth;
            return response;
        }

        try
        {
            var responseTask = await client.GetAsync(ReturnURL($"SpacefinderSensors/PrivacyPolicy/URL"));

            if (responseTask.IsSuccessStatusCode)
            {
                var content = await responseTask.Content.ReadAsStringAsync();
                response = JsonConvert.DeserializeObject<InformationContentResponse>(content);
            }
            else
            {
                response.status = FailedToConnectRCResponse(responseTask.StatusCode, true);
            }
        }
        catch (Exception exception)
        {
            response.status = ExceptionFailureResponse(exception);
        }
        return response;
    }

        /// <summary>
        /// Lists the permit types, passing false to the token check and sending no user segment.
        /// </summary>
        public async Task<PermitTypeResponse> Parking_Permit_Types()
        {
            PermitTypeResponse response = new PermitTypeResponse();

            RCResponse auth = await CheckAuthenticationTokensAreValid(false);

            if (auth.success == false)
            {
                response.status = auth;
                return response;
            }

            try
            {
                var responseTask = await client.GetAsync(ReturnURL($"ParkingPermit/PermitTypes"));

                if (responseTask.IsSuccessStatusCode)
                {
                    var content = await responseTask.Content.ReadAsStringAsync();
                    response = JsonConvert.DeserializeObject<PermitTypeResponse>(content);
                }
                else
                {
                    response.status = FailedToConnectRCResponse(responseTask.StatusCode, true);
                }
            }
            catch (Exception exception)
            {
                response.status = ExceptionFailureResponse(exception);
            }
            return response;
        }

        /// <summary>
        /// Lists the permit purchase options, which are the same for every user because no token is
        /// sent.
        /// </summary>
        public async Task<PermitPurchaseOptionResponse> Parking_Permit_PermitPurchaseOptions()
        {
            PermitPurchaseOptionResponse response = new PermitPurchaseOptionResponse();

            RCResponse auth = await CheckAuthenticationTokensAreValid(false);

            if (auth.success == false)
            {
                response.status = auth;
                return response;
            }

            try
            {
                var responseTask = await client.GetAsync(ReturnURL($"ParkingPermit/PurchaseOptions"));

                if (responseTask.IsSuccessStatusCode)
                {
                    var content = await responseTask.Content.ReadAsStringAsync();
                    response = JsonConvert.DeserializeObject<PermitPurchaseOptionResponse>(content);
                }
                else
                {
                    response.status = FailedToConnectRCResponse(responseTask.StatusCode, true);
                }
            }
            catch (Exception exception)
            {
                response.status = ExceptionFailureResponse(exception);
            }
            return response;
        }

	/// <summary>
	/// Validates a VRN for a permit. The full token check runs, but the model is posted without any
	/// user reference stamped in.
	/// </summary>
	public async Task<PermitVRNValidateResponse> Parking_Permit_ValidateVrn(PermitVRNValidateRequest model)
        {
            PermitVRNValidateResponse response = new PermitVRNValidateResponse();

            RCResponse auth = await CheckAuthenticationTokensAreValid();

            if (auth.success == false)
            {
                response.status = auth;
                return response;
            }

            try
            {
                // The caller's model is serialised exactly as supplied, since nothing is added to
                // it here.
                var responseTask = await client.PostAsync(ReturnURL($"ParkingPermit/ValidateVRN"),JsonString(model));

                if (responseTask.IsSuccessStatusCode)
                {
                    var content = await responseTask.Content.ReadAsStringAsync();
                    response = JsonConvert.DeserializeObject<PermitVRNValidateResponse>(content);
                }
                else
                {
                    response.status = FailedToConnectRCResponse(responseTask.StatusCode, true);
                }
            }
            catch (Exception exception)
            {
                response.status = ExceptionFailureResponse(exception);
            }

            return response;
        }

        /// <summary>
        /// Lists the permits the user has bought, keyed by the token in the path.
        /// </summary>
        public async Task<PermitPurchasedListResponse> Parking_Permit_GetPurchasedPermits()
        {
            PermitPurchasedListResponse response = new PermitPurchasedListResponse();

            RCResponse auth = await CheckAuthenticationTokensAreValid();

            if (auth.success == false)
            {
                response.status = auth;
                return response;
            }

            try
            {
                var responseTask = await client.GetAsync(ReturnURL($"ParkingPermit/PurchasedPermits/") + Settings.UserAuthenticationToken);

                if (responseTask.IsSuccessStatusCode)
                {
                    var content = await responseTask.Content.ReadAsStringAsync();
                    response = JsonConvert.DeserializeObject<PermitPurchasedListResponse>(content);
                }
                else
                {
                    response.status = FailedToConnectRCResponse(responseTask.StatusCode, true);
                }
            }
            catch (Exception exception)
            {
                response.status = ExceptionFailureResponse(exception);
            }
            return response;
        }

        /// <summary>
        /// Pays for a permit with a new card. The user reference goes on the nested permit object.
        /// </summary>
        public async Task<TopupNewCardResponse> Parking_Permit_PayNewCard(PermitPayNewCardRequest model)
        {
            TopupNewCardResponse response = new TopupNewCardResponse();
            RCResponse auth = await CheckAuthenticationTokensAreValid();

            if (auth.success == false)
            {
                response.status = auth;
                return response;
            }

            // model.permit must be non-null. This line is outside the try, so a null permit throws
            // to the caller.
            model.permit.userReference = Settings.UserAuthenticationToken;
            try
            {
                var responseTask = await client.PostAsync(ReturnURL($"ParkingPermit/Pay/NewCard"), JsonString(model));

                if (responseTask.IsSuccessStatusCode)
                {
                    var content = await responseTask.Content.ReadAsStringAsync();
                    response = JsonConvert.DeserializeObject<TopupNewCardResponse>(content);
                }
                else
                {
                    response.status = FailedToConnectRCResponse(responseTask.StatusCode, true);
                }
            }
            catch (Exception exception)
            {
                response.status = ExceptionFailureResponse(exception);
            }

            return response;
        }

        /// <summary>
        /// Pays for a permit with a stored card, stamping the nested permit object in the same way.
        /// </summary>
        public async Task<RCResponse> Parking_Permit_PayStoredCard(PermitPayStoredCardRequest model)
        {
            RCResponse response = new RCResponse();
            RCResponse auth = await CheckAuthenticationTokensAreValid();

            if (auth.success == false)
            {
                return response;
            }

            model.permit.userReference = Settings.UserAuthenticationToken;
            try
            {
                var responseTask = await client.PostAsync(ReturnURL($"ParkingPermit/Pay/StoredCard"), JsonString(model));

                if (responseTask.IsSuccessStatusCode)
                {
                    var content = await responseTask.Content.ReadAsStringAsync();
                    response = JsonConvert.DeserializeObject<RCResponse>(content);
                }
                else
                {
                    response = FailedToConnectRCResponse(responseTask.StatusCode, true);
                }
            }
            catch (Exception exception)
            {
                response = ExceptionFailureResponse(exception);
            }
            return response;
        }

        /// <summary>
        /// Pays for a permit from stored credit. Like the other permit payments, it requires
        /// model.permit to be set.
        /// </summary>
        public async Task<RCResponse> Parking_Permit_PayStoredCredit(PermitPayStoredCreditRequest model)
        {
            RCResponse response = new RCResponse();
            RCResponse auth = await CheckAuthenticationTokensAreValid();

            if (auth.success == false)
            {
                return response;
            }

            model.permit.userReference = Settings.UserAuthenticationToken;
            try
            {
                var responseTask = await client.PostAsync(ReturnURL($"ParkingPermit/Pay/StoredCredit"), JsonString(model));

                if (responseTask.IsSuccessStatusCode)
                {
                    var content = await responseTask.Content.ReadAsStringAsync();
                    response = JsonConvert.DeserializeObject<RCResponse>(content);
                }
                else
                {
                    response = FailedToConnectRCResponse(responseTask.StatusCode, true);
                }
            }
            catch (Exception exception)
            {
                response = ExceptionFailureResponse(exception);
            }
            return response;
        }

        #endregion

        #region Important Notice
        /// <summary>
        /// Lists important notices, adding the user token to the path only when one exists, and
        /// hands the parsed list to Settings.
        /// </summary>
        public async Task<ImportantNoticeResponse> ImportantNoticeList()
        {
            ImportantNoticeResponse response = new ImportantNoticeResponse();

            // Passes false to the token check, so notices can be fetched without a signed-in user.
            RCResponse auth = await CheckAuthenticationTokensAreValid(false);

            if (auth.success == false)
            {
                response.status = auth;
                return response;
            }

            try
            {
                string appendToUrl = "";
                if (!String.IsNullOrEmpty(Settings.UserAuthenticationToken))
                {
                    // For example, a token "abc" gives ReturnURL("ImportantNotice/List") + "/abc",
                    // while an empty token requests the bare list path with no trailing slash.
                    appendToUrl = "/" + Settings.UserAuthenticationToken;
                }

                var responseTask = await client.GetAsync(ReturnURL($"ImportantNotice/List") + appendToUrl);

                if (responseTask.IsSuccessStatusCode)
                {
                    var content = await responseTask.Content.ReadAsStringAsync();
                    response = JsonConvert.DeserializeObject<ImportantNoticeResponse>(content);
                    // Called for any parsed reply, whatever its status. What it keeps is decided
                    // inside SetListImportantNoticesToView.
                    Settings.SetListImportantNoticesToView(response);
                }
                else
                {
                    response.status = FailedToConnectRCResponse(responseTask.StatusCode, true);
                }
            }
            catch (Exception exception)
            {
                response.status = ExceptionFailureResponse(exception);
            }
            return response;
        }

        /// <summary>
        /// Records that a notice was viewed. Exceptions are mapped with the same custom message
        /// used by the bay view calls.
        /// </summary>
        public async Task<RCResponse> ImportantNoticeViewed(Models.ImportantNoticeViewed model)
        {
            RCResponse response = new RCResponse();

            RCResponse auth = await CheckAuthenticationTokensAreValid();

            if (auth.success == false)
            {
                return response;
            }

            model.userReference = Settings.UserAuthenticationToken;

            try
            {
                var responseTask = await client.PostAsync(ReturnURL($"ImportantNotice/Viewed"), JsonString(model));

                if (responseTask.IsSuccessStatusCode)
                {
                    var content = await responseTask.Content.ReadAsStringAsync();
                    response = JsonConvert.DeserializeObject<RCResponse>(content);

                }
                else
                {
                    response = FailedToConnectRCResponse(responseTask.StatusCode, true);
                }
            }
            catch (Exception exception)
            {
                response = ExceptionFailureResponse(exception, "Message was not marked as viewed.");
            }
            return response;
        }
        #endregion

        #region App Control
        /// <summary>
        /// Loads the app control settings. It uses a placeholder path segment when nobody is signed
        /// in and caches only successful replies.
        /// </summary>
        public async Task<AppControlSettingsResponse> AppControlSettings(bool requireUserToBeLoggedIn = true)
        {
            AppControlSettingsResponse response = new AppControlSettingsResponse();
            // The caller's flag is forwarded as checkUserTokenExpiry, so passing false lets this
            // run before login.
            RCResponse auth = await CheckAuthenticationTokensAreValid(requireUserToBeLoggedIn);

            if (auth.success == false)
            {
                response.status = auth;
                return response;
            }

            try
            {
                HttpResponseMessage responseTask;

                if (String.IsNullOrEmpty(Settings.UserAuthenticationToken))
                {
                    // With no user token, the literal "_NA_LoginRegister_" is sent as the last
                    // segment in place of a token.
                    responseTask = await client.GetAsync(ReturnURL($"Account/AppControls/") + "_NA_LoginRegister_");
                }
                else
                {
                    responseTask = await client.GetAsync(ReturnURL($"Account/AppControls/") + Settings.UserAuthenticationToken);
                }

                if (responseTask.IsSuccessStatusCode)
                {
                    var content = await responseTask.Content.ReadAsStringAsync();
                    response = JsonConvert.DeserializeObject<AppControlSettingsResponse>(content);
                    // Cached only when the parsed status succeeds, so a failed reply never
                    // replaces an earlier good copy.
                    if (response.status.success)
                    {
                        Settings.LastAppControlSettingsResponse = JsonConvert.SerializeObject(response);
                    }

                    // Runs for both successful and unsuccessful parsed statuses, after the caching
                    // decision.
                    await GetNewUserTokenFromBadResponse(response.status);
                }
                else
                {
                    response.status = FailedToConnectRCResponse(responseTask.StatusCode, true);
                }
            }
            catch (Exception exception)
            {
                response.status = ExceptionFailureResponse(exception);
            }
            return response;
        }
        #endregion

        #region Reservation

        #region Get Products
        
        /// <summary>
        /// Loads the details of one reservation area by its integer ID, passing false to the token
        /// check.
        /// </summary>
        public async Task<AreaDetailsResponse> Reservation_GetAreaDetailsForArea(int areaID)
        {
            AreaDetailsResponse response = new AreaDetailsResponse();
            RCResponse auth = await CheckAuthenticationTokensAreValid(false);

            if (auth.success == false)
            {
                // On a failed check, the fresh AreaDetailsResponse is returned without the check's
                // status.
                return response;
            }

            try
            {
                // The int is turned into its decimal text, so area 42 becomes the segment "42".
                var responseTask = await client.GetAsync(ReturnURL($"Reservation/Area/Details/") + areaID.ToString());

                if (responseTask.IsSuccessStatusCode)
                {
                    var content = await responseTask.Content.ReadAsStringAsync();
                    response = JsonConvert.DeserializeObject<AreaDetailsResponse>(content);
                }
                else
                {
                    response.status = FailedToConnectRCResponse(responseTask.StatusCode, true);
                }
            }
            catch (Exception exception)
            {
                response.status = ExceptionFailureResponse(exception);
            }
            return response;
        }
        
        /// <summary>
        /// Lists the reservation products for an area, using the same shape as the area details
        /// call.
        /// </summary>
        public async Task<ProductsResponse> Reservation_GetProductsForArea(int areaID)
        {
            ProductsResponse response = new ProductsResponse();
            RCResponse auth = await CheckAuthenticationTokensAreValid(false);

            if (auth.success == false)
            {
                return response;
            }

            try
            {
                var responseTask = await client.GetAsync(ReturnURL($"Reservation/Products/") + areaID.ToString());

                if (responseTask.IsSuccessStatusCode)
                {
                    var content = await responseTask.Content.ReadAsStringAsync();
                    response = JsonConvert.DeserializeObject<ProductsResponse>(content);
                }
                else
                {
                    response.status = FailedToConnectRCResponse(responseTask.StatusCode, true);
                }
            }
            catch (Exception exception)
            {
                response.status = ExceptionFailureResponse(exception);
            }

            return response;
        }
        #endregion

                
        /// <summary>
        /// Validates a list of product selections by posting the whole list as the JSON body.
        /// </summary>
        public async Task<ProductSelectionResponse> Reservation_ValidateProductSelection(List<ProductSelection> model)
        {
            ProductSelectionResponse response = new ProductSelectionResponse();
            RCResponse auth = await CheckAuthenticationTokensAreValid(false);

            if (auth.success == false)
            {
                return response;
            }

            try
            {
                // No user reference is stamped because the body is a bare list, not a model with
                // that field.
                var responseTask = await client.PostAsync(ReturnURL($"Reservation/Products/Select"), JsonString(model));

                if (responseTask.IsSuccessStatusCode)
                {
                    var content = await responseTask.Content.ReadAsStringAsync();
                    response = JsonConvert.DeserializeObject<ProductSelectionResponse>(content);
                }
                else
                {
                    response.status = FailedToConnectRCResponse(responseTask.StatusCode, true);
                }
            }
            catch (Exception exception)
            {
                response.status = ExceptionFailureResponse(exception);
            }

            return response;
        }

        /// <summary>
        /// Confirms a product selection with a POST. No user reference is added to the model here.
        /// </summary>
        public async Task<ConfirmSelectionResponse> Reservation_ConfirmProductSelection(ReservationConfirm model)
        {
            ConfirmSelectionResponse response = new ConfirmSelectionResponse();
            RCResponse auth = await CheckAuthenticationTokensAreValid(false);

            if (auth.success == false)
            {
                return response;
            }

            try
            {
                var responseTask = await client.PostAsync(ReturnURL($"Reservation/Products/Confirm"), JsonString(model));

                if (responseTask.IsSuccessStatusCode)
                {
                    var content = await responseTask.Content.ReadAsStringAsync();
                    response = JsonConvert.DeserializeObject<ConfirmSelectionResponse>(content);
                }
                else
                {
                    response.status = FailedToConnectRCResponse(responseTask.StatusCode, true);
                }
            }
            catch (Exception exception)
            {
                response.status = ExceptionFailureResponse(exception);
            }

            return response;
        }

        /// <summary>
        /// Pays for a reservation with a new card, behind the full token check and with the
        /// reference on the model.
        /// </summary>
        public async Task<ReservationPaymentNewCardResponse> Reservation_Payment_NewCard(ReservationPaymentNewCardRequest model)
        {
            ReservationPaymentNewCardResponse response = new ReservationPaymentNewCardResponse();
            RCResponse auth = await CheckAuthenticationTokensAreValid();

            if (auth.success == false)
            {
                return response;
            }

            // Outside the try, so a null model throws rather than producing a status.
            model.userReference = Settings.UserAuthenticationToken;
            try
            {
                var responseTask = await client.PostAsync(ReturnURL($"Reservation/Products/Payment/NewCard"), JsonString(model));

                if (responseTask.IsSuccessStatusCode)
                {
                    var content = await responseTask.Content.ReadAsStringAsync();
                    response = JsonConvert.DeserializeObject<ReservationPaymentNewCardResponse>(content);
                }
                else
                {
                    response.status = FailedToConnectRCResponse(responseTask.StatusCode, true);
                }
            }
            catch (Exception exception)
            {
                response.status = ExceptionFailureResponse(exception);
            }
            return response;
        }

        /// <summary>
        /// Pays for a reservation with a stored card and returns the parsed RCResponse.
        /// </summary>
        public async Task<RCResponse> Reservation_Payment_StoredCard(ReservationPaymentStoredCardRequest model)
        {
            RCResponse response = new RCResponse();
            RCResponse auth = await CheckAuthenticationTokensAreValid();

            if (auth.success == false)
            {
                return response;
            }

            model.userReference = Settings.UserAuthenticationToken;
            try
            {
                var responseTask = await client.PostAsync(ReturnURL($"Reservation/Products/Payment/StoredCard"), JsonString(model));

                if (responseTask.IsSuccessStatusCode)
                {
                    var content = await responseTask.Content.ReadAsStringAsync();
                    response = JsonConvert.DeserializeObject<RCResponse>(content);
                }
                else
                {
                    response = FailedToConnectRCResponse(responseTask.StatusCode, true);
                }
            }
            catch (Exception exception)
            {
                response = ExceptionFailureResponse(exception);
            }
            return response;

        }

        /// <summary>
        /// Pays for a reservation from stored credit, following the stored-card variant apart from
        /// the endpoint.
        /// </summary>
        public async Task<RCResponse> Reservation_Payment_StoredCredit(ReservationPaymentStoredCreditRequest model)
        {
            RCResponse response = new RCResponse();
            RCResponse auth = await CheckAuthenticationTokensAreValid();

            if (auth.success == false)
            {
                return response;
            }

            model.userReference = Settings.UserAuthenticationToken;
            try
            {
                var responseTask = await client.PostAsync(ReturnURL($"Reservation/Products/Payment/StoredCredit"), JsonString(model));

                if (responseTask.IsSuccessStatusCode)
                {
                    var content = await responseTask.Content.ReadAsStringAsync();
                    response = JsonConvert.DeserializeObject<RCResponse>(content);
                }
                else
                {
                    response = FailedToConnectRCResponse(responseTask.StatusCode, true);
                }
            }
            catch (Exception exception)
            {
                response = ExceptionFailureResponse(exception);
            }
            return response;
        }

        /// <summary>
        /// Lists the reservation areas payable by stored credit, posting the model with the user
        /// reference.
        /// </summary>
        public async Task<StoredCreditReservationAreasResponse> Reservation_StoredCreditAreaList(ReservationStoredCreditAreaListRequest model)
        {
            StoredCreditReservationAreasResponse response = new StoredCreditReservationAreasResponse();
            RCResponse auth = await CheckAuthenticationTokensAreValid();

            if (auth.success == false)
            {
                return response;
            }

            model.userReference = Settings.UserAuthenticationToken;

            try
            {
                // POST rather than GET, so the filter criteria travel in the model body.
                var responseTask = await client.PostAsync(ReturnURL($"Reservation/Products/List/StoredCreditAreas"), JsonString(model));

                if (responseTask.IsSuccessStatusCode)
                {
                    var content = await responseTask.Content.ReadAsStringAsync();
                    response = JsonConvert.DeserializeObject<StoredCreditReservationAreasResponse>(content);
                }
                else
                {
                    response.status = FailedToConnectRCResponse(responseTask.StatusCode, true);
                }
            }
            catch (Exception exception)
            {
                response.status = ExceptionFailureResponse(exception);
            }

          
            return response;
        }
        
        /// <summary>
        /// Gets an overview of the user's completed reservations, keyed by token in the path.
        /// </summary>
        public async Task<CompletedReservationsResponse> Reservations_GetCompletedReservationsOverview()
        {
            CompletedReservationsResponse response = new CompletedReservationsResponse();
            RCResponse auth = await CheckAuthenticationTokensAreValid();

            if (auth.success == false)
            {
                return response;
            }

            try
            {
                var responseTask = await client.GetAsync(ReturnURL($"Reservation/Completed/Overview/") + Settings.UserAuthenticationToken);

                if (responseTask.IsSuccessStatusCode)
                {
                    var content = await responseTask.Content.ReadAsStringAsync();
                    response = JsonConvert.DeserializeObject<CompletedReservationsResponse>(content);
                }
                else
                {
                    response.status = FailedToConnectRCResponse(responseTask.StatusCode, true);
                }
            }
            catch (Exception exception)
            {
                response.status = ExceptionFailureResponse(exception);
            }
            return response;
        }

        /// <summary>
        /// Lists the reservation currency types behind the false token check, without a user
        /// segment.
        /// </summary>
        public async Task<CurrencyTypesResponse> Reservations_GetReservationCurrencyTypes()
        {
            CurrencyTypesResponse response = new CurrencyTypesResponse();
            RCResponse auth = await CheckAuthenticationTokensAreValid(false);

            if (auth.success == false)
            {
                return response;
            }

            try
            {
                var responseTask = await client.GetAsync(ReturnURL($"Reservation/CurrencyTypes"));

                if (responseTask.IsSuccessStatusCode)
                {
                    var content = await responseTask.Content.ReadAsStringAsync();
                    response = JsonConvert.DeserializeObject<CurrencyTypesResponse>(content);
                }
                else
                {
                    response.status = FailedToConnectRCResponse(responseTask.StatusCode, true);
                }
            }
            catch (Exception exception)
            {
                response.status = ExceptionFailureResponse(exception);
            }
            return response;
        }

        /// <summary>
        /// Loads area coordinates for a provider and stores the serialised reply in
        /// Settings.LastFullReservationResponse.
        /// </summary>
        public async Task<AreaCoordinatesResponse> Reservation_GetAreaCoordinatesForProvider(int providerID = 0)
        {
            AreaCoordinatesResponse response = new AreaCoordinatesResponse();
            RCResponse auth = await CheckAuthenticationTokensAreValid(false);

            if (auth.success == false)
            {
                return response;
            }

            try
            {
                // With the default providerID of 0, the final segment is "0".
                var responseTask = await client.GetAsync(ReturnURL($"Reservation/Areas/Coordinates/") + providerID.ToString());

                if (responseTask.IsSuccessStatusCode)
                {
                    var content = await responseTask.Content.ReadAsStringAsync();
                    response = JsonConvert.DeserializeObject<AreaCoordinatesResponse>(content);
                    // Saved on any success status code, whatever the body reports.
                    Settings.LastFullReservationResponse = JsonConvert.SerializeObject(response);
                }
                else
                {
                    response.status = FailedToConnectRCResponse(responseTask.StatusCode, true);
                }
            }
            catch (Exception exception)
            {
                response.status = ExceptionFailureResponse(exception);
            }

            return response;
        }

        #endregion

        #region Tolling

        /// <summary>
        /// Lists the user's toll tags, keyed by the token in the path.
        /// </summary>
        public async Task<TollTagsResponse> Tolling_GetUserTollTags()
        {
            TollTagsResponse response = new TollTagsResponse();
            RCResponse auth = await CheckAuthenticationTokensAreValid();

            if (auth.success == false)
            {
                return response;
            }

            try
            {
                var responseTask = await client.GetAsync(ReturnURL($"User/TollTags/") + Settings.UserAuthenticationToken);

                if (responseTask.IsSuccessStatusCode)
                {
                    var content = await responseTask.Content.ReadAsStringAsync();
                    response = JsonConvert.DeserializeObject<TollTagsResponse>(content);
                }
                else
                {
                    response.status = FailedToConnectRCResponse(responseTask.StatusCode, true);
                }
            }
            catch (Exception exception)
            {
                response.status = ExceptionFailureResponse(exception);
            }

            return response;
        }
        /// <summary>
        /// Updates toll tag details with a PUT of the stamped model.
        /// </summary>
        public async Task<RCResponse> Tolling_UpdateTollTag(UpdateTollTagRequest model)
        {
            RCResponse response = new RCResponse();
            RCResponse auth = await CheckAuthenticationTokensAreValid();

            if (auth.success == false)
            {
                return response;
            }

            model.userReference = Settings.UserAuthenticationToken;
            try
            {
                // This path is User/Update, not under the TollTags prefix used by the other tag
                // calls.
                var responseTask = await client.PutAsync(ReturnURL($"User/Update/TollTagDetails"), JsonString(model));

                if (responseTask.IsSuccessStatusCode)
                {
                    var content = await responseTask.Content.ReadAsStringAsync();
                    response = JsonConvert.DeserializeObject<RCResponse>(content);
                }
                else
                {
                    response = FailedToConnectRCResponse(responseTask.StatusCode, true);
                }
            }
            catch (Exception exception)
            {
                response = ExceptionFailureResponse(exception);
            }
            return response;
        }

        /// <summary>
        /// Lists the vehicle classes used for tolling, passing false to the token check.
        /// </summary>
        public async Task<TollingVehicleTypesResponse> Tolling_GetVehicleTypes()
        {
            TollingVehicleTypesResponse response = new TollingVehicleTypesResponse();
            RCResponse auth = await CheckAuthenticationTokensAreValid(false);

            if (auth.success == false)
            {
                return response;
            }

            try
            {
                var responseTask = await client.GetAsync(ReturnURL($"Tolling/VehicleClasses"));

                if (responseTask.IsSuccessStatusCode)
                {
                    var content = await responseTask.Content.ReadAsStringAsync();
                    response = JsonConvert.DeserializeObject<TollingVehicleTypesResponse>(content);
                }
                else
                {
                    response.status = FailedToConnectRCResponse(responseTask.StatusCode, true);
                }
            }
            catch (Exception exception)
            {
                response.status = ExceptionFailureResponse(exception);
            }
            return response;
        }

        /// <summary>
        /// Activates a toll tag by posting the model with the user reference added.
        /// </summary>
        public async Task<RCResponse> Tolling_ActivateTollTag(ActivateTollTagRequest model)
        {
            RCResponse response = new RCResponse();
            RCResponse auth = await CheckAuthenticationTokensAreValid();

            if (auth.success == false)
            {
                return response;
            }

            model.userReference = Settings.UserAuthenticationToken;
            try
            {
                var responseTask = await client.PostAsync(ReturnURL($"User/Activate/TollTag"), JsonString(model));

                if (responseTask.IsSuccessStatusCode)
                {
                    var content = await responseTask.Content.ReadAsStringAsync();
                    response = JsonConvert.DeserializeObject<RCResponse>(content);
                }
                else
                {
                    response = FailedToConnectRCResponse(responseTask.StatusCode, true);
                }
            }
            catch (Exception exception)
            {
                response = ExceptionFailureResponse(exception);
            }

            return response;
        }


        /// <summary>
        /// Lists the items available to order, behind the false token check and without a user
        /// segment.
        /// </summary>
        public async Task<OrderItemsResponse> Tolling_GetOrderItems()
        {

            OrderItemsResponse response = new OrderItemsResponse();
            RCResponse auth = await CheckAuthenticationTokensAreValid(false); 

            if (auth.success == false)
            {
                return response;
            }

            try
            {
                var responseTask = await client.GetAsync(ReturnURL($"Account/Order/ItemsAvailable"));

                if (responseTask.IsSuccessStatusCode)
                {
                    var content = await responseTask.Content.ReadAsStringAsync();
                    response = JsonConvert.DeserializeObject<OrderItemsResponse>(content);
                   
                }
                else
                {
                    response.status = FailedToConnectRCResponse(responseTask.StatusCode, true);
                }
            }
            catch (Exception exception)
            {
                response.status = ExceptionFailureResponse(exception);
            }
            return response;
        }

        /// <summary>
        /// Pays for ordered items from account credit, with the stamped model posted as JSON.
        /// </summary>
        public async Task<RCResponse> Tolling_OrderItemPayment(OrderItemRequest model)
        {
            RCResponse response = new RCResponse();
            RCResponse auth = await CheckAuthenticationTokensAreValid();

            if (auth.success == false)
            {
                return response;
            }
            model.userReference = Settings.UserAuthenticationToken;
            try
            {
                var responseTask = await client.PostAsync(ReturnURL($"Account/Order/Items/AccountCredit"), JsonString(model));

                if (responseTask.IsSuccessStatusCode)
                {
                    var content = await responseTask.Content.ReadAsStringAsync();
                    response = JsonConvert.DeserializeObject<RCResponse>(content);
                    
                }
                else
                {
                    response = FailedToConnectRCResponse(responseTask.StatusCode, true);
                }
            }
            catch (Exception exception)
            {
                response = ExceptionFailureResponse(exception);
            }
            return response;
        }

        /// <summary>
        /// Lists the toll account types, passing false to the token check.
        /// </summary>
        public async Task<TollingAccountTypesResponse> Tolling_GetAccountTypes()
        {
            TollingAccountTypesResponse response = new TollingAccountTypesResponse();
            RCResponse auth = await CheckAuthenticationTokensAreValid(false);

            if (auth.success == false)
            {
                return response;
            }

            try
            {
                var responseTask = await client.GetAsync(ReturnURL($"User/TollTags/AccountTypes"));

                if (responseTask.IsSuccessStatusCode)
                {
                    var content = await responseTask.Content.ReadAsStringAsync();
                    response = JsonConvert.DeserializeObject<TollingAccountTypesResponse>(content);
                }
                else
                {
                    response.status = FailedToConnectRCResponse(responseTask.StatusCode, true);
                }
            }
            catch (Exception exception)
            {
                response.status = ExceptionFailureResponse(exception);
            }
            return response;
        }

        /// <summary>
        /// Loads the toll tag order terms into the same TermsAndConditionsResponse type as
        /// registration, but behind the false token check.
        /// </summary>
        public async Task<TermsAndConditionsResponse> Tolling_GetTermsAndConditions()
        {
            TermsAndConditionsResponse response = new TermsAndConditionsResponse();
            RCResponse auth = await CheckAuthenticationTokensAreValid(false);

            if (auth.success == false)
            {
                return response;
            }

            try
            {
                var responseTask = await client.GetAsync(ReturnURL($"User/TollTags/Order/TermsAndConditions"));

                if (responseTask.IsSuccessStatusCode)
                {
                    var content = await responseTask.Content.ReadAsStringAsync();
                    response = JsonConvert.DeserializeObject<TermsAndConditionsResponse>(content);
                }
                else
                {
                    response.status = FailedToConnectRCResponse(responseTask.StatusCode, true);
                }
            }
            catch (Exception exception)
            {
                response.status = ExceptionFailureResponse(exception);
            }
            return response;
        }
        /// <summary>
        /// Pays for a toll tag order with a new card. The reference goes on the top-level model,
        /// unlike the permit and park new-card calls.
        /// </summary>
        public async Task<TopupNewCardResponse> Tolling_OrderTag_PayNewCard(OrderTollTagPayNewCardRequest model)
        {
            TopupNewCardResponse response = new TopupNewCardResponse();

            RCResponse auth = await CheckAuthenticationTokensAreValid();
            if (auth.success == false)
            {
                return response;
            }
            model.userReference = Settings.UserAuthenticationToken;

            try
            {
                var responseTask = await client.PostAsync(ReturnURL($"User/TollTags/Order/NewCard"), JsonString(model));

                if (responseTask.IsSuccessStatusCode)
                {
                    var content = await responseTask.Content.ReadAsStringAsync();
                    response = JsonConvert.DeserializeObject<TopupNewCardResponse>(content);
                }
                else
                {
                    response.status = FailedToConnectRCResponse(responseTask.StatusCode, true);
                }
            }
            catch (Exception exception)
            {
                response.status = ExceptionFailureResponse(exception);
            }
            return response;
        }

        /// <summary>
        /// Pays for a toll tag order with a stored card, posting the stamped model.
        /// </summary>
        public async Task<RCResponse> Tolling_OrderTag_PayStoredCard(OrderTollTagPayStoredCard model)
        {
            RCResponse response = new RCResponse();

            RCResponse auth = await CheckAuthenticationTokensAreValid();
            if (auth.success == false)
            {
                return response;
            }
            model.userReference = Settings.UserAuthenticationToken;

            try
            {
                var responseTask = await client.PostAsync(ReturnURL($"User/TollTags/Order/StoredCard"), JsonString(model));

                if (responseTask.IsSuccessStatusCode)
                {
                    var content = await responseTask.Content.ReadAsStringAsync();
                    response = JsonConvert.DeserializeObject<RCResponse>(content);
                }
                else
                {
                    response = FailedToConnectRCResponse(responseTask.StatusCode, true);
                }
            }
            catch (Exception exception)
            {
                response = ExceptionFailureResponse(exception);
            }
            return response;
        }

        /// <summary>
        /// Pays for a toll tag order from stored credit, with the same shape as the stored-card
        /// variant.
        /// </summary>
        public async Task<RCResponse> Tolling_OrderTag_PayStoredCredit(OrderTollTagPayStoredCredit model)
        {
            RCResponse response = new RCResponse();

            RCResponse auth = await CheckAuthenticationTokensAreValid();
            if (auth.success == false)
            {
                return response;
            }
            model.userReference = Settings.UserAuthenticationToken;

            try
            {
                var responseTask = await client.PostAsync(ReturnURL($"User/TollTags/Order/StoredCredit"), JsonString(model));

                if (responseTask.IsSuccessStatusCode)
                {
                    var content = await responseTask.Content.ReadAsStringAsync();
                    response = JsonConvert.DeserializeObject<RCResponse>(content);
                }
                else
                {
                    response = FailedToConnectRCResponse(responseTask.StatusCode, true);
                }
            }
            catch (Exception exception)
            {
                response = ExceptionFailureResponse(exception);
            }
            return response;
        }

        /// <summary>
        /// Lists off-street parking locations behind the false token check, with no user segment.
        /// </summary>
        public async Task<OffStreetLocationDataResponse> OffStreet_ParkingLocations()
        {
            OffStreetLocationDataResponse response = new OffStreetLocationDataResponse();

            RCResponse auth = await CheckAuthenticationTokensAreValid(false);
            if (auth.success == false)
            {
                return response;
            }

            try
            {
                var responseTask = await client.GetAsync(ReturnURL($"OffStreetParking/Location/Information"));

                if (responseTask.IsSuccessStatusCode)
                {
                    var content = await responseTask.Content.ReadAsStringAsync();
                    response = JsonConvert.DeserializeObject<OffStreetLocationDataResponse>(content);
                }
                else
                {
                    response.status = FailedToConnectRCResponse(responseTask.StatusCode, true);
                }
            }
            catch (Exception exception)
            {
                response.status = ExceptionFailureResponse(exception);
            }
            return response;
        }


        /// <summary>
        /// Reactivates an access tag with a PUT. It shares AccessTagRequest with the deactivate and
        /// add calls.
        /// </summary>
        public async Task<RCResponse> Tolling_ReactivateAccessTag(AccessTagRequest model)
        {
            RCResponse response = new RCResponse();
            RCResponse auth = await CheckAuthenticationTokensAreValid();

            if (auth.success == false)
            {
                return response;
            }

            model.userReference = Settings.UserAuthenticationToken;
            try
            {
                // Reactivate and deactivate use PUT, while adding a tag uses POST.
                var responseTask = await client.PutAsync(ReturnURL($"User/AccessTag/Activate"), JsonString(model));

                if (responseTask.IsSuccessStatusCode)
                {
                    var content = await responseTask.Content.ReadAsStringAsync();
                    response = JsonConvert.DeserializeObject<RCResponse>(content);
                }
                else
                {
                    response = FailedToConnectRCResponse(responseTask.StatusCode, true);
                }
            }
            catch (Exception exception)
            {
                response = ExceptionFailureResponse(exception);

            }
            return response;
        }

        /// <summary>
        /// Deactivates an access tag with a PUT of the stamped model.
        /// </summary>
        public async Task<RCResponse> Tolling_DeactivateAccessTag(AccessTagRequest model)
        {
            RCResponse response = new RCResponse();
            RCResponse auth = await CheckAuthenticationTokensAreValid();

            if (auth.success == false)
            {
                return response;
            }

            model.userReference = Settings.UserAuthenticationToken;
            try
            {
                var responseTask = await client.PutAsync(ReturnURL($"User/AccessTag/Deactivate"), JsonString(model));

                if (responseTask.IsSuccessStatusCode)
                {
                    var content = await responseTask.Content.ReadAsStringAsync();
                    response = JsonConvert.DeserializeObject<RCResponse>(content);
                }
                else
                {
                    response = FailedToConnectRCResponse(responseTask.StatusCode, true);
                }
            }
            catch (Exception exception)
            {
                response = ExceptionFailureResponse(exception);
            }
            return response;
        }

        /// <summary>
        /// Adds an access tag with a POST of the stamped model.
        /// </summary>
        public async Task<RCResponse> Tolling_AddAccessTag(AccessTagRequest model)
        {
            RCResponse response = new RCResponse();
            RCResponse auth = await CheckAuthenticationTokensAreValid();

            if (auth.success == false)
            {
                return response;
            }

            model.userReference = Settings.UserAuthenticationToken;
            try
            {
                var responseTask = await client.PostAsync(ReturnURL($"User/AccessTag/Add"), JsonString(model));

                if (responseTask.IsSuccessStatusCode)
                {
                    var content = await responseTask.Content.ReadAsStringAsync();
                    response = JsonConvert.DeserializeObject<RCResponse>(content);
                }
                else
                {
                    response = FailedToConnectRCResponse(responseTask.StatusCode, true);
                }
            }
            catch (Exception exception)
            {
                response = ExceptionFailureResponse(exception);
            }
            return response;
        }

        /// <summary>
        /// Lists the user's access tags with the token as the final path segment.
        /// </summary>
        public async Task<AccessTagsListResponse> Tolling_AccessTagList()
        {
            AccessTagsListResponse response = new AccessTagsListResponse();
            RCResponse auth = await CheckAuthenticationTokensAreValid();

            if (auth.success == false)
            {
                return response;
            }

            try
            {
                var responseTask = await client.GetAsync(ReturnURL($"User/AccessTag/List/") + Settings.UserAuthenticationToken);

                if (responseTask.IsSuccessStatusCode)
                {
                    var content = await responseTask.Content.ReadAsStringAsync();
                    response = JsonConvert.DeserializeObject<AccessTagsListResponse>(content);
                }
                else
                {
                    response.status = FailedToConnectRCResponse(responseTask.StatusCode, true);
                }
            }
            catch (Exception exception)
            {
                response.status = ExceptionFailureResponse(exception);
            }
            return response;
        }

        /// <summary>
        /// Lists the vehicles assigned for EV tolling, keyed by the user token.
        /// </summary>
        public async Task<EVAssignedVehiclesResponse> Tolling_EV_GetAssignedVehicles()
        {
            EVAssignedVehiclesResponse response = new EVAssignedVehiclesResponse();
            RCResponse auth = await CheckAuthenticationTokensAreValid();

            if (auth.success == false)
            {
                return response;
            }

            try
            {
                var responseTask = await client.GetAsync(ReturnURL($"User/TollTags/EV/AssignedVehicles/List/") + Settings.UserAuthenticationToken);

                if (responseTask.IsSuccessStatusCode)
                {
                    var content = await responseTask.Content.ReadAsStringAsync();
                    response = JsonConvert.DeserializeObject<EVAssignedVehiclesResponse>(content);
                }
                else
                {
                    response.status = FailedToConnectRCResponse(responseTask.StatusCode, true);
                }
            }
            catch (Exception exception)
            {
                response.status = ExceptionFailureResponse(exception);
            }
            return response;
        }

        /// <summary>
        /// Lists the EV classes, passing false to the token check and sending no user segment.
        /// </summary>
        public async Task<EVClassTypesResponse> Tolling_EV_Classes()
        {
            EVClassTypesResponse response = new EVClassTypesResponse();
            RCResponse auth = await CheckAuthenticationTokensAreValid(false);

            if (auth.success == false)
            {
                return response;
            }

            try
            {
                var responseTask = await client.GetAsync(ReturnURL($"User/TollTags/EV/Class/List"));

                if (responseTask.IsSuccessStatusCode)
                {
                    var content = await responseTask.Content.ReadAsStringAsync();
                    response = JsonConvert.DeserializeObject<EVClassTypesResponse>(content);
                }
                else
                {
                    response.status = FailedToConnectRCResponse(responseTask.StatusCode, true);
                }
            }
            catch (Exception exception)
            {
                response.status = ExceptionFailureResponse(exception);
            }
            return response;
        }

        /// <summary>
        /// Submits an EV declaration for toll tags by posting the stamped model.
        /// </summary>
        public async Task<RCResponse> Tolling_EV_Update(TollTagEVDeclarationRequest model)
        {
            RCResponse response = new RCResponse();
            RCResponse auth = await CheckAuthenticationTokensAreValid();

            if (auth.success == false)
            {
                return response;
            }

            model.userReference = Settings.UserAuthenticationToken;
            try
            {
                var responseTask = await client.PostAsync(ReturnURL($"User/TollTags/EV/Update"), JsonString(model));

                if (responseTask.IsSuccessStatusCode)
                {
                    var content = await responseTask.Content.ReadAsStringAsync();
                    response = JsonConvert.DeserializeObject<RCResponse>(content);
                }
                else
                {
                    response = FailedToConnectRCResponse(responseTask.StatusCode, true);
                }
            }
            catch (Exception exception)
            {
                response = ExceptionFailureResponse(exception);
            }
            return response;
        }
        #endregion

        #region QParks
        /// <summary>
        /// The VelsaVel calls do not check tokens before sending. An empty user token leaves the path
        /// ending in "/".
        /// </summary>
        public async Task<OffStreetVelsaVelLocationResponse> VelsaVel_GetLocationList()
        {
            // The constructed status is kept whenever the request throws, with only its message
            // text replaced in the catch.
            OffStreetVelsaVelLocationResponse response = new OffStreetVelsaVelLocationResponse();

            try
            {
                // Sent without any token check, and the token is appended even when empty.
                var responseTask = await client.GetAsync(ReturnURL($"OffStreetParking/VelsaVel/Locations/") + Settings.UserAuthenticationToken);

                if (responseTask.IsSuccessStatusCode)
                {
                    var content = await responseTask.Content.ReadAsStringAsync();
                    response = JsonConvert.DeserializeObject<OffStreetVelsaVelLocationResponse>(content);
                }
                else
                {
                    response.status = FailedToConnectRCResponse(responseTask.StatusCode, true);
                }
            }
            catch (Exception exception)
            {
                // Exceptions are written to the console and their message copied into the status.
                // ExceptionFailureResponse is not used here, so the success flag keeps the
                // constructed value.
                System.Console.WriteLine(exception.Message);
                response.status.response = exception.Message;
            }
            return response;
        }


        /// <summary>
        /// Lists the VRNs active for the user's off-street account, with no token check before the
        /// GET.
        /// </summary>
        public async Task<OffStreetVelsaVelAssignedLocationResponse> VelsaVel_ActiveVRNList()
        {
            OffStreetVelsaVelAssignedLocationResponse response = new OffStreetVelsaVelAssignedLocationResponse();

            try
            {
                // The token is taken straight from Settings with no prior check.
                var responseTask = await client.GetAsync(ReturnURL($"OffStreetParking/VelsaVel/ActiveVRNs/") + Settings.UserAuthenticationToken);

                if (responseTask.IsSuccessStatusCode)
                {
                    var content = await responseTask.Content.ReadAsStringAsync();
                    response = JsonConvert.DeserializeObject<OffStreetVelsaVelAssignedLocationResponse>(content);
                }
                else
                {
                    response.status = FailedToConnectRCResponse(responseTask.StatusCode, true);
                }
            }
            catch (Exception exception)
            {
                System.Console.WriteLine(exception.Message);
                response.status.response = exception.Message;
            }
            return response;
        }

        /// <summary>
        /// Fetches the user's off-street QR code data. Like the other VelsaVel calls, it skips the
        /// token check.
        /// </summary>
        public async Task<VelsaVelAPIQrCodeResponse> VelsaVel_QRCode()
        {
            VelsaVelAPIQrCodeResponse response = new VelsaVelAPIQrCodeResponse();

            try
            {
                var responseTask = await client.GetAsync(ReturnURL($"OffStreetParking/VelsaVel/QRCode/") + Settings.UserAuthenticationToken);

                if (responseTask.IsSuccessStatusCode)
                {
                    var content = await responseTask.Content.ReadAsStringAsync();
                    response = JsonConvert.DeserializeObject<VelsaVelAPIQrCodeResponse>(content);
                }
                else
                {
                    response.status = FailedToConnectRCResponse(responseTask.StatusCode, true);
                }
            }
            catch (Exception exception)
            {
                System.Console.WriteLine(exception.Message);
                // Only the message text is set on the existing status.
                response.status.response = exception.Message;
            }
            return response;
        }

        /// <summary>
        /// Activates a VRN for off-street parking, posting the caller's request as given.
        /// </summary>
        public async Task<RCResponse> VelsaVel_ActivateVRN(VRNActiveStatusChangeRequest req)
        {
            RCResponse response = new RCResponse();

            try
            {
                // Serialised with System.Text.Json by PostAsJsonAsync, and no user reference is
                // added to req.
                var responseTask = await client.PostAsJsonAsync(ReturnURL($"OffStreetParking/VelsaVel/ActivateVRN"), req);

                if (responseTask.IsSuccessStatusCode)
                {
                    var content = await responseTask.Content.ReadAsStringAsync();
                    response = JsonConvert.DeserializeObject<RCResponse>(content);
                }
                else
                {
                    response = FailedToConnectRCResponse(responseTask.StatusCode, true);
                }
            }
            catch (Exception exception)
            {
                System.Console.WriteLine(exception.Message);
                // Only the message field is set, so response.success keeps the value the new
                // RCResponse started with.
                response.response = exception.Message;
            }
            return response;
        }

        /// <summary>
        /// Deactivation counterpart of VelsaVel_ActivateVRN, with the same serialisation and the
        /// same console-only exception handling.
        /// </summary>
        public async Task<RCResponse> VelsaVel_DeActivateVRN(VRNActiveStatusChangeRequest req)
        {
            RCResponse response = new RCResponse();

            try
            {
                var responseTask = await client.PostAsJsonAsync(ReturnURL($"OffStreetParking/VelsaVel/DeActivateVRN"), req);

                if (responseTask.IsSuccessStatusCode)
                {
                    var content = await responseTask.Content.ReadAsStringAsync();
                    response = JsonConvert.DeserializeObject<RCResponse>(content);
                }
                else
                {
                    response = FailedToConnectRCResponse(responseTask.StatusCode, true);
                }
            }
            catch (Exception exception)
            {
                System.Console.WriteLine(exception.Message);
                response.response = exception.Message;
            }
            return response;
        }
        #endregion

    #endregion
}
