/*
 * Pairs a numeric countryID with long and short names; a new Country has ID 0 and empty names.
 */
namespace CalraRa.Models
{
    public class Country
    {
        public int countryID { get; set; }
        public string longName { get; set; }
        public string shortName { get; set; }

        public Country()
        {
            countryID = 0;
            longName = "";
            shortName = "";
        }
    }
}
