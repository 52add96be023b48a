/*
 * Statement request whose only constructor needs the user reference; there is no parameterless
 * one.
 */
namespace CalraRa.RequestModels
{
    public class TransactionStatementRequest
    {
        public string userReference { get; set; }

        public TransactionStatementRequest(string userRef)
        {
            userReference = userRef;
        }
    }
}
