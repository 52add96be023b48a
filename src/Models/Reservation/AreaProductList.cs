/*
 * Wraps a list of Area objects.
 */
using System.Collections.Generic;

namespace CalraRa.Models.Reservation
{
    public class AreaProductList
    {
        public List<Area> areas { get; set; }

        public AreaProductList()
        {
            areas = new List<Area>();
        }

        /// <summary>
        /// Stores the given list itself rather than a copy.
        /// </summary>
        public AreaProductList(List<Area> area)
        {
            areas = area;
        }
    }
}
