/*
 * Describes an extra vehicle by vrn, label and friend ID, with its creation and edit times.
 */
namespace CalraRa.Shared.Models.VehicleManagement
{
    public class AdditionalVehicle
    {
        public string vrn { get; set; }
        public string label { get; set; }
        public int friendID { get; set; }
        public DateTime dateCreated { get; set; }
        public DateTime dateEdited { get; set; }

        public AdditionalVehicle()
        {
            vrn = "";
            label = "";
            friendID = 0;
            // These dates default to DateTime.MinValue, not the parsed 1900 value used elsewhere,
            // so any check for an unset date must compare against MinValue.
            dateCreated = DateTime.MinValue;
            dateEdited = DateTime.MinValue;
        }
    }
}
