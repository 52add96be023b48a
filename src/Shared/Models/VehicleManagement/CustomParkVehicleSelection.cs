/*
 * Holds one vehicle choice with display text, an id and a vrn, defaulting to empty strings and
 * zero.
 */
namespace CalraRa.Shared.Models.VehicleManagement
{
    public class CustomParkVehicleSelection
    {
        public string displayText { get; set; }
        public int id { get; set; }
        public string vrn { get; set; }

        public CustomParkVehicleSelection()
        {
            displayText = "";
            id = 0;
            vrn = "";
        }
    }
}
