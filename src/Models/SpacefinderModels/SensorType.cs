/*
 * Pairs a sensorTypeID with a sensorType name string, starting at 0 and empty.
 */
namespace CalraRa.Models.SpacefinderModels
{
    public class SensorType
    {
        public int sensorTypeID { get; set; }
        public string sensorType { get; set; }

        //Constructors
        public SensorType()
        {
            sensorTypeID = 0;
            sensorType = "";
        }

    }
    
}
