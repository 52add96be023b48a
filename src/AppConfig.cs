/*
 * Holds the app's shared settings in one static class: feature switches, polling delays, paired
 * English and Irish-with-English labels, endpoint and return addresses, map defaults, colours and
 * message text. Most defaults are compile-time constants, and many have a companion constant whose
 * value is the string key under which that setting can be looked up in JSON, so a reader can try
 * the key and fall back to the constant. A smaller group of static fields, including the colours,
 * label and message text and two loading flags, can be changed at runtime and is shared by
 * everything in the assembly. The class runs no logic of its own beyond building colours and
 * locations when the type initializes.
 */
using System;
using System.Linq;
namespace CalraRa;
/// <summary>
/// A static class cannot be instantiated. Its static field initializers run once, before the first
/// static field is used. Reading a const does not trigger them, because const values are copied
/// into each reader when it is compiled.
/// </summary>
internal static class AppConfig
{
    #region Show/Hide listings for `Car Park Access` and 'Permits'
    /// <summary>
    /// Const bools are fixed when the app is compiled, so branches that test them cannot change at
    /// runtime. Turning one on or off needs a rebuild.
    /// </summary>
    internal const bool showPermitControls = false;
    #endregion

    #region Show/Hide listings for TAG Top Ups
    /// <summary>
    /// Only the second switch has a description string beside it; the first has none.
    /// </summary>
    internal const bool showTippTopUpFee = false;
    internal const bool showCalraRaTopUpFee = true;
    /// <summary>
    /// This fee text is a literal, not formatted from a number, so it does not follow any change to
    /// a fee amount and has to be edited by hand.
    /// </summary>
    internal const string showCalraRaTopUpFeeDesc = "€1.00";
    #endregion

    #region Duration of delays in seconds for AsyncCalls
    /// <summary>
    /// The region gives these in whole seconds. As millisecond delays, 1 becomes 1000 and 10
    /// becomes 10000.
    /// </summary>
    internal const int awaitRecheckImportantNoticeMinDelay = 1;
    /// <summary>
    /// The sensor city-area recheck waits ten times as long as the other two rechecks.
    /// </summary>
    internal const int awaitRecheckSensorCityAreaMinDelay = 10;
    internal const int awaitRecheckMainPageSensorsMinDelay = 1;
    #endregion

    #region Show/Hide listings for `Park Now` and `Car Park Access` and 'Permits' on main page
    /// <summary>
    /// Unlike the switches below it, hideSensors and showParkingInTheFutureAsDefaultOn have no
    /// companion key constant, so only a rebuild changes them.
    /// </summary>
    internal const bool hideSensors = true;
    internal const bool showParkingInTheFutureAsDefaultOn = true;
    internal const bool showParkNowButton = true;
    /// <summary>
    /// Each *_JSONOverwriteParamName value is the exact key text, and it is case-sensitive wherever
    /// it is compared ordinally. Here the key is identical to the field name.
    /// </summary>
    internal const string showParkNowButton_JSONOverwriteParamName = "showParkNowButton";
    internal const bool showCarParkAccess = false;//2.8.2 - make this default OFF either via here or via the JSON "false" value
    internal const string showCarParkAccess_JSONOverwriteParamName = "showCarParkAccess";
    internal const bool showHubZones = false;
    internal const string showHubZones_JSONOverwriteParamName = "showHubZones";
    /// <summary>
    /// This goes with hubZoneJSONFile, the address of the hub zone data, and with showHubZones,
    /// which is off by default.
    /// </summary>
    internal const bool readHubZonesFromJSON = true;
    internal const string readHubZonesFromJSON_JSONOverwriteParamName = "readHubZonesFromJSON";
    internal const bool showParkNowMapFirst = false;//1.15 parknow button at top 
    internal const string showParkNowMapFirst_JSONOverwriteParamName = "showParkNowMapFirst";
    #endregion

    #region show/hide irish translation from english
    /// <summary>
    /// This switch is the default for choosing between the label pairs that follow. Each label
    /// exists as an English-only constant and as a combined constant with the Irish text first, so
    /// a wording change must be made in both.
    /// </summary>
    internal const bool showIrishEnglishTranslation = true;
    /// <summary>
    /// The key here is "showIrishEnglish", which does not match the field name, so searching for
    /// the field name will not find the key.
    /// </summary>
    internal const string showirishEnglighTranslation_JSONOverwriteParamName = "showIrishEnglish";
    /// <summary>
    /// Most combined labels join the two languages with " | ", Irish on the left and English on the
    /// right.
    /// </summary>
    internal const string irishEnglighTranslation_Email = "R-Phost | Email";
    internal const string irishEnglighTranslation_Password = "Pasfhocal | Password";
    internal const string englishOnly_Email = "Email";
    internal const string englishOnly_Password = "Password";
    internal const string englishOnly_ConfirmPassword = "Confirm Password";
    internal const string irishEnglighTranslation_ConfirmPassword = "Deimhnigh Pasfhocal | Confirm Password";
    internal const string englishOnly_VehicleRegistration = "Vehicle Registration";
    internal const string irishEnglighTranslation_VehicleRegistration = "Cláruimhir na feithicle | Vehicle Registration";
    internal const string englishOnly_MobileNumber = "Mobile Number";
    internal const string irishEnglighTranslation_MobileNumber = "Uimhir ghuthán póca | Mobile Number";
    internal const string englishOnly_EmailAddress = "Email Address";
    internal const string irishEnglighTranslation_EmailAddress = "Seoladh ríomhphoist | Email Address";
    internal const string englishOnly_ParkNow = "Park Now";
    internal const string irishEnglighTranslation_ParkNow = "Páirceáil anois | Park Now";
    internal const string englishOnly_Login = "Log In";
    internal const string irishEnglighTranslation_Login = "Logáil Isteach | Log In";
    internal const string englishOnly_ForgotPassword = "Forgot your Password?";
    internal const string irishEnglighTranslation_ForgotPassword = "Pasfhocal Dearmadta agat? | Forgot your Password?";
    internal const string englishOnly_RegisterNow = "Don’t have an account? Register now";
    /// <summary>
    /// This pair and the accept-terms pair put two spaces on each side of the bar, so splitting on
    /// " | " with single spaces leaves stray spaces on the parts.
    /// </summary>
    internal const string irishEnglighTranslation_RegisterNow = "Níl aon chuntas agat? Cláraigh anois  |  Don’t have an account? Register now";
    internal const string englishOnly_AcceptTerms = "I accept the terms and conditions";
    internal const string irishEnglighTranslation_AcceptTerms = "Glacaim leis na téarmaí agus leis na coinníollacha   |  I accept the terms and conditions";
    internal const string englishOnly_Register = "Register";
    internal const string irishEnglighTranslation_Register = "Cláraigh | Register";
    internal const string englishOnly_Send = "Send email";
    internal const string irishEnglighTranslation_Send = "Seol ríomhphost | Send email";
    internal const string englishOnly_AlreadyHaveAnAccount = "If you have an existing CalraRa account, Please use your CalraRa credentials to login";
    /// <summary>
    /// This combined text separates the languages with two CRLF line breaks instead of a bar, so a
    /// multi-line label shows them as separate paragraphs.
    /// </summary>
    internal const string irishEnglighTranslation_AlreadyHaveAnAccount = "Má tá cuntas CalraRa agat cheana féin, bain úsáid as d’fhaisnéis aitheantais do CalraRa chun logáil isteach\r\n\r\nIf you have an existing CalraRa account, Please use your CalraRa credentials to login";
    internal const string englishOnly_OptInMarketing = "I opt-in to receive marketing";
    internal const string irishEnglighTranslation_OptInMarketing = "Glacaim le margaíocht a fháil | I opt-in to receive marketing";
    #endregion


    #region Car Park Access Default Text
    /// <summary>
    /// Concatenated string literals fold into one constant when compiled. Every piece after the
    /// first starts with CRLF, so each sentence begins on a new line.
    /// </summary>
    internal const string carParkAccessANPRInfo = "Our Car Park Access Service gives you automatic access to many Q-Park car parks nationwide without having to pull a ticket! " +
        "\r\nJust drive up to the barrier and our clever service will recognise your vehicle by its registration number and automatically lift the barrier! " +
        "\r\nWhen you are ready to leave - just drive to the exit barrier and the barrier will automatically lift for you. " +
        "\r\nThis service is completely free for CalraRa users! You just pay the car parks standard charges, as posted when you entered, no additional fees applied.";
    internal const string carParkAccessANPRInfo_JSONOverwriteParamName = "carParkAccessANPRInfo";
    /// <summary>
    /// The €1.50 monthly fee is written into this text and kept apart from showCalraRaTopUpFeeDesc,
    /// so each amount is edited in its own place.
    /// </summary>
    internal const string carParkAccessTAGInfo = "Our Premium Car Park Access service gives access to more than 50 car parks as well as Car Wash access in selected Maxol service stations nationwide!" +
        "\r\nIn order to use Premium Car Park Access you must have a TollTag. " +
        "\r\nTollTags can also be used to pay for road tolls on all Irish Toll roads and are available free. " +
        "\r\nOnce activated, just approach the barrier in a participating car park, the barrier will lift and your parking session will begin. " +
        "\r\nWhen you are leaving, just approach the exit barrier; the barrier will lift and you can exit. " +
        "\r\nThe parking session will then be automatically charged to your account at the same rate as the car parks advertised rate. " +
        "\r\nFor Premium Car Park Access there is a service fee of €1.50 (incl VAT) per month or part thereof for each TollTag you activate." +
        "\r\nYou can Activate or Deactivate the service at any time.";
    internal const string carParkAccessTAGInfo_JSONOverwriteParamName = "carParkAccessTAGInfo";
    #endregion
    #region Overwrite for qrcode base url and replace value
    /// <summary>
    /// The address ends in an open query parameter, so the text to encode is appended right after
    /// it. Text containing characters such as &amp; or spaces needs URL escaping first, or the
    /// query breaks.
    /// </summary>
    internal const string qrCodeBaseURL = "https://bwipjs-api.metafloor.com/?bcid=qrcode&scale=6&text=";
    internal const string qrCodeBaseURL_JSONOverwriteParamName = "qrCodeBaseURL";
    internal const string privacyPolicyURL = "https://bookings.example/inc/TandCUpdate2018/privacy052018.html";
    internal const string privacyPolicyURL_JSONOverwriteParamName = "privacyPolicyURL";
    #endregion

    /// <summary>
    /// This placeholder is declared outside the region above and has no companion key, so it always
    /// keeps this compiled value.
    /// </summary>
    internal const string qrcodeValuePlaceHolder = "_replace_";

    #region Default endpoint addresses
    /// <summary>
    /// Both API addresses end with a slash, so a relative path appended to them must not start with
    /// one. The secondary address has no override key.
    /// </summary>
    internal const string primaryAPIAddress = "https://bookings.example/PRTAPI/";
    internal const string secondaryAPIAddress = "https://api-backup.example/PRTAPI/";
    internal const string parkOnceOffURI = "https://bookings.example/portal/ParkNow/Park";
    internal const string resetPasswordReturnURI = "https://bookings.example/portal/Information?s=reset_success";
    internal const string permitInfoURL = "https://council.example/roads-and-transport/residential-parking-permit";
    #endregion

    #region Default endpoint reservation detail addresses
    /// <summary>
    /// The address stops at the parameter's equals sign, so the reservation ID is appended
    /// directly. For example, ID 42 produces "...completedReservationID=42".
    /// </summary>
    internal const string reservationDetailsURI = "https://bookings.example/cpreservations/Reservation/CompletedReservationDetails?completedReservationID=";
    #endregion

    #region Network endpoint addresses | TagMgt
    internal const string orderTollTagNewCardReturnURI = "https://bookings.example/MyAccount/Home/Information?s=tag_order_success";
    internal const string tolltagPlansInfoUri = "https://bookings.example/pmui/OrderTagStep1?loc=app";
    #endregion

    #region Network endpoint addresses | EV Tolling
    internal const string evTollingTermsReturnURI = "https://bookings.example/inc/TandCUpdate2018/EVTITandC.pdf";
    /// <summary>
    /// This is the string "false", not a bool, so treating it as a switch needs a parse. bool.Parse
    /// accepts it regardless of case and returns false.
    /// </summary>
    internal const string evTollingShowControls = "false";
    internal const string hubZoneJSONFile = "https://bookings.example/pmui/jsondata/hubzones.json";
    #endregion

    #region PaymentOverwrite JSON params

    /// <summary>
    /// These values are key names for overriding the addresses and switches declared above. Each
    /// holds the key text, not the setting.
    /// </summary>
    internal const string hubZoneJSONFile_JSONOverwriteParamName = "hubZoneJSONFile";
    internal const string evTollingShowControls_JSONOverwriteParamName = "evTollingShowControls";
    internal const string evTollingTermsReturnURI_JSONOverwriteParamName = "evTollingTermsReturnURI";
    internal const string orderTollTagNewCardReturnURI_JSONOverwriteParamName = "orderTollTagNewCardReturnURI";
    internal const string tolltagPlansInfoUri_JSONOverwriteParamName = "tolltagPlansInfoUri";
    internal const string reservationDetailsURI_JSONOverwriteParamName = "reservationDetailsURI";
    internal const string permitInfoURL_JSONOverwriteParamName = "permitInfoURL";
    internal const string resetPasswordReturnURI_JSONOverwriteParamName = "resetPasswordReturnURI";
    internal const string parkOnceOffURI_JSONOverwriteParamName = "parkOnceOffURI";
    internal const string accessTagMonthlyFeeNoticeURI_JSONOverwriteParamName = "accessTagMonthlyFeeNotice";
    /// <summary>
    /// The last path segment of each return address matches a response name further down; for
    /// example, "newcardadded" equals newCardAddedResponse. That lets a redirect be identified by
    /// its final segment. "permit_success" has no matching response constant.
    /// </summary>
    internal const string addCardReturnUri = "https://payment/newcardadded";
    internal const string parkNewCardReturnUri = "https://payment/parking_success";
    internal const string topupNewCardReturnUri = "https://payment/topup_success";
    internal const string parkingPermitReturnUri = "https://payment/permit_success";
    internal const string reservationsReturnUri = "https://payment/reservationbooking_success";
    #endregion

    #region Google maps keys
    /// <summary>
    /// There is one value per platform, so the Android and iOS map setups each take their own.
    /// </summary>
    internal const string GOOGLE_MAPS_ANDROID_API_KEY = "YOUR_GOOGLE_MAPS_ANDROID_API_KEY";
    internal const string GOOGLE_MAPS_IOS_API_KEY = "YOUR_GOOGLE_MAPS_IOS_API_KEY";
    #endregion

    #region  keep cityID and CountryID so we can correctly call loadSensors api
    /// <summary>
    /// The IDs are kept as strings, so they can go into request text without conversion.
    /// </summary>
    internal const string cityID = "0";//used for mapping city locations and sensors in those areas
    internal const string countryID = "3";//used for mapping city locations and sensors in those areas
    /// <summary>
    /// Like the other const bools here, these two have no override key.
    /// </summary>
    internal const bool ShowCityList = false;
    internal const bool ShowMapOverlayByDefault = false;
    #endregion

    #region enableEmail
    internal const string emailKey = "EmailSettings647646436";

    #endregion

    #region GooglePay
    internal const string googlePayTerminalID = "YOUR_GOOGLE_PAY_TERMINAL_ID";
    #endregion

    #region Apple Pay | Select Mode: LIVE vs TEST

    /// <summary>
    /// The region offers live and test merchant identifiers side by side. Switching mode means
    /// choosing which of the two constants gets read.
    /// </summary>
    internal const string appleMerchantIdentifierLive = "YOUR_APPLE_MERCHANT_ID_LIVE";
    internal const string appleMerchantIdentifierTest = "YOUR_APPLE_MERCHANT_ID_TEST";
    #endregion


    #region timer dependant names
    /// <summary>
    /// The future-parking offset is in minutes; 5 minutes is 300 seconds. The two API timers are in
    /// seconds, and the long one (65) is 6.5 times the short one (10).
    /// </summary>
    internal const int ParkInTheFutureMinutes = 5;
    internal const int apiTimerUpdateSeconds = 10;
    internal const int apiTimerUpdateSeconds_longdur = 65;
    #endregion
    #region default zone color
    /// <summary>
    /// This is a marker string used in place of a zone name, underscored at both ends in the same
    /// style as indicateUserTokenNotLoggedIn. A real zone name should never take this form.
    /// </summary>
    internal const string returnDefaultMapPinColourZoneName = "_return_default_colour_";
    #endregion

    #region Network responses/Deep Link Names
    /// <summary>
    /// These response names equal the final path segments of the payment return addresses above, so
    /// one comparison identifies the outcome. "fail" and "cancel" have no return address of their
    /// own.
    /// </summary>
    internal const string reservationSuccessResponse = "reservationbooking_success";
    internal const string parkingSuccessResponse = "parking_success";
    internal const string newCardAddedResponse = "newcardadded";
    internal const string topUpSuccessResponse = "topup_success";
    internal const string failResponse = "fail";
    internal const string cancelResponse = "cancel";
    /// <summary>
    /// This marker occupies the user-token slot; a token holding this text is not a real token.
    /// </summary>
    internal const string indicateUserTokenNotLoggedIn = "_NA_LoginRegister_";
    #endregion

    #region colours
    /// <summary>
    /// The colours are static and not readonly, so any code can replace one at runtime and every
    /// later reader sees the change. Each is built once during type initialization from red, green
    /// and blue channel values.
    /// </summary>
    internal static Color lightpinkcolor = Color.FromRgb(255, 105, 180);
    internal static Color pinkcolor = Color.FromRgb(255, 105, 180);
    internal static Color redcolor = Color.FromRgb(255, 0, 0);
    internal static Color darkredcolor = Color.FromRgb(139, 0, 0);
    internal static Color cornflowerbluecolor = Color.FromRgb(100, 149, 237);
    internal static Color bluecolor = Color.FromRgb(0, 0, 255);
    internal static Color goldcolor = Color.FromRgb(255, 215, 0);
    internal static Color lightgreencolor = Color.FromRgb(124, 252, 0);
    internal static Color greencolor = Color.FromRgb(0, 255, 0);
    internal static Color yellowcolor = Color.FromRgb(255, 255, 0);
    internal static Color orangecolor = Color.FromRgb(255, 191, 0);
    internal static Color blackcolor = Color.FromRgb(0, 0, 0);
    internal static Color whitecolor = Color.FromRgb(255, 255, 2550);
    internal static Color lightgreycolor = Color.FromRgb(220, 220, 220);

    internal static Color purplecolor = Color.FromRgb(238, 130, 238);
    internal static Color indigocolor = Color.FromRgb(75, 0, 130);
    #endregion

    #region map zoom setting | zoom out from nearest site
    /// <summary>
    /// The value is in miles and can be changed at runtime. Code working in kilometres has to
    /// convert: 1 mile is about 1.609 km.
    /// </summary>
    internal static double MapZoomOutFromInitialLocationInMiles = 1;
    #endregion

    #region loading/starting params prevent from multiple calls in async homepage load
    /// <summary>
    /// These two shared flags guard the home page's async load against overlapping runs; starting
    /// false with finished true means no load is running. They are plain static bools with no
    /// locking, so a check followed by a set is only reliable when both run on the same thread.
    /// </summary>
    internal static bool loadingIsFinished = true;
    internal static bool loadingIsStarting = false;
    #endregion

    #region label dependants
    /// <summary>
    /// From here on, the text is static fields rather than constants, so it can be reassigned at
    /// runtime and every reader sees the new value.
    /// </summary>
    internal static string sMarkAsFav = "Mark as Favourite";
    internal static string sNothingInFavList = "No Favourites Spaces Saved.";
    internal static string sRemoveFromFav = "Remove from Favourites";
    internal static string sPrimaryVehicleLabel = "*Primary Vehicle*";
    internal static string carParkAccessNoticeBtnTxtReadInfo = "Read More Info";
    internal static string carParkAccessNoticeBtnTxtHideInfo = "Hide More Info";
    internal static string carParkAccessStatusPrefix = "Car Park Access: ";
    internal static string seeLocalSignage = "Local signage may provide more information.";
    #endregion 
    #region account dependants
    internal static string ios_username = "YOUR_IOS_USERNAME";
    internal static string ios_password = "YOUR_IOS_PASSWORD";
    internal static string ios_aID = "YOUR_IOS_APP_ID";
    internal static string android_username = "YOUR_ANDROID_USERNAME";
    internal static string android_password = "YOUR_ANDROID_PASSWORD";
    internal static string android_aID = "YOUR_ANDROID_APP_ID";
    #endregion

    #region title strings
    /// <summary>
    /// Page titles are mutable like the labels above, so a page picks up any reassignment made
    /// before it reads the title.
    /// </summary>
    internal static string title_CitiesPage = "Parking Areas";
    internal static string title_ZonesPage = "Parking Zones";
    internal static string title_AccoutnDetailsPage = "Account Details";
    internal static string title_AddVehicle = "Add Vehicle";
    internal static string title_PaymentPage = "Secure Payment";
    internal static string title_TopUpPaymentPage = "Topup";
    internal static string title_ParkingSummary = "Parking Summary";
    #endregion

    #region Progress/Warning Message Responses
    /// <summary>
    /// Validation texts come one per required field or mismatch. Checks that show them need to run
    /// in the same order as the form fields to read naturally.
    /// </summary>
    internal static string warning_FirstnameRequired = "First name is required.";
    internal static string warning_LastnameRequired = "Last name is required.";
    internal static string warning_MobileNumberRequired = "Mobile number is required.";
    internal static string warning_EmailAddressRequired = "Email address is required.";
    internal static string warning_EmailAddressConfirmationRequired = "Email address confirmation is required.";
    internal static string warning_EmailAddressConfirmationFailed = "The email addresses you entered do not match. Please correct this and try again.";
    internal static string warning_PasswordRequired = "Password is required";
    internal static string warning_PasswordAndConfirmPasswordMismatch = "Password and confirm password are not the same.";
    internal static string warning_VRNRequired = "Vehicle registration is required";
    internal static string warning_TermsAgreementRequired = "You must agree to the Terms and Conditions to proceed.";
    internal static string warning_UnsubscribeOptionSelectionedRequired = "In order to proceed you must select the option to 'unsubscribe / deregister' above!";
    internal static string warning_ContactSupport_ErrorHappened = "Sorry, an unexpected error has occurred while trying to process your request. Please contact our customer support team for assistance.";
    internal static string warning_AreYouSure_UnsubscribeRequired = "Are you sure you wish to unsubscribe from this service?";
    internal static string warning_AreYouSure_Payment = "Are you sure you wish to proceed with payment?";
    internal static string warning_PaymentFailed = "Sorry we could not process the payment request";
    internal static string warning_DateIsInThePast = "Please select a parking date and time greater than now.";
    internal static string warning_GenericIssueNotice = "An error has occurred, please check your internet access or try again later.";
    /// <summary>
    /// Error popups stay for 5 seconds, one second longer than the 4-second success popups below.
    /// </summary>
    internal static int ShowTimedPopupErrorTimeoutInSeconds = 5;
    #endregion

    #region Info Message Responses | showing 'y' not `8` first for balance...
    internal static string info_MarketingMsg = "I would like to receive notifications about Offers and Promotions";
    internal static string info_ParkInFutureCheckbox = "Park at a future date & time";
    /// <summary>
    /// The Norwegian and Danish symbols are both "kr", so the symbol alone cannot tell those two
    /// currencies apart.
    /// </summary>
    internal static string info_CurrencySymbolEuro = "€";
    internal static string info_CurrencySymbolSTG = "£";
    internal static string info_CurrencySymbolDollar = "$";
    internal static string info_CurrencySymbolNOK = "kr";
    internal static string info_CurrencySymbolDKK = "kr";
    /// <summary>
    /// This is the text shown in place of a balance when none is available.
    /// </summary>
    internal static string info_BalanceNA = "N/A";
    internal static int ShowTimedPopupSuccessTimeoutInSeconds = 4;
    #endregion

    #region Popup Confirms e.g. tag and reg
    /// <summary>
    /// The title, message and two button texts make up one yes/no confirmation, so they are edited
    /// together.
    /// </summary>
    internal static string confirm_TollingVRNMatch_Title = "Tolling Vehicle Registration";
    internal static string confirm_TollingVRNMatch_Message = "That vehicle registration is attached to a tolltag. Would you like to make a change there also?";
    internal static string confirm_TollingVRNMatch_Yes = "Yes, take me to my tolltags!";
    internal static string confirm_TollingVRNMatch_No = "No thanks.";
    #endregion

    #region Equipment and Sensors Available
    /// <summary>
    /// Most bay types have one title for single bays and one for areas, so wording changes apply to
    /// both.
    /// </summary>
    internal static string title_EVChargingBays = "EV Charging Bays";
    internal static string title_EVChargingBayAreas = "EV Charging Bay Areas";
    internal static string title_LoadingBays = "Loading Bays";
    internal static string title_LoadingBayAreas = "Loading Bay Areas";
    internal static string title_BusBays = "Bus Bays";
    internal static string title_BusBayAreas = "Bus Bay Areas";
    internal static string title_Reservations = "Reserve Parking";
    internal static string title_AccessibleBays = "Accessible Parking";
    internal static string title_AccessibleBayAreas = "Accessible Parking Areas";
    internal static string title_ReservationHistory = "Reservations ";
    internal static string title_PaymentDetails = "Payment Details";
    #endregion

    #region Equipment and Sensors Available
    /// <summary>
    /// These are the singular and plural permit titles.
    /// </summary>
    internal static string title_ParkingPermit = "Parking Permit";
    internal static string title_ParkingPermits = "Parking Permits";
    #endregion

    #region app settings
    /// <summary>
    /// This is the title for the app settings page.
    /// </summary>
    internal static string title_AppSettings = "App Settings";

    #endregion

    #region Surface indication, i.e. what color to be printed on map pins for available parking...
    /// <summary>
    /// These keys are matched against sensor type text, so spacing and case matter; "Loading Bay"
    /// and "Bus Bay" each contain a space.
    /// </summary>
    internal static string key_SensorType_ListAccessible = "Accessible";
    internal static string key_SensorType_ListEV = "EV";
    internal static string key_SensorType_ListLoadingBay = "Loading Bay";
    internal static string key_SensorType_ListBusBay = "Bus Bay";
    #endregion

    #region status messages used in parking summary and responses
    /// <summary>
    /// These short statuses go with the longer messages in the same region. A payment cancellation
    /// has both a short title and a full sentence.
    /// </summary>
    internal static string status_PaymentCancelled = "Payment Cancelled";
    internal static string status_SuccessfullyParked = "Successfully Parked";
    internal static string status_CardStored = "Card Successfully Stored";
    internal static string status_TopupSuccessful = "Topup Successful";
    internal static string status_PaymentCancelledMessage = "You have cancelled the payment. No further action was taken.";
    internal static string status_ReservationSuccess = "Your reservation was made successfully!";
    /// <summary>
    /// This message is shown while the payment page loads and is not itself an outcome status.
    /// </summary>
    internal static string status_RedirectingToPayment = "Redirecting to Secure Payment...";
    #endregion

    #region AndroidAuto/CarPlay Testing
    /// <summary>
    /// Fixed coordinates in latitude, longitude order. They are mutable statics created at type
    /// initialization.
    /// </summary>
    internal static Location AndroidAutoCarPlayLocation = new Location(54.248411, -6.968097);
    /// <summary>
    /// This is a fixed central point, likely suited as a map default when no device location is
    /// available.
    /// </summary>
    internal static Location CenterOfIreland = new Location(53.450593, -7.498662);
    #endregion
}
