/*
 * A day on which a zone does not operate, held as an ID and a day name.
 */
namespace CalraRa.Shared.HubModels
{
    public class HubInactiveDay
    {
        public HubInactiveDay()
        {
            dayID = 0;
            day = "";
        }
        public int dayID { get; set; }
        public string day { get; set; }
    }
}
