/*
 * One operating day of a zone. ReturnZoneHourDisplay compares dayID against DayOfWeek, where
 * Sunday is 0.
 */
namespace CalraRa.Shared.HubModels
{
    public class HubActiveDay
    {
        public HubActiveDay()
        {
            dayID = 0;
            day = "";
        }
        public int dayID { get; set; }
        public string day { get; set; }
    }
}
