/*
 * A reply holding a status and the list of zone types. Both are created up front, so neither
 * starts null.
 */
using CalraRa.Shared.HubModels.Response;

namespace CalraRa.Shared.HubModels.Response
{
    public class HubZoneTypeListResponse
    {
        public HubZoneTypeListResponse()
        {
            status = new();
            zoneTypes = new();
        }
        public RCResponse status { get; set; }
        public List<HubZoneType> zoneTypes { get; set; }
    }
}
