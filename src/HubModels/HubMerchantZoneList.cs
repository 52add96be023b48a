/*
 * Pairs a merchant ID with its zone details; the parameterless constructor starts with zero and a
 * new empty response rather than null.
 */
using CalraRa.Shared.HubModels.Response;

namespace CalraRa.HubModels
{
    public class HubMerchantZoneList
    {
        public int merchantID { get; set; }
        public HubZoneDetailResponse zoneList { get; set; }

        public HubMerchantZoneList()
        {
            merchantID = 0;
            zoneList = new HubZoneDetailResponse();
        }

        public HubMerchantZoneList(int _mid, HubZoneDetailResponse _list)
        {
            merchantID = _mid;
            zoneList = _list;
        }
    }
}
