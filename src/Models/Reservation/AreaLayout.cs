/*
 * Holds three strings named top, bottom and head, each starting empty so none is null.
 */
namespace CalraRa.Models.Reservation
{
    public class AreaLayout
    {
        public string top { get; set; }
        public string bottom { get; set; }
        public string head { get; set; }
        public AreaLayout()
        {
            top = "";
            bottom = "";
            head = "";
        }
    }
}
