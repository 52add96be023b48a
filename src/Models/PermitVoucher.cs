/*
 * Models buying a parking permit. Permit holds the user, zone, chosen option, registration, start
 * date, terms agreement and receipt email. Three request types wrap it to pay with a new card plus
 * return URIs, with a stored card id, or with stored credit. PermitPurchaseOption ties a
 * PermitType to an option id, a duration with its duration type and a price, and
 * PermitPurchaseOptionResponse lists these. Purchased permits come back as ParkedDetail entries.
 */
using System;
using System.Collections.Generic;

namespace CalraRa.Models
{
    public class Permit
    {
        public string userReference { get; set; }
        public int zoneID { get; set; }
        public int userPermitOptionID { get; set; }
        public string vrn { get; set; }
        public bool agreedTermsAndConditions { get; set; }
        public DateTime startDate { get; set; }
        public bool wantsEmailReceipt { get; set; }
        public string emailAddress { get; set; }

        /// <summary>
        /// Sets startDate to the local clock at construction, so a permit built without a start
        /// date begins now; userReference is not assigned here.
        /// </summary>
        public Permit()
        {
            this.zoneID = 0;
            this.userPermitOptionID = 0;
            this.vrn = "";
            this.wantsEmailReceipt = false;
            this.agreedTermsAndConditions = false;
            this.startDate = DateTime.Now;
            this.emailAddress = "";
        }
    }

    public class PermitDuration
    {
        public int userPermitDurationTypeID { get; set; }
        public string userPermitDurationType { get; set; }

        public PermitDuration()
        {
            this.userPermitDurationTypeID = 0;
            this.userPermitDurationType = "";
        }
    }

    /// <summary>
    /// Pairs a permit option id with a duration type name, whereas PermitDuration keys the name by
    /// duration type id.
    /// </summary>
    public class PermitDurationCustom
    {
        public int userPermitOptionID { get; set; }
        public string userPermitDurationType { get; set; }
        public PermitDurationCustom()
        {
            this.userPermitOptionID = 0;
            this.userPermitDurationType = "";
        }
    }

    public class PermitPayNewCardRequest
    {
        public ReturnURI returnURIs { get; set; }
        public Permit permit {get; set;}

        public PermitPayNewCardRequest() { 
            this.returnURIs = new ReturnURI();
            this.permit = new Permit();
        
        }
    }

    public class PermitPayStoredCardRequest
    {
        public int storedCardID { get; set; }
        public Permit permit { get; set; }

        public PermitPayStoredCardRequest()
        {
            this.storedCardID = 0;
            this.permit = new Permit();
        }
    }

    public class PermitPayStoredCreditRequest
    {
        public Permit permit { get; set; }
        public PermitPayStoredCreditRequest()
        {
            this.permit = new Permit();
        }
    }

    public class PermitPurchasedListResponse
    {
        public RCResponse status { get; set; }
        /// <summary>
        /// Purchased permits are listed as ParkedDetail records carrying user, merchant, zone and
        /// expiry.
        /// </summary>
        public List<ParkedDetail> list { get; set; }
        public PermitPurchasedListResponse()
        {
            this.status = new RCResponse();
            this.list = new List<ParkedDetail>();
        }
    }

    public class PermitPurchaseOption
    {
        public PermitType type { get; set; }
        public int userPermitOptionID { get; set; }
        public string userPermitOption { get; set; }
        public int duration { get; set; }
        public PermitDuration durationType { get; set; }
        public decimal price { get; set; }

        public PermitPurchaseOption()
        {
            this.type = new PermitType();
            this.userPermitOptionID = 0;
            this.userPermitOption = "";
            this.duration = 0;
            this.durationType = new PermitDuration();
            this.price = 0;
        }
    }

    public class PermitPurchaseOptionResponse
    {
        public RCResponse status {get;set;}
        public List<PermitPurchaseOption> list {get;set;}

        public PermitPurchaseOptionResponse()
        {
            this.status = new RCResponse();
            this.list = new List<PermitPurchaseOption>();
        }
    }

    public class PermitType
    {
        public int permitTypeID { get; set; }
        public string permitType { get; set; }
        public PermitType()
        {
            this.permitTypeID = 0;
            this.permitType = "";
        }
    }
}
