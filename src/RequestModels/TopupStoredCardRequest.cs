/*
 * Top-up request that charges a stored card by ID; by default the reference is empty, the card is
 * 0 and the amount is 0.
 */
namespace CalraRa.RequestModels
{
    public class TopupStoredCardRequest
    {
        public string userReference { get; set; }
        public int storedCardID { get; set; }
        public decimal amount { get; set; }

        public TopupStoredCardRequest()
        {
            userReference = "";
            storedCardID = 0;
            amount = 0;
        }

        public TopupStoredCardRequest(string userRef, int cardID, decimal amount)
        {
            this.userReference = userRef;
            this.storedCardID = cardID;
            // this is needed because the parameter has the same name as the property.
            this.amount = amount;
        }
    }
}
