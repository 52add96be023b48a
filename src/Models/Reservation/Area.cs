namespace CalraRa.Models.Reservation
{
    /// <summary>
    /// A reservation area, with an ID and a name.
    /// </summary>
    public class Area
    {
        public int areaID { get; set; }
        public string areaName { get; set; }

        public Area()
        {
            areaID = 0;
            areaName = "";
        }
    }
}
