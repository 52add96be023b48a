/*
 * Holds the data for a vehicle's plate-recognition access: which off-street locations a
 * registration is assigned to, the locations themselves, a QR code string, and a request to change
 * a registration's active status. The response classes pair an RCResponse status with a payload
 * list or string. Their constructors let a caller give the status alone, which leaves an empty
 * payload, or give both together. Location lists arrive as one OffStreetVelsaVelLocationAssigned
 * per registration, and CustomANPRView places them beside the vehicle and QR code. Default
 * constructors fill every string and list, so a new object can be bound or serialized without null
 * checks.
 */
using CalraRa.Shared.Models.VehicleManagement;
using System;
using System.Collections.Generic;

namespace CalraRa.Models
{
    /// <summary>
    /// Combines one vehicle with its plate-recognition access flag, assigned locations and QR code
    /// for display; the default constructor yields an empty vehicle with no access and no
    /// locations.
    /// </summary>
    public class CustomANPRView
    {
        public AdditionalVehicle vehicle { get; set; }
        public bool hasANPRAccess { get; set; }
        public List<OffStreetVelsaVelLocationAssigned> assignedLocations { get; set; }
        public string qrCode { get; set; }

        public CustomANPRView()
        {
            this.vehicle = new AdditionalVehicle();
            this.hasANPRAccess = false;
            this.assignedLocations = new List<OffStreetVelsaVelLocationAssigned>();
            this.qrCode = string.Empty;
        }

        /// <summary>
        /// Stores the given references as they are, so the list passed in is shared with the caller
        /// rather than copied, and a null argument stays null.
        /// </summary>
        public CustomANPRView(AdditionalVehicle _vehicle, bool _hasANPRAccess, List<OffStreetVelsaVelLocationAssigned> _assignedLocations, string _qrCode)
        {
            this.vehicle = _vehicle;
            this.hasANPRAccess = _hasANPRAccess;
            this.assignedLocations = _assignedLocations;
            this.qrCode = _qrCode;
        }
    }
    public class OffStreetVelsaVelAssignedLocationResponse
    {
        public RCResponse status {get;set;}
        public List<OffStreetVelsaVelLocationAssigned> vrnLocationList {get;set;}

        /// <summary>
        /// Both the default and the status-only constructors start vrnLocationList empty, so
        /// callers can iterate it even when only a status was supplied.
        /// </summary>
        public OffStreetVelsaVelAssignedLocationResponse()
        {
            this.status = new RCResponse(true);
            this.vrnLocationList = new List<OffStreetVelsaVelLocationAssigned>();
        }

        public OffStreetVelsaVelAssignedLocationResponse(RCResponse _status)
        {
            this.status = _status;
            this.vrnLocationList = new List<OffStreetVelsaVelLocationAssigned>();
        }

        public OffStreetVelsaVelAssignedLocationResponse(RCResponse _status, List<OffStreetVelsaVelLocationAssigned> _vrnLocationList)
        {
            this.status = _status;
            this.vrnLocationList = _vrnLocationList;
        }
    }


    public class OffStreetVelsaVelLocation
    {
        public string uid { get; set; }
        public string countryCode { get; set; }
        public string commercialName { get; set; }
        public string city { get; set; }
        public string municipality { get; set; }
        public string postalCode { get; set; }
        public string address { get; set; }
        /// <summary>
        /// Coordinates are kept as strings and default to "0" rather than empty, so code that
        /// parses them gets a number from a new instance.
        /// </summary>
        public string latitude { get; set; }
        public string longitude { get; set; }
        public bool isQRCodeSupported { get; set; }
        public DateTime dateCreated { get; set; }

        public OffStreetVelsaVelLocation()
        {
            this.uid = "";
            this.countryCode = "";
            this.commercialName = "";
            this.city = "";
            this.municipality = "";
            this.postalCode = "";
            this.address = "";
            this.latitude = "0";
            this.longitude = "0";
            this.isQRCodeSupported = false;
            this.dateCreated = DateTime.Parse("1900-01-01");    // A 'no data' value
        }
    }
    public class OffStreetVelsaVelLocationAssigned
    {
        public string vrn { get; set; }
        /// <summary>
        /// Declared as IEnumerable but filled with a List by the constructor; a caller or
        /// deserializer may assign any sequence here.
        /// </summary>
        public IEnumerable<OffStreetVelsaVelLocation> locations { get; set; }

        public OffStreetVelsaVelLocationAssigned()
        {
            this.vrn = "";
            this.locations = new List<OffStreetVelsaVelLocation>();
        }
    }

    public class OffStreetVelsaVelLocationResponse
    {
        public RCResponse status {get; set;}
        public IEnumerable<OffStreetVelsaVelLocation> locations {get; set;}

        public OffStreetVelsaVelLocationResponse()
        {
            this.status = new RCResponse(true);
            this.locations = new List<OffStreetVelsaVelLocation>();
        }

        public OffStreetVelsaVelLocationResponse(RCResponse _status)
        {
            this.status = _status;
            this.locations = new List<OffStreetVelsaVelLocation>();
        }

        /// <summary>
        /// Takes a List but stores it in the IEnumerable locations property, keeping the same
        /// reference rather than a copy.
        /// </summary>
        public OffStreetVelsaVelLocationResponse(RCResponse _status, List<OffStreetVelsaVelLocation> _locations)
        {
            this.status = _status;
            this.locations = _locations;
        }
    }

    public class VelsaVelAPIQrCodeResponse
    {
        public RCResponse status { get; set; }
        public string qrcode { get; set; }

        public VelsaVelAPIQrCodeResponse()
        {
            this.status = new RCResponse(true);
            this.qrcode = "";
        }

        public VelsaVelAPIQrCodeResponse(RCResponse _status)
        {
            this.status = _status;
            this.qrcode = "";
        }

        public VelsaVelAPIQrCodeResponse(RCResponse _status, string _qrcode)
        {
            this.status = _status;
            this.qrcode = _qrcode;
        }
    }

    /// <summary>
    /// Identifies a user's registration whose active status is to change; it carries no new status
    /// value.
    /// </summary>
    public class VRNActiveStatusChangeRequest
    {
        public string userReference { get; set; }
        public string vrn { get; set; }

        public VRNActiveStatusChangeRequest()
        {
            this.userReference = "";
            this.vrn = "";
        }
    }
}
