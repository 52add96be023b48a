/*
 * A reply holding a status and the available time units, both non-null after construction.
 */
namespace CalraRa.Shared.HubModels.Response
{
    public class HubTimeUnitListResponse
    {
        public HubTimeUnitListResponse()
        {
            status = new();
            timeUnits = new();
        }
        public RCResponse status { get; set; }
        public List<HubTimeUnit> timeUnits { get; set; }
    }
}
