/*
 * A reply holding a status and the full zone list, both non-null after construction.
 */
namespace CalraRa.Shared.HubModels.Response
{
    public class HubZoneListAllResponse
    {
        public HubZoneListAllResponse()
        {
            status = new();
            zones = new();
        }
        public RCResponse status { get; set; }
        public List<HubZone> zones { get; set; }
    }
}
