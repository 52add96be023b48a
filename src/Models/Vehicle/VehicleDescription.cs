/*
 * Holds a vehicle's make, model, model description and colour, each starting as an empty string.
 */
namespace CalraRa.Models.Vehicle
{
    public class VehicleDescription
    {
        public string make { get; set; }
        public string model { get; set; }
        public string modelDescription { get; set; }
        public string colour { get; set; }
        public VehicleDescription()
        {
            make = "";
            model = "";
            modelDescription = "";
            colour = "";
        }
    }
}
