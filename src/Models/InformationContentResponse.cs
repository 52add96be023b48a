/*
 * Returns information text with a status and an isHTML flag telling whether the content is HTML;
 * the status starts as RCResponse(0, "").
 */
namespace CalraRa.Models
{
    public class InformationContentResponse
    {
        public RCResponse status { get; set; }
        public string content { get; set; }
        public bool isHTML { get; set; }

        public InformationContentResponse()
        {
            this.status = new RCResponse(0, "");
            this.content = "";
            isHTML = false;
        }
    }
}
