/*
 * One indexed point of a zone's outline, held in HubZone.locationPointList. All three values
 * default to zero.
 */
namespace CalraRa.Shared.HubModels
{
    public class HubLocationPointList
    {
        public HubLocationPointList()
        {
            index = 0;
        latitude = 0;
            longitude = 0;
        }
        public int index { get; set; }
        public double latitude { get; set; }
       public double longitude { get; set; }
       
    }
}
