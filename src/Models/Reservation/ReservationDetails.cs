/*
 * Holds an agentID, consent flags for area terms and marketing, a confirmedReservationID and a
 * delivery address.
 */
namespace CalraRa.Models.Reservation
{
    public class ReservationDetails
    {
        public string agentID { get; set; }
        public bool acceptsAreaTermsAndConditions { get; set; }
        public bool acceptsMarketing { get; set; }
        public long confirmedReservationID { get; set; }
        public ContactDetails deliveryAddress { get; set; }

        public ReservationDetails()
        {
            agentID = "";
            acceptsAreaTermsAndConditions = false;
            acceptsMarketing = false;
            confirmedReservationID = 0;
            // deliveryAddress reuses ContactDetails, so its countryID starts at -1 like any new
            // contact.
            deliveryAddress = new ContactDetails();
        }
    }
}
