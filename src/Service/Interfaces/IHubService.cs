using CalraRa.HubModels;
using CalraRa.HubModels.Request;
using CalraRa.HubModels.Response;
using CalraRa.Shared.HubModels.Request;
using CalraRa.Shared.HubModels.Response;

namespace CalraRa.Service.Interfaces;

/// <summary>
/// Client service for HUB API calls
/// </summary>
internal interface IHubService
{
    /// <summary>
    /// Gets a list of Currency Definitions - calls .Net 5 HUB
    /// </summary>
    /// <returns>HubCurrencyListResponse</returns>
    Task<HubCurrencyListResponse> CurrencyDefinitionList();

    /// <summary>
    /// Gets a list of Time Unit Definitions - calls .Net 5 HUB
    /// </summary>
    /// <returns>HubTimeUnitListResponse</returns>
    Task<HubTimeUnitListResponse> TimeUnitDefinitionList();

    /// <summary>
    /// Gets a list of Zone Type Definitions - calls .Net 5 HUB
    /// </summary>
    /// <returns>HubZoneTypeListResponse</returns>
    Task<HubZoneTypeListResponse> ZoneTypeDefinitionList();

    /// <summary>
    /// Gets a list of all Merchant IDs and Zone IDs - calls .Net 5 HUB
    /// </summary>
    /// <returns>HubZoneListAllResponse</returns>
    Task<HubZoneListAllResponse> ZoneListAll();

    /// <summary>
    /// Used to load hub Merchants and their HubzoneIDs
    /// </summary>
    /// <returns></returns>
    List<HubMerchantZoneList> LoadHubZonesFromJsonFile();

    /// <summary>
    /// Gets a list of all Zone IDs for a specific merchant - calls .Net 5 HUB
    /// </summary>
    /// <returns>HubZoneListAllResponse</returns>
    Task<HubZoneListAllResponse> ZoneListMerchantID(int merchantID);

    /// <summary>
    /// Gets a list of all Zone Details - calls .Net 5 HUB
    /// </summary>
    /// <returns>HubZoneDetailResponse</returns>
    Task<HubZoneDetailResponse> ZoneDetailsAll();

    /// <summary>
    /// Gets a list of Zone Details for a specific merchant - calls .Net 5 HUB
    /// </summary>
    /// <returns>HubZoneDetailResponse</returns>
    Task<HubZoneDetailResponse> ZoneDetailsMerchant(int merchantID);

    /// <summary>
    /// Gets a list of Zone Details for a specific zone - calls .Net 5 HUB
    /// </summary>
    /// <returns>HubZoneDetailResponse</returns>
    Task<HubZoneDetailResponse> ZoneDetailsZone(int zoneID);

    /// <summary>
    /// Gets a list of all Merchants - calls .Net 5 HUB
    /// </summary>
    /// <returns>HubMerchantListResponse</returns>
    Task<HubMerchantListResponse> MerchantListAll();

    /// <summary>
    /// Gets a list of all current parking rates for a specific zone and vehcile - calls .Net 5 HUB
    /// </summary>
    /// <param name="model"></param>
    /// <returns>HubParkingPriceResponse</returns>
    Task<HubParkingPriceResponse> ParkingEventPrice(HubParkingPriceRequest model);

    /// <summary>
    /// Used to complete a hub park request - calls .Net 5 HUB
    /// </summary>
    /// <param name="model"></param>
    /// <returns></returns>
    Task<HubParkEventCompleteResponse> ParkingEventComplete(HubParkEventCompleteRequest model);

    /// <summary>
    /// Used to complete a hub stored credit - calls .Net 5 HUB
    /// </summary>
    /// <param name="model"></param>
    /// <returns></returns>
    Task<HubParkEventCompleteResponse> ParkingEventCompleteStoredCredit(ParkHubStoredCreditRequest model);

    /// <summary>
    /// Gets a list of Hub transactions for a specific user - calls .Net 5 HUB
    /// </summary>
    /// <param name="model"></param>
    /// <returns></returns>
    Task<HubTransactionResponse> HubTransaction(HubTransactionRequest model);

    /// <summary>
    /// Gets a list of hub parking currently active for a user
    /// </summary>
    /// <returns></returns>
    Task<HubTransactionResponse> HubParkingStatus();

    /// <summary>
    /// Gets a list of Zone polygon settings including colours allowed.
    /// </summary>
    /// <param name="hubZoneID"></param>
    /// <returns></returns>
    Task<PolygonZoneSettingsResponse> PolygonZoneSettings(int hubZoneID);

}
