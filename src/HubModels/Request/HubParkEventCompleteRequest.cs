/*
 * Carries the vrn plus the price and external event references for completing a park event, each
 * starting as an empty string rather than null.
 */
namespace CalraRa.HubModels.Request
{
    public class HubParkEventCompleteRequest
    {
        public string vrn { get; set; }
        public string eventPriceReference { get; set; }
        public string externalEventReference { get; set; }

        public HubParkEventCompleteRequest()
        {
            vrn = "";
            eventPriceReference = "";
            externalEventReference = "";
        }
    }
}
