/*
 * A reply holding a status and a list of zone details. Both are created up front, so callers can
 * iterate at once.
 */
using CalraRa.Shared.HubModels;
using CalraRa.Shared.HubModels.Response;

namespace CalraRa.Shared.HubModels.Response
{
    public class HubZoneDetailResponse
    {
        public HubZoneDetailResponse()
        {
            status = new();
            zoneDetails = new();
        }
        public RCResponse status { get; set; }
        public List<HubZoneDetail> zoneDetails { get; set; }
    }
}
