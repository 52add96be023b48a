using CalraRa.Models;
using CalraRa.Models.AccessTokens;
using CalraRa.Models.Parking;
using CalraRa.Models.Reservation;
using CalraRa.Models.SpacefinderModels;
using CalraRa.Models.User;
using CalraRa.RequestModels;
using CalraRa.ResponseModels;
using CalraRa.Shared.Models.Payment;
using CalraRa.Shared.Models.Unsubscribe;
using CalraRa.Shared.Models.VehicleManagement.Request;
using CalraRa.Shared.Models.VehicleManagement.Response;

namespace CalraRa;

/// <summary>
/// Contract for every backend call the app makes. Most members return a response DTO, and
/// RCResponse is used where only a result code and message come back.
/// </summary>
public interface IRestService
{
    #region STARTUP REQUESTS

    /// <summary>
    /// Fetches the list of important notices to show at startup. ImportantNoticeViewed records that
    /// the user has seen one.
    /// </summary>
    Task<ImportantNoticeResponse> ImportantNoticeList();

    /// <summary>
    /// Request to check if we can communicate with the server
    /// </summary>
    Task Api_CheckIsAlive();

    /// <summary>
    /// Get App and API Information, as well features enabled for this version of the repository deployment
    /// </summary>
    /// <param name="requireUserToBeLoggedIn"></param>
    /// <returns></returns>
    Task<AppControlSettingsResponse> AppControlSettings(bool requireUserToBeLoggedIn = true);

    /// <summary>
    /// Gets all current Sensor Entires
    /// </summary>
    /// <param name="cityID"></param>
    /// <returns></returns>
    Task<SensorLocationDataResponse> Sensor_Accessible_List(string cityID);

    /// <summary>
    /// Check if Loading Bay type enabled for user
    /// </summary>
    /// <returns></returns>
    Task<RCResponse> CheckSensorLoadingBayPermission();

    /// <summary>
    /// Check if Bus Bay type enabled for user
    /// </summary>
    /// <returns></returns>
    Task<RCResponse> CheckSensorBusBayPermission();

    /// <summary>
    /// Gets all Sensor Entries
    /// </summary>
    /// <param name="cityID"></param>
    /// <returns></returns>
    Task<SensorLocationDataResponse> Sensor_LocationDataForCity(string cityID);

    /// <summary>
    /// Swap between our production and beta environment
    /// </summary>
    void SwapApiAddress();

    #endregion

    #region Login

    /// <summary>
    /// <para>Authentication Process Step 1 - Management Login Request:</para>
    /// <para>- Request: Using the test TrustedApps credentials we request a management token using MangagementTokenLogin().</para>
    /// <para>- Response: Success will return a management token.</para>
    /// <para>Method used on app startup and login request to login the management user, we need to be logged in as a management user to perform customer login requests</para>
    /// </summary>
    /// <returns></returns>
    Task<ManagementTokenResponse> Management_Token_Login(ManagementTokenRequest model);

    /// <summary>
    /// <para>Authentication Process Step 2 - Customer Login Request:</para>
    /// <para>- Request: Take the username and password given from the user on the UI and inset into DTO along with management token that was retrieved in the previous step.</para>
    /// <para>- Response: Success will return a customer token, this is needed for authentication for the user.</para>
    /// <para>Method used when the user tries to login to their account </para>
    /// </summary>
    /// <returns></returns>
    Task<LoginResponse> Customer_Token_Login(LoginRequest model);

    /// <summary>
    /// <para>Authentication Process Step 3 - Reissue Token Request:</para>
    /// <para>- Request: This is used to check our token is still valid, if the customer token is found to have expired we can use this to reissue a token.</para>
    /// <para>For this request we pass in a customer access token(Token) and the customer refresh token(RefeshToken). </para>
    /// <para>The refresh token is only retrieved by the device once the customer logs in with their username and password when customer token login().</para>
    /// <para>Response: Success will return a new access token(Token) allowing us to continuing to use the app without needing the user to reenter their username and password. If a new token cannot be issued we will be forced to logout the user. If this is successful the new access token will be returned and we can save this to preferences.</para>
    /// <para>Method used to re-issue a new customer token, this reissue token and the management token are grouped together in one class and stored both as JSONs.</para>
    /// </summary>
    /// <returns></returns>
    ManagementUserTokenResponse Customer_Reissue_Token(ReIssueTokenRequest model);

    /// <summary>
    /// <para>Method used when the user registers a new account</para>
    /// </summary>
    /// <returns></returns>
    Task<RegisterResponse> Customer_Register(RegisterRequest model);

    /// <summary>
    /// Using the customer user token gets the users account details and returns them
    /// </summary>
    /// <returns></returns>
    Task<LoginResponse> Customer_GetAccountDetails();

    /// <summary>
    /// Update's the user's account information Using the customer user token, 
    /// </summary>
    /// <returns></returns>
    Task<RCResponse> Customer_UpdateAccountDetails(UpdateAccountDetails model);

    /// <summary>
    /// Update Customers Password
    /// </summary>
    /// <returns></returns>
    Task<RCResponse> Customer_UpdateAccountPassword(UpdatePasswordRequest model);

    /// <summary>
    /// Request Password Reset Via Email
    /// </summary>
    /// <returns></returns>
    Task<RCResponse> Customer_ResetAccountPassword(ResetPasswordRequest model);

    /// <summary>
    /// Gets the information required for the Terms and conditions section of the registration section, this includes a boolean that tells us if we need to show it, the URL for the Terms and conditions, and the string which shows on the terms screen.
    /// </summary>
    /// <returns></returns>
    Task<TermsAndConditionsResponse> Customer_GetRegisterTermsAndConditions();

    /// <summary>
    /// Updates the users request to recieve marketing emails etc.
    /// </summary>
    /// <param name="model"></param>
    /// <returns></returns>
    Task<RCResponse> Customer_UpdateMarketingPreferences(UpdateMarketingPreferencesRequest model);

    /// <summary>
    /// Fetches the countries that a customer has a balance in, which will show in the correct currency type for the user
    /// </summary>
    /// <returns></returns>
    Task<CountriesResponse> Customer_GetCountries();
    #endregion

    #region ACCOUNT/SETTINGS PAGE

    /// <summary>
    /// Returns the customer's current stored credit balance.
    /// </summary>
    Task<CustomerBalanceResponse> Customer_GetCustomerBalance();
    /// <summary>
    /// Returns the amounts the user can choose from when setting up automatic top-up.
    /// </summary>
    Task<TopUpAmountSettings> Customer_GetAutoTopUpAmounts();

    /// <summary>
    /// Returns the payment types available to the customer. Customer_UpdatePaymentType changes
    /// which one is selected.
    /// </summary>
    Task<PaymentTypes> Customer_GetPaymentTypes();

    Task<RCResponse> Customer_UpdatePaymentType(UpdatePaymentType model);


    /// <summary>
    /// Returns the auto top-up amount together with the balance threshold that triggers it, so both
    /// can be shown at once.
    /// </summary>
    Task<AutoTopupAmountThresholdResponse> Customer_CurrentAmountAndThreshold();

    /// <summary>
    /// Saves the user's chosen auto top-up amount and threshold.
    /// </summary>
    Task<RCResponse> Customer_UpdateAutoTopUpSettings(UpdateAmount model);

    #endregion

    #region PARKING PAGE

    /// <summary>
    /// Returns the parking sessions that are currently active for the user.
    /// </summary>
    Task<ParkingStatusResponse> Parking_GetParkingStatusList();
    /// <summary>
    /// Returns the registration of the customer's primary vehicle. Extra vehicles are handled in
    /// the vehicle management calls instead.
    /// </summary>
    Task<CustomerVrnResponse> Parking_GetParkingVehicleRegistration();
    Task<RCResponse> Parking_UpdateVehicleRegistration(UpdateRegistrationRequest model);
    /// <summary>
    /// When no country is passed, the country ID defaults to "3".
    /// </summary>
    Task<ParkingCitiesResponse> Parking_GetParkingCitiesForCountry(string countryID = "3");
    Task<ParkingZonesResponse> Parking_GetParkingZonesForMultipleCities();
    Task<ParkingZonesResponse> Parking_GetParkingZonesForCity(string cityID);
    /// <summary>
    /// The duration is passed as a string, so the caller must format it the way the server expects.
    /// </summary>
    Task<ParkingRateResponse> Parking_GetParkingRate(string zoneID, string duration);
    /// <summary>
    /// Quotes a rate for parking that starts at a later time, with the details carried in the
    /// request model.
    /// </summary>
    Task<ParkingRateResponse> Parking_GetParkingRateFuture(ParkingRateFutureRequest model);
    /// <summary>
    /// Each way of paying has its own endpoint: stored credit, stored card or new card. The new
    /// card variants return TopupNewCardResponse, which differs from what the stored payment
    /// variants return.
    /// </summary>
    Task<ParkingPaymentResponse> Parking_ParkCustomerStoredCredit(ParkUserStoredCreditRequest model);
    /// <summary>
    /// Parks a vehicle for someone else as a one-off, queued request. Each payment method has its
    /// own request type.
    /// </summary>
    Task<RCResponse> ParkFriendOnceOffQueue_StoredCredit(OnceOffParkFriendQueueStoredCreditRequest model);
    Task<RCResponse> ParkFriendOnceOffQueue_StoredCard(OnceOffParkFriendQueueStoredCardRequest model);
    /// <summary>
    /// For a new card, this returns a PaymentRequestResult instead of an RCResponse.
    /// </summary>
    Task<PaymentRequestResult> ParkFriendOnceOffQueue_NewCard(OnceOffParkAccountFriendQueueWithNewCard model);
    Task<TopupNewCardResponse> Parking_ParkCustomerNewCard(ParkUserNewCardRequest model);
    Task<ParkingPaymentResponse> Parking_ParkCustomerStoredCard(ParkUserStoredCardRequest model);
    /// <summary>
    /// Returns the zones for a city, filtered to the current user, unlike
    /// Parking_GetParkingZonesForCity.
    /// </summary>
    Task<ParkingZonesResponse> Parking_GetParkingZonesForCityAndUser(string cityID);
    Task<RCResponse> Payment_RemoveCard(RemoveCardRequest model);
    Task<StoredCardsResponse> Payment_GetStoredCards();
    /// <summary>
    /// Saves a new card without paying for anything.
    /// </summary>
    Task<TopupNewCardResponse> Payment_StoreNewCard(StoredNewCardRequest model);

    #endregion

    #region TOPUP PAGE
    /// <summary>
    /// Returns the preset amounts the user can top up by.
    /// </summary>
    Task<TopupAmountsResponse> Topup_GetTopupAmounts();
    Task<TopupNewCardResponse> Topup_TopupNewCard(TopupNewCardRequest model);
    Task<RCResponse> Topup_TopupStoredCard(TopupStoredCardRequest model);
    /// <summary>
    /// Top-up paid through Google Pay or Apple Pay. The request type lives in the GooglePayApplePay
    /// models namespace.
    /// </summary>
    Task<RCResponse> Topup_GooglePayApplePay(Models.GooglePayApplePay.TopupAccountGoogleApplePaymentRequest model);

    #endregion

    #region HISTORY PAGE

    /// <summary>
    /// Returns the customer's transactions for the range and filters given in the request.
    /// </summary>
    Task<TransactionsResponse> Transactions_GetCustomerTransactions(TransactionHistoryRequest model);

    /// <summary>
    /// Asks the server to send the user a statement of their transactions.
    /// </summary>
    Task<RCResponse> Transactions_SendTransactionStatement(TransactionStatementRequest model);
    #endregion

    #region VEHICLE MANAGEMENT
    /// <summary>
    /// Lists the extra vehicles on the account, which are kept apart from the primary registration.
    /// </summary>
    Task<AdditionalVehicleListResponse> AdditionalVehicle_List();
    Task<AddVehicleResponse> AdditionalVehicle_Add(AddVehicleRequest model);
    Task<RCResponse> AdditionalVehicle_Edit(EditVehicleRequest model);
    Task<RCResponse> AdditionalVehicle_Remove(RemoveVehicleRequest model);
    /// <summary>
    /// Lists the extra vehicles that are currently parked.
    /// </summary>
    Task<AdditionalVehicleParkedResponse> AdditionalVehicle_Parked_List();
    /// <summary>
    /// Parks one of the extra vehicles. The stored card request type comes from
    /// Shared.Models.VehicleManagement instead of the Response or Request sub-namespaces.
    /// </summary>
    Task<RCResponse> AdditionalVehicle_Park_StoredCredit(ParkAdditionalVehicleRequest model);
    Task<RCResponse> AdditionalVehicle_Park_StoredCard(Shared.Models.VehicleManagement.ParkAdditionalVehicleStoredCardRequest model);
    Task<TopupNewCardResponse> AdditionalVehicle_Park_NewCard(ParkAdditionalVehicleNewCardRequest model);
    #endregion

    #region PUSH NOTIFICATION
    /// <summary>
    /// Sends the device's push notification token to the server so it can send this device
    /// notifications.
    /// </summary>
    Task<RCResponse> PushNotification_SendTokenToServer(PushTokenRequest model);
    #endregion

    #region AUTH CONTROL

    /// <summary>
    /// This checks to see if the management token needs renewing AND if user token exists, user token needs renewing
    /// </summary>
    /// <returns></returns>
    Task<RCResponse> CheckAuthenticationTokensAreValid(bool checkUserTokenExpiry = true);

    /// <summary>
    /// Collects device information including manufacturer and model, as well as the OS versions
    /// </summary>
    /// <returns></returns>
    string CollectDeviceData();

    /// <summary>
    /// Checks if the current managment token is expired and returns a valid madement token
    /// </summary>
    /// <returns></returns>
    Task<ManagementTokenResponse> CheckManagementTokenExpiry();

    /// <summary>
    /// Checks if the current user token is expired and returns a valid one
    /// </summary>
    /// <param name="managementToken"></param>
    /// <returns></returns>
    ManagementUserTokenResponse CheckUserTokenExpiry(ManagementTokenResponse managementToken);

    #endregion


    #region UNSUBSCRIBE USER

    /// <summary>
    /// Asks the server to unsubscribe or close the user's account.
    /// </summary>
    Task<RCResponse> User_Account_UnsubscribeRequest(UnsubscribeUserRequest model);

    #endregion

    #region USER ANNOUNCMENTS
    /// <summary>
    /// Returns the announcements for the user. Announcements_Opened records which one was opened.
    /// </summary>
    Task<AnnouncementListResponse> Announcements_GetAnnouncements();
    Task<RCResponse> Announcements_Opened(AnnouncementOpened model);

    #endregion USER ANNOUNCMENTS

    #region SPACEFINDER INFORMATION

    /// <summary>
    /// Get Parking page parking zone information
    /// </summary>
    /// <returns></returns>
    Task<ParkingZoneResponse> Parking_GetZoneInformationForSpecificZone(string zoneID);

    /// <summary>
    /// Register we have opened the Loading Bay List
    /// </summary>
    /// <returns></returns>
    Task<RCResponse> RegisterLoadingBayListViewed(LoadingBayViewRequest model);

    /// <summary>
    /// Register we have opened the Bus Bay List
    /// </summary>
    /// <returns></returns>
    Task<RCResponse> RegisterBusBayListViewed(BusBayViewRequest model);

    #endregion SPACEFINDER INFORMATION


    #region TERMS PAGE/ABOUT_US AND HELP_SUPPORT PAGE
    /// <summary>
    /// Each of these returns the content for one info page, and maps to InfoContentType.
    /// </summary>
    Task<InformationContentResponse> PageContent_About();
    Task<InformationContentResponse> PageContent_Terms();
    Task<InformationContentResponse> PageContent_Privacy();
    #endregion TERMS PAGE/ABOUT_US AND HELP_SUPPORT PAGE

    #region PERMITS
    /// <summary>
    /// Returns the permit types available to buy.
    /// </summary>
    Task<PermitTypeResponse> Parking_Permit_Types();

    /// <summary>
    /// Returns the purchase options offered for permits.
    /// </summary>
    Task<PermitPurchaseOptionResponse> Parking_Permit_PermitPurchaseOptions();

    /// <summary>
    /// Checks a vehicle registration before a permit is bought for it.
    /// </summary>
    Task<PermitVRNValidateResponse> Parking_Permit_ValidateVrn(PermitVRNValidateRequest model);

    /// <summary>
    /// Returns the permits the user has already bought.
    /// </summary>
    Task<PermitPurchasedListResponse> Parking_Permit_GetPurchasedPermits();

    /// <summary>
    /// As in parking, paying with a new card returns TopupNewCardResponse, while stored card and
    /// stored credit return RCResponse.
    /// </summary>
    Task<TopupNewCardResponse> Parking_Permit_PayNewCard(PermitPayNewCardRequest model);

    Task<RCResponse> Parking_Permit_PayStoredCard(PermitPayStoredCardRequest model);

    Task<RCResponse> Parking_Permit_PayStoredCredit(PermitPayStoredCreditRequest model);
    /// <summary>
    /// Records that the user has viewed an important notice. It is declared in the permits region
    /// but belongs with ImportantNoticeList.
    /// </summary>
    Task<RCResponse> ImportantNoticeViewed(ImportantNoticeViewed model);

    #endregion PERMITS

    #region RESERVATION AREA PRODUCT SELECTION

    /// <summary>
    /// Gets the describcription information a specific area
    /// </summary>
    /// <param name="areaID"></param>
    /// <returns></returns>
    Task<AreaDetailsResponse> Reservation_GetAreaDetailsForArea(int areaID);

    /// <summary>
    /// Gets all the products available to reserve for a specified area
    /// </summary>
    /// <param name="areaID"></param>
    /// <returns></returns>
    Task<ProductsResponse> Reservation_GetProductsForArea(int areaID);

    /// <summary>
    /// Validates the list of product selections from the customer, if the backend rejects them we are returned Error Cod and Message the UI must display to the user
    /// </summary>
    /// <param name="model"></param>
    /// <returns></returns>
    Task<ProductSelectionResponse> Reservation_ValidateProductSelection(List<ProductSelection> model);

    /// <summary>
    /// Takes the product selections (Retrieved by validating them) and confirms them returning the End times for the reservations ordered
    /// </summary>
    /// <param name="model"></param>
    /// <returns></returns>
    Task<ConfirmSelectionResponse> Reservation_ConfirmProductSelection(ReservationConfirm model);

    #endregion RESERVATION AREA PRODUCT SELECTION

    #region RESERVATION PAYMENT

    /// <summary>
    /// Pay for a reservation using card
    /// </summary>
    /// <param name="model"></param>
    /// <returns></returns>
    Task<ReservationPaymentNewCardResponse> Reservation_Payment_NewCard(ReservationPaymentNewCardRequest model);

    /// <summary>
    /// Pay for a reservation using a stored card
    /// </summary>
    /// <param name="model"></param>
    /// <returns></returns>
    Task<RCResponse> Reservation_Payment_StoredCard(ReservationPaymentStoredCardRequest model);

    /// <summary>
    /// Pay for a reservation using users stored credit
    /// </summary>
    /// <param name="model"></param>
    /// <returns></returns>
    Task<RCResponse> Reservation_Payment_StoredCredit(ReservationPaymentStoredCreditRequest model);

    /// <summary>
    /// Stored Credit Areas
    /// </summary>
    /// <param name="model"></param>
    /// <returns></returns>
    Task<StoredCreditReservationAreasResponse> Reservation_StoredCreditAreaList(ReservationStoredCreditAreaListRequest model);

    #endregion RESERVATION PAYMENT

    #region RESERVATION COMPLETED

    /// <summary>
    /// Get a list of the users current reservations along with time period they can be reservated at
    /// </summary>
    /// <returns></returns>
    Task<CompletedReservationsResponse> Reservations_GetCompletedReservationsOverview();

    #endregion RESERVATION COMPLETED

    #region RESERVATION CURRENCY TYPES
    /// <summary>
    /// Get a list of the Reservation Currency Types
    /// </summary>
    /// <returns></returns>
    Task<CurrencyTypesResponse> Reservations_GetReservationCurrencyTypes();
    #endregion

    /// <summary>
    /// Get Reservation Area Boundary information
    /// </summary>
    /// <param name="providerID"></param>
    /// <returns></returns>
    Task<AreaCoordinatesResponse> Reservation_GetAreaCoordinatesForProvider(int providerID = 0);


    #region SENSOR (SPACEFINDER - NEW UI ONLY)

    /// <summary>
    /// Gets a list of Areas (for Sensor) - (Used for Accessible)
    /// </summary>
    /// <returns></returns>
    Task<SensorAreaGroupResponse> Sensor_Accessible_Area_List();

    /// <summary>
    /// Gets a list of Areas (for Sensor) - (Used for Parking/Loading/Bus)
    /// </summary>
    /// <returns></returns>
    Task<SensorAreaGroupResponse> Sensor_Parking_Area_List();

    /// <summary>
    /// Gets a list of Areas (for Sensor) - (Used for EVCharging)
    /// </summary>
    /// <returns></returns>
    Task<SensorAreaGroupResponse> Sensor_EVCharging_Area_List();

    /// <summary>
    /// Gets a list of Areas (for Sensor) - (Used for Loading) - Register list being viewed
    /// </summary>
    /// <returns></returns>
    Task<SensorAreaGroupResponse> Sensor_LoadingBay_Area_List();
    /// <summary>
    /// Gets a list of Areas (for Sensor) - (Used for Bus) - Register list being viewed
    /// </summary>
    /// <returns></returns>
    Task<SensorAreaGroupResponse> Sensor_BusBay_Area_List();

    #endregion SENSOR (SPACEFINDER - NEW UI ONLY)

    #region TOLLING
    /// <summary>
    /// Returns the toll tags linked to the user.
    /// </summary>
    Task<TollTagsResponse> Tolling_GetUserTollTags();

    /// <summary>
    /// Updates the details of an existing toll tag.
    /// </summary>
    Task<RCResponse> Tolling_UpdateTollTag(UpdateTollTagRequest model);

    /// <summary>
    /// Returns the vehicle types that can be chosen for a toll tag.
    /// </summary>
    Task<TollingVehicleTypesResponse> Tolling_GetVehicleTypes();

    /// <summary>
    /// Activates a toll tag for the user.
    /// </summary>
    Task<RCResponse> Tolling_ActivateTollTag(ActivateTollTagRequest model);

    /// <summary>
    /// Returns the items that can be ordered in tolling.
    /// </summary>
    Task<OrderItemsResponse> Tolling_GetOrderItems();

    /// <summary>
    /// Pays for an ordered tolling item.
    /// </summary>
    Task<RCResponse> Tolling_OrderItemPayment(OrderItemRequest model);

    /// <summary>
    /// Returns the account types offered in tolling.
    /// </summary>
    Task<TollingAccountTypesResponse> Tolling_GetAccountTypes();

    /// <summary>
    /// Uses the same response type as the registration terms.
    /// </summary>
    Task<TermsAndConditionsResponse> Tolling_GetTermsAndConditions();

    /// <summary>
    /// Ordering a tag follows the same three-way payment split as parking and permits.
    /// </summary>
    Task<TopupNewCardResponse> Tolling_OrderTag_PayNewCard(OrderTollTagPayNewCardRequest model);

    Task<RCResponse> Tolling_OrderTag_PayStoredCard(OrderTollTagPayStoredCard model);

    Task<RCResponse> Tolling_OrderTag_PayStoredCredit(OrderTollTagPayStoredCredit model);

    #endregion TOLLING

    #region Off Street Parking Locations
    /// <summary>
    /// Returns the locations of off-street car parks.
    /// </summary>
    Task<OffStreetLocationDataResponse> OffStreet_ParkingLocations();

    #endregion Off Street Parking Locations

    #region Tolling Access Tags
    /// <summary>
    /// Reactivate, deactivate and add all take the same AccessTagRequest.
    /// </summary>
    Task<RCResponse> Tolling_ReactivateAccessTag(AccessTagRequest model);
    Task<RCResponse> Tolling_DeactivateAccessTag(AccessTagRequest model);

    Task<RCResponse> Tolling_AddAccessTag(AccessTagRequest model);

    /// <summary>
    /// Returns the access tags on the user's account.
    /// </summary>
    Task<AccessTagsListResponse> Tolling_AccessTagList();

    #endregion Tolling Access Tags

    #region Tolling EV Vehicle Management
    /// <summary>
    /// Returns the vehicles assigned to EV toll tags.
    /// </summary>
    Task<EVAssignedVehiclesResponse> Tolling_EV_GetAssignedVehicles();
    /// <summary>
    /// Returns the EV classes that can be declared for a toll tag.
    /// </summary>
    Task<EVClassTypesResponse> Tolling_EV_Classes();
    /// <summary>
    /// Saves the EV declaration for a toll tag.
    /// </summary>
    Task<RCResponse> Tolling_EV_Update(TollTagEVDeclarationRequest model);
    #endregion

    #region VelsaVel

    /// <summary>
    /// Returns the VelsaVel locations.
    /// </summary>
    Task<OffStreetVelsaVelLocationResponse> VelsaVel_GetLocationList();
    /// <summary>
    /// Returns the vehicle registrations that are currently active for VelsaVel.
    /// </summary>
    Task<OffStreetVelsaVelAssignedLocationResponse> VelsaVel_ActiveVRNList();
    /// <summary>
    /// Gets the user's VelsaVel QR code.
    /// </summary>
    Task<VelsaVelAPIQrCodeResponse> VelsaVel_QRCode();
    /// <summary>
    /// Activate and deactivate share one request type, which carries the change of active status.
    /// </summary>
    Task<RCResponse> VelsaVel_ActivateVRN(VRNActiveStatusChangeRequest req);
    Task<RCResponse> VelsaVel_DeActivateVRN(VRNActiveStatusChangeRequest req);


    #endregion

}
