/*
 * Links one Area to its Coordinates.
 */
namespace CalraRa.Models.Reservation
{
    public class AreaCoordinates
    {
        public Area area { get; set; }
        public Coordinates coordinates { get; set; }

        public AreaCoordinates()
        {
            area = new Area();
            coordinates= new Coordinates();

        }

        /// <summary>
        /// Stores the passed objects themselves, so later changes to them show through; null
        /// arguments stay null.
        /// </summary>
        public AreaCoordinates(Area _a,Coordinates _c)
        {
            area = _a;
            coordinates = _c;
        }
    }
}
