/*
 * Models toll tags and the requests around them: listing a user's tags and access tags, activating
 * a tag, declaring a tag's electric-vehicle class, ordering tags or other items with a delivery
 * address, and looking up off-street locations, account types and vehicle classes. TollTag carries
 * a tag number, its white, grey and black list flags with reasons, and a TollTagDetails with
 * serial number, registration, vehicle class and a third-party reference. An order travels as a
 * TollTagOrderRequest with per-vehicle info and a delivery address, wrapped in one of three pay
 * requests: new card, stored card or stored credit. Each response pairs a parameterless RCResponse
 * with a list that starts empty.
 */
using System.Collections.Generic;

namespace CalraRa.Models
{
    /// <summary>
    /// Wraps a TollTag with an active flag; a new one holds an empty tag and is inactive.
    /// </summary>
    public class AccessTag
    {
        public TollTag tag { get; set; }
        public bool active { get; set; }

        public AccessTag() {
            this.tag = new TollTag();
            this.active = false;
        }
    }

    /// <summary>
    /// Names a tag only by serial number for a user, without the other TollTagDetails fields.
    /// </summary>
    public class AccessTagRequest
    {
        public string userReference { get; set; }
        public string serialNumber { get; set; }

        public AccessTagRequest()
        {
            this.userReference = "";
            this.serialNumber = "";
        }
    }

    public class AccessTagsListResponse
    {
        public RCResponse status { get; set; }
        public List<AccessTag> list { get; set; }

        public AccessTagsListResponse() {
            this.status = new RCResponse();
            this.list = new List<AccessTag>();
        }
    }

    /// <summary>
    /// Asks to activate a tag for a user with the full TollTagDetails, which start with empty
    /// strings and class 0.
    /// </summary>
    public class ActivateTollTagRequest
    {
        public string userReference { get; set; }
        public TollTagDetails tollTagDetails { get; set; }

        public ActivateTollTagRequest()
        {
            this.userReference = "";
            this.tollTagDetails = new TollTagDetails();

        }
    }

    /// <summary>
    /// Holds a tag for display: isAccessTag and accessTagActive say whether it also serves as an
    /// access tag and whether that is active, and statusText carries display text; all start false
    /// or empty.
    /// </summary>
    public class CustomTollTagView
    {
        public TollTag tollTag { get; set; }
        public bool isAccessTag { get; set; }
        public bool accessTagActive { get; set; }
        public string statusText { get; set; }

        public CustomTollTagView()
        {
            this.tollTag = new TollTag();
            this.isAccessTag = false;
            this.accessTagActive = false;
            this.statusText = "";
        }
    }

    /// <summary>
    /// Returns tags as TollTag entries under a status; it has the same shape as TollTagsResponse
    /// but is a separate type.
    /// </summary>
    public class EVAssignedVehiclesResponse
    {
        public RCResponse status { get; set; }
        public List<TollTag> tags { get; set; }

        public EVAssignedVehiclesResponse() {
            this.status = new RCResponse();
            this.tags = new List<TollTag>();
        }
    }

    /// <summary>
    /// Names one electric-vehicle class by id; TollTagEVDeclarationRequest refers to a class by
    /// evClassID.
    /// </summary>
    public class EVClassification
    {
        public int evClassID { get; set; }
        public string evClass { get; set; }

        public EVClassification() {
            this.evClassID = 0;
            this.evClass = "";
        }
    }
    public class EVClassTypesResponse
    {
        public RCResponse status { get; set; }
        public List<EVClassification> classTypes { get; set; }

        public EVClassTypesResponse() {
            this.status = new RCResponse();
            this.classTypes = new List<EVClassification>();
        }
    }

    /// <summary>
    /// One line of an item order. orderItemID and quantity start at -1, a value no real quantity
    /// takes, and additionalInformation holds free text lines.
    /// </summary>
    public class Item
    {
        public int orderItemID { get; set; }
        public int quantity { get; set; }
        public List<string> additionalInformation { get; set; }
        
        public Item() { 
            this.orderItemID = -1;
            this.quantity = -1;
            this.additionalInformation = new List<string>();
        }
    }

    /// <summary>
    /// Describes an off-street location with its GPS position as doubles and its type;
    /// distanceInKms is not set by the constructor and stays 0 until assigned.
    /// </summary>
    public class OffStreetLocation
    {
        public int OffStreetID { get; set; }
        public string OffStreetName { get; set; }
        public string notes { get; set; }
        public bool isOnline { get; set; }
        public OffStreetParkingGPSPosition gpsPosition { get; set; }
        public OffStreetLocationType locationType { get; set; }
        public double distanceInKms { get; set; }

        public OffStreetLocation()
        {
            this.OffStreetID = 0;
            this.OffStreetName = "";
            this.notes = "";
            this.isOnline = false;
            this.gpsPosition = new OffStreetParkingGPSPosition();
            this.locationType = new OffStreetLocationType();
        }
    }

    public class OffStreetLocationDataResponse
    {
        public RCResponse status { get; set; }
        public List<OffStreetLocation> locationData { get; set; }

        public OffStreetLocationDataResponse() {
            this.status = new RCResponse();
            this.locationData = new List<OffStreetLocation>();
        }
    }

    public class OffStreetLocationType
    {
        public int OffStreetTypeID { get; set; }
        public string OffStreetType { get; set; }
        public OffStreetLocationType() {
            this.OffStreetTypeID = 0;
            this.OffStreetType = "";
        }
    } 

    /// <summary>
    /// Latitude and longitude are doubles here, whereas the Velsa location models use strings; both
    /// start at 0.
    /// </summary>
    public class OffStreetParkingGPSPosition
    {
        public double latitude { get; set; }
        public double longitude { get; set; }

        public OffStreetParkingGPSPosition()
        {
            this.latitude = 0;
            this.longitude = 0;
        }
    }

    /// <summary>
    /// orderItemID starts at -1, matching Item's -1 default, and the price starts at a decimal
    /// zero.
    /// </summary>
    public class OrderItem
    {
        public int orderItemID { get; set; }
        public string orderItem { get; set; }
        public decimal orderItemPrice { get; set; }
        public string orderItemDescription { get; set; }
        public OrderItem()
        {
            orderItemID = -1;
            orderItem = "";
            orderItemPrice = 0M;
            orderItemDescription = "";
        }
    }

    /// <summary>
    /// Orders items for a user, each Item carrying an orderItemID and a quantity, with the
    /// ContactDetails to deliver to.
    /// </summary>
    public class OrderItemRequest
    {
        public string userReference { get; set; }
        public List<Item> items { get; set; }
        public ContactDetails deliveryAddress { get; set; }

        public OrderItemRequest()
        {
            this.userReference = "";
            this.items = new List<Item>();
            this.deliveryAddress = new ContactDetails();

        }
    }

    public class OrderItemsResponse
    {
        public RCResponse status { get; set; }
        public List<OrderItem> items { get; set; }

        public OrderItemsResponse()
        {
            this.status = new RCResponse();
            this.items = new List<OrderItem>();
        }
    }

    /// <summary>
    /// Pays for a tag order with a new card; returnURIs holds the success, fail and cancel
    /// addresses, and agreeToTermsAndConditions starts false.
    /// </summary>
    public class OrderTollTagPayNewCardRequest
    {
        public string userReference { get; set; }
        public bool agreeToTermsAndConditions { get; set; }
        public TollTagOrderRequest order { get; set; }
        public ReturnURI returnURIs { get; set; }

        public OrderTollTagPayNewCardRequest()
        {
            this.userReference = "";
            this.agreeToTermsAndConditions = false;
            this.order = new TollTagOrderRequest();
            this.returnURIs = new ReturnURI();
        }
    }

    /// <summary>
    /// Pays for the same kind of order from a saved card chosen by storedCardID, which starts at 0.
    /// </summary>
    public class OrderTollTagPayStoredCard
    {
        public bool agreeToTermsAndConditions { get; set; }
        public int storedCardID { get; set; }
        public string userReference { get; set; }
        public TollTagOrderRequest order { get; set; }

        public OrderTollTagPayStoredCard()
        {
            this.agreeToTermsAndConditions = false;
            this.storedCardID = 0;
            this.userReference = "";
            this.order = new TollTagOrderRequest();
        }
    }


    /// <summary>
    /// Pays for the same kind of order from stored credit, so it carries no card field.
    /// </summary>
    public class OrderTollTagPayStoredCredit
    {
        public bool agreeToTermsAndConditions { get; set; }
        public string userReference { get; set; }
        public TollTagOrderRequest order { get; set; }

        public OrderTollTagPayStoredCredit()
        {
            this.agreeToTermsAndConditions = false;
            this.userReference = "";
            this.order = new TollTagOrderRequest();
        }
    }

    /// <summary>
    /// One tolling account type with a display name and a URL; an order picks one through
    /// TollTagOrderRequest.accountTypeID.
    /// </summary>
    public class TollingAccountTypes
    {
        public int accountTypeID { get; set; }
        public string accountType { get; set; }
        public string accountTypeURL { get; set; }

        public TollingAccountTypes() {
            this.accountTypeID = 0;
            this.accountType = "";
            this.accountTypeURL = "";
        }
    }

    public class TollingAccountTypesResponse
    {
        public RCResponse status { get; set; }
        public List<TollingAccountTypes> accountTypes { get; set; }

        public TollingAccountTypesResponse() {
            this.status = new RCResponse();
            this.accountTypes = new List<TollingAccountTypes>();
        }
    }

    /// <summary>
    /// One tolling vehicle class, by id and description; TollTagDetails also carries a
    /// vehicleClassID.
    /// </summary>
    public class TollingVehicleTypes
    {
        public int vehicleClassID { get; set; }
        public string vehicleDescription { get; set; }

        public TollingVehicleTypes() {
            this.vehicleClassID = 0;
            this.vehicleDescription = "";
        }
    }
    public class TollingVehicleTypesResponse
    {
        public RCResponse status { get; set; }
        public List<TollingVehicleTypes> classes { get; set; }

        public TollingVehicleTypesResponse()
        {
            this.status = new RCResponse();
            this.classes = new List<TollingVehicleTypes>();
        }
    }

    /// <summary>
    /// Carries three independent list flags, and nothing here stops more than one being true, so
    /// readers decide precedence themselves; reasons are kept only for the black and grey lists.
    /// </summary>
    public class TollTag
    {
        public bool onWhiteList { get; set; }
        public bool onGreyList { get; set; }
        public bool onBlackList { get; set; }
        public string blackListReason { get; set; }
        public string grayListReason { get; set; }
        public string tollTagNumber { get; set; }
        public TollTagDetails tagDetails { get; set; }

        public TollTag() {
            this.onWhiteList = false;
            this.onGreyList = false;
            this.onBlackList = false;
            this.blackListReason = "";
            this.grayListReason = "";
            this.tollTagNumber = "";
            this.tagDetails = new TollTagDetails();
        }
    }

    public class TollTagDetails
    {
        public string serialNumber { get; set; }
        public string vrn { get; set; }
        public int vehicleClassID { get; set; }
        public string thirdPartyReference { get; set; }

        public TollTagDetails() {
            this.serialNumber = "";
            this.vrn = "";
            this.vehicleClassID = 0;
            this.thirdPartyReference = "";
        }
        /// <summary>
        /// Mind the argument order: serial number, class id, registration, and then the reference,
        /// which is stored in thirdPartyReference.
        /// </summary>
        public TollTagDetails(string serialNumber, int vehicleClassID, string vrn, string optionalReference)
        {
            this.serialNumber = serialNumber;
            this.vehicleClassID = vehicleClassID;
            this.vrn = vrn;
            this.thirdPartyReference = optionalReference;
        }

        /// <summary>
        /// Copies serialNumber, vehicleClassID and vrn from another instance, and
        /// thirdPartyReference is not among them; a null argument throws NullReferenceException.
        /// </summary>
        public TollTagDetails(TollTagDetails tollDetails)
        {
            this.serialNumber = tollDetails.serialNumber;
            this.vehicleClassID = tollDetails.vehicleClassID;
            this.vrn = tollDetails.vrn;
        }

        /// <summary>
        /// Builds a one-line label from serial and registration: serial "A1" and vrn "XY12" give
        /// "A1 - XY12", and a null part joins as empty, so a null serial gives " - XY12".
        /// Newtonsoft.Json is told to skip it when serializing.
        /// </summary>
        [Newtonsoft.Json.JsonIgnore]
        public string customStr
        {
            get { return serialNumber + " - " + vrn; }
        }
    }

    /// <summary>
    /// Declares an EV class for a tag, naming the tag by both serial number and registration.
    /// </summary>
    public class TollTagEVDeclarationRequest
    {
        public string userReference { get; set; }
        public int evClassID { get; set; }
        public string serialNumber { get; set; }
        public string vrn { get; set; }

        public TollTagEVDeclarationRequest() { 
            this.userReference = "";
            this.evClassID = 0;
            this.serialNumber = "";
            this.vrn = "";
        }
    }

    public class TollTagOrderRequest
    {
        public int numberOfTollTags { get; set; }
        public int accountTypeID { get; set; }
        public List<TollTagVehicleInfo> tollTagVehicleInformation { get; set; }
        public ContactDetails deliveryAddress { get; set; }

        public TollTagOrderRequest() {
            this.numberOfTollTags = 0;
            this.accountTypeID = 0;
            this.tollTagVehicleInformation = new List<TollTagVehicleInfo>();
            this.deliveryAddress = new ContactDetails();
        }

        /// <summary>
        /// Stores the vehicle list and address as given, sharing them with the caller; nothing here
        /// ties numberOfTollTags to the list's count.
        /// </summary>
        public TollTagOrderRequest(int numTollTags, int accountTypeID, bool agreeTerms, List<TollTagVehicleInfo> vehicleInfo, ContactDetails deliveryAddress)
        {
            this.numberOfTollTags = numTollTags;
            this.accountTypeID = accountTypeID;
            this.tollTagVehicleInformation = vehicleInfo;
            this.deliveryAddress = deliveryAddress;
        }
    }

    /// <summary>
    /// Returns a user's tags under a status; the list starts empty, so it can be iterated even if
    /// nothing is added.
    /// </summary>
    public class TollTagsResponse
    {
        public RCResponse status { get; set; }
        public List<TollTag> tags { get; set; }

        public TollTagsResponse()
        {
            this.status = new RCResponse();
            this.tags = new List<TollTag>();
        }
    }
}
