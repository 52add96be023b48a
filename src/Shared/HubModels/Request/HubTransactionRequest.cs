/*
 * Asks for a user's transactions between from and to. The defaults cover the whole DateTime range.
 */
namespace CalraRa.Shared.HubModels.Request
{
    public class HubTransactionRequest
    {
        public HubTransactionRequest()
        {
            userReference = "";
            from = DateTime.MinValue;
            to = DateTime.MaxValue;
        }
        public string userReference { get; set; }
               public DateTime from { get; set; }
        public DateTime to { get; set; }
    }
}
