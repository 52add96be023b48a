/*
 * Classifies a zone by numeric ID and type name. The defaults are zero and empty.
 */
namespace CalraRa.Shared.HubModels
{
    public class HubZoneType
    {
        public HubZoneType()
        {
            zoneTypeID = 0;
            zoneType = "";
        }
        public int zoneTypeID { get; set; }
        public string zoneType { get; set; }
    }
}
