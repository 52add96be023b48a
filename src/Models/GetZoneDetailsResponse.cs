/*
 * Models a parking zone lookup: ParkingZoneResponse wraps an RCResponse status around
 * ZoneExtendedDetails, which nests the zone id and name, accepted payment options, location,
 * availability and stay limits. Availability groups the offered durations with opening and closing
 * access text. Cities, parked-session details and a parking payment request sit alongside. Default
 * constructors replace nulls with empty strings, zeros or new child objects, so the tree can be
 * walked right after construction; zoneHours is the one property left null.
 */
using System.Collections.Generic;

namespace CalraRa.Models
{
    public class Access
    {
       public string opening { get; set; }
       public string closing { get; set; }
       public string displayMessage { get; set; }
       public string extendedProperties { get; set; }

        public Access()
        {
            this.opening = "";
            this.closing = "";
            this.displayMessage = "";
            this.extendedProperties = "";
        }
    }
    public class Availability
    {
        public List<Duration> durations { get; set; }
        public Access access { get; set; }

        public Availability()
        {
            this.durations = new List<Duration>();
            this.access = new Access();
        }

        public override string ToString()
        {
            return this.durations.ToString();
        }
    }

    public class City
    {
        public int cityID { get; set; }
        public string city { get; set; }
        public int display { get; set; }

        public City()
        {
            this.cityID = 0;
            this.city = "";
            this.display = 0;
        }
        /// <summary>
        /// Takes an id and name and always sets display to 0.
        /// </summary>
        public City(int _cityID, string _city)
        {
            this.cityID = _cityID;
            this.city = _city;
            this.display = 0;
        }
    }

    /// <summary>
    /// Pairs a City with an isHubZone flag; the constructors that take no flag set it to false.
    /// </summary>
    public class CustomCity
    {
        public City City { get; set; }
        public bool isHubZone { get; set; }

        public CustomCity()
        {
            this.City = new City();
            this.isHubZone = false;
        }

        public CustomCity(City _city)
        {
            this.City = _city;
            this.isHubZone = false;
        }

        public CustomCity(City _city, bool _isHubZone)
        {
            this.City = _city;
            this.isHubZone = _isHubZone;
        }
    }

    public class Duration
    {
        public string description { get; set; }
        /// <summary>
        /// The duration is text, not a number, so any arithmetic on it needs parsing first.
        /// </summary>
        public string duration { get; set; }
        public string extendedProperties { get; set; }

        public Duration()
        {
            this.description = "";
            this.duration = "";
            this.extendedProperties = "";
        }
    }

    public class Location
    {
        /// <summary>
        /// Coordinates default to empty strings here, unlike the "0" used by
        /// OffStreetVelsaVelLocation, so parsing an unset value must cope with empty text.
        /// </summary>
        public string longitude { get; set; }
        public string latitude { get; set; }

        public Location()
        {
            this.longitude = "";
            this.latitude = "";
        }
    }

    /// <summary>
    /// merchantID starts at -1 and zoneID keeps its default of 0; ParkedDetails below has the same
    /// members and defaults.
    /// </summary>
    public class ParkedDetail
    {
        public string userReference { get; set; }
        public string merchantName { get; set; }
        public string zoneName { get; set; }
        public string expiryTime { get; set; }
        public int merchantID { get; set; }
        public int zoneID { get; set; }

        public ParkedDetail()
        {
            this.userReference = "";
            this.merchantName = "";
            this.zoneName = "";
            this.expiryTime = "";
            this.merchantID = -1;
            this.zoneName = "";
        }
    }
    public class ParkedDetails
    {

        public string userReference { get; set; }
        public string merchantName { get; set; }
        public string zoneName { get; set; }
        public string expiryTime { get; set; }
        public int merchantID { get; set; }
        public int zoneID { get; set; }

        public ParkedDetails()
        {
            this.userReference = "";
            this.merchantName = "";
            this.zoneName = "";
            this.expiryTime = "";
            this.merchantID = -1;
            this.zoneName = "";
        }
    }


    /// <summary>
    /// Requests payment for parking in a zone; duration is an int here, while Duration.duration is
    /// text.
    /// </summary>
    public class ParkingPaymentDetails
    {
        public string userReference { get; set; }
        public int zoneID { get; set; }
        public int duration { get; set; }
        public bool requestSMS { get; set; }

        public ParkingPaymentDetails()
        {
            this.userReference = "";
            this.zoneID = 0;
            this.duration = 0;
            this.requestSMS = false;
        }
    }

    public class ParkingRate
    {
        public decimal rate { get; set; }

        public ParkingRate()
        {
            this.rate = 0;
        }
    }

    /// <summary>
    /// The status is built with the parameterless RCResponse constructor, unlike the responses that
    /// pass true.
    /// </summary>
    public class ParkingZoneResponse
    {
        public RCResponse status { get; set; }
        public ZoneExtendedDetails details { get; set; }

        public ParkingZoneResponse()
        {
            this.status = new RCResponse();
            this.details = new ZoneExtendedDetails();
        }
    }

    /// <summary>
    /// zoneID starts at -1 rather than 0, setting a new Zone apart from any zone with a
    /// non-negative id.
    /// </summary>
    public class Zone
    {
        public int zoneID { get; set; }
        public string zoneName { get; set; }

        public Zone()
        {
            this.zoneID = -1;
            this.zoneName = "";
        }
    }
    public class ZoneExtendedDetails
    {
        public Zone zone { get; set; }
        public ZonePaymentOptions paymentOptions { get; set; }
        public bool smsReminderAvailable { get; set; }
        public double smsCost { get; set; }
        public double currencyID { get; set; }
        public Location location { get; set; }
        public Availability availability { get; set; }
        /// <summary>
        /// minStay and maxStay are free text and start empty.
        /// </summary>
        public string minStay { get; set; }
        public string maxStay { get; set; }
        /// <summary>
        /// Left out of System.Text.Json reading and writing, and not set by the constructor, so it
        /// stays null until code assigns it.
        /// </summary>
        [System.Text.Json.Serialization.JsonIgnore]
        public string zoneHours { get; set; }

        public ZoneExtendedDetails()
        {
            this.zone = new Zone();
            this.paymentOptions = new ZonePaymentOptions();
            this.smsReminderAvailable = false;
            this.smsCost = 0;
            this.currencyID = 0;
            this.location = new Location();
            this.availability = new Availability();
            this.minStay = "";
            this.maxStay = "";
        }
    }

    /// <summary>
    /// Flags whether a zone accepts card and account-credit payment; both start false, so a new
    /// instance accepts neither until set.
    /// </summary>
    public class ZonePaymentOptions
    {
        public bool card { get; set; }
        public bool accountCredit { get; set; }

        public ZonePaymentOptions()
        {
            this.card = false;
            this.accountCredit = false;
        }
    }
}
