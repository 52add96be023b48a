/*
 * A reply holding a status and the extra charge information, both created non-null at
 * construction.
 */
namespace CalraRa.Shared.HubModels.Response
{
    public class HubZoneExtraChargeResponse
    {
        public HubZoneExtraChargeResponse()
        {
            status = new();
            extraChargeInfo = new();

        }
        public RCResponse status { get; set; }
        public HubZoneExtraCharge extraChargeInfo { get; set; }
    }
}
