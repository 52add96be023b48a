/*
 * Map drawing settings for the zone given by hubZoneID: stroke and fill colours as hex text,
 * stroke width, and the position of the centre pin.
 */
using CalraRa.Models;

namespace CalraRa.Shared.HubModels
{
    public class PolygonZone
    {
        public PolygonZone()
        {
            hubZoneID = 0;
            strokeColorHex = "";
            fillColorHex = "";
            // Stroke width is the only default here that is not zero or empty.
            strokeWidth = 6;
            centeredPinLocation = new CalraRa.Models.Location();
        }
        public int hubZoneID { get; set; }
        public string strokeColorHex { get; set; }
        public string fillColorHex { get; set; }
        public int strokeWidth { get; set; }
        public CalraRa.Models.Location centeredPinLocation { get; set; }
    }
}
