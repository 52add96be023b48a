/*
 * Wraps a status with a list of CurrencyType entries, both created by the constructor so neither
 * starts null.
 */
using System.Collections.Generic;

namespace CalraRa.Models.Reservation
{
    public class CurrencyTypesResponse
    {
        public RCResponse status { get; set; }
        public List<CurrencyType> currencies { get; set; }

        public CurrencyTypesResponse()
        {
            status = new RCResponse();
            currencies = new List<CurrencyType>();
        }
    }
}
