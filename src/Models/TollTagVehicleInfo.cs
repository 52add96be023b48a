/*
 * Holds a vrn, a thirdPartyReference and a vehicleClassID, with empty strings and 0 as defaults.
 */
namespace CalraRa.Models
{
    public class TollTagVehicleInfo
    {
        public string vrn { get; set; }
        public string thirdPartyReference { get; set; }
        public int vehicleClassID { get; set; }

        public TollTagVehicleInfo()
        {
            vrn = "";
            vehicleClassID = 0;
            thirdPartyReference = "";
        }
    }
}
