/*
 * Wraps a status and one AreaDetails, both created non-null by the constructor.
 */
using System.Text.Json;

namespace CalraRa.Models.Reservation
{
    public class AreaDetailsResponse
    {
        public RCResponse status { get; set; }
        public AreaDetails details { get; set; }

        public AreaDetailsResponse()
        {
            status = new RCResponse();
            details = new AreaDetails();
        }
    }
}
