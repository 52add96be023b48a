/*
 * Asks about an extra charge for the zone hubZoneID at the given decimal parking rate.
 */
namespace CalraRa.Shared.HubModels.Request
{
    public class HubZoneExtraChargeRequest
    {
        public HubZoneExtraChargeRequest()
        {
            hubZoneID = 0;
            parkingRate = 0.0M;
        }
        public int hubZoneID { get; set; }
        public decimal parkingRate { get; set; }
    }
}
