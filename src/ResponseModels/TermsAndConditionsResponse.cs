/*
 * Terms text with a status; the text starts as an empty string.
 */
namespace CalraRa.ResponseModels
{
    public class TermsAndConditionsResponse
    {
        public RCResponse status { get; set; }
        public string text { get; set; }
        public TermsAndConditionsResponse()
        {
            text = "";
            status = new RCResponse();
        }
    }
}
