/*
 * A reply to completing a park event: a status plus the resulting parking event, both created
 * non-null.
 */
namespace CalraRa.Shared.HubModels.Response
{
    public class HubParkEventCompleteResponse
    {
        public HubParkEventCompleteResponse()
        {
            status = new RCResponse();
            response = new HubParkingEvent();
        }
        public RCResponse status { get; set; }
        public HubParkingEvent response { get; set; }
    }
}
