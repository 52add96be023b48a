/*
 * A parking zone: its owning merchant, ID, name, type and outline points. The constructor creates
 * every nested object and an empty point list. Nothing stops a later assignment or deserialization
 * from setting null.
 */
using System.Collections.Generic;

namespace CalraRa.Shared.HubModels
{
    public class HubZone
    {
        public HubZone()
        {
            merchant = new HubMerchant();
            zoneID = 0;
            zoneName = "";
            locationPointList = new List<HubLocationPointList>();
            type = new HubZoneType();
        }
        public HubMerchant merchant { get; set; }
        public int zoneID { get; set; }
        public string zoneName { get; set; }
        public List<HubLocationPointList> locationPointList { get; set; }
        public HubZoneType type { get; set; }
    }
}
