/*
 * Holds a duration amount and its description; the parameterless constructor gives "Standard
 * Duration" with a duration of 0.
 */
namespace CalraRa
{
    public class HubDuration
    {
        public HubDuration()
        {
            description = "Standard Duration";
            duration = 0;
        }

        public HubDuration(decimal _duration, string _description)
        {
            description = _description;
            duration = _duration;
        }

        public string description { get; set; }
        public decimal duration { get; set; }

    }
}
