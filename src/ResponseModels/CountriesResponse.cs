/*
 * Status plus a country list. The list starts empty, not null, so callers can loop over it without
 * a check.
 */
using CalraRa.Models;

namespace CalraRa.ResponseModels
{
    public class CountriesResponse
    {
        public RCResponse status { get; set; }
        public List<Country> countries { get; set; }
        public CountriesResponse()
        {
            status = new RCResponse();
            countries = new List<Country>();
        }
    }
}
