/*
 * Adds a title, notes and zoneID to a sensor, starting empty, empty and 0.
 */
namespace CalraRa.Models.SpacefinderModels
{
    public class SensorExtraInformation
    {
        public string title { get; set; }
        public string notes { get; set; }
        public int zoneID { get; set; }

        public SensorExtraInformation()
        {
            title = "";
            notes = "";
            zoneID = 0;
        }
    }
}
