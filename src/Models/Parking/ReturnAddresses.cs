/*
 * Holds the success, fail and cancel URIs as plain strings, each starting empty, with no format
 * check.
 */
namespace CalraRa.Models.Parking
{
    public class ReturnAddresses
    {
        public string successURI { get; set; }
        public string failURI { get; set; }
        public string cancelURI { get; set; }

        public ReturnAddresses()
        {
            successURI = "";
            failURI = "";
            cancelURI = "";
        }
    }
}
