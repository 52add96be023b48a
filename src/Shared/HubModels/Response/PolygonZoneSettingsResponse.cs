/*
 * A reply holding a status and one zone's polygon drawing settings, both created non-null at
 * construction.
 */
using CalraRa.Shared.HubModels;
namespace CalraRa.Shared.HubModels.Response
{
    public  class PolygonZoneSettingsResponse
    {
        public PolygonZoneSettingsResponse()
        {
            status = new();
            polygonZone = new();
        }
        public RCResponse status { get; set; }
            public PolygonZone polygonZone { get; set; }
    }
}
