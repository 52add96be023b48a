/*
 * Wraps the hub parking REST API. Each async method first checks credentials and returns early
 * with that status if the check fails. Most use BaseCheckManagementTokenExpiry; the stored-credit,
 * transaction and parking-status calls use BaseCheckAuthenticationTokensAreValid;
 * ZoneTypeDefinitionList checks neither. Each then sends a GET, or a POST with the model from
 * JsonString, through the shared client and deserializes the body on a success code. Otherwise it
 * fills status from FailedToConnectRCResponse, or from ExceptionFailureResponse when the request
 * or parsing throws. LoadHubZonesFromJsonFile instead downloads a zone file synchronously.
 */
using HtmlAgilityPack;
using Newtonsoft.Json;
using CalraRa.HubModels;
using CalraRa.HubModels.Response;
using CalraRa.Models;
using CalraRa.Models.AccessTokens;
using CalraRa.Service.Interfaces;
using CalraRa.Shared.HubModels.Response;
using CalraRa.HubModels.Request;
using System.Net;
using CalraRa.Shared.HubModels.Request;

namespace CalraRa.Service
{
    /// <summary>
    /// client, ReturnURL, JsonString and the failure-status helpers are inherited from BaseService.
    /// </summary>
    class HubService : BaseService, IHubService
    {
		/// <summary>
		/// On a success code the whole response, status included, is taken from the JSON body; the
		/// empty object created here is returned only on the early-return and failure paths.
		/// </summary>
		public async Task<HubMerchantListResponse> MerchantListAll()
		{
			HubMerchantListResponse r = new HubMerchantListResponse();
			ManagementTokenResponse tokenResponse = await BaseCheckManagementTokenExpiry();
			// Stops before any request when the management token check fails, copying its status
			// so the caller sees why.
			if (!tokenResponse.status.success)
			{
				r.status = tokenResponse.status;
				return r;
			}

			try
			{
				HttpResponseMessage request = await client.GetAsync(ReturnURL("HubParking/Merchant/List/All"));

				if (request.IsSuccessStatusCode)
				{
					string jsonString = await request.Content.ReadAsStringAsync();
					r = JsonConvert.DeserializeObject<HubMerchantListResponse>(jsonString);
				}
				else
				{
					r.status = FailedToConnectRCResponse(request.StatusCode, true);
				}
			}
			catch (Exception ex)
			{
				r.status = ExceptionFailureResponse(ex);
			}
			return r;
		}

		/// <summary>
		/// Synchronous, so it blocks the calling thread for the whole download. Returns the
		/// deserialized zone list when online, and an empty list when offline or when the download
		/// or parse throws.
		/// </summary>
		public List<HubMerchantZoneList> LoadHubZonesFromJsonFile()
		{
            try
            {
                if (Settings.HasInternet())
                {
					using (WebClient webClient = new WebClient())
					{
						// The file location comes from Settings.AggregatedHUBZoneJSONFileURI; the
						// using block disposes the WebClient after the single download.
						string json = webClient.DownloadString(Settings.AggregatedHUBZoneJSONFileURI);
						return JsonConvert.DeserializeObject<List<HubMerchantZoneList>>(json);
					}
				}
            }
            catch (Exception ex)
            {
                // The returned status is discarded, and the method falls through to the empty
                // list.
                ExceptionFailureResponse(ex);
            }

            return new List<HubMerchantZoneList>();
		}

		/// <summary>
		/// Same token check and request flow as MerchantListAll, but for every zone.
		/// </summary>
		public async Task<HubZoneListAllResponse> ZoneListAll()
		{
			HubZoneListAllResponse r = new HubZoneListAllResponse();
			ManagementTokenResponse tokenResponse = await BaseCheckManagementTokenExpiry();
			if (!tokenResponse.status.success)
			{
				r.status = tokenResponse.status;
				return r;
			}

			try
			{
				HttpResponseMessage request = await client.GetAsync(ReturnURL("HubParking/Zone/List/All"));

				if (request.IsSuccessStatusCode)
				{
					string jsonString = await request.Content.ReadAsStringAsync();
					r = JsonConvert.DeserializeObject<HubZoneListAllResponse>(jsonString);
				}
				else
				{
					r.status = FailedToConnectRCResponse(request.StatusCode, true);
				}
			}
			catch (Exception ex)
			{
				r.status = ExceptionFailureResponse(ex);
			}
			return r;
		}

		public async Task<HubZoneListAllResponse> ZoneListMerchantID(int merchantID)
		{
			HubZoneListAllResponse r = new HubZoneListAllResponse();
			ManagementTokenResponse tokenResponse = await BaseCheckManagementTokenExpiry();
			if (!tokenResponse.status.success)
			{
				r.status = tokenResponse.status;
				return r;
			}

			try
			{
				// The merchant ID is appended to the end of the string ReturnURL returns, e.g.
				// merchantID 42 adds "42" after it.
				HttpResponseMessage request = await client.GetAsync(ReturnURL("HubParking/Zone/List/") + merchantID.ToString());

				if (request.IsSuccessStatusCode)
				{
					string jsonString = await request.Content.ReadAsStringAsync();
					r = JsonConvert.DeserializeObject<HubZoneListAllResponse>(jsonString);
				}
				else
				{
					r.status = FailedToConnectRCResponse(request.StatusCode, true);
				}
			}
			catch (Exception ex)
			{
				r.status = ExceptionFailureResponse(ex);
			}
			return r;
		}

		/// <summary>
		/// Returns zone details for all zones; ZoneDetailsMerchant and ZoneDetailsZone narrow the
		/// same response type by appending an ID.
		/// </summary>
		public async Task<HubZoneDetailResponse> ZoneDetailsAll()
		{
			HubZoneDetailResponse r = new HubZoneDetailResponse();
			ManagementTokenResponse tokenResponse = await BaseCheckManagementTokenExpiry();
			if (!tokenResponse.status.success)
			{
				r.status = tokenResponse.status;
				return r;
			}

			try
			{
				HttpResponseMessage request = await client.GetAsync(ReturnURL("HubParking/Zone/Details/All"));

				if (request.IsSuccessStatusCode)
				{
					string jsonString = await request.Content.ReadAsStringAsync();
					r = JsonConvert.DeserializeObject<HubZoneDetailResponse>(jsonString);
				}
				else
				{
					r.status = FailedToConnectRCResponse(request.StatusCode, true);
				}
			}
			catch (Exception ex)
			{
				r.status = ExceptionFailureResponse(ex);
			}
			return r;
		}

		public async Task<HubZoneDetailResponse> ZoneDetailsMerchant(int merchantID)
		{
			HubZoneDetailResponse r = new HubZoneDetailResponse();
			ManagementTokenResponse tokenResponse = await BaseCheckManagementTokenExpiry();
			if (!tokenResponse.status.success)
			{
				r.status = tokenResponse.status;
				return r;
			}

			try
			{
				// The merchant ID goes after "ForMerchant/", e.g. 7 adds "7" to the end of the
				// URL.
				HttpResponseMessage request = await client.GetAsync(ReturnURL("HubParking/Zone/Details/ForMerchant/") + merchantID.ToString());

				if (request.IsSuccessStatusCode)
				{
					string jsonString = await request.Content.ReadAsStringAsync();
					r = JsonConvert.DeserializeObject<HubZoneDetailResponse>(jsonString);
				}
				else
				{
					r.status = FailedToConnectRCResponse(request.StatusCode, true);
				}
			}
			catch (Exception ex)
			{
				r.status = ExceptionFailureResponse(ex);
			}
			return r;
		}

		public async Task<HubZoneDetailResponse> ZoneDetailsZone(int zoneID)
		{
			HubZoneDetailResponse r = new HubZoneDetailResponse();
			ManagementTokenResponse tokenResponse = await BaseCheckManagementTokenExpiry();
			if (!tokenResponse.status.success)
			{
				r.status = tokenResponse.status;
				return r;
			}

			try
			{
				// Here the appended ID is a zone ID, not a merchant ID.
				HttpResponseMessage request = await client.GetAsync(ReturnURL("HubParking/Zone/Details/ForZone/") + zoneID.ToString());

				if (request.IsSuccessStatusCode)
				{
					string jsonString = await request.Content.ReadAsStringAsync();
					r = JsonConvert.DeserializeObject<HubZoneDetailResponse>(jsonString);
				}
				else
				{
					r.status = FailedToConnectRCResponse(request.StatusCode, true);
				}
			}
			catch (Exception ex)
			{
				r.status = ExceptionFailureResponse(ex);
			}
			return r;
		}

		/// <summary>
		/// Both the currency and time-unit definition lists require a valid management token before
		/// the request is sent.
		/// </summary>
		public async Task<HubCurrencyListResponse> CurrencyDefinitionList()
		{
			HubCurrencyListResponse r = new HubCurrencyListResponse();
			ManagementTokenResponse tokenResponse = await BaseCheckManagementTokenExpiry();
			if (!tokenResponse.status.success)
			{
				r.status = tokenResponse.status;
				return r;
			}

			try
			{
				HttpResponseMessage request = await client.GetAsync(ReturnURL("HubParking/Definition/Currency/List"));

				if (request.IsSuccessStatusCode)
				{
					string jsonString = await request.Content.ReadAsStringAsync();
					r = JsonConvert.DeserializeObject<HubCurrencyListResponse>(jsonString);
				}
				else
				{
					r.status = FailedToConnectRCResponse(request.StatusCode, true);
				}
			}
			catch (Exception ex)
			{
				r.status = ExceptionFailureResponse(ex);
			}
			return r;
		}

		public async Task<HubTimeUnitListResponse> TimeUnitDefinitionList()
		{
			HubTimeUnitListResponse r = new HubTimeUnitListResponse();
			ManagementTokenResponse tokenResponse = await BaseCheckManagementTokenExpiry();
			if (!tokenResponse.status.success)
			{
				r.status = tokenResponse.status;
				return r;
			}

			try
			{
				HttpResponseMessage request = await client.GetAsync(ReturnURL("HubParking/Definition/TimeUnit/List"));

				if (request.IsSuccessStatusCode)
				{
					string jsonString = await request.Content.ReadAsStringAsync();
					r = JsonConvert.DeserializeObject<HubTimeUnitListResponse>(jsonString);
				}
				else
				{
					r.status = FailedToConnectRCResponse(request.StatusCode, true);
				}
			}
			catch (Exception ex)
			{
				r.status = ExceptionFailureResponse(ex);
			}
			return r;
		}

		/// <summary>
		/// No token check here, unlike the other hub calls, so the request goes out even when no
		/// management token is available.
		/// </summary>
		public async Task<HubZoneTypeListResponse> ZoneTypeDefinitionList()
		{
			HubZoneTypeListResponse r = new HubZoneTypeListResponse();

			try
			{
				HttpResponseMessage request = await client.GetAsync(ReturnURL("HubParking/Definition/ZoneType/List"));

				if (request.IsSuccessStatusCode)
				{
					string jsonString = await request.Content.ReadAsStringAsync();
					r = JsonConvert.DeserializeObject<HubZoneTypeListResponse>(jsonString);
				}
				else
				{
					r.status = FailedToConnectRCResponse(request.StatusCode, true);
				}
			}
			catch (Exception ex)
			{
				r.status = ExceptionFailureResponse(ex);
			}
			return r;
		}

		/// <summary>
		/// Posts the price request model as JSON to the duration price endpoint; it is guarded by
		/// the management token, not the user's sign-in.
		/// </summary>
		public async Task<HubParkingPriceResponse> ParkingEventPrice(HubParkingPriceRequest model)
		{
			HubParkingPriceResponse r = new HubParkingPriceResponse();
			ManagementTokenResponse tokenResponse = await BaseCheckManagementTokenExpiry();
			if (!tokenResponse.status.success)
			{
				r.status = tokenResponse.status;
				return r;
			}

			try
			{
				HttpResponseMessage request = await client.PostAsync(ReturnURL("HubParking/Event/Price/Duration"), JsonString(model));

				if (request.IsSuccessStatusCode)
				{
					string jsonString = await request.Content.ReadAsStringAsync();
					r = JsonConvert.DeserializeObject<HubParkingPriceResponse>(jsonString);
				}
				else
				{
					r.status = FailedToConnectRCResponse(request.StatusCode, true);
				}
			}
			catch (Exception ex)
			{
				r.status = ExceptionFailureResponse(ex);
			}
			return r;
		}

		/// <summary>
		/// Posts a parking event completion; like the price call, it is guarded by the management
		/// token.
		/// </summary>
		public async Task<HubParkEventCompleteResponse> ParkingEventComplete(HubParkEventCompleteRequest model)
		{
			HubParkEventCompleteResponse r = new HubParkEventCompleteResponse();
			ManagementTokenResponse tokenResponse = await BaseCheckManagementTokenExpiry();
			if (!tokenResponse.status.success)
			{
				r.status = tokenResponse.status;
				return r;
			}

			try
			{
				HttpResponseMessage request = await client.PostAsync(ReturnURL("HubParking/Event/Complete"), JsonString(model));

				if (request.IsSuccessStatusCode)
				{
					string jsonString = await request.Content.ReadAsStringAsync();
					r = JsonConvert.DeserializeObject<HubParkEventCompleteResponse>(jsonString);
				}
				else
				{
					r.status = FailedToConnectRCResponse(request.StatusCode, true);
				}
			}
			catch (Exception ex)
			{
				r.status = ExceptionFailureResponse(ex);
			}
			return r;
		}

		/// <summary>
		/// Guarded by the user's authentication tokens instead of the management token; when that
		/// check fails, its status is returned as is.
		/// </summary>
		public async Task<HubParkEventCompleteResponse> ParkingEventCompleteStoredCredit(ParkHubStoredCreditRequest model)
		{
			HubParkEventCompleteResponse r = new HubParkEventCompleteResponse();
			RCResponse rCResponse = await BaseCheckAuthenticationTokensAreValid(true);
			if (!rCResponse.success)
			{
				r.status = rCResponse;
				return r;
			}

			// Runs only after the token check passes; it overwrites any caller-set userReference
			// with the stored user token, changing the caller's model.
			model.userReference = Settings.UserAuthenticationToken;

			try
			{
				HttpResponseMessage request = await client.PostAsync(ReturnURL("HubParkingPayment/Stored/Credit"), JsonString(model));

				if (request.IsSuccessStatusCode)
				{
					string jsonString = await request.Content.ReadAsStringAsync();
					r = JsonConvert.DeserializeObject<HubParkEventCompleteResponse>(jsonString);
				}
				else
				{
					r.status = FailedToConnectRCResponse(request.StatusCode, true);
				}
			}
			catch (Exception ex)
			{
				r.status = ExceptionFailureResponse(ex);
			}
			return r;
		}

		public async Task<HubTransactionResponse> HubTransaction(HubTransactionRequest model)
		{
			HubTransactionResponse r = new HubTransactionResponse();
			RCResponse rCResponse = await BaseCheckAuthenticationTokensAreValid(true);
			if (!rCResponse.success)
			{
				r.status = rCResponse;
				return r;
			}

			// Same userReference stamping as the stored-credit call, so callers need not set it
			// themselves.
			model.userReference = Settings.UserAuthenticationToken;

			try
			{
				HttpResponseMessage request = await client.PostAsync(ReturnURL("HubTransaction/All"), JsonString(model));

				if (request.IsSuccessStatusCode)
				{
					string jsonString = await request.Content.ReadAsStringAsync();
					r = JsonConvert.DeserializeObject<HubTransactionResponse>(jsonString);
				}
				else
				{
					r.status = FailedToConnectRCResponse(request.StatusCode, true);
				}
			}
			catch (Exception ex)
			{
				r.status = ExceptionFailureResponse(ex);
			}
			return r;
		}

		/// <summary>
		/// A GET with the user's authentication token placed in the URL path after
		/// "Parking/Status/"; there is no request body.
		/// </summary>
		public async Task<HubTransactionResponse> HubParkingStatus()
		{
			HubTransactionResponse r = new HubTransactionResponse();
			RCResponse rCResponse = await BaseCheckAuthenticationTokensAreValid(true);
			if (!rCResponse.success)
			{
				r.status = rCResponse;
				return r;
			}

			try
			{
				HttpResponseMessage request = await client.GetAsync(ReturnURL("Parking/Status/") + Settings.UserAuthenticationToken);

				if (request.IsSuccessStatusCode)
				{
					string jsonString = await request.Content.ReadAsStringAsync();
					r = JsonConvert.DeserializeObject<HubTransactionResponse>(jsonString);
				}
				else
				{
					r.status = FailedToConnectRCResponse(request.StatusCode, true);
				}
			}
			catch (Exception ex)
			{
				r.status = ExceptionFailureResponse(ex);
			}
			return r;
		}

		/// <summary>
		/// Fetches polygon settings for one hub zone, with hubZoneID appended to the URL.
		/// </summary>
		public async Task<PolygonZoneSettingsResponse> PolygonZoneSettings(int hubZoneID)
		{
			PolygonZoneSettingsResponse r = new PolygonZoneSettingsResponse();
			ManagementTokenResponse tokenResponse = await BaseCheckManagementTokenExpiry();
			if (!tokenResponse.status.success)
			{
				r.status = tokenResponse.status;
				return r;
			}

			try
			{
				HttpResponseMessage request = await client.GetAsync(ReturnURL("HubParking/Polygon/Settings/") + hubZoneID.ToString());

				if (request.IsSuccessStatusCode)
				{
					string jsonString = await request.Content.ReadAsStringAsync();
					r = JsonConvert.DeserializeObject<PolygonZoneSettingsResponse>(jsonString);
				}
				else
				{
					r.status = FailedToConnectRCResponse(request.StatusCode, true);
				}
			}
			catch (Exception ex)
			{
				r.status = ExceptionFailureResponse(ex);
			}
			return r;
		}
	}
}
