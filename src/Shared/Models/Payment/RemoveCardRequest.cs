/*
 * Names a stored card to remove by user reference and card ID, defaulting to an empty string and
 * zero.
 */
namespace CalraRa.Shared.Models.Payment
{
    public class RemoveCardRequest
    {
        public string userReference { get; set; }
        public int storedCardID { get; set; }

        public RemoveCardRequest()
        {
            userReference = "";
            storedCardID = 0;
        }
    }
}
