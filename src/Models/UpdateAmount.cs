/*
 * Pairs a userReference with a decimal amount, starting empty and 0M.
 */
namespace CalraRa.Models
{
    public class UpdateAmount
    {
        public string userReference { get; set; }
        public decimal amount { get; set; }

        public UpdateAmount()
        {
            userReference = "";
            amount = 0M;
        }
    }
}
