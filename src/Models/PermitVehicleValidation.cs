/*
 * Models permit lookups: a list of permit types, and a check of a vehicle registration whose
 * response lists the zones that registration is whitelisted for. Each response starts with an
 * empty list and a parameterless RCResponse.
 */
using System.Collections.Generic;

namespace CalraRa.Models
{
    public class PermitTypeResponse
    {
        public RCResponse status {get; set;}
        public List<PermitType> list {get;set;}

        public PermitTypeResponse()
        {
            this.status = new RCResponse();
            this.list = new List<PermitType>();
        }
    }

    public class PermitVRNValidateRequest
    {
        public string vrn {get; set;}
        public PermitVRNValidateRequest()
        {
            this.vrn = "";
        }
    }

    public class PermitVRNValidateResponse
    {
        public RCResponse status {get;set;}
        public List<Zone> zoneWhitelist {get;set;}

        public PermitVRNValidateResponse()
        {
            this.status = new RCResponse();
            this.zoneWhitelist = new List<Zone>();
        }
    }
}
