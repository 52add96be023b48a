/*
 * Whether a zone needs an extra charge and how much it is. The defaults are no charge and zero.
 */
namespace CalraRa.Shared.HubModels
{
    public class HubZoneExtraCharge
    {
        public HubZoneExtraCharge()
        {
            extraChargeRequired = false;
            extraChargeAmount = 0.0M;
        }
        public bool extraChargeRequired { get; set; }
        public decimal extraChargeAmount { get; set; }
    }
}
