/*
 * Extra text about a zone, tagged with a zone type. Both default to empty values.
 */
namespace CalraRa.Shared.HubModels
{
    public class HubZoneAdditionalInformation
    {
        public HubZoneAdditionalInformation()
        {
            type = new HubZoneType();
            info = "";
        }
        public HubZoneType type { get; set; }
        public string info { get; set; }
    }
}
