/*
 * A reply holding a status and a parking price quote, both created non-null at construction.
 */
using CalraRa.Shared.HubModels.Response;
namespace CalraRa.Shared.HubModels.Response
{
    public class HubParkingPriceResponse
    {
        public HubParkingPriceResponse()
        {
            status = new();
            response = new();
        }
        public RCResponse status { get; set; }
        public HubParkingPrice response { get; set; }
    }
}
